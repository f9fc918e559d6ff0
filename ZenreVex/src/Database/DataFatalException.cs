using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's stored data is broken so that work on it cannot go on; the import passes it
    /// on instead of skipping the hand.
    /// </summary>
    public class DataFatalException : Exception
    {
        public DataFatalException(string message) : base(message)
        {
        }
    }
}
