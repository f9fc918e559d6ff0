using ProtoBuf;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player: the nickname together with the room it belongs to. Equal by both values.
    /// </summary>
    [ProtoContract]
    public struct NicknameRoom : DataView.IPlayersProvider
    {
        [ProtoMember(1)]
        public string Nickname;

        [ProtoMember(2)]
        public Rooms Room;

        public NicknameRoom(string nickname, Rooms room)
        {
            Nickname = nickname;
            Room = room;
        }

        /// <summary>The player alone, as the players of a report or sessions list.</summary>
        public System.Collections.Generic.IEnumerable<NicknameRoom> GetPlayers()
        {
            yield return this;
        }

        public override string ToString()
        {
            return Nickname + " (" + Room + ")";
        }
    }

    public static class NicknameRoomExtensions
    {
        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
        {
            return new NicknameRoom(nickname, room);
        }
    }
}
