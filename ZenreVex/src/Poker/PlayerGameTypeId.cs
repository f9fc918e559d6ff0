/*
 * Value-type key pairing a player's NicknameRoom with a game type id.
 */
namespace ZenreVex.Poker;

public struct PlayerGameTypeId
{
	public NicknameRoom Player;
	public int GameTypeId;
}
