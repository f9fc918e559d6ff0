/*
 * Decides whether an action in a hand matches a bet-sizing option by street, action kind, amount,
 * effective stack and all-in flags. ActionHitCase tests the action actually taken. ActionHitOpp
 * tests whether the option was open to the player, comparing the span of amounts they could have
 * chosen for bets and raises. Amounts and stacks are put in the unit the option selects by
 * GetActionAmount, GetStacksize and GetPossibleAmountRange. For calls and checks, amount and stack
 * are read from the previous non-fold action, the one being answered.
 */
using ZenreVex.ParseAndProcess;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            // Call and check options enter here whatever the taken action was, but the inner test
            // still requires the taken action's type to equal the option's.
            if (actionInHand.Type == bsOption.ActionType || bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Check)
            {
                if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Check)
                {
                    // A call or check is sized by the action it answers, so without a previous
                    // non-fold action there is nothing to measure and the option cannot match.
                    if (actionInHand.PreviousNonFoldAction == null)
                        return false;

                    if (actionInHand.Type == bsOption.ActionType && actionInHand.Street.ToHandStage() == bsOption.HandStage
                               && bsOption.AmountRange.Contains(GetActionAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001)
                               && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.0)
                               && (!bsOption.IsAllin || actionInHand.PreviousNonFoldAction.IsAllin)
                               && (!actionInHand.PreviousNonFoldAction.IsAllin || !bsOption.NotAllin))
                    {
                        return true;
                    }
                }
                else
                {
                    if (actionInHand.Type == bsOption.ActionType && actionInHand.Street.ToHandStage() == bsOption.HandStage
                       && bsOption.AmountRange.Contains(GetActionAmount(actionInHand, bsOption), 0.001)
                       && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001)
                       && (!bsOption.IsAllin || actionInHand.IsAllin)
                       && (!actionInHand.IsAllin || !bsOption.NotAllin))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
        {
            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.Check)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) && actionInHand.Street.ToHandStage() == bsOption.HandStage
                   && bsOption.AmountRange.Contains(GetActionAmount(actionInHand.PreviousNonFoldAction, bsOption), 0.001)
                   && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0.0)
                   && (!bsOption.IsAllin || actionInHand.PreviousNonFoldAction.IsAllin)
                   && (!actionInHand.PreviousNonFoldAction.IsAllin || !bsOption.NotAllin))
                {
                    return true;
                }
                return false;
            }
            else
            {
                // Bets and raises match when the span of amounts the player could choose overlaps
                // the option's amount range, so the option counts even if the player picked
                // another size or folded; raise options also need IsRaisePossible, and no all-in
                // flags are checked.
                if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) && actionInHand.Street.ToHandStage() == bsOption.HandStage
                   && GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, 0.001)
                   && bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), 0.001)
                   && (bsOption.ActionType != ActionTypes.Raise || actionInHand.IsRaisePossible ))
                {
                    return true;
                }
                return false;
            }    
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetStacksize(ActionInHand a, BetSizingOption c)
        {
            // Units are tried in the order ToPot, InBB, InM, ToPrevAction, so the first set flag
            // wins and an option with none set throws; e.g. ToPot with EffStacksize 300 and
            // PotBeforeAction 100 gives 3.0.
            if (c.ToPot)
            {
                return a.EffStacksize / a.PotBeforeAction;
            }
            else if (c.InBB)
            {
                return a.EffStacksizeInBB;
            }
            else if (c.InM)
            {
                return a.EffStacksizeInM;
            }
            else if (c.ToPrevAction)
            {
                return a.EffStacksizeToPrevAction;
            }
            else
            {
                throw new ArgumentException("wrong stacksize type");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetActionAmount(ActionInHand a, BetSizingOption c)
        {
            // Same flag order as GetStacksize, so an action's amount and stack are compared in
            // matching units.
            if (c.ToPot)
            {
                return a.AmountToPot;
            }
            else if (c.InBB)
            {
                return a.AmountEffInBB;
            }
            else if (c.InM)
            {
                return a.AmountEffInM;
            }
            else if (c.ToPrevAction)
            {
                return a.AmountToPrevAction;
            }
            else
            {
                throw new ArgumentException("wrong amount type");
            }
        }
            
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
        {
            Range tempRange;

            if (bs.ActionType == ActionTypes.Bet)
            {
                tempRange = actionInHand.PossibleBetAmountRange.Clone();
                
            }
            
            else if (bs.ActionType == ActionTypes.Raise)
            {
                tempRange = actionInHand.PossibleRaiseAmountRange.Clone();
            }
            else if (bs.ActionType == ActionTypes.Call ) 
            {
                // Calls and checks have a single possible amount, so both ends of the range are
                // AmountToCall; e.g. with InBB, an AmountToCall of 40 is divided by a big blind of
                // 20.
                tempRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            }
            else if (bs.ActionType == ActionTypes.Check )
            {
                tempRange = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);

            }
            else
            {
                throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
            }


            // Here InBB is checked before ToPot, unlike GetActionAmount and GetStacksize, so an
            // option with both flags set is converted to big blinds here but to pot fractions
            // there.
            if (bs.InBB)
            {
                return tempRange.Divide(hand.BBAmount);
            }
            else if (bs.InM)
            {
                return tempRange.Divide(hand.M);
            }
            else if (bs.ToPot)
            {
                return tempRange.Divide(actionInHand.PotBeforeAction);             
            }
            else if (bs.ToPrevAction)
            {
                // Without a previous action of positive amount there is no divisor, so a new
                // default Range is returned instead of dividing by zero.
                if (actionInHand.PreviousNonFoldAction == null || actionInHand.PreviousNonFoldAction.Amount <= 0)
                    return new Range();

                return tempRange.Divide(actionInHand.PreviousNonFoldAction.Amount);
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
