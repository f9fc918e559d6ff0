/*
 * Merges one player's filter check results into that player's statistics. It is the same filter
 * step HandleHand uses, but without counts, cache updates, events or locking. Each slot is keyed
 * by filter id and by the game type option of the hand stored in that entry.
 */
namespace ZenreVex.Import
{
    using System.Runtime.CompilerServices;

    using ZenreVex.DataModel;

    public class PlayerStatisticsDataHelper
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveCheckData(PlayersStatisticsData psd, PlayerCheckData playerCheckData)
        {
            foreach (var filterDatas in playerCheckData.FilterDatas)
            {
                var filterStatData = psd.GetFilterStatDataOrCreate(filterDatas.Key, filterDatas.Value.Hand.GameTypeOption.Id);
                psd.UpdateFilterStat(filterStatData, filterDatas.Value);
            }
        }

        #endregion
    }
}
