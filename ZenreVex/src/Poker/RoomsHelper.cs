using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The rooms whose hand histories ParseManager parses.
    /// </summary>
    public static class RoomsHelper
    {
        public static readonly List<Rooms> AllSupportedRooms = new List<Rooms>
        {
            Rooms.PokerStars, Rooms.PartyPoker, Rooms.Ongame, Rooms.IPoker, Rooms.Pacific, Rooms.FullTiltPoker
        };
    }
}
