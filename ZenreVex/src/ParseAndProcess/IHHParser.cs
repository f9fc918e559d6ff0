using System;
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Parses one hand history; the properties hold the values read.
    /// </summary>
    public interface IHHParser
    {
        Rooms Room { get; }

        /// <summary>
        /// Determines whether the file to be parsed is in the right format.
        /// </summary>
        /// <returns>If the file is in the right format - true. Otherwise - false.</returns>
        bool VerifyRoom();

        DateTime DatePlayed { get; set; }

        List<PlayerBaseStatsData> BaseStatsDatas { get; set; }
        long GameNumber { get; set; } //hand number
        /// <summary>
        /// ParseLight and Parse both fill the same properties.
        /// </summary>
        void ParseLight();
        double BBAmount { get; set; }
        double SBAmount { get; set; }
        double Ante { get; set; }
        /// <summary>
        /// TableSize and ButtonSeatNmb are seat counts and seat numbers for this hand.
        /// </summary>
        int TableSize { get; set; }
        int ButtonSeatNmb { get; set; }
        string TableName { get; set; }

        Currencies Currency { get; set; }

        List<PlayerInHand> Players { get; set; }
        List<StreetData> StreetDatas { get; set; }
        string HeroName { get; set; }
        bool ContainsRunItTwice { get; set; }

        bool IsTourney { get; set; }
        HandTournamentInfo TournamentInfo { get; set; }

        bool IsOmaha { get; set; }
        bool IsLimit { get; set; }
        bool IsZoom { get; set; }
        bool IsCap { get; set; }
        bool IsDynamic { get; set; }
        bool IsPotLimit { get; set; }

        void Parse();
    }
}
