using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The live-table messages a dynamic hand was built from, numbered over all tables and on its
    /// own table.
    /// </summary>
    public class DynamicMessagesSequence
    {
        public int IndexOverall;

        public int IndexOnTable;

        /// <summary>
        /// The helper program that sent the messages.
        /// </summary>
        public SideSoftware SideSoftware;

        /// <summary>
        /// The hand's messages so far, in the order received (a StartHand, then its Action and Deal messages; a
        /// caption program's hand history is one message).
        /// </summary>
        public List<string> Messages = new List<string>();

        public string IndexString
        {
            get { return string.Format("#{0} ({1} on table)", IndexOverall, IndexOnTable); }
        }

        public override string ToString()
        {
            return IndexString + " " + SideSoftware + "\n" + string.Join("\n", Messages);
        }
    }
}
