/*
 * Caches, per HUD profile id, a PopupProxy listing references to the display-filter proxies that
 * the profile's popup uses. GetProxy builds an entry under a lock and keeps it until a save of
 * that profile removes it. The save handler takes the same lock, so a save cannot interleave with
 * a build.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One PopupProxy per HUD profile, made on first use and made again after the profile is saved; null for a
    /// profile that does not exist.
    /// </summary>
    public class HudProfileProxyProvider
    {
        private readonly Dictionary<int, PopupProxy> _proxies = new Dictionary<int, PopupProxy>();

        public HudProfileProxyProvider()
        {
            // The true argument keeps the subscriber strongly referenced, so the handler stays
            // subscribed as long as the event does; only the id is dropped, and the next GetProxy
            // rebuilds the proxy from the saved profile.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(x =>
            {
                lock (_proxies)
                    _proxies.Remove(x.Id);
            }, true);
        }

        public PopupProxy GetProxy(int hudProfileId)
        {
            lock (_proxies)
            {
                PopupProxy proxy;
                if (_proxies.TryGetValue(hudProfileId, out proxy))
                    return proxy;

                // A missing profile is not cached, so every call for its id looks it up again.
                var profile = hudProfileId.GetEntity<HudProfile>();
                if (profile == null)
                    return null;

                var filterCheckProxyProvider = Workflow.Get<FilterCheckProxyProvider>();
                // A profile without a popup gets an empty one, and so a proxy with no
                // display-filter proxies.
                var popup = profile.Popup ?? new Popup();
                // Options come from both stat page items and cells, and items without options are
                // skipped; Distinct gives each filter id one proxy reference even when several
                // items use it.
                var displayFiltersIds = popup.GetAllStatPageItems().Select(x => x.DisplayOptions)
                    .Concat(popup.GetAllCells().Select(x => x.DisplayOptions))
                    .Where(x => x != null)
                    .SelectMany(x => x.GetDisplayFiltersIds())
                    .Distinct();

                proxy = new PopupProxy
                {
                    ProfileId = hudProfileId,
                    DisplayFiltersProxies = displayFiltersIds.Select(filterCheckProxyProvider.GetProxyReference).ToList()
                };
                _proxies.Add(hudProfileId, proxy);
                return proxy;
            }
        }
    }
}
