/*
 * Value-type key that pairs an action type with a hand stage. Default struct equality compares
 * both fields.
 */
using ZenreVex.Poker;

namespace ZenreVex.Model;

public struct BetSizingOptionKey
{
    public ActionTypes ActionType;
    public HandStage HandStage;
}
