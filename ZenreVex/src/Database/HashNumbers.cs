using System.Collections.Generic;

namespace ZenreVex.Database
{
    /// <summary>
    /// A set of game numbers that knows its smallest member; an empty set has MinValue long.MaxValue,
    /// so any number is below it.
    /// </summary>
    public class HashNumbers
    {
        private readonly HashSet<long> numbers = new HashSet<long>();

        public long MinValue { get; private set; } = long.MaxValue;

        public int Count => numbers.Count;

        public bool Contains(long number)
        {
            return numbers.Contains(number);
        }

        public void Add(long number)
        {
            if (numbers.Add(number) && number < MinValue)
                MinValue = number;
        }
    }
}
