/*
 * The five logical operators are numbered in order, from Or at 0 to OrNot at 4.
 */
namespace ZenreVex.Model;

public enum HandStrengthOperators
{
    Or,
    And,
    Not,
    AndNot,
    OrNot
}
