/*
 * Explicit values 0 to 3, with Diamonds lowest and Hearts highest.
 */
namespace ZenreVex.Poker
{
	public enum Suits
	{
        Hearts    = 3,
        Spades    = 2,
		Clubs     = 1,
		Diamonds  = 0
	}
}
