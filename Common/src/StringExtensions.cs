using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Common
{
    /// <summary>
    /// String cutting and reading helpers used by the hand-history parsers. "Between" and "From"
    /// helpers return the text without the markers; a marker that is not found throws.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text's lines, with "\r\n" or "\n" endings, blank lines left out.
        /// </summary>
        public static List<string> GetStrokes(this string str)
        {
            return str.Split('\n').Select(x => x.TrimEnd('\r')).Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
        }

        public static string BetweenFirstAndNext(this string str, string start, string end, int startIndex = 0)
        {
            var from = IndexOrThrow(str, start, startIndex) + start.Length;
            var to = IndexOrThrow(str, end, from);
            return str.Substring(from, to - from);
        }

        public static string BetweenFirstAndLast(this string str, string start, string end)
        {
            var from = IndexOrThrow(str, start, 0) + start.Length;
            var to = str.LastIndexOf(end, StringComparison.Ordinal);
            if (to < from)
                throw new ArgumentException(string.Format("\"{0}\" not found after \"{1}\" in \"{2}\"", end, start, str));
            return str.Substring(from, to - from);
        }

        public static string BetweenLastAndLast(this string str, string start, string end)
        {
            var from = str.LastIndexOf(start, StringComparison.Ordinal);
            if (from == -1)
                throw new ArgumentException(string.Format("\"{0}\" not found in \"{1}\"", start, str));
            from += start.Length;
            var to = str.LastIndexOf(end, StringComparison.Ordinal);
            if (to < from)
                throw new ArgumentException(string.Format("\"{0}\" not found after \"{1}\" in \"{2}\"", end, start, str));
            return str.Substring(from, to - from);
        }

        public static string FromFirstToEnd(this string str, string start)
        {
            return str.Substring(IndexOrThrow(str, start, 0) + start.Length);
        }

        public static string FromLastToEnd(this string str, string start)
        {
            var from = str.LastIndexOf(start, StringComparison.Ordinal);
            if (from == -1)
                throw new ArgumentException(string.Format("\"{0}\" not found in \"{1}\"", start, str));
            return str.Substring(from + start.Length);
        }

        /// <summary>
        /// Reads the first number at or after startIndex, skipping what precedes it (currency signs,
        /// brackets). A comma between digits is a thousands separator: "$1,500.25" gives 1500.25.
        /// </summary>
        public static double ReadDouble(this string str, int startIndex = 0)
        {
            var i = Math.Max(startIndex, 0);
            while (i < str.Length && !char.IsDigit(str[i]))
                i++;
            if (i == str.Length)
                throw new FormatException(string.Format("No number after index {0} in \"{1}\"", startIndex, str));

            var chars = new List<char>();
            for (; i < str.Length; i++)
            {
                var c = str[i];
                if (char.IsDigit(c) || (c == '.' && i + 1 < str.Length && char.IsDigit(str[i + 1])))
                    chars.Add(c);
                else if (c == ',' && i + 1 < str.Length && char.IsDigit(str[i + 1]) && chars.Count > 0)
                    continue;
                else
                    break;
            }

            return double.Parse(new string(chars.ToArray()), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the first number after the first occurrence of marker.
        /// </summary>
        public static double ReadDouble(this string str, string marker)
        {
            return str.ReadDouble(IndexOrThrow(str, marker, 0) + marker.Length);
        }

        /// <summary>
        /// The word (up to the next space) right after the first occurrence of prefix, or null.
        /// </summary>
        public static string GetNextWord(this string str, string prefix)
        {
            var from = str.IndexOf(prefix, StringComparison.Ordinal);
            if (from == -1)
                return null;
            from += prefix.Length;
            var to = str.IndexOf(' ', from);
            return to == -1 ? str.Substring(from) : str.Substring(from, to - from);
        }

        /// <summary>
        /// The text with every occurrence of toRemove taken out.
        /// </summary>
        public static string Remove(this string str, string toRemove)
        {
            return str.Replace(toRemove, "");
        }

        public static int CountOf(this string str, char c)
        {
            return str.Count(x => x == c);
        }

        public static int ToInt(string str)
        {
            return int.Parse(str, CultureInfo.InvariantCulture);
        }

        public static string PackIntoRootNode(this string xml)
        {
            return "<root>" + xml + "</root>";
        }

        public static string PackIntoXmlNode(this string xml, string nodeName)
        {
            return "<" + nodeName + ">" + xml + "</" + nodeName + ">";
        }

        public static string CutLastChar(this string str)
        {
            return str.Substring(0, str.Length - 1);
        }

        private static int IndexOrThrow(string str, string marker, int startIndex)
        {
            var index = str.IndexOf(marker, startIndex, StringComparison.Ordinal);
            if (index == -1)
                throw new ArgumentException(string.Format("\"{0}\" not found in \"{1}\"", marker, str));
            return index;
        }
    }
}
