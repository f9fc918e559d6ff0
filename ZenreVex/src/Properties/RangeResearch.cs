/*
 * Fixed English messages and labels for range research. Both Msg texts tell the user what to do
 * next.
 */
namespace ZenreVex.Properties
{
    /// <summary>
    /// The range research's interface texts.
    /// </summary>
    public static class RangeResearch
    {
        public static string EmptyDatabaseMsg => "The database holds no hands yet: import hands first.";
        public static string PlayersFound => "players found";
        public static string VerifyExpressoinMsg => "The expression is not valid: correct it and verify it again.";
    }
}
