using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	/// <summary>
	/// The players' base stats (VPIP, PFR, limps, hands) of the table players, kept in memory: the
	/// import adds each new hand's stats (UpdateBaseStats), and FlushChanges writes the new and the
	/// changed players. Safe for concurrent calls.
	/// </summary>
	public class PlayersBaseStatsRepository
	{
		private readonly Dictionary<NicknameRoom, Player> players = new Dictionary<NicknameRoom, Player>();
		private readonly HashSet<Player> newPlayers = new HashSet<Player>();
		private readonly HashSet<Player> changedPlayers = new HashSet<Player>();
		private Task loadingTask;

		public bool IsLoaded { get; private set; }

		public int Count
		{
			get { lock (players) return players.Count; }
		}

		/// <summary>Loads the stored players on a background task; PlayerBaseStatsLoaded tells the count.</summary>
		public void LoadInBackground()
		{
			loadingTask = Task.Factory.StartNew(Load);
		}

		/// <summary>Returns when the loading started by LoadInBackground has ended (at once if none).</summary>
		public void WaitLoadingPlayers()
		{
			loadingTask?.Wait();
		}

		public void Load()
		{
			var loaded = "SELECT room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands FROM players".ExecuteQuery(dr => new Player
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

			int count;
			lock (players)
			{
				foreach (var player in loaded)
				{
					var key = new NicknameRoom(player.Nickname, player.Room);
					Player existing;
					// A player added by an import while loading is in the table already: its new
					// counts go onto the stored ones and it is written as a change.
					if (players.TryGetValue(key, out existing))
					{
						Add(existing.BaseStats, player.BaseStats);
						existing.BaseStats = player.BaseStats;
						newPlayers.Remove(existing);
						changedPlayers.Add(existing);
					}
					else
					{
						players.Add(key, player);
					}
				}

				count = players.Count;
				IsLoaded = true;
			}

			Workflow.EventAggregator.GetEvent<PlayerBaseStatsLoaded>().Publish(count);
		}

		/// <summary>The player's stats; null for a player not known.</summary>
		public PlayerBaseStatsData Get(string nickname, Rooms room)
		{
			lock (players)
			{
				Player player;
				return players.TryGetValue(new NicknameRoom(nickname, room), out player) ? player.BaseStats : null;
			}
		}

		public void UpdateBaseStats(PlayerBaseStatsData data, Rooms room)
		{
			UpdateBaseStats(data.Nickname, room, data.DidVpip, data.DidPfr, data.VpipOpp, data.DidLimp, data.LimpOpp);
		}

		/// <summary>Adds one hand of the player.</summary>
		public void UpdateBaseStats(string nickname, Rooms room, bool didVpip, bool didPfr, bool vpipOpp, bool didLimp, bool limpOpp)
		{
			lock (players)
			{
				var key = new NicknameRoom(nickname, room);
				Player player;
				if (!players.TryGetValue(key, out player))
				{
					player = new Player { Room = room, Nickname = nickname, BaseStats = new PlayerBaseStatsData { Nickname = nickname } };
					players.Add(key, player);
					newPlayers.Add(player);
				}
				else if (!newPlayers.Contains(player))
				{
					changedPlayers.Add(player);
				}

				var bs = player.BaseStats;
				bs.Hands++;
				if (didVpip) bs.VpipCases++;
				if (didPfr) bs.PfrCases++;
				if (vpipOpp) bs.VpipOpps++;
				if (didLimp) bs.LimpCases++;
				if (limpOpp) bs.LimpOpps++;
			}
		}

		/// <summary>Writes the players added and changed since the last flush; the added ones go to PlayersRepository.</summary>
		public void FlushChanges()
		{
			List<NicknameRoom> added;
			lock (players)
			{
				var insert = new InsertPlayersCash();
				foreach (var player in newPlayers)
					insert.Add(player);
				var update = new UpdatePlayersCash();
				foreach (var player in changedPlayers)
					update.Add(player);

				insert.Execute();
				update.Execute();
				added = newPlayers.Select(x => new NicknameRoom(x.Nickname, x.Room)).ToList();
				newPlayers.Clear();
				changedPlayers.Clear();
			}
			Workflow.Get<PlayersRepository>()?.Add(added);
		}

		private static void Add(PlayerBaseStatsData from, PlayerBaseStatsData to)
		{
			to.VpipCases += from.VpipCases;
			to.PfrCases += from.PfrCases;
			to.VpipOpps += from.VpipOpps;
			to.LimpCases += from.LimpCases;
			to.LimpOpps += from.LimpOpps;
			to.Hands += from.Hands;
		}
	}
}
