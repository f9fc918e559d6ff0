using System.Collections.Generic;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A preflop diagram's hand ids by cell (PreflopDiagramHelper's numbering), raised and called
    /// apart.
    /// </summary>
    public class PreflopDiagramDataProxy
    {
        public Dictionary<byte, List<int>> RaiseHands = new Dictionary<byte, List<int>>();

        public Dictionary<byte, List<int>> CallHands = new Dictionary<byte, List<int>>();

        /// <summary>The cell's raised (or called) hand ids; an empty list when it has none.</summary>
        public List<int> GetHands(bool isRaise, byte cellNmb)
        {
            return (isRaise ? RaiseHands : CallHands).TryGetValue(cellNmb, out var hands) ? hands : new List<int>();
        }
    }
}
