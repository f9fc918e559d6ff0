/*
 * Presents one player's hands data and base stats as a list row, flattening the winnings summary
 * into plain properties and testing the row against the cash and tournament filters.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A row of the players list: the player, his winnings in cash and tournaments and his base
    /// stats (null for a player the base stats repository does not know).
    /// </summary>
    public class PlayerInListViewModel : ObservableObject
    {
        private bool isSelected;
        private PlayerMarkerNoteViewModel markerAndNote;

        public PlayerInListViewModel(PlayerHandsData handsData, PlayerBaseStatsData baseStats, bool isSelected)
        {
            HandsData = handsData;
            BaseStats = baseStats;
            this.isSelected = isSelected;
        }

        public PlayerHandsData HandsData { get; }

        public PlayerBaseStatsData BaseStats { get; }

        public string Nickname => HandsData.Player.Nickname;

        public Rooms Room => HandsData.Player.Room;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>The player's colour marker and a quick note (the row's context menu).</summary>
        public PlayerMarkerNoteViewModel MarkerAndNote => markerAndNote ?? (markerAndNote = new PlayerMarkerNoteViewModel(HandsData.Player, null, null));

        public int HandsCash => HandsData.WinningsSummary.CashWinData.HandsCount;

        public double NetWonCash => HandsData.WinningsSummary.CashWinData.NetWon;

        public double WinRateCash => HandsData.WinningsSummary.CashWinData.WinRate;

        public int HandsTournaments => HandsData.WinningsSummary.TournamentsWinData.HandsCount;

        public int TournamentsCount => HandsData.WinningsSummary.TournamentsWinData.CompletedTournamentsCount;

        public double NetWonTournaments => HandsData.WinningsSummary.TournamentsWinData.NetWon;

        public double Roi => HandsData.WinningsSummary.TournamentsWinData.RoiInPercents;

        /// <summary>
        /// A player without base stats shows 0 here instead of an empty value, so such a player
        /// looks like 0% VPIP in the list.
        /// </summary>
        public double Vpip => BaseStats?.Vpip ?? 0;

        public double Pfr => BaseStats?.Pfr ?? 0;

        public bool HitsFilter(PlayersCashFilter filter)
        {
            // A default filter lets every row through without checking any bound.
            if (filter.IsDefault())
                return true;
            // Each bound is checked only when it is set, and a null bound imposes no limit; for
            // example, with HandsMinValue 100, a player with 99 cash hands is dropped.
            if (filter.HandsMinValue != null && HandsCash < filter.HandsMinValue) return false;
            if (filter.HandsMaxValue != null && HandsCash > filter.HandsMaxValue) return false;
            if (filter.NetWonMinValue != null && NetWonCash < filter.NetWonMinValue) return false;
            if (filter.NetWonMaxValue != null && NetWonCash > filter.NetWonMaxValue) return false;
            // The range receives BaseStats even when it is null, so the range alone decides
            // whether an unknown player passes.
            return filter.BaseStatsRange == null || filter.BaseStatsRange.Hits(BaseStats);
        }

        public bool HitsFilter(PlayersTournametnsFilter filter)
        {
            if (filter.IsDefault())
                return true;
            // A count of 0 is treated as unknown, and then the Hide flags decide instead of
            // comparing 0 with the bound; for example, with a minimum of 5 and no completed
            // tournaments, the row is dropped only if HideTournamentsCountMinUnknown is true.
            var isCountKnown = TournamentsCount > 0;
            if (filter.TournametnsCountMinValue != null && (isCountKnown ? TournamentsCount < filter.TournametnsCountMinValue : filter.HideTournamentsCountMinUnknown)) return false;
            if (filter.TournametnsCountMaxValue != null && (isCountKnown ? TournamentsCount > filter.TournametnsCountMaxValue : filter.HideTournamentsCountMaxUnknown)) return false;
            // Net winnings are compared even when the tournament count is unknown.
            if (filter.NetWinUSDMinValue != null && NetWonTournaments < filter.NetWinUSDMinValue) return false;
            if (filter.NetWinUSDMaxValue != null && NetWonTournaments > filter.NetWinUSDMaxValue) return false;
            return true;
        }
    }
}
