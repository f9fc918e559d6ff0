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
		private List<PlayerHandsData> players = new List<PlayerHandsData>();

		public event Action<PlayerHandsData> PlayerChanged;
		public event EventHandler DatesRangeChanged;
		public event EventHandler FieldsRangeChanged;
		public event EventHandler NetIncomeMinMaxChanged;
		public event EventHandler FeltStakesChanged;
		public event EventHandler GameTypesChanged;
		public event EventHandler<int> PlayersCountChanged;

		public bool IsLoaded => loaded.IsSet;

		public int PlayersCount
		{
			get { lock (loaded) return players.Count; }
		}

		/// <summary>The cash hands of all players.</summary>
		public int CashHandsCount
		{
			get { lock (loaded) return players.Sum(x => x.WinningsSummary.CashWinData.HandsCount); }
		}

		/// <summary>The tournament hands of all players.</summary>
		public int TourneyHandsCount
		{
			get { lock (loaded) return players.Sum(x => x.WinningsSummary.TournamentsWinData.HandsCount); }
		}

		public bool CashHandsMoreThanTournaments => CashHandsCount > TourneyHandsCount;

		public int GetPlayersCount()
		{
			return PlayersCount;
		}

		public List<PlayerHandsData> GetAllPlayers()
		{
			lock (loaded) return players.ToList();
		}

		/// <summary>The player with the most hands (cash and tournaments); null without players.</summary>
		public PlayerHandsData GetMostActivePlayer()
		{
			lock (loaded) return players.OrderByDescending(x => x.WinningsSummary.TotalHandsCount).FirstOrDefault();
		}

		/// <summary>
		/// Reads the players of the table players, each with the winnings summary of its stored
		/// statistics (players_statistics).
		/// </summary>
		public void Load()
		{
			var summaries = new Dictionary<NicknameRoom, PlayerWinningsSummary>();
			foreach (var item in $"SELECT room_id, nickname, data FROM {PsdCache.TableName}".ExecuteQuery(dr => new { Player = new NicknameRoom(dr.GetString(1), (Rooms)dr.GetInt16(0)), Data = (byte[])dr[2] }))
				summaries[item.Player] = ProtoHelper.Deserialize<PlayersStatisticsData>(item.Data).WinnningsSummary;

			var list = "SELECT room_id, nickname FROM players ORDER BY room_id, nickname".ExecuteQuery(dr => new PlayerHandsData
			{
				Player = new NicknameRoom(dr.GetString(1), (Rooms)dr.GetInt16(0))
			});
			SetSummaries(list, summaries);

			lock (loaded)
				players = list;
			loaded.Set();

			PlayersCountChanged?.Invoke(this, list.Count);
			Workflow.EventAggregator.GetEvent<PlayersrRepositoryReloaded>().Publish(null);
		}

		/// <summary>
		/// Adds the players that an import wrote to the table players (PlayersBaseStatsRepository.FlushChanges)
		/// and are not known yet, without statistics stored (Renew gives them theirs when they are stored).
		/// </summary>
		public void Add(List<NicknameRoom> added)
		{
			List<PlayerHandsData> list;
			int count;
			lock (loaded)
			{
				var known = new HashSet<NicknameRoom>(players.Select(x => x.Player));
				list = added.Where(known.Add).Select(x => new PlayerHandsData { Player = x }).ToList();
				players.AddRange(list);
				count = players.Count;
			}
			if (list.Count == 0)
				return;

			list.ForEach(x => PlayerChanged?.Invoke(x));
			PlayersCountChanged?.Invoke(this, count);
		}

		/// <summary>
		/// Renews the winnings summaries of the players whose statistics were stored (PsdCache's flushes),
		/// as Load reads them, and raises PlayerChanged for them.
		/// </summary>
		public void Renew(IEnumerable<PlayersStatisticsData> stored)
		{
			var summaries = new Dictionary<NicknameRoom, PlayerWinningsSummary>();
			foreach (var psd in stored)
				lock (psd)
					summaries[psd.Player] = psd.WinnningsSummary.CloneByProto();

			List<PlayerHandsData> renewed;
			lock (loaded)
				renewed = SetSummaries(players, summaries);
			renewed.ForEach(x => PlayerChanged?.Invoke(x));
		}

		/// <summary>Gives the players of the list their stored summaries; returns those that got one.</summary>
		private static List<PlayerHandsData> SetSummaries(List<PlayerHandsData> list, Dictionary<NicknameRoom, PlayerWinningsSummary> summaries)
		{
			var renewed = new List<PlayerHandsData>();
			foreach (var player in list)
			{
				PlayerWinningsSummary summary;
				if (summaries.TryGetValue(player.Player, out summary) && summary != null)
				{
					player.WinningsSummary = summary;
					renewed.Add(player);
				}
			}
			return renewed;
		}

		/// <summary>Returns when the first load has ended.</summary>
		public void WaitUntilLoaded()
		{
			loaded.Wait();
		}
	}
}
