/*
 * Holds fixed English interface texts for poker terms as a static class whose read-only properties
 * each return one literal, the same string on every call and with no lookup or state. Where a
 * property's name and its text differ, the text is what the user sees.
 */
namespace ZenreVex.Properties
{
    /// <summary>
    /// The program's poker interface texts.
    /// </summary>
    public static class Poker
    {
        public static string Opportunities => "Opportunities";
        public static string Rooms => "Rooms";
        public static string UnknownBuyin => "Unknown buy-in";
        public static string Room => "Room";
        public static string FishCount => "Fish count";
        public static string BigBlindSize => "Big blind size";
        public static string PlayersInHand => "Players in hand";
        public static string TableSize => "Table size";
        public static string DistanceToFish => "Distance to fish";
        public static string FishVpip => "Fish VPIP";
        public static string CurrentSessionLengthMinutes => "Current session length, minutes";
        /// <summary>
        /// The text is "Fast", not a word taken from the property's name.
        /// </summary>
        public static string IsZoom => "Fast";
        public static string IsCap => "Cap";
        public static string IsLimit => "Limit";
        public static string IsPotLimit => "Pot limit";
        public static string IsNoLimit => "No limit";
        public static string IsHoldem => "Hold'em";
        public static string IsOmaha => "Omaha";
        public static string Rebuys => "Rebuys";
        public static string WentToShowdown => "Went to showdown";
        public static string BlindPostersOutOfQueue => "Blinds posted out of queue";
        public static string WonHand => "Won hand";
        public static string IsInPositionFlop => "In position on the flop";
        public static string IsOutOfPositionOnFlop => "Out of position on the flop";
        public static string Positions => "Positions";
        /// <summary>
        /// Unlike the other texts here, this one is all lowercase.
        /// </summary>
        public static string FirstRaiserPositionLower => "first raiser's position";
        public static string BuyIn => "Buy-in";
        /// <summary>
        /// The unit, big blinds, is written into the text as "BB".
        /// </summary>
        public static string InitialTrnyStacksizeInBb => "Initial stack size, BB";
        public static string TotalPlayerInTrny => "Players in tournament";
        public static string HasBounty => "Bounty";
    }
}
