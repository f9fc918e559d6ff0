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
    }
}
