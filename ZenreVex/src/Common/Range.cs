using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// A closed interval [Left, Right] of doubles. A struct, so an unset range reads as [0, 0].
    /// </summary>
    [ProtoContract]
    public struct Range
    {
        [ProtoMember(1)]
        public double Left;

        [ProtoMember(2)]
        public double Right;

        /// <summary>The range that puts no limit: [0, +inf].</summary>
        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        /// <summary>[0, 100]: every percentage.</summary>
        public static Range ZeroTo100 => new Range(0, 100);

        /// <summary>The same [0, +inf] range, as the default that a range view model resets to.</summary>
        public static readonly Range ZeroToInfInstance = new Range(0, double.PositiveInfinity);

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        /// <summary>
        /// The range of player counts that covers every table.
        /// </summary>
        public bool IsFrom2To10
        {
            get { return Left <= 2 && Right >= 10; }
        }

        public bool IsZeroToInf
        {
            get { return Left <= 0 && double.IsPositiveInfinity(Right); }
        }

        /// <summary>
        /// Whether value lies in the range, widened by eps on both ends.
        /// </summary>
        public bool Contains(double value, double eps = 0)
        {
            return value >= Left - eps && value <= Right + eps;
        }

        public bool Contains(Range other, double eps)
        {
            return Contains(other.Left, eps) && Contains(other.Right, eps);
        }

        /// <summary>
        /// Whether the other range starts inside this one, the ranges read as [Left, Right): so
        /// [0, 1) and [1, 2) do not overlap. eps widens this range.
        /// </summary>
        public bool Overlaps(Range other, double eps = 0)
        {
            return other.Left >= Left - eps && other.Left < Right + eps;
        }

        /// <summary>Whether this range starts inside the other one.</summary>
        public bool IsOverlappedBy(Range other, double eps)
        {
            return other.Overlaps(this, eps);
        }

        /// <summary>Whether the two ranges share a point, eps widening this range.</summary>
        public bool Intersect(Range other, double eps)
        {
            return other.Left <= Right + eps && other.Right >= Left - eps;
        }

        public Range Clone()
        {
            return new Range(Left, Right);
        }

        /// <summary>Both ends divided by the divisor: the range on another scale.</summary>
        public Range Divide(double divisor)
        {
            return new Range(Left / divisor, Right / divisor);
        }

        /// <summary>The ends rounded to two decimals, e.g. "0.5 - 2", "3 - inf".</summary>
        public string ToStringRounded()
        {
            return string.Format("{0} - {1}", System.Math.Round(Left, 2), double.IsPositiveInfinity(Right) ? "inf" : System.Math.Round(Right, 2).ToString());
        }

        public override string ToString()
        {
            return string.Format("[{0}; {1}]", Left, Right);
        }
    }
}
