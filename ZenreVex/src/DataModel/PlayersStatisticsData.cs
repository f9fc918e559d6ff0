using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One player's statistics: a StatData per filter and game type (and the same against the hero),
    /// hands per game type, winnings, tournament records and the player's hands for reports. The
    /// instance is the lock for changing it (BuildStatsHelper).
    /// </summary>
    [ProtoContract]
    public class PlayersStatisticsData
    {
        [ProtoIgnore]
        public NicknameRoom Player;

        /// <summary>
        /// A part of the statistics built in memory only (PsdPartialCache), to be added to the stored one.
        /// </summary>
        [ProtoIgnore]
        public bool IsPartial;

        [ProtoIgnore]
        public bool IsChangedByAutoImport;

        [ProtoMember(1)]
        public int TotalHandsCount;

        /// <summary>
        /// Stats by filter and game type, keyed by GetKey.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<long, StatData> FilterStatDatas = new Dictionary<long, StatData>();

        [ProtoMember(3)]
        public Dictionary<long, StatData> HerosFilterStatDatas = new Dictionary<long, StatData>();

        [ProtoMember(4)]
        public List<GameTypeData> GameTypeDatas = new List<GameTypeData>();

        [ProtoMember(5)]
        public List<GameTypeData> HerosGameTypeDatas = new List<GameTypeData>();

        [ProtoMember(6)]
        public PlayerWinningsSummary WinnningsSummary = new PlayerWinningsSummary();

        [ProtoMember(7)]
        public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries();

        [ProtoMember(8)]
        public List<ReportHandData> HandsData = new List<ReportHandData>();

        /// <summary>
        /// Stats changed since the statistics were loaded (auto-import), by the same keys; not stored.
        /// </summary>
        [ProtoIgnore]
        public Dictionary<long, StatData> CachedFilterStatDatas = new Dictionary<long, StatData>();

        [ProtoIgnore]
        public Dictionary<long, StatData> CachedHerosFilterStatDatas = new Dictionary<long, StatData>();

        public static long GetKey(int filterId, int gameTypeOptionId)
        {
            return ((long)filterId << 32) | (uint)gameTypeOptionId;
        }

        public StatData GetFilterStatData(int filterId, int gameTypeOptionId)
        {
            StatData statData;
            return FilterStatDatas.TryGetValue(GetKey(filterId, gameTypeOptionId), out statData) ? statData : null;
        }

        public StatData GetFilterStatDataOrCreate(int filterId, int gameTypeOptionId)
        {
            return GetOrCreate(FilterStatDatas, filterId, gameTypeOptionId);
        }

        public StatData GetHerosFilterStatDataOrCreate(int filterId, int gameTypeOptionId)
        {
            return GetOrCreate(HerosFilterStatDatas, filterId, gameTypeOptionId);
        }

        public void UpdateFilterStat(StatData statData, CheckFilterData checkData)
        {
            statData.Update(checkData);
        }

        public void UpdateCachedFilterStatData(int filterId, int gameTypeOptionId, CheckFilterData checkData)
        {
            GetOrCreate(CachedFilterStatDatas, filterId, gameTypeOptionId).Update(checkData);
        }

        public void UpdateCachedHerosFilterStatData(int filterId, int gameTypeOptionId, CheckFilterData checkData)
        {
            GetOrCreate(CachedHerosFilterStatDatas, filterId, gameTypeOptionId).Update(checkData);
        }

        public GameTypeData GetGameTypeDateOrCreate(int gameTypeOptionId)
        {
            return GetOrCreate(GameTypeDatas, gameTypeOptionId);
        }

        /// <summary>
        /// The player's statistics in one game type, as the stats views read them (by filter id).
        /// </summary>
        public GameTypeStatData GetGameTypeStatData(int gameTypeOptionId)
        {
            var result = new GameTypeStatData
            {
                GameTypeOptionId = gameTypeOptionId,
                HandsCount = GameTypeDatas.FirstOrDefault(x => x.GameTypeOptionId == gameTypeOptionId)?.HandsCount ?? 0
            };
            foreach (var pair in FilterStatDatas)
                if ((uint)pair.Key == (uint)gameTypeOptionId)
                    result.FilterStatDatas[(int)(pair.Key >> 32)] = pair.Value;
            return result;
        }

        public GameTypeData GetHerosGameTypeDateOrCreate(int gameTypeOptionId)
        {
            return GetOrCreate(HerosGameTypeDatas, gameTypeOptionId);
        }

        public void Add(ReportHandData reportHandData)
        {
            HandsData.Add(reportHandData);
        }

        public void IncrementCashWinData(PlayerStatisticsWinData winData)
        {
            WinnningsSummary.CashWinData.Add(winData);
        }

        /// <summary>
        /// The game type of tournaments (isTourney) or cash games with the most hands of the player;
        /// null without any.
        /// </summary>
        public GameTypeOption GetMajorGameType(bool isTourney)
        {
            return GameTypeDatas
                .Where(x => x.HandsCount > 0)
                .OrderByDescending(x => x.HandsCount)
                .Select(x => GameTypeHelper.GameTypeOptions.FirstOrDefault(o => o.Id == x.GameTypeOptionId))
                .FirstOrDefault(x => x != null && x.GameType.IsTourney == isTourney);
        }

        private static StatData GetOrCreate(Dictionary<long, StatData> statDatas, int filterId, int gameTypeOptionId)
        {
            var key = GetKey(filterId, gameTypeOptionId);
            StatData statData;
            if (!statDatas.TryGetValue(key, out statData))
                statDatas.Add(key, statData = new StatData());
            return statData;
        }

        private static GameTypeData GetOrCreate(List<GameTypeData> gameTypeDatas, int gameTypeOptionId)
        {
            var gameTypeData = gameTypeDatas.FirstOrDefault(x => x.GameTypeOptionId == gameTypeOptionId);
            if (gameTypeData == null)
                gameTypeDatas.Add(gameTypeData = new GameTypeData { GameTypeOptionId = gameTypeOptionId });
            return gameTypeData;
        }
    }
}
