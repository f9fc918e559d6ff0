namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built range report: its summary and its data (null when nothing was found).
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;

        public RangeReportResultData Data;
    }
}
