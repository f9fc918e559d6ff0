/*
 * Two Prism events, one for activation and one for deactivation, share one payload naming the
 * player, the badge id and the game type option.
 */
using ZenreVex.Model;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    public class PlayerBadgeActivated : CompositePresentationEvent<PlayersBadgeEventArgs>
    {
    }

    public class PlayerBadgeDeactivated : CompositePresentationEvent<PlayersBadgeEventArgs>
    {
    }

    public class PlayersBadgeEventArgs
    {
        public NicknameRoom Player;
        public int BadgeId;
        public GameTypeOption GameTypeOption;
    }
}
