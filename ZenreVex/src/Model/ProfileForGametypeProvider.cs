using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The HUD and popup profiles chosen for a game type in the settings (ConfigGameTypes); the first saved profile
    /// when the game type has none or its profile is gone.
    /// </summary>
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        public HudProfile GetHudProfile(GameType gameType)
        {
            return ConfigGameTypes.I.GetHudProfileId(gameType).GetEntity<HudProfile>()
                   ?? Workflow.Get<Repository<HudProfile>>().ListObjects.FirstOrDefault();
        }

        public PopupProfile GetPopupProfile(GameType gameType)
        {
            return ConfigGameTypes.I.GetPopupProfileId(gameType).GetEntity<PopupProfile>()
                   ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
        }
    }
}
