/*
 * Log converter that writes each list item on its own line, returning "null" for a null object and
 * "empty" for a list with no items.
 */
using Common;
using System.Collections;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class ListLogConverter : ILogConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Convert(object obj)
        {
            if (obj == null) return "null";

            string result = null;
            foreach (var item in obj.Cast<IList>())
                result += item.ToString() + "\n";

            // result stays null only when the loop ran zero times.
            if (result == null) return "empty";

            return result.CutLastChar();
        }
    }
}
