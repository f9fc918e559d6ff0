/*
 * Holds an editable copy of a PlayersCashFilter's values and turns them back into a filter on
 * request. The constructor copies the bounds straight into the private fields, so building the
 * view model raises no notifications. Each property setter stores its value and raises
 * PropertyChanged, even when the value has not changed. Edits inside the base stats ranges reach
 * listeners as a change of BaseStatsRange, through the callback given to its view model.
 * GetDataFilter builds a new PlayersCashFilter from the current values on every call.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Edits the players list's cash filter; each change (of a bound or of the base stats ranges)
    /// raises PropertyChanged, on which the list takes GetDataFilter().
    /// </summary>
    public class PlayersCashFilterViewModel : ObservableObject
    {
        private bool isApplied;
        private int? handsMinValue;
        private int? handsMaxValue;
        private double? netWonMinValue;
        private double? netWonMaxValue;

        public PlayersCashFilterViewModel(PlayersCashFilter filter)
        {
            isApplied = filter.IsApplied;
            handsMinValue = filter.HandsMinValue;
            handsMaxValue = filter.HandsMaxValue;
            netWonMinValue = filter.NetWonMinValue;
            netWonMaxValue = filter.NetWonMaxValue;
            // The callback ignores its argument and raises PropertyChanged for BaseStatsRange, so
            // a range edit reaches the list the same way a bound edit does.
            BaseStatsRange = new BaseStatsRangeViewModel(filter.BaseStatsRange, true, x => RaisePropertyChanged(nameof(BaseStatsRange)));
        }

        public bool IsApplied { get { return isApplied; } set { isApplied = value; RaisePropertyChanged(); } }

        public int? HandsMinValue { get { return handsMinValue; } set { handsMinValue = value; RaisePropertyChanged(); } }

        public int? HandsMaxValue { get { return handsMaxValue; } set { handsMaxValue = value; RaisePropertyChanged(); } }

        public double? NetWonMinValue { get { return netWonMinValue; } set { netWonMinValue = value; RaisePropertyChanged(); } }

        public double? NetWonMaxValue { get { return netWonMaxValue; } set { netWonMaxValue = value; RaisePropertyChanged(); } }

        public BaseStatsRangeViewModel BaseStatsRange { get; }

        public PlayersCashFilter GetDataFilter()
        {
            // A new object is built on each call, so later edits do not alter a filter that the
            // list has already taken.
            return new PlayersCashFilter
            {
                IsApplied = IsApplied,
                HandsMinValue = HandsMinValue,
                HandsMaxValue = HandsMaxValue,
                NetWonMinValue = NetWonMinValue,
                NetWonMaxValue = NetWonMaxValue,
                BaseStatsRange = BaseStatsRange.GetModel(),
            };
        }

        /// <summary>Clears every bound and unapplies the filter.</summary>
        public void ResetExecute()
        {
            // Each setter raises its own notification, so a reset raises several PropertyChanged
            // events; IsApplied is cleared last, after the bounds and ranges.
            HandsMinValue = null;
            HandsMaxValue = null;
            NetWonMinValue = null;
            NetWonMaxValue = null;
            BaseStatsRange.Reset();
            IsApplied = false;
        }
    }
}
