using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The result tab of a range report: its summary, and whether it has data to open.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool isSelected;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
        }

        public RangeReportResult Result { get; private set; }

        public RangeReportResultHeader Header => Result.Header;

        public bool HasData => Result.Data != null;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }
    }
}
