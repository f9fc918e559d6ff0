/*
 * Batches players' base-stat rows into one multi-row INSERT whose parameter names are numbered
 * across the whole batch, so every row's placeholders stay distinct; Execute runs the statement
 * once and then resets the batch for reuse.
 */
using System.Collections.Generic;
using System.Text;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
	/// <summary>
	/// Gathers players and writes them into the table players in one statement: Add builds each
	/// player's row (GetBulkStr), Execute runs GetQuery with the rows' values as parameters.
	/// </summary>
	public class InsertPlayersCash
	{
		private readonly StringBuilder bulk = new StringBuilder();
		private readonly List<NpgsqlParameter> parameters = new List<NpgsqlParameter>();

		public int Count { get; private set; }

		public virtual void Add(Player player)
		{
			GetBulkStr(player);
			Count++;
		}

		public virtual void GetBulkStr(Player player)
		{
			// n is the number of parameters already added, so the k-th player (counting from 0)
			// uses @p(8k) to @p(8k+7); for example, the second player gets @p8 to @p15.
			var n = parameters.Count;
			// The first row has no leading comma and later rows are joined by one, which keeps the
			// VALUES list valid SQL.
			bulk.Append(bulk.Length == 0 ? "\n(" : ",\n(");
			for (var i = 0; i < 8; i++)
				bulk.Append(i == 0 ? "@p" : ",@p").Append(n + i);
			bulk.Append(")");

			var bs = player.BaseStats;
			// These parameters must follow the column order of GetQuery: room, nickname, then the
			// six counts.
			parameters.Add(new NpgsqlParameter("p" + n, NpgsqlDbType.Smallint) { Value = (short)player.Room });
			parameters.Add(new NpgsqlParameter("p" + (n + 1), NpgsqlDbType.Text) { Value = player.Nickname });
			parameters.Add(new NpgsqlParameter("p" + (n + 2), bs.VpipCases));
			parameters.Add(new NpgsqlParameter("p" + (n + 3), bs.PfrCases));
			parameters.Add(new NpgsqlParameter("p" + (n + 4), bs.VpipOpps));
			parameters.Add(new NpgsqlParameter("p" + (n + 5), bs.LimpCases));
			parameters.Add(new NpgsqlParameter("p" + (n + 6), bs.LimpOpps));
			parameters.Add(new NpgsqlParameter("p" + (n + 7), bs.Hands));
		}

		public virtual string GetQuery()
		{
			return "INSERT INTO players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands) VALUES" + bulk;
		}

		public virtual void Execute()
		{
			// An empty batch would leave "VALUES" with no rows behind it, so nothing is sent.
			if (Count <= 0)
				return;

			using (var connection = ConnectionProvider.GetOpened())
			using (var command = new NpgsqlCommand(GetQuery(), connection))
			{
				command.Parameters.AddRange(parameters.ToArray());
				command.ExecuteNonQuery();
			}

			// The batch is cleared only after the statement has run; if ExecuteNonQuery throws,
			// the rows and parameters stay in place.
			bulk.Clear();
			parameters.Clear();
			Count = 0;
		}
	}
}
