/*
 * Builds a SQL query that fetches hand histories for a list of ids and returns the rows in the
 * order the ids were given.
 */
using System.Collections.Generic;
using System.Text;

namespace ZenreVex.Database
{
    public class QueryHelper
    {
        public static string GetHandsQueryString(IEnumerable<int> handIds)
        {
            var sb = new StringBuilder();
            foreach (var id in handIds)
            {
                sb.Append(id);
                sb.Append(",");
            }
            // Drops the trailing comma. With no ids, Length is 0 and Remove throws
            // ArgumentOutOfRangeException.
            sb.Remove(sb.Length - 1, 1);
            var sb2 = new StringBuilder("select hh_id, room_id,hh from handhistory WHERE hh_id IN (");
            sb2.Append(sb);
            // POSITION of ',id,' within the wrapped id list sorts the rows. For example, ids 7,3
            // give ',7,3,': 7 is found at position 1 and 3 at position 3, so 7 comes first.
            sb2.Append(") ORDER BY POSITION(',' || hh_id::text || ',' in ',");
            sb2.Append(sb);
            sb2.Append(",')");
            return sb2.ToString();
        }
    }
}
