using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A postflop diagram's hands by filter group, for the stat it was taken from.
    /// </summary>
    public class PostflopDiagramDataProxy
    {
        public StatData StatData;

        public List<KeyValuePair<int, List<PostflopCellHandData>>> Groups = new List<KeyValuePair<int, List<PostflopCellHandData>>>();
    }
}
