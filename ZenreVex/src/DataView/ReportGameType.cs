/*
 * Describes a reported hand's game type and renders it as a short label. FromReportHandData copies
 * the hand's limit, cash-or-tournament, zoom, cap, table size and big-blind fields, and ToString
 * joins them into text.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public struct ReportGameType
    {
        public bool IsHoldem;
        public bool IsNoLimit;
        public bool IsPotLimit;
        public bool IsLimit;
        public bool IsCash;
        public bool IsTourney;
        public bool IsZoom;
        public bool IsCap;
        public int PlayersInHand;
        public int TableSize;
        public int BBAmount;

        public static ReportGameType FromReportHandData(ReportHandData data)
        {
            var isTourney = data.IsTourney;

            // A hand that started with two players reports table size 2, whatever the table's seat
            // count.
            var gameType = new ReportGameType
            {
                IsNoLimit = !data.IsLimit && !data.IsPotLimit,
                IsLimit = data.IsLimit,
                IsPotLimit = data.IsPotLimit,
                IsCash = !isTourney,
                IsTourney = isTourney,
                IsCap = data.IsCap,
                IsZoom = data.IsZoom,
                TableSize = data.InitialPlayersCount == 2 ? 2 : data.TableSize,
                BBAmount = data.BBAmount
            };
            return gameType;
        }

        public override string ToString()
        {
            // PL is the fallback when neither no-limit nor limit is set; no-limit, BBAmount 50,
            // six players, TableSize 6 and zoom give "NL50, 6max, Fast".
            string result =
                (IsNoLimit ? "NL" : IsLimit ? "LIM" : "PL") +
                BBAmount +
                ", " +
                (PlayersInHand == 2 ? "HU" : TableSize + "max")
            ;

            if (IsCap)
                result += ", CAP";

            if (IsZoom)
                result += ", Fast";

            return result;
        }
    }
}
