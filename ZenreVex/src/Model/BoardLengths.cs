/*
 * Fixed integer constants for flop, turn and river; turn and river share 13.
 */
namespace ZenreVex.Model;

public static class BoardLengths
{
    public const int Flop = 23;
    public const int Turn = 13;
    public const int River = 13;
}
