using ZenreVex.Model;

namespace ZenreVex.Import
{
    /// <summary>
    /// A filter group ready for the statistics build: the group, its short id and the check of its filter.
    /// </summary>
    public class FilterGroupProxy
    {
        public FilterGroup FilterGroup;

        public int ShortId;

        public FilterCheckProxy FilterCheckProxy;
    }
}
