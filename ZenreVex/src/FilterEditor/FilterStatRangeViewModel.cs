/*
 * Mirrors a FilterStatRange for editing. SetModel copies the stat id and wraps the range in a
 * RangeViewModel. GetModel writes both back into the model it is given and returns that same
 * object.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Edits one villain stat condition of a filter action: the stat and its range.
    /// </summary>
    public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
    {
        private int statId;
        private RangeViewModel range;

        public FilterStatRangeViewModel(FilterStatRange model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public int StatId
        {
            get { return statId; }
            set
            {
                statId = value;
                RaisePropertyChanged("StatId");
            }
        }

        public RangeViewModel Range
        {
            get { return range; }
            set
            {
                range = value;
                RaisePropertyChanged("Range");
            }
        }

        public override void SetModel(FilterStatRange model)
        {
            StatId = model.StatId;
            // Each SetModel call replaces Range with a new RangeViewModel and raises
            // PropertyChanged, so views rebind to the new instance.
            Range = new RangeViewModel(model.Range, ZenreVex.Common.Range.ZeroToInfInstance);
        }

        public override FilterStatRange GetModel(FilterStatRange model)
        {
            // This writes into the model passed in rather than a copy, so the caller's object is
            // changed.
            model.StatId = StatId;
            model.Range = Range.GetModel();
            return model;
        }
    }
}
