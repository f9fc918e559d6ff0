using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Model;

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

        /// <summary>
        /// How many combinations a cell holds: 6 for a pair, 4 for a suited hand, 12 for an offsuit one.
        /// </summary>
        public static int GetCellWeight(byte cellNmb)
        {
            int row = cellNmb / 13, column = cellNmb % 13;
            if (row == column)
                return 6;
            return row < column ? 4 : 12;
        }

        /// <summary>The cell's hand as text: "AA", "AKs", "AKo".</summary>
        public static string GetCellName(byte cellNmb)
        {
            int row = cellNmb / 13, column = cellNmb % 13;
            if (row == column)
                return new string(Ranks[row], 2);
            return row < column
                ? string.Concat(Ranks[row], Ranks[column], "s")
                : string.Concat(Ranks[column], Ranks[row], "o");
        }

        /// <summary>
        /// Lays the editor's grid out as the 13x13 diagram (one row and column per rank), so that
        /// what is placed on it lines up with the cells drawn by the foreground brush of the size.
        /// </summary>
        public static void SetAdorners(Grid grid, PreflopDiagramSize size)
        {
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            for (int i = 0; i < 13; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(size.Edge / 13) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(size.Edge / 13) });
            }
        }
    }
}
