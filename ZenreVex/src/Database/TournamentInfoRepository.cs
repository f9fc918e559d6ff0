/*
 * Keeps one TournamentInfo record per tournament id, built from imported hands and stored through
 * the base class keyed by Id. A tourney hand either creates the record from its tournament data or
 * refines an existing one. The starting stack and big blind are set from the first hand whose
 * stacks look unaltered, and the player count grows with the highest place seen. Clearing
 * statistics clears and saves the records.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ZenreVex.Database
{
    public class TournamentInfoRepository : EntitiesToSingleBlob<TournamentInfo>
    {
        private readonly object lockObject = new object();

        public TournamentInfoRepository() : base(x => x.Id)
        {
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(OnClearRequested);
        }

        public void OnHandImported(Hand hand)
        {
            if (hand.IsTourney == false)
            {
                return;
            }

            // Get and AddOrUpdate run under one lock, so two hands of the same tournament cannot
            // both create a fresh record.
            lock (lockObject)
            {
                var info = Get(hand.TournamentInfo.TournamentId);

                if (info == null)
                {
                    info = new TournamentInfo()
                    {
                        Id = hand.TournamentInfo.TournamentId,
                        BuyIn = (float)hand.TournamentInfo.BuyIn + (float)hand.TournamentInfo.Rake,
                        Rake = (float)hand.TournamentInfo.Rake,
                        SpeedType = hand.TournamentInfo.SpeedType,
                        TableSize = hand.TableSize,
                        Room = hand.Room,
                        Currency = hand.TournamentInfo.Currency,
                        HasBounty = hand.TournamentInfo.HasBounty,
                        IsDoubleOrNothing = hand.TournamentInfo.IsDoubleOrNothing,
                        IsOmaha = hand.IsOmaha,
                        IsLimit = hand.IsLimit
                    };
                }

                // Zero means not yet known; once set, the value is not recomputed.
                if (info.InitialStacksize == 0)
                {
                    if (IsDuplicateStackSizeDetected(hand) == false)
                    {
                        // Dividing by one plus the rebuy count strips rebuys, e.g. 4500 chips
                        // after 2 rebuys gives 1500; the smallest result across players is kept.
                        info.InitialStacksize = (short)hand.Players.Min(x => x.InitialStacksize / (1 + x.TournamentInfo.RebuysCount));
                        info.InitialBbAmount = (short)hand.BBAmount;
                    }
                }

                // Places only raise the count, e.g. a place of 9 lifts a stored 6 to 9.
                info.TotalPlayers = Math.Max(info.TotalPlayers, hand.Players.Max(x => x.TournamentInfo.Place));
                info.DetectIsMtt(hand);

                AddOrUpdate(info);
            }
        }

        private static bool IsDuplicateStackSizeDetected(Hand hand)
        {
            // True when any stack is not a multiple of 100 or of the big blind, e.g. 1510 with a
            // big blind of 20, so that hand does not set the starting stack.
            return hand.Players.Any(x => (int)x.InitialStacksize % 100 != 0 || ((int)x.InitialStacksize % (int)hand.BBAmount) != 0);
        }

        private void OnClearRequested(object payload)
        {
            ClearAndSave();
        }
    }
}
