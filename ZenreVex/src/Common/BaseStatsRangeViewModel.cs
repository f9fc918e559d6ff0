using System;
using Common;
using ZenreVex.Model;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a BaseStatsRange: the bounds of VPIP, PFR and hands; CountersChanged tells each change
    /// of a bound (and onCountersChanged, when given, is called with it).
    /// </summary>
    public class BaseStatsRangeViewModel : ObservableObject
    {
        private Range vpip;
        private Range pfr;
        private Range hands;
        private bool isEnabled;

        public event Action<BaseStatsRangeViewModel> CountersChanged;

        public BaseStatsRangeViewModel(BaseStatsRange model, bool isEnabled, Action<BaseStatsRangeViewModel> onCountersChanged)
        {
            model = model ?? new BaseStatsRange();
            vpip = model.Vpip;
            pfr = model.Pfr;
            hands = model.Hands;
            this.isEnabled = isEnabled;
            if (onCountersChanged != null)
                CountersChanged += onCountersChanged;
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged();
            }
        }

        public double VpipMin { get { return vpip.Left; } set { vpip.Left = value; OnCounterChanged(); } }

        public double VpipMax { get { return vpip.Right; } set { vpip.Right = value; OnCounterChanged(); } }

        public double PfrMin { get { return pfr.Left; } set { pfr.Left = value; OnCounterChanged(); } }

        public double PfrMax { get { return pfr.Right; } set { pfr.Right = value; OnCounterChanged(); } }

        public double HandsMin { get { return hands.Left; } set { hands.Left = value; OnCounterChanged(); } }

        public double HandsMax { get { return hands.Right; } set { hands.Right = value; OnCounterChanged(); } }

        /// <summary>Sets the ranges that take every player.</summary>
        public void Reset()
        {
            vpip = pfr = hands = Range.ZeroToInf;
            OnCounterChanged(null);
        }

        public BaseStatsRange GetModel()
        {
            return new BaseStatsRange { Vpip = vpip, Pfr = pfr, Hands = hands };
        }

        private void OnCounterChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
            CountersChanged?.Invoke(this);
        }
    }
}
