/*
 * Holds a range's ends as two editable numbers. DefaultRange is what Reset restores and what
 * IsDefault compares against; it is [0, +inf] unless the first constructor is given another.
 */
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a Range: its two ends, with +inf allowed on the right unless IsRightInfinityPossible is
    /// false (then an infinite right end reads as the default's right end).
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double left;
        private double right;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model, Range defaultRange) : base(model, false)
        {
            DefaultRange = defaultRange;
            SetModel(model);
        }

        /// <summary>
        /// Here the base class is asked to set the model, and the default is [0, +inf].
        /// </summary>
        public RangeViewModel(Range model, object parent = null) : base(model, true, parent)
        {
            DefaultRange = Range.ZeroToInfInstance;
        }

        public Range DefaultRange { get; }

        public Range DefaultValue => DefaultRange;

        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                RaisePropertyChanged();
            }
        }

        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRightInfinityPossible
        {
            get { return isRightInfinityPossible; }
            set
            {
                isRightInfinityPossible = value;
                // Turning infinity off replaces an infinite right end with the default's. With a
                // default of [0, 100], a Right of +inf becomes 100; with [0, +inf] as the default,
                // it stays +inf.
                if (!value && double.IsPositiveInfinity(Right))
                    Right = DefaultRange.Right;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Compares the current ends with DefaultRange by value, field by field.
        /// </summary>
        public bool IsDefault => GetModel().Equals(DefaultRange);

        public void Reset()
        {
            // Reset restores both ends but leaves IsRightInfinityPossible as it is.
            SetModel(DefaultRange);
        }

        public override void SetModel(Range model)
        {
            Left = model.Left;
            Right = model.Right;
        }

        public override Range GetModel(Range model)
        {
            return new Range(Left, Right);
        }
    }
}
