using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The live hands of one table as they arrive: the current game number, whether the hero has folded in it, and
    /// the last hand received.
    /// </summary>
    public class TableDynamicHandsFlow
    {
        private readonly object _locker = new object();
        private Hand _lastHand;

        public long CurrentGamenumber { get; private set; }

        public bool IsHerosFoldHappened { get; private set; }

        public void OnDynamicHandReceived(Hand hand)
        {
            lock (_locker)
            {
                if (hand.GameNumber != CurrentGamenumber)
                {
                    CurrentGamenumber = hand.GameNumber;
                    IsHerosFoldHappened = false;
                }

                if (hand.IsLastActionHerosFold())
                    IsHerosFoldHappened = true;

                _lastHand = hand;
            }
        }

        public Hand GetLastHand()
        {
            lock (_locker)
                return _lastHand;
        }
    }
}
