namespace ZenreVex.Properties
{
    /// <summary>
    /// The main window's interface texts.
    /// </summary>
    public static class MainWindow
    {
        public static string Duplicates => "duplicates";
        public static string Hands => "hands";
        public static string HandsPerSecond => "hands/s";
    }
}
