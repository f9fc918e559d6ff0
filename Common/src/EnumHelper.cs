using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// All members of the enum in declaration (value) order.
        /// </summary>
        public static List<T> GetValues<T>() where T : struct, Enum
        {
            return ((T[])Enum.GetValues(typeof(T))).ToList();
        }
    }
}
