/*
 * None is 0 and so is the default; Two is 1, Three 2, FourOrMore 3.
 */
namespace ZenreVex.Poker
{
	public enum PlayersCountOnFlop
	{
		None,
		Two,
		Three,
		FourOrMore
	}
}
