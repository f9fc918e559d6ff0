/*
 * Fixed English strings for words used in several places. Each property returns the same literal
 * on every read.
 */
namespace ZenreVex.Properties
{
    /// <summary>
    /// The program's common interface texts.
    /// </summary>
    public static class Common
    {
        public static string All => "all";
        public static string AtLeastOne => "at least one";
        public static string Dynamic => "Dynamic";
        public static string Initial => "Initial";
        public static string Not => "not";
    }
}
