/*
 * Holds one board group's counters; Clone and AddData build and merge them, and the next-action
 * data is created lazily, so it stays null until a case with a next action or a merge supplies
 * one.
 */
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat on the boards of one board group: cases, opportunities, profit and the hero's next actions.
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData
    {
        /// <summary>
        /// protobuf-net uses this parameterless constructor when it reads the object.
        /// </summary>
        public BoardGroupStatData()
        {
        }

        public BoardGroupStatData(byte boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        [ProtoMember(1)]
        public byte BoardGroupId;

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opportunites;

        [ProtoMember(4)]
        public double ActionProfit;

        [ProtoMember(5)]
        public NextActionStatData NextHerosActionsStatData;

        public NextActionStatData GetNextHerosActionsStatData()
        {
            return NextHerosActionsStatData ?? (NextHerosActionsStatData = new NextActionStatData());
        }

        /// <summary>
        /// Starts a new object with the same group id and merges this one in, so the copy owns its
        /// own next-action data.
        /// </summary>
        public BoardGroupStatData Clone()
        {
            return new BoardGroupStatData(BoardGroupId).AddData(this);
        }

        /// <summary>
        /// Adds the other object's values into this one without comparing BoardGroupId, so callers
        /// must pair matching groups. For example, Cases 3 plus 2 gives 5.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData other)
        {
            Cases += other.Cases;
            Opportunites += other.Opportunites;
            ActionProfit += other.ActionProfit;
            if (other.NextHerosActionsStatData != null)
                GetNextHerosActionsStatData().AddData(other.NextHerosActionsStatData);
            return this;
        }
    }
}
