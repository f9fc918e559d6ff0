/*
 * Two values: Trips is 0 and Set is 1.
 */
namespace ZenreVex.Poker
{
	public enum TripsTypes
	{
		Trips,
		Set
	}
}
