/*
 * Classifies the preflop action a player faces from a stamp of single-letter actions (F, X, C, R)
 * taken before them. Folds are dropped first, checks are then treated as calls, and the remaining
 * string is matched against fixed shapes in order, with anything unmatched falling to Other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Poker
{
    public static class PreflopActionFacingHelper
    {
        /// <summary>
        /// Every enum value except Other, built once when the class is first used.
        /// </summary>
        public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            EnumHelper.GetValues<PreflopActionFacing>().NotEqual(PreflopActionFacing.Other).ToList();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopActionFacing ActionStampToPreflopActionFacing(this string actionStamp)
        {
            if (string.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionFacing.Unopened;

            // All folds, as in "FFF", means nobody has entered the pot.
            if (actionStamp.CountOf('F') == actionStamp.Length)
                return PreflopActionFacing.Unopened;

            // From here on folds no longer matter, so "FCF" is handled like "C"; the string cannot
            // become empty because all-fold stamps already returned.
            actionStamp = actionStamp.Remove("F");
            if (actionStamp.CountOf('X') == actionStamp.Length)
                return PreflopActionFacing.BlindPostersOutOfQueue;

            if (actionStamp == "C")
                return PreflopActionFacing.OneLimper;

            // Checks now count as calls, so "XC" becomes "CC" and lands in TwoOrMoreLimpers.
            actionStamp = actionStamp.Replace("X", "C");
            if (actionStamp.CountOf('C') == actionStamp.Length)
                return PreflopActionFacing.TwoOrMoreLimpers;

            if (actionStamp == "R")
                return PreflopActionFacing.OneRaise;

            if (actionStamp == "RC")
                return PreflopActionFacing.RaiseAndOneCall;

            // Only one leading raise followed solely by calls reaches this, for example "RFCC"
            // becomes "RCC"; "RC" was already taken above, so this means two or more calls.
            if (actionStamp.StartsWith("R") && actionStamp.CountOf('C') == actionStamp.Length - 1)
                return PreflopActionFacing.RaiseAndTwoOrMoreCalls;

            if (actionStamp == "RR")
                return PreflopActionFacing.TwoRaises;

            // Shapes such as "CR" (limp then raise) or "RRC" fall through to here.
            return PreflopActionFacing.Other;
        }
    }
}
