/*
 * Normal is 1, Turbo 2 and SuperTurbo 3; no member is 0.
 */
namespace ZenreVex.Poker
{
	public enum TournamentSpeedTypes
	{
        Normal = 1, Turbo, SuperTurbo
	}
}
