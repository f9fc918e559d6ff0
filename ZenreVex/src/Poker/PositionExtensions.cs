using System;

namespace ZenreVex.Poker
{
    public static class PositionExtensions
    {
        /// <summary>Every position at once: the positions filter that lets all through.</summary>
        public const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1
            | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>The set positions' names, separated by spaces, in the enum's order.</summary>
        public static string ToStringRepresentation(this Positions positions)
        {
            var names = new System.Collections.Generic.List<string>();
            foreach (Positions position in Enum.GetValues(typeof(Positions)))
                if (position != Positions.None && (positions & position) == position)
                    names.Add(position.ToString());
            return string.Join(" ", names);
        }

        /// <summary>
        /// Seats from the button counter-clockwise: BTN 0, CO 1, ..., UTG 7, BB 8, SB 9, so the
        /// largest value acts first after the flop.
        /// </summary>
        public static int DistanceToBtn(this Positions position)
        {
            switch (position)
            {
                case Positions.SB:
                    return 9;
                case Positions.BB:
                    return 8;
                case Positions.None:
                    return -1;
                default:
                    return (int)Math.Log((int)position, 2) - 2;
            }
        }

        /// <summary>
        /// Whether position acts after other from the flop on. Heads-up (playersCount 2) the small
        /// blind is the button and acts last.
        /// </summary>
        public static bool IsInPosition(this Positions position, Positions other, int playersCount)
        {
            if (playersCount == 2)
                return position == Positions.SB && other == Positions.BB;

            return position.DistanceToBtn() < other.DistanceToBtn();
        }

        /// <summary>
        /// The position in the next hand when the button moves one seat: BTN becomes SB, SB becomes
        /// BB, BB becomes the first to act, and the others move one seat towards the button.
        /// </summary>
        public static Positions GetNextPosition(this Positions position, int playersCount)
        {
            if (position == Positions.None)
                return Positions.None;

            if (position == Positions.BB)
                return (Positions)(1 << (playersCount - 1));

            return (Positions)((int)position >> 1);
        }

        /// <summary>Whether the two sets of positions share a seat.</summary>
        public static bool Intersect(this Positions positions, Positions other)
        {
            return (positions & other) != 0;
        }

        /// <summary>
        /// The seat shift seats after position in acting order (BB, then the first to act, ...,
        /// BTN, SB) at a table of tableSize players; a negative shift counts backwards.
        /// </summary>
        public static Positions GetPositionShifted(this Positions position, int shift, int tableSize)
        {
            var result = position;
            for (int i = 0; i < ((shift % tableSize) + tableSize) % tableSize; i++)
                result = result.GetNextPosition(tableSize);
            return result;
        }
    }
}
