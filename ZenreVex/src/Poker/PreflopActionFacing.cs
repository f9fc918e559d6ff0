/*
 * Ten situations, numbered from Unopened at 0 to Other at 9.
 */
namespace ZenreVex.Poker
{
	public enum PreflopActionFacing
	{
		Unopened,
		OneLimper,
		TwoOrMoreLimpers,
		AllFoldedToBB,
		BlindPostersOutOfQueue,
		OneRaise,
		RaiseAndOneCall,
		RaiseAndTwoOrMoreCalls,
		TwoRaises,
		Other
	}
}
