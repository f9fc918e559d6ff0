/*
 * Keeps one PlayerTournamentSummary per tournament id and builds them up from parsed data: rebuy
 * counts, prize and place results, hand counts with first and last hand dates, and merges from
 * another collection. Each mutator looks up the tournament entry and either changes it in place or
 * creates a new entry carrying only the fields that call knows, so the calls can come in any
 * order. Every public method takes the private lock. Only the Summaries dictionary is a protobuf
 * member, so the lock object is created fresh on each instance rather than restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerTournamentSummaries
    {
        /// <summary>
        /// Keyed by TournamentId. Each value's TournamentId matches its key because every insert
        /// below sets both from the same id.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<long, PlayerTournamentSummary> Summaries = new Dictionary<long, PlayerTournamentSummary>();

        /// <summary>
        /// Monitor locks are re-entrant, which lets Add call GetSummary while already holding this
        /// lock.
        /// </summary>
        private readonly object _syncRoot = new object();

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerTournamentSummary GetSummary(long tournamentId)
        {
            lock (_syncRoot)
            {
                return Summaries.GetValue(tournamentId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PlayerTournamentSummary> GetAllSummaries()
        {
            lock (_syncRoot)
            {
                // Copies the values into a new list under the lock, so callers can enumerate it
                // after the lock is released.
                return Summaries.Values.ToList();
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<PlayerTournamentSummary> GetAllSummariesSorted()
		{
			lock (_syncRoot)
			{
				// Entries created by IncrementRebuys or UpdateSummary alone still hold the default
				// DateStart, so they sort first.
				return Summaries.Values.OrderBy(x => x.DateStart).ToList();
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementRebuys(long tournamentId, int rebuysCount)
        {
            lock (_syncRoot)
            {
                PlayerTournamentSummary summary;

                if (Summaries.TryGetValue(tournamentId, out summary))
                {
                    // The count is stored as a short, so the int argument is narrowed on each
                    // call; values outside short range wrap.
                    summary.RebuysCount += (short) rebuysCount;
                }
                else
                {
                    Summaries.Add(tournamentId, new PlayerTournamentSummary
                                                {
                                                    TournamentId = tournamentId,
                                                    RebuysCount = (short) rebuysCount,
                                                });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateSummary(long tournamentId, double prize, int place, double bounty)
        {
            lock (_syncRoot)
            {
                PlayerTournamentSummary summary;

                if (Summaries.TryGetValue(tournamentId, out summary))
                {
                    // A place of 0 leaves any earlier place in place, so a later call that carries
                    // only money does not erase it.
                    if (place != 0)
                        summary.Place = place;

                    // Prize and bounty are summed into the same Prize field; values that
                    // IsAlmostZero treats as zero are skipped.
                    if (!prize.IsAlmostZero())
                        summary.Prize += (float)prize;

                    if (!bounty.IsAlmostZero())
                        summary.Prize += (float)bounty;
                }
                else
                {
                    Summaries.Add(tournamentId, new PlayerTournamentSummary
                                                {
                                                    TournamentId = tournamentId,
                                                    Place = place,
                                                    Prize = (float)(prize + bounty),
                                                });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHandsCountAndDates(Hand hand)
        {
            lock (_syncRoot)
            {
                PlayerTournamentSummary summary;

                if (Summaries.TryGetValue(hand.TournamentInfo.TournamentId, out summary))
                {
                    ++summary.HandsCount;
                    // A default DateStart means no hand has been recorded yet, for example when
                    // the entry was created by IncrementRebuys. It is replaced outright because
                    // taking the minimum with the default value would keep the default.
                    summary.DateStart = summary.DateStart != default(DateTime) ? 
                        DateTimeHelper.Min(summary.DateStart, hand.DatePlayed) : 
                        hand.DatePlayed;
                    // No default check is needed here, because default(DateTime) is the smallest
                    // DateTime and any played date is at least as large.
                    summary.DateEnd = DateTimeHelper.Max(summary.DateEnd, hand.DatePlayed);
                }
                else
                {
                    Summaries.Add(hand.TournamentInfo.TournamentId, 
                        new PlayerTournamentSummary
                        {
                            TournamentId = hand.TournamentInfo.TournamentId,
                            HandsCount = 1,
                            DateStart = hand.DatePlayed,
                            DateEnd = hand.DatePlayed
                        });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerTournamentSummaries summaries)
        {
            lock (_syncRoot)
            {
                // Reads the other collection's dictionary without taking that collection's lock.
                foreach (var summary in summaries.Summaries.Values)
                {
                    var summaryI = GetSummary(summary.TournamentId);

                    if (summaryI != null)
                        summaryI.Add(summary);
                    else
                        Summaries.Add(summary.TournamentId, summary);
                }
            }
        }

        #endregion
    }
}
