using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A hand history that could not be parsed; Hh holds its text.
    /// </summary>
    public class HandParsingException : Exception
    {
        public string Hh { get; private set; }

        public HandParsingException(string message, string hh) : base(message)
        {
            Hh = hh;
        }

        public HandParsingException(string message, string hh, Exception innerException) : base(message, innerException)
        {
            Hh = hh;
        }
    }

    /// <summary>
    /// A parsed hand that Process could not handle; Hand is that hand.
    /// </summary>
    public class HandProcessingException : Exception
    {
        public Hand Hand { get; private set; }

        public HandProcessingException(Hand hand, Exception innerException)
            : base("Processing hand #" + (hand == null ? "?" : hand.GameNumber.ToString()) + " failed", innerException)
        {
            Hand = hand;
        }
    }

    /// <summary>
    /// The players' base stats could not be loaded while a hand was handled.
    /// </summary>
    public class LoadingBaseStatsException : Exception
    {
        public LoadingBaseStatsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
