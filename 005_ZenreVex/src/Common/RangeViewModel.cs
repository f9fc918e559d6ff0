using Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a range's bounds; DefaultValue is the range that counts as untouched.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double left;
        private double right;

        public RangeViewModel(Range model) : this(model, Range.ZeroToInfInstance)
        {
        }

        public RangeViewModel(Range model, Range defaultValue) : base(model)
        {
            DefaultValue = defaultValue;
            IsRightInfinityPossible = true;
        }

        public Range DefaultValue { get; private set; }

        /// <summary>
        /// Whether the view lets the right bound be opened to infinity.
        /// </summary>
        public bool IsRightInfinityPossible { get; set; }

        public double Left
        {
            get { return left; }
            set
            {
                left = value;
                RaisePropertyChanged("Left");
            }
        }

        public double Right
        {
            get { return right; }
            set
            {
                right = value;
                RaisePropertyChanged("Right");
            }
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
