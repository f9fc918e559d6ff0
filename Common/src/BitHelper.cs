namespace Common
{
    /// <summary>
    /// Reads and writes small fields packed into an int: a field is `count` bits starting at bit
    /// `offset` (bit 0 is the lowest).
    /// </summary>
    public static class BitHelper
    {
        public static int GetBits(int data, int count, int offset)
        {
            return (data >> offset) & ((1 << count) - 1);
        }

        public static int SetBits(int data, int value, int count, int offset)
        {
            var mask = ((1 << count) - 1) << offset;
            return (data & ~mask) | ((value << offset) & mask);
        }

        /// <summary>
        /// Puts `low` into the lowest `lowBitsCount` bits and `high` above them.
        /// </summary>
        public static int PushBits(int high, int low, int lowBitsCount)
        {
            return (high << lowBitsCount) | GetBits(low, lowBitsCount, 0);
        }

        public static int GetBitsCount(int data)
        {
            var count = 0;
            for (var value = (uint)data; value != 0; value &= value - 1)
                count++;
            return count;
        }

        /// <summary>
        /// The number of set bits (isOnes) or of clear bits among the 32.
        /// </summary>
        public static int GetBitsCount(int data, bool isOnes)
        {
            return isOnes ? GetBitsCount(data) : 32 - GetBitsCount(data);
        }

        public static bool GetBoolFromBits(int data, int bit)
        {
            return GetBits(data, 1, bit) == 1;
        }

        public static int SetBool(int data, int bit, bool value)
        {
            return SetBits(data, value ? 1 : 0, 1, bit);
        }

        /// <summary>
        /// Two bits from `bit`: the lower says whether a value is set, the upper holds it.
        /// </summary>
        public static bool? GetNullableBoolFromBits(int data, int bit)
        {
            if (!GetBoolFromBits(data, bit))
                return null;
            return GetBoolFromBits(data, bit + 1);
        }

        public static int SetNullableBool(int data, bool? value, int bit)
        {
            data = SetBool(data, bit, value.HasValue);
            return SetBool(data, bit + 1, value ?? false);
        }
    
        /// <summary>
        /// The same for fields packed into a long.
        /// </summary>
        public static long GetBits(long data, int count, int offset)
        {
            return (data >> offset) & ((1L << count) - 1);
        }

        public static long SetBits(long data, long value, int count, int offset)
        {
            var mask = ((1L << count) - 1) << offset;
            return (data & ~mask) | ((value << offset) & mask);
        }

        public static bool GetBoolFromBits(long data, int bit)
        {
            return GetBits(data, 1, bit) == 1;
        }

        public static long SetBool(long data, int bit, bool value)
        {
            return SetBits(data, value ? 1L : 0L, 1, bit);
        }
    }
}
