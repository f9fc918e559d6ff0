/*
 * Builds the points of the win graph and forwards mouse moves to the lines view model for
 * highlighting. GetPoints sorts the hands by date and keeps four running totals. It maps all four
 * totals onto the plot's height with one shared scale, so the lines stay comparable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The win graph of the report's hands, in their date order: net won, all-in EV, won at
    /// showdown and won without showdown, summed hand by hand from 0 (in dollars for cash, chips
    /// for tournaments), scaled into the plot.
    /// </summary>
    public class WinGraphViewModel : ObservableObject
    {
        private WinGraphLinesViewModel lines;

        public WinGraphViewModel(IEnumerable<ReportHandData> hands)
        {
            Lines = new WinGraphLinesViewModel(GetPoints(hands), true, true, true, true);
        }

        public WinGraphLinesViewModel Lines
        {
            get { return lines; }
            set
            {
                lines = value;
                RaisePropertyChanged();
            }
        }

        public void OnMouseMove(double pointX)
        {
            Lines.HighlightPoint(pointX);
        }

        public void OnMouseLeave()
        {
            Lines.UnhighlightPoint();
        }

        public static List<WinGraphPoint> GetPoints(IEnumerable<ReportHandData> hands)
        {
            var list = hands.OrderBy(x => x.Date).ToList();
            double won = 0, ev = 0, atSd = 0, withoutSd = 0;
            // The first row is all zeros, so the graph starts at 0 before the first hand and there
            // is one more point than there are hands.
            var values = new List<double[]> { new double[4] };
            foreach (var hand in list)
            {
                // Cash amounts are divided by 100 (cents to dollars); tournament chips are kept as
                // they are.
                var divider = hand.IsTourney ? 1.0 : 100.0;
                won += hand.AmountWon / divider;
                // The EV line adds the hand's all-in EV difference to the amount actually won.
                ev += (hand.AmountWon + hand.AllInEvDiff) / divider;
                if (hand.WentToSd)
                    atSd += hand.AmountWon / divider;
                else
                    withoutSd += hand.AmountWon / divider;
                values.Add(new[] { won, ev, atSd, withoutSd });
            }

            var max = values.Max(x => x.Max());
            var min = values.Min(x => x.Min());
            var height = max - min;
            // Maps the highest value to 0 (top) and the lowest to 1. For example, with max 30 and
            // min -10, a value of 10 gives (30 - 10) / 40 = 0.5. When all values are equal, as
            // with no hands, every line sits at 0.5.
            Func<double, double> y = v => height > 0 ? (max - v) / height : 0.5;

            var points = new List<WinGraphPoint>();
            for (int i = 0; i < values.Count; i++)
            {
                // X runs from 0 at the starting point to 1 at the last hand, e.g. point 2 of 4
                // hands has X 0.5. With no hands, the single point has X 0. HandNumber is the
                // count of hands summed so far.
                points.Add(new WinGraphPoint
                {
                    X = list.Count > 0 ? (double)i / list.Count : 0,
                    AmountWon = y(values[i][0]),
                    AllinEv = y(values[i][1]),
                    AmountWonAtSd = y(values[i][2]),
                    AmountWonWithoutSd = y(values[i][3]),
                    HandNumber = i,
                    NetWon = values[i][0]
                });
            }
            return points;
        }
    }
}
