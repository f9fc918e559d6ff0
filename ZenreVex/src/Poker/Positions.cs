/*
 * Table positions with one bit each, so a set of positions combines with OR. None, with no bits,
 * means an empty set.
 */
using System;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    [Flags]
    public enum Positions
    {
        /// <summary>
        /// No position (no bit set).
        /// </summary>
        None     = 0,
        /// <summary>
        /// UTG holds the highest bit, 512, and the values run down to BB at 1. UTG | BTN is 516.
        /// </summary>
        UTG      = 0b_10_0000_0000,
        UTG1     = 0b_01_0000_0000,
        UTG2     = 0b_00_1000_0000,
        MP       = 0b_00_0100_0000,
        MP1      = 0b_00_0010_0000,
        MP2      = 0b_00_0001_0000,
        CO       = 0b_00_0000_1000,
        BTN      = 0b_00_0000_0100,
        SB       = 0b_00_0000_0010,
        BB       = 0b_00_0000_0001
    }
}
