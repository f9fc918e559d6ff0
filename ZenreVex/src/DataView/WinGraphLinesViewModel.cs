/*
 * Holds the win-graph points and the same four series visibility flags as WinGraphLines, raising a
 * property change on every set, and tracks which point is highlighted. HighlightPoint turns a
 * horizontal position given as a fraction into one point of the list and stores it in
 * HighlightedPoint, and UnhighlightPoint clears it back to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.DataView {
    public class WinGraphLinesViewModel : ObservableObject {
        private List<WinGraphPoint> _points;
        private bool _isNetWonVisible;
        private bool _isAllinEvVisible;
        private bool _isWonAtSdVisible;
        private bool _isWonWithoutSdVisible;
        private WinGraphPoint? _highlightedPoint;
        public List<WinGraphPoint> Points {
            get { return _points; }
            set { _points = value; RaisePropertyChanged(); }
        }
        public bool IsNetWonVisible {
            get { return _isNetWonVisible; }
            set { _isNetWonVisible = value; RaisePropertyChanged(); }
        }
        public bool IsAllinEvVisible {
            get { return _isAllinEvVisible; }
            set { _isAllinEvVisible = value; RaisePropertyChanged(); }
        }
        public bool IsWonAtSdVisible {
            get { return _isWonAtSdVisible; }
            set { _isWonAtSdVisible = value; RaisePropertyChanged(); }
        }
        public bool IsWonWithoutSdVisible {
            get { return _isWonWithoutSdVisible; }
            set { _isWonWithoutSdVisible = value; RaisePropertyChanged(); }
        }

        public WinGraphLinesViewModel(List<WinGraphPoint> points, bool isNetWonVisible, bool isAllinEvVisible, bool isWonAtSdVisible, bool isWonWithoutSdVisible) {
            Points = points;
            IsNetWonVisible = isNetWonVisible;
            IsAllinEvVisible = isAllinEvVisible;
            IsWonAtSdVisible = isWonAtSdVisible;
            IsWonWithoutSdVisible = isWonWithoutSdVisible;
        }

        public WinGraphPoint? HighlightedPoint {
            get { return _highlightedPoint; }
            set {
                _highlightedPoint = value;
                RaisePropertyChanged("HighlightedPoint");
            }
        }

        /// <summary>
        /// Assumes Points is sorted by ascending X: the scan stops at the first point farther away
        /// than its predecessor and picks that predecessor, which is the nearest point only when X
        /// is sorted.
        /// </summary>
        public void HighlightPoint(double pointX) {
            if (Points.Count == 0) {
                return;
            }
            // Positions at or beyond either end snap to the first or last point without scanning.
            if (Points.Count == 1 || pointX <= 0d) {
                HighlightedPoint = Points[0];
                return;
            }
            if (pointX >= 1) {
                HighlightedPoint = Points.Last();
                return;
            }
            // Starting at MaxValue means index 0 can never trigger the return, so x - 1 never
            // becomes -1.
            double diff = Double.MaxValue;
            for (int x = 0; x < Points.Count; x++) {
                double newDiff = Math.Abs(Points[x].X - pointX);
                // Example: X values 0, 0.25 and 0.5 with pointX 0.3 give differences 0.3, 0.05 and
                // 0.2, and 0.2 > 0.05 selects 0.25. The strict > moves an exact tie on to the
                // later point.
                if (newDiff > diff) {
                    HighlightedPoint = Points[x - 1];
                    return;
                }
                diff = newDiff;
            }
            // Reached when the differences keep shrinking to the end, so the last point is the
            // nearest.
            HighlightedPoint = Points.Last();
        }

        public void UnhighlightPoint() {
            HighlightedPoint = null;
        }
    }
}
