using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Lets several threads take items from one enumerator: each MoveNext and the read of its item
    /// happen under one lock, so every item is given out once.
    /// </summary>
    public class EnumeratorThreadSafe<T> : IDisposable
    {
        private readonly IEnumerator<T> enumerator;
        private readonly object locker = new object();

        public EnumeratorThreadSafe(IEnumerator<T> enumerator)
        {
            this.enumerator = enumerator;
        }

        public bool TryGetNext(out T item)
        {
            lock (locker)
            {
                if (enumerator.MoveNext())
                {
                    item = enumerator.Current;
                    return true;
                }
            }

            item = default(T);
            return false;
        }

        /// <summary>
        /// The items as a sequence; the enumerator is disposed when the sequence ends.
        /// </summary>
        public IEnumerable<T> ToIEnumerable()
        {
            try
            {
                T item;
                while (TryGetNext(out item))
                    yield return item;
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            lock (locker)
                enumerator.Dispose();
        }
    }
}
