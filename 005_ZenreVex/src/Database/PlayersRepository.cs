using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The list of known players, loaded from the table players (DatabaseModule starts Load on a
	/// background task). PlayersrRepositoryReloaded is published after each load.
	/// </summary>
	public class PlayersRepository
	{
		private readonly ManualResetEventSlim loaded = new ManualResetEventSlim(false);
		private List<Player> players = new List<Player>();

		public event EventHandler<int> PlayersCountChanged;

		public bool IsLoaded => loaded.IsSet;

		public int PlayersCount
		{
			get { lock (loaded) return players.Count; }
		}

		public int GetPlayersCount()
		{
			return PlayersCount;
		}

		public List<Player> GetAllPlayers()
		{
			lock (loaded) return players.ToList();
		}

		public void Load()
		{
			var list = "SELECT room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players ORDER BY room_id, nickname".ExecuteQuery(dr => new Player
			{
				Room = (Rooms)dr.GetInt16(0),
				Nickname = dr.GetString(1),
				BaseStats = new PlayerBaseStatsData
				{
					Nickname = dr.GetString(1),
					VpipCases = dr.GetInt32(2),
					PfrCases = dr.GetInt32(3),
					VpipOpps = dr.GetInt32(4),
					LimpCases = dr.GetInt32(5),
					LimpOpps = dr.GetInt32(6),
					Hands = dr.GetInt32(7)
				}
			});

			lock (loaded)
				players = list;
			loaded.Set();

			PlayersCountChanged?.Invoke(this, list.Count);
			Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(null);
		}

		/// <summary>Returns when the first load has ended.</summary>
		public void WaitUntilLoaded()
		{
			loaded.Wait();
		}
	}
}
