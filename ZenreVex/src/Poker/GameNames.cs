/*
 * Holdem is 1 and Omaha is 2. No member is 0, so default(GameNames) matches neither.
 */
namespace ZenreVex.Poker
{
	public enum GameNames
	{
		Holdem = 1,
		Omaha
	}
}
