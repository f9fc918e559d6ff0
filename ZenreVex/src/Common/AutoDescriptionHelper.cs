using System;
using System.Globalization;

namespace ZenreVex.Common
{
    /// <summary>
    /// Texts for model values that have no description of their own: a range as "name: from - to".
    /// </summary>
    public static class AutoDescriptionHelper
    {
        /// <summary>
        /// The description of a range field: its name, a text property of type named like the
        /// field when it has one, then the range.
        /// </summary>
        public static string GetRangeDescription(Range range, string fieldName, Type type)
        {
            var property = type.GetProperty(fieldName, typeof(string));
            var name = property != null && property.GetGetMethod()?.IsStatic == true ? (string)property.GetValue(null) : fieldName;
            return range.GetDescription(name);
        }

        /// <summary>
        /// "name: left - right", or "name: left+" when the range is open on the right; the ends
        /// rounded to at most digits decimals.
        /// </summary>
        public static string GetDescription(this Range range, string name, int digits = 2)
        {
            var format = "0." + new string('#', digits);
            var left = range.Left.ToString(format, CultureInfo.InvariantCulture);
            if (double.IsPositiveInfinity(range.Right))
                return name + ": " + left + "+";
            return name + ": " + left + " - " + range.Right.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
