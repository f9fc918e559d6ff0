using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        /// <summary>
        /// The single flags set in the value, in ascending order.
        /// </summary>
        public static IEnumerable<DatabaseTypes> GetFlags(this DatabaseTypes databaseTypes)
        {
            return ((DatabaseTypes[])Enum.GetValues(typeof(DatabaseTypes))).Where(x => x != DatabaseTypes.None && databaseTypes.HasFlag(x));
        }
    }
}
