/*
 * Produces a string from a hand, given its last action and last street.
 */
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
	public interface IBackwardParser
	{
		string ParseBackward(Hand hand, ActionInHand lastAction, Streets lastStreet);
	}
}
