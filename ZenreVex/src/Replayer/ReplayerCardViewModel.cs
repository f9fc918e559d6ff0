/*
 * Holds one card's layout rectangle, hidden flag and card value as plain settable properties.
 */
using System.Windows;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerCardViewModel : global::Common.ObservableObject
    {
        private System.Windows.Rect mBounds;
        private bool mIsHidden;
        private Card mCard;

        public System.Windows.Rect Bounds { get => mBounds; set => mBounds = value; }
        /// <summary>
        /// The hidden flag is stored apart from Card, so a card value can be kept while marked
        /// hidden.
        /// </summary>
        public bool IsHidden { get => mIsHidden; set => mIsHidden = value; }
        public Card Card { get => mCard; set => mCard = value; }
    }
}
