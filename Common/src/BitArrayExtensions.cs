/*
 * Helpers that scan a BitArray for a value, fill a bool array in place, and convert between bool
 * arrays and BitArrays bit by bit at matching indices.
 */
namespace Common
{
    using System.Collections;

    public static class BitArrayExtensions
    {
        /// <summary>
        /// Linear scan that stops at the first match; an empty BitArray returns false.
        /// </summary>
        public static bool Contains(this BitArray bits, bool value)
        {
            for (int i = 0; i < bits.Length; i++)
            {
                if (bits.Get(i) == value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Overwrites the given array in place and returns that same instance, so calls can be
        /// chained.
        /// </summary>
        public static bool[] SetToAll(this bool[] array, bool value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }

            return array;
        }

        public static BitArray ToBitArray(this bool[] bits)
        {
            BitArray ret = new BitArray(bits.Length);

            for (int i = 0; i < bits.Length; i++)
            {
                ret.Set(i, bits[i]);
            }

            return ret;
        }

        public static bool[] ToBoolArray(this BitArray bits)
        {
            var ret = new bool[bits.Count];

            for (int i = 0; i < bits.Count; ++i)
            {
                ret[i] = bits.Get(i);
            }

            return ret;
        }
    }
}
