namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat's counts, its percentage (null without opportunities) and the text that shows it.
    /// </summary>
    public class StatValue
    {
        public int Cases;
        public int Opps;
        public double? Value;
        public string ValueString;
    }
}
