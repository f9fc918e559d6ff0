using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    /// <summary>
    /// It holds only an empty constructor and no members.
    /// </summary>
    public class PocketCardsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PocketCardsExtensions()
        {
        }
    }
}
