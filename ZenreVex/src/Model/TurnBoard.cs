/*
 * Turn board textures as ulong flags. They combine pairing patterns, suit spread, connectedness,
 * overcard, turn card rank, high card rank and second card rank, so one value can hold several.
 * Marked for protobuf-net serialization.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Model;

[ProtoContract]
[Flags]
public enum TurnBoard : ulong
{
    xxyz = 1 << 0,
    xxyy = 1 << 1,
    xxxy = 1 << 2,
    xxxx = 1 << 3,
    AllFourCardsOfOneSuit = 1 << 4,
    TurnIsTheThirdCardOfSuit = 1 << 5,
    FourDifferentSuitOnBoard = 1 << 6,
    AllFourCardsInRow = 1 << 7,
    AllFourCardsInRowWithGap = 1 << 8,
    TurnIsAnOverCard = 1 << 9,
    AtLeast2CardsWith1Gap = 1 << 10,
    TurnCardA = 1 << 11,
    TurnCardK = 1 << 12,
    TurnCardQ = 1 << 13,
    TurnCardJ = 1 << 14,
    TurnCardT = 1 << 15,
    TurnCard9 = 1 << 16,
    TurnCard8 = 1 << 17,
    TurnCard72 = 1 << 18,
    HighCardA = 1 << 19,
    HighCardK = 1 << 20,
    HighCardQ = 1 << 21,
    HighCardJ = 1 << 22,
    HighCardT = 1 << 23,
    HighCard9 = 1 << 24,
    HighCard8 = 1 << 25,
    HighCard72 = 1 << 26,
    SecondCardK = 1 << 27,
    SecondCardQ = 1 << 28,
    SecondCardJ = 1 << 29,
    SecondCardT = 1 << 30,
    /// <summary>
    /// The UL suffix is required from bit 31 on. SecondCard72 at bit 33 lies beyond any int shift.
    /// </summary>
    SecondCard9 = 1UL << 31,
    SecondCard8 = 1UL << 32,
    SecondCard72 = 1UL << 33
}
