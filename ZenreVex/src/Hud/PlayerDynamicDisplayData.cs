using System.Collections.Generic;
using Gurock.SmartInspect;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What the HUD shows of one player at the current moment of a live hand: the display filters the player hit,
    /// the street, the preflop actions and the effective stacks.
    /// </summary>
    public class PlayerDynamicDisplayData
    {
        public NicknameRoom Player;
        public Streets CurrentStreet;
        /// <summary>
        /// May be null; Log then writes an empty value.
        /// </summary>
        public HashSet<int> HitedDisplayFiltersIds;
        public bool IsFolded;
        public bool OpenRaisedPreflop;
        public bool Called3betPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Did3betPreflop;
        public bool IsHeadsUpOnFlop;
        /// <summary>
        /// The stack values may be null; Log then passes null for them.
        /// </summary>
        public double? EffStackOnFirstActionInBB;
        public double? EffStackOnFirstActionInM;
        public double? EffStackOnFirstActionAmongVpipedInBB;
        public double? EffStackOnFirstActionAmongVpipedInM;
        public int PlayersLeftCount;
        public bool IsHeroFolded;

        /// <summary>
        /// Writes one group per player, named after the player, with one key for each field.
        /// </summary>
        public void Log(InspectorViewerContext context)
        {
            context.StartGroup(Player.ToString());
            context.AppendKeyValue("CurrentStreet", CurrentStreet.ToString());
            // Ids are joined by commas, as "3,7,12".
            context.AppendKeyValue("HitedDisplayFiltersIds", HitedDisplayFiltersIds == null ? "" : string.Join(",", HitedDisplayFiltersIds));
            context.AppendKeyValue("IsFolded", IsFolded.ToString());
            context.AppendKeyValue("OpenRaisedPreflop", OpenRaisedPreflop.ToString());
            context.AppendKeyValue("Called3betPreflop", Called3betPreflop.ToString());
            context.AppendKeyValue("CalledOpenRaisePreflop", CalledOpenRaisePreflop.ToString());
            context.AppendKeyValue("Did3betPreflop", Did3betPreflop.ToString());
            context.AppendKeyValue("IsHeadsUpOnFlop", IsHeadsUpOnFlop.ToString());
            context.AppendKeyValue("EffStackOnFirstActionInBB", EffStackOnFirstActionInBB?.ToString());
            context.AppendKeyValue("EffStackOnFirstActionInM", EffStackOnFirstActionInM?.ToString());
            context.AppendKeyValue("EffStackOnFirstActionAmongVpipedInBB", EffStackOnFirstActionAmongVpipedInBB?.ToString());
            context.AppendKeyValue("EffStackOnFirstActionAmongVpipedInM", EffStackOnFirstActionAmongVpipedInM?.ToString());
            context.AppendKeyValue("PlayersLeftCount", PlayersLeftCount.ToString());
            context.AppendKeyValue("IsHeroFolded", IsHeroFolded.ToString());
        }
    }
}
