using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Checks a hand against the filters for each player in it.
    /// </summary>
    public class BuildStatsDataHelper
    {
        /// <summary>
        /// One PlayerCheckData per player dealt in, with the filters where the player had an
        /// opportunity; the groups of the postflop diagram are the filter groups whose filter the
        /// player hit. Null for a hand without players.
        /// </summary>
        public BuildStatsHandData GetBuildStatsHandData(Hand hand, List<FilterGroupProxy> filterGroupsToImport, List<FilterCheckProxy> filtersToImport)
        {
            var players = hand.Players?.Where(x => !x.IsSittingOut).ToList();
            if (players == null || players.Count == 0)
                return null;

            var result = new BuildStatsHandData();
            foreach (var player in players)
            {
                var playerCheckData = new PlayerCheckData { Player = player.Nickname.ToNicknameRoom(hand.Room) };
                List<int> hitedGroups = null;

                foreach (var filterCheckProxy in filtersToImport)
                {
                    var checkData = filterCheckProxy.Check(hand, player);
                    if (!checkData.HitCaseOpp.Opp)
                        continue;

                    var postflopGroupsIds = checkData.Filter.GetPostflopGroupsIds();
                    if (!checkData.IsPreflopFilter && postflopGroupsIds.Count > 0)
                    {
                        hitedGroups = hitedGroups ?? filterGroupsToImport
                            .Where(x => x.FilterCheckProxy.Check(hand, player).HitCaseOpp.Hit)
                            .Select(x => x.ShortId)
                            .ToList();
                        checkData.HitedGroups = hitedGroups.Where(postflopGroupsIds.Contains).ToList();
                    }

                    playerCheckData.FilterDatas[filterCheckProxy.FilterId] = checkData;
                }

                result.PlayerDatas.Add(playerCheckData);
            }

            return result;
        }
    }
}
