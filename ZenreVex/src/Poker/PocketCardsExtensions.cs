using ZenreVex.Poker;
using ZenreVex.DataView;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class PocketCardsExtensions
    {
        /// <summary>
        /// The hand's cell (0..168) in the 13x13 preflop chart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetPreflopCellNmb(this PocketCards cards)
        {
            return PreflopDiagramHelper.GetCellNmbFromAJs(cards.AbbreviationAJs);
        }
    }
}
