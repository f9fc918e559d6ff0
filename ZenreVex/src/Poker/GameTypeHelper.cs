using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The game types a hand falls into. Cash hold'em is split by players in the hand (heads-up,
    /// 3-6, 7-10) and by limit kind; tournaments and Omaha are one type each. Ids are stable: they
    /// key the statistics.
    /// </summary>
    public static class GameTypeHelper
    {
        public static readonly List<GameTypeOption> GameTypeOptions = new List<GameTypeOption>
        {
            Option(1, new GameType { IsHoldem = true, IsCash = true, IsNoLimitOrPotLimit = true, PlayersInHandRange = new Range(2, 2), BBAmountRange = AnyBb }),
            Option(2, new GameType { IsHoldem = true, IsCash = true, IsNoLimitOrPotLimit = true, PlayersInHandRange = new Range(3, 6), BBAmountRange = AnyBb }),
            Option(3, new GameType { IsHoldem = true, IsCash = true, IsNoLimitOrPotLimit = true, PlayersInHandRange = new Range(7, 10), BBAmountRange = AnyBb }),
            Option(4, new GameType { IsHoldem = true, IsCash = true, IsLimit = true, PlayersInHandRange = new Range(2, 10), BBAmountRange = AnyBb }),
            Option(5, new GameType { IsHoldem = true, IsTourney = true, PlayersInHandRange = new Range(2, 10), BBAmountRange = AnyBb }),
            Option(6, new GameType { IsOmaha = true, PlayersInHandRange = new Range(2, 10), BBAmountRange = AnyBb })
        };

        private static Range AnyBb
        {
            get { return new Range(0, double.PositiveInfinity); }
        }

        /// <summary>
        /// The first game type that the hand hits, or null when none does.
        /// </summary>
        public static GameTypeOption GetGameTypeOption(Hand hand)
        {
            return GameTypeOptions.FirstOrDefault(x => x.GameType.Hits(hand));
        }

        private static GameTypeOption Option(int id, GameType gameType)
        {
            return new GameTypeOption { Id = id, GameType = gameType };
        }
    }
}
