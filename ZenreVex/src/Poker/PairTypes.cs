/*
 * Six pair categories, numbered 0 to 5 in declaration order.
 */
namespace ZenreVex.Poker
{
	public enum PairTypes
	{
		OverPair,
		PocketMiddlePair,
		PocketLowPair,
		TopPair,
		MiddlePair,
		LowPair
	}
}
