/*
 * A PsdCache that never reads stored statistics: LoadItem returns an empty partial record, SavePsd
 * is unsupported, and FlushAllItems writes every cached item through SavePsdCachePartialCopyIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	#region CACHE

	public class PsdPartialCache : PsdCache
	{
		public override PlayersStatisticsData LoadItem(NicknameRoom player)
		{
			return new PlayersStatisticsData
			{
				Player = player,
				IsPartial = true
			};
		}

		public override void SavePsd(PlayersStatisticsData psd)
		{
			throw new NotSupportedException();
		}

		public override void FlushAllItems()
		{
			List<PlayersStatisticsData> itemsToInsert;

			// Snapshot and clear under the lock, so new items gather in the emptied cache while
			// the write runs.
			lock (CachedItems)
			{
				itemsToInsert = CachedItems.Values.ToList();
				CachedItems.Clear();
			}

			int id = IdHelper.GenerateUniqueId();

			using (var commandProvider = new SavePsdCachePartialCopyIn())
			{
				for (int i = 0; i < itemsToInsert.Count; i++)
				{
					LogSessions.Main.IncCounter($"SavedPsd tot = {itemsToInsert.Count}, {id}");
					var item = itemsToInsert[i];
					// Clearing the slot drops the list's reference once the item is taken, and the
					// write happens while holding the item's own lock.
					itemsToInsert[i] = null;
					lock (item)
					{
						commandProvider.Write(item);
					}
				}
			}
		}
	}

	#endregion
}
