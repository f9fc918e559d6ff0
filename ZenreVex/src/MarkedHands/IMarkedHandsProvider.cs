using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// The hands a user marked, kept as one history file each.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        IEnumerable<Hand> GetMarkedHands();
        void Mark(Hand hand);
        void Unmark(Hand hand);
        bool IsHandMarked(Hand hand);
    }
}
