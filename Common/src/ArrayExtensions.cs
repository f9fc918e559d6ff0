/*
 * Gets an array's second-to-last element; shorter arrays throw.
 */
namespace Common
{
    public static class ArrayExtensions
    {
        public static string Penult(this string[] array)
        {
            return array[array.Length - 2];
        }
    }
}
