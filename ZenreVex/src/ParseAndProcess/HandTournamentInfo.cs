using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// The tournament a hand was played in, as its hand history tells it.
    /// </summary>
    public class HandTournamentInfo
    {
        public long TournamentId;

        public double BuyIn;

        public double Rake;

        public double BuyInWithRake
        {
            get { return BuyIn + Rake; }
        }

        public Currencies Currency;

        public bool HasBounty;

        public bool IsDoubleOrNothing;

        public int TableSize;

        public TournamentSpeedTypes SpeedType;

        public SpecialTournamentInfo SpecialTournamentInfo;
    }
}
