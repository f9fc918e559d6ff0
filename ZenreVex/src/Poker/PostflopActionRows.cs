/*
 * Action-line names with None at 0, so B is 1 and F is 11.
 */
namespace ZenreVex.Poker;

public enum PostflopActionRows
{
    None,
    B, BF, BC, BR, BCF, BCC, BCR, BRF, BRC, BRR, //normal bet lines
    F, X, XF, XC, XR, XCF, XCC, XCR, XRF, XRC, XRR,
    C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
    R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
}
