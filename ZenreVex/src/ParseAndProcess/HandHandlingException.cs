using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A processed hand whose statistics could not be built; Hand is that hand.
    /// </summary>
    public class HandHandlingException : Exception
    {
        public Hand Hand { get; private set; }

        public HandHandlingException(Hand hand, Exception innerException)
            : base("Hand " + hand?.GameNumber + " could not be handled: " + innerException?.Message, innerException)
        {
            Hand = hand;
        }
    }
}
