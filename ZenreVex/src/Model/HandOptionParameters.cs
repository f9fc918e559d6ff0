/*
 * Names per-hand options, several as Left/Right pairs. Values follow declaration order, from
 * BBLeft at 0 to BuyInHiddenRight at 19.
 */
namespace ZenreVex.Model;

public enum HandOptionParameters
{
    BBLeft,
    BBRight,
    HeroOnBb,
    HeroOnSB,
    HeroOnSBOrBB,
    ChipsumLeft,
    ChipsumRight,
    PlayersInHandLeft,
    PlayersInHandRight,
    IsZoom,
    AnteLeft,
    AnteRight,
    FishOnBB,
    FishOnSB,
    FishOnSBorBB,
    RegsOnBlinds,
    SomebodyPostedBlindsOutOfQueue,
    PlayersPosition,
    BBHiddenRight,
    BuyInHiddenRight
}
