using System;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The 13x13 preflop chart: row and column run A, K, ..., 2. Pairs sit on the diagonal, suited
    /// hands above it (row = higher rank) and offsuit hands below it (column = higher rank), so
    /// "AA" is cell 0, "AKs" cell 1 and "AKo" cell 13.
    /// </summary>
    public static class PreflopDiagramHelper
    {
        private const string Ranks = "AKQJT98765432";

        public static int GetCellNmbFromAJs(string hand)
        {
            hand = hand.Trim();
            var high = Ranks.IndexOf(char.ToUpperInvariant(hand[0]));
            var low = Ranks.IndexOf(char.ToUpperInvariant(hand[1]));
            if (high == -1 || low == -1)
                throw new ArgumentException(string.Format("Can't read preflop hand \"{0}\"", hand));
            if (high > low)
            {
                var t = high;
                high = low;
                low = t;
            }

            var suited = hand.Length > 2 && char.ToLowerInvariant(hand[2]) == 's';
            return suited || high == low ? high * 13 + low : low * 13 + high;
        }
    }
}
