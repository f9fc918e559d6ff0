/*
 * Collects distinct players and turns their base statistics into one PostgreSQL UPDATE ... FROM
 * (VALUES ...) statement that matches rows on room id and nickname. Add records each player once,
 * GetQuery renders the set, and Execute runs only when something was collected, then empties the
 * set.
 */
using System.Collections.Generic;
using System.Text;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	public class UpdatePlayersCash : InsertPlayersCash
	{
		HashSet<Player> toUpdate = new HashSet<Player>();

		public override void Add(Player player)
		{
			base.Add(player);

			if (toUpdate.Contains(player))
			{
				return;
			}

			toUpdate.Add(player);
		}

		/// <summary>
		/// Empty override: this class adds no per-player text here.
		/// </summary>
		public override void GetBulkStr(Player player)
		{
		}

		public override void Execute()
		{
			if (toUpdate.Count <= 0)
			{
				return;
			}

			base.Execute();

			// Cleared only after base.Execute returns, so a throw leaves the players queued.
			toUpdate.Clear();
		}

		public override string GetQuery()
		{
			var sb = new StringBuilder();

			sb.Append("\r\nUPDATE players SET\r\nvpip_cases =insvalues.vpip_cases,\r\npfr_cases = insvalues.pfr_cases,\r\nvpip_opps = insvalues.vpip_opps,\r\nlimp_cases = insvalues.limp_cases,\r\nlimp_opps = insvalues.limp_opps,\r\nhands = insvalues.hands\r\nFROM( VALUES\r\n");

			// Despite its name, first is true once a row has been written; with two players the
			// text becomes \n(...) followed by ,\n(...).
			bool first = false;

			foreach (var player in toUpdate)
			{
				if (first)
				{
					sb.Append(",\n(");
				}
				else
				{
					sb.Append("\n(");
					first = true;
				}

				sb.Append((int)player.Room);
				sb.Append(",'");
				sb.Append(global::Common.PgDatabaseHelper.ReplacePgChars(player.Nickname));
				sb.Append("',");
				sb.Append(player.BaseStats.VpipCases);
				sb.Append(",");
				sb.Append(player.BaseStats.PfrCases);
				sb.Append(",");
				sb.Append(player.BaseStats.VpipOpps);
				sb.Append(",");
				sb.Append(player.BaseStats.LimpCases);
				sb.Append(",");
				sb.Append(player.BaseStats.LimpOpps);
				sb.Append(",");
				sb.Append(player.BaseStats.Hands);
				sb.Append(")");
			}

			sb.Append(") as insvalues (room_id, nickname, vpip_cases, pfr_cases, vpip_opps,limp_cases, limp_opps, hands)\r\nWHERE \r\nplayers.room_id = insvalues.room_id AND players.nickname = insvalues.nickname");

			return sb.ToString();
		}
	}
}
