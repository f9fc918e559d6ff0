/*
 * Fixed English labels for the HUD and popup editor. Each property returns a constant literal.
 */
namespace ZenreVex.Properties
{
    /// <summary>
    /// The HUD and popup editor's interface texts.
    /// </summary>
    public static class PopupHudEditor
    {
        public static string DoNotShow => "Do not show";
        public static string DontShowWhenPlayerHits => "Don't show when the player hits";
        public static string HerosPosition => "Hero's position";
        public static string InitialStacksize => "Initial stack size";
        /// <summary>
        /// Ends with a colon because it introduces the list of filters that follows it.
        /// </summary>
        public static string OfTheFollowingFilters => "of the following filters:";
        public static string PlayerPosition => "Player's position";
        public static string ShowOn => "Show on";
        public static string ShowWhenPlayerHits => "Show when the player hits";
    }
}
