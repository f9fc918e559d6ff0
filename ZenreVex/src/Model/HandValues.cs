/*
 * Hand strength categories as ulong flags, so one hand can carry several at once, for example
 * TopPair | FlushDraw. Marked for protobuf-net serialization.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model;

[ProtoContract]
[Flags]
public enum HandValues : ulong
{
    /// <summary>
    /// Casting 1 to ulong before shifting lets bits above 31 work. On an int, 1 &lt;&lt; 34 masks
    /// the shift count to 2 and gives 4, the same value as Khigh.
    /// </summary>
    Air = (ulong)1 << 0,
    Ahigh = (ulong)1 << 1,
    Khigh = (ulong)1 << 2,
    Qhigh = (ulong)1 << 3,
    J2High = (ulong)1 << 4,
    AirWithTwoOvercards = (ulong)1 << 5,
    AirWithOneOvercard = (ulong)1 << 6,
    AirWithNoOvercards = (ulong)1 << 7,
    TopPair = (ulong)1 << 8,
    MiddlePair = (ulong)1 << 9,
    LowPair = (ulong)1 << 10,
    TopPairTopKicker = (ulong)1 << 11,
    TopPairSecondKicker = (ulong)1 << 12,
    TopPairThirdOrLessKicker = (ulong)1 << 13,
    MiddlePairTopKicker = (ulong)1 << 14,
    OverPair = (ulong)1 << 15,
    PocketMiddlePair = (ulong)1 << 16,
    PocketLowPair = (ulong)1 << 17,
    TwoPairs = (ulong)1 << 18,
    Straight = (ulong)1 << 19,
    Flush = (ulong)1 << 20,
    FullHouseOrQuads = (ulong)1 << 21,
    ComboDrawWithPair = (ulong)1 << 22,
    ComboDrawWithoutPair = (ulong)1 << 23,
    FlushDraw = (ulong)1 << 24,
    StraightDraw = (ulong)1 << 25,
    AhighFlushDraw = (ulong)1 << 26,
    Gutshot = (ulong)1 << 27,
    BackdoorFlushDraw = (ulong)1 << 28,
    /// <summary>
    /// Bits 29 through 33 are unassigned, and Trips and Set sit at bits 34 and 35. A mask built
    /// only from bits 0 to 28 misses these two.
    /// </summary>
    Trips = (ulong)1 << 34,
    Set = 1uL << 35
}
