/*
 * Hand ranks ordered from HighCard at 0 to StraightFlush at 8, so comparing values compares ranks.
 */
namespace ZenreVex.Poker
{
	 public enum PokerHands
	{
		 HighCard, Pair, TwoPairs, ThreeOfAKind, Straight, Flush, FullHouse, Quads, StraightFlush

	}
}
