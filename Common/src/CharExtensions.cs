/*
 * True only for a period or comma; every other character gives false.
 */
namespace Common
{
    public static class CharExtensions
    {
        public static bool IsPointOrComma(this char c)
        {
            return c == '.' || c == ',';
        }
    }
}
