/*
 * River board textures as ulong flags. They combine pairing patterns, flush and straight features,
 * the river card rank, the high card rank and the second card rank. Bitwise OR merges several into
 * one value. Marked for protobuf-net serialization.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model;

[ProtoContract]
[Flags]
public enum RiverBoard : ulong
{
    xxyyz = 1 << 0,
    xxxyz = 1 << 1,
    xxxyy = 1 << 2,
    xxxxy = 1 << 3,
    FiveFlushCardOnBoard = 1 << 4,
    FourFlushCardsOnBoard = 1 << 5,
    ThirdCardToFlush = 1 << 6,
    StraightOnBoard = 1 << 7,
    FourCardInRowWith1Gap = 1 << 8,
    RiverIsOvercard = 1 << 9,
    RiverCardA = 1 << 10,
    RiverCardK = 1 << 11,
    RiverCardQ = 1 << 12,
    RiverCardJ = 1 << 13,
    RiverCardT = 1 << 14,
    RiverCard9 = 1 << 15,
    RiverCard8 = 1 << 16,
    RiverCard72 = 1 << 17,
    HighCardA = 1 << 18,
    HighCardK = 1 << 19,
    HighCardQ = 1 << 20,
    HighCardJ = 1 << 21,
    HighCardT = 1 << 22,
    HighCard9 = 1 << 23,
    HighCard8 = 1 << 24,
    HighCard72 = 1 << 25,
    SecondCardK = 1 << 26,
    SecondCardQ = 1 << 27,
    SecondCardJ = 1 << 28,
    SecondCardT = 1 << 29,
    SecondCard9 = 1 << 30,
    /// <summary>
    /// From bit 31 upward the UL suffix is required. On an int, 1 &lt;&lt; 31 is negative and
    /// cannot convert to ulong.
    /// </summary>
    SecondCard8 = 1UL << 31,
    SecondCard72 = 1UL << 32,
    FourCardsInARow = 1UL << 33
}
