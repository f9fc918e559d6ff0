using System;

namespace Common
{
    /// <summary>
    /// Event data carrying one value.
    /// </summary>
    public class SingleValueEventArgs<T> : EventArgs
    {
        public SingleValueEventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
