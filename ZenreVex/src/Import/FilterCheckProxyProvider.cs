using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// One shared FilterCheckProxy per filter id; a proxy is renewed when its filter is saved or deleted.
    /// </summary>
    public class FilterCheckProxyProvider
    {
        private readonly Dictionary<int, FilterCheckProxy> proxies = new Dictionary<int, FilterCheckProxy>();

        public FilterCheckProxyProvider()
        {
            // A saved or deleted filter renews its proxy in place, so every holder of the
            // reference sees the renewal.
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(Renew, true);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<Filter>>().Subscribe(Renew, true);
        }

        public FilterCheckProxy GetProxyReference(int filterId)
        {
            lock (proxies)
            {
                FilterCheckProxy proxy;
                // A proxy is created on first request and never removed, so an id always gets the
                // same instance.
                if (!proxies.TryGetValue(filterId, out proxy))
                    proxies.Add(filterId, proxy = new FilterCheckProxy(filterId));
                return proxy;
            }
        }

        private void Renew(Filter filter)
        {
            lock (proxies)
            {
                FilterCheckProxy proxy;
                // A filter whose proxy was never requested has nothing to renew.
                if (proxies.TryGetValue(filter.Id, out proxy))
                    proxy.Renew();
            }
        }
    }
}
