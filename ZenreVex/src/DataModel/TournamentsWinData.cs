/*
 * Accumulates totals across finished tournaments: prize money, buy-ins, a completed count, hands
 * and a running mean of per-tournament ROI. Each update adds money only when the buy-in is
 * positive, while the completed count still grows for every finished tournament. Later averaging
 * therefore divides by tournaments that added no ROI term. The currency shown is always the
 * configured main currency; Add(summary, …) converts amounts into the currency passed in.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class TournamentsWinData
    {
        [ProtoMember(1)]
        public double Prizes { get; private set; }

        [ProtoMember(3)]
        public double BuyIns { get; private set; }

        [ProtoMember(4)]
        public int CompletedTournamentsCount { get; private set; }

        [ProtoMember(5)]
        public int HandsCount { get; set; }

        /// <summary>
        /// Stored as a fraction, for example 0.25 for a 25% return, and kept as the mean of each
        /// tournament's (prize - buyIn) / buyIn.
        /// </summary>
        [ProtoMember(6)]
        public double Roi { get; private set; }

        #region Helpers

        public Currencies Currency => ConfigCurrencies.I.MainCurrency;
        /// <summary>
        /// A NaN Roi is shown as 0.
        /// </summary>
        public double RoiInPercents => !double.IsNaN(Roi) ? Roi * 100 : 0;
        public double NetWon => Prizes - BuyIns;

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFinishedTournament(double prize, double buyInSum)
        {
            if (buyInSum > 0)
            {
                Prizes += prize;
                BuyIns += buyInSum;

                // Folds the new tournament into the running mean. For example, Roi 0.5 over 1
                // tournament, then prize 30 and buyInSum 10, gives (0.5*1 + 2) / 2 = 1.25.
                Roi = (Roi * CompletedTournamentsCount + (prize - buyInSum) / buyInSum) / (CompletedTournamentsCount + 1);
            }

            // This step runs even when buyInSum is not positive, so the tournament is counted
            // without changing Prizes, BuyIns or Roi.
            var completedTournamentsCount = CompletedTournamentsCount;
            CompletedTournamentsCount = completedTournamentsCount + 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBounty(double bounty, double buyIn)
        {
            if (buyIn > 0)
            {
                Prizes += bounty;

                // Adds bounty / buyIn to the summed ROI and divides by the same count, because the
                // bounty belongs to a tournament that was already counted.
                Roi = (Roi * CompletedTournamentsCount + bounty / buyIn) / CompletedTournamentsCount;
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDidRebuy(double buyIn)
        {
            if (buyIn > 0)
            {
                BuyIns += buyIn;

                Roi = (Roi * CompletedTournamentsCount - 1) / CompletedTournamentsCount;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(TournamentsWinData data)
        {
            if (data.BuyIns > 0)
            {
                Prizes += data.Prizes;
                BuyIns += data.BuyIns;
                // Weights each side's mean by its count. For example, 0.2 over 3 merged with 0.6
                // over 1 gives (0.6 + 0.6) / 4 = 0.3.
                Roi = (Roi * CompletedTournamentsCount + data.Roi * data.CompletedTournamentsCount) / (CompletedTournamentsCount + data.CompletedTournamentsCount);
            }

            CompletedTournamentsCount += data.CompletedTournamentsCount;
            HandsCount += data.HandsCount;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
        {
            if (summary == null)
                throw new ArgumentNullException("summary");

            if (tournamentInfo == null)
                throw new ArgumentNullException("tournamentInfo");

            var prize = CurrencyExtensions.ConvertCurrencies(summary.Prize, tournamentInfo.Currency, currency);

            // A null TotalMoneyInvested becomes a buy-in of 0. Such a tournament is still counted
            // below but adds no money or ROI.
            var buyIn = summary.TotalMoneyInvested(tournamentInfo) == null ? 0 : CurrencyExtensions.ConvertCurrencies((double)summary.TotalMoneyInvested(tournamentInfo), tournamentInfo.Currency, currency);
            if (buyIn > 0)
            {
                Prizes += prize;
                BuyIns += buyIn;
                Roi = (Roi * CompletedTournamentsCount + (prize - buyIn) / buyIn) / (CompletedTournamentsCount + 1);
            }

            CompletedTournamentsCount++;
            HandsCount += summary.HandsCount;

            // Returns the same instance so that calls can be chained or used in an aggregation.
            return this;
        }
        #endregion
    }
}
