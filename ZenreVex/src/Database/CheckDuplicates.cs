/*
 * Remembers which game numbers have been seen in each room so that repeated hands can be spotted,
 * keeping one HashNumbers set per room behind a single lock. DoesHandsExistsInDb answers from
 * memory. Only when a number is below a set's MinValue does it query the database for the gap and
 * merge the result before checking again. Every new number is recorded, so a second call with the
 * same number returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
	public class CheckDuplicates
	{
		GamenumbersDatabaseProvider gamenumbersDatabaseProvider;

		Dictionary<Rooms, HashNumbers> gamenumbersByRoom;

		public int CashSize { get; private set; }

		public int MaxCashSize { get; set; }

		object locker;

		public CheckDuplicates()
		{
			locker = new object();
			gamenumbersByRoom = new Dictionary<Rooms, HashNumbers>();
			CreateCashes();
			gamenumbersDatabaseProvider = new GamenumbersDatabaseProvider();
		}

		void CreateCashes()
		{
			// Builds one set for every integer from the lowest to the highest Rooms value
			// inclusive, so gaps in the enum also get entries.
			for (int i = EnumHelper.GetValues<Rooms>().Min(x => (int)x); i < EnumHelper.GetValues<Rooms>().Max(x => (int)x) + 1; i++)
			{
				gamenumbersByRoom.Add((Rooms)i, new HashNumbers());
			}
		}

		public bool DoesHandsExistsInDb(Rooms room, long gamenumber)
		{
			lock (locker)
			{
				try
				{
					if (!gamenumbersByRoom[room].Contains(gamenumber))
					{
						// Numbers at or above the cached minimum are treated as new without a
						// database query.
						if (gamenumber < gamenumbersByRoom[room].MinValue)
						{
							var gamenumbers = gamenumbersDatabaseProvider.GetGamenmbBetweenAndPrev(room, gamenumber, gamenumbersByRoom[room].MinValue);

							AddGamenumbers(room, gamenumbers);

							if (gamenumbersByRoom[room].Contains(gamenumber))
							{
								return true;
							}
							else
							{
								gamenumbersByRoom[room].Add(gamenumber);
								return false;
							}
						}
						else
						{
							gamenumbersByRoom[room].Add(gamenumber);
							return false;
						}
					}
					else
					{
						return true;
					}
				}
				catch (Exception ex)
				{
					LogSessions.Import.LogExceptionUnique("in CheckDuplicates.DoesHandsExistsInDb", ex, null, Level.Warning);
					// Any failure reports the hand as already existing.
					return true;
				}
			}
		}

		public void ClearCache()
		{
			lock (locker)
			{
				gamenumbersByRoom.Clear();
				CreateCashes();
			}
		}

		public void CancelCommand()
		{
			// Runs without taking the lock, so it does not wait for a lookup in progress.
			gamenumbersDatabaseProvider.CancelCommand();
		}

		void AddGamenumbers(Rooms room, IEnumerable<long> gamenumbers)
		{
			try
			{
				var hash = gamenumbersByRoom[room];

				if (gamenumbers != null)
				{
					foreach (var gm in gamenumbers)
					{
						if (!hash.Contains(gm))
						{
							hash.Add(gm);
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogSessions.Import.LogExceptionUnique("in CheckDuplicates.AddGamenumbers", ex, null, Level.Warning);
			}
		}

		void AddToCash(Rooms room, long gamenumber)
		{
			gamenumbersByRoom[room].Add(gamenumber);
			CashSize++;

			if (CashSize >= MaxCashSize)
			{
				CashSize = 0;
				gamenumbersByRoom = new Dictionary<Rooms, HashNumbers>();
				CreateCashes();
			}
		}
	}
}
