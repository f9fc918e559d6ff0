using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a Range's two ends; IsRightInfinityPossible says whether the right end may be left
    /// open (infinity).
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double left;
        private double right;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model)
            : base(model)
        {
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

        public double Left
        {
            get { return left; }
            set { left = value; RaisePropertyChanged("Left"); }
        }

        public double Right
        {
            get { return right; }
            set { right = value; RaisePropertyChanged("Right"); }
        }

        public bool IsRightInfinityPossible
        {
            get { return isRightInfinityPossible; }
            set { isRightInfinityPossible = value; RaisePropertyChanged("IsRightInfinityPossible"); }
        }
    }
}
