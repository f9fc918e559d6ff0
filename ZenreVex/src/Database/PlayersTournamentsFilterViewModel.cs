/*
 * Holds the editable values of the players list's tournament filter and builds a
 * PlayersTournametnsFilter from them on request. There is no constructor that takes a filter, so a
 * new instance starts unapplied, with both hide flags off and every bound null. Values come in
 * only through the properties. Each setter raises PropertyChanged even when the value is
 * unchanged.
 */
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Edits the players list's tournament filter; each change raises PropertyChanged, on which the
    /// list takes GetDataFilter().
    /// </summary>
    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        private bool isApplied;
        /// <summary>
        /// When set, a player whose tournament count is unknown fails the matching min or max count
        /// bound instead of passing it.
        /// </summary>
        private bool hideTournamentsCountMinUnknown;
        private bool hideTournamentsCountMaxUnknown;
        /// <summary>
        /// A null bound means that side of the range is not checked.
        /// </summary>
        private int? tournametnsCountMinValue;
        private int? tournametnsCountMaxValue;
        private double? netWinUSDMinValue;
        private double? netWinUSDMaxValue;

        public bool IsApplied { get { return isApplied; } set { isApplied = value; RaisePropertyChanged(); } }

        public bool HideTournamentsCountMinUnknown { get { return hideTournamentsCountMinUnknown; } set { hideTournamentsCountMinUnknown = value; RaisePropertyChanged(); } }

        public bool HideTournamentsCountMaxUnknown { get { return hideTournamentsCountMaxUnknown; } set { hideTournamentsCountMaxUnknown = value; RaisePropertyChanged(); } }

        public int? TournametnsCountMinValue { get { return tournametnsCountMinValue; } set { tournametnsCountMinValue = value; RaisePropertyChanged(); } }

        public int? TournametnsCountMaxValue { get { return tournametnsCountMaxValue; } set { tournametnsCountMaxValue = value; RaisePropertyChanged(); } }

        public double? NetWinUSDMinValue { get { return netWinUSDMinValue; } set { netWinUSDMinValue = value; RaisePropertyChanged(); } }

        public double? NetWinUSDMaxValue { get { return netWinUSDMaxValue; } set { netWinUSDMaxValue = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Copies all seven values into a new filter on each call, so a filter already handed out
        /// keeps its values after later edits.
        /// </summary>
        public PlayersTournametnsFilter GetDataFilter()
        {
            return new PlayersTournametnsFilter
            {
                IsApplied = IsApplied,
                HideTournamentsCountMinUnknown = HideTournamentsCountMinUnknown,
                HideTournamentsCountMaxUnknown = HideTournamentsCountMaxUnknown,
                TournametnsCountMinValue = TournametnsCountMinValue,
                TournametnsCountMaxValue = TournametnsCountMaxValue,
                NetWinUSDMinValue = NetWinUSDMinValue,
                NetWinUSDMaxValue = NetWinUSDMaxValue,
            };
        }

        /// <summary>Clears every bound and unapplies the filter.</summary>
        public void ResetExecute()
        {
            // Seven setters run here and each raises its own PropertyChanged. IsApplied goes last,
            // so listeners see cleared bounds on a filter that is still applied until the final
            // step.
            TournametnsCountMinValue = null;
            TournametnsCountMaxValue = null;
            NetWinUSDMinValue = null;
            NetWinUSDMaxValue = null;
            HideTournamentsCountMinUnknown = false;
            HideTournamentsCountMaxUnknown = false;
            IsApplied = false;
        }
    }
}
