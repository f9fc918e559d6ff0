/*
 * Decides whether display options apply to a player, in three stages: static conditions against
 * the current hand, the same conditions estimated for the next hand, and conditions that change
 * during a hand. HitsOnHandStart wraps HitsInitialOptions and adds the hand-start gate and the
 * players-left check. HitsInitialOptionsBasedOnPreviousHand repeats most static checks using
 * estimated next-hand positions and stacks, converting chip amounts to BB and M itself.
 * HitsDynamicOptions works from PlayerDynamicDisplayData: filter-id inclusion and exclusion,
 * street visibility, preflop actions and first-action stacks. Each method returns false at the
 * first failing condition, and both static paths share HitsOpportunities.
 */
using ZenreVex.Model;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.DataModel;
using ZenreVex.Config;
using ZenreVex.Hud;
using System;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Options that list FiltersToHit are rejected here because those ids are only evaluated by
        /// HitsDynamicOptions; otherwise the static checks, the hand-start gate and the
        /// players-left range must all pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.FiltersToHit.Count != 0)
            {
                return false;
            }
            if (!HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId))
            {
                return false;
            }
            if(!displayOptions.CanHitOnHandStart())
            {
                return false;
            }
            return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);

        }

        /// <summary>
        /// Checks options against the actual hand: player count, blind size, position masks, stack
        /// ranges in M and BB, hands count, position relative to hero, reg or fish type, hero
        /// stacks, room, ante, chip sum and opportunities. A null hero fails every hero-relative
        /// condition unless that condition is left at its open default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (displayOptions.IsIgnored)
            {
                return false;
            }

            // Positions are bit flags: the player hits only if the option mask and the position
            // share a bit, e.g. mask 0b0110 with position 0b0100 gives 0b0100 > 0, a hit, while
            // position 0b0001 gives 0, a miss.
            if (!displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount) ||
                !displayOptions.BBRange.Contains(hand.BBAmount) ||
                ((int)displayOptions.Position & (int)player.Position) <= 0)
            {
                return false;
            }

            // The hero position check is skipped only when there is no active hero (null or
            // sitting out) and the mask accepts all positions; otherwise a null hero fails and a
            // present hero must match the mask.
            if (!((hero == null || hero.IsSittingOut) && displayOptions.HerosPosition == PositionExtensions.AllPositions))
            {
                if (hero == null || ((int)displayOptions.HerosPosition & (int)hero.Position) <= 0)
                {
                    return false;
                }
            }

            if(!displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM) ||
                !displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB) ||
                !displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM) ||
                !displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB) ||
                !displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB))
            {
                return false;
            }

            if (!displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM) ||
                !displayOptions.HandsRange.Contains(playerHandsCount))
            {
                return false;
            }

            if (displayOptions.IsInPositionToHero)
            {
                if (hero == null || !PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount))
                {
                    return false;
                }
            }

            if (displayOptions.IsOutOfPositionToHero)
            {
                if (hero == null || PositionExtensions.IsInPosition(player.Position, hero.Position, hand.ActivePlayersCount))
                {
                    return false;
                }
            }

            if (displayOptions.IsReg)
            {
                if (playerIsFish)
                {
                    return false;
                }
            }

            if (displayOptions.IsFish && !playerIsFish)
            {
                return false;
            }

            // With a hero, the hero's initial stack must lie in range; without one, the check
            // passes only when the range is the open zero-to-infinity default.
            if ((hero == null || !displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB)) &&
                (hero != null || !displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf))
            {
                return false;
            }

            if ((hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM)) &&
                (hero != null || !displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf))
            {
                return false;
            }

            // Preflop in or out of position compares raw position enum values, so it depends on
            // their ordering. Effective stack versus hero is the smaller initial stack, e.g.
            // player 40 BB and hero 25 BB test 25 against the range. A null Rooms list accepts any
            // room.
            if (displayOptions.IsInPositionToHeroPreflop && (hero == null || (int)player.Position >= (int)hero.Position) ||
                displayOptions.IsOutOfPositionToHeroPreflop && (hero == null || (int)player.Position <= (int)hero.Position) ||
                displayOptions.IsZoom && !hand.IsZoom || displayOptions.IsPacific && hand.Room != Rooms.Pacific ||
                !displayOptions.Ante.Contains(hand.Ante) || !displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId) ||
                !displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null ||
                 !displayOptions.EffInitialStackVsHeroInBB.Contains(Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB))) ||
                !displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null ||
                 !displayOptions.EffInitialStackVsHeroInM.Contains(Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM))) ||
                !displayOptions.Chipsum.Contains(hand.Chipsum) ||
                (displayOptions.Rooms != null && !displayOptions.Rooms.Contains(hand.Room)) ||
                (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific))
            {
                return false;
            }

            // An open first-action range hits at once; otherwise only the player first to act can
            // hit, tested on the BB or M effective stack as IsEffStackOnFirstActionInBB selects.
            if(displayOptions.EffStackOnFirstActionRange.IsZeroToInf)
            {
                return true;
            }
            if(!player.IsFirstToActInHand)
            {
                return false;
            }
            return displayOptions.EffStackOnFirstActionRange.Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM);
        }

        /// <summary>
        /// Evaluates the options before the next hand starts, from the estimated next-hand player
        /// count, positions and stacks. Stacks here are chip amounts, divided by hand.BBAmount or
        /// hand.M and passed through RoundDeviation before each range check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions,
            int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if (!displayOptions.CanHitOnHandStart())
            {
                return false;
            }

            if (displayOptions.IsIgnored || displayOptions.FiltersToHit.Count != 0 ||
                !displayOptions.InitialPlayersRange.Contains(hand.EstimatedActivePlayersCountInNextHand) ||
                !displayOptions.BBRange.Contains(hand.BBAmount) ||
                ((int)displayOptions.Position & (int)player.EstimatedPositionInNextHand) <= 0)
            {
                return false;
            }

            // Passes without a hero only when the hero mask is all positions; unlike the
            // current-hand check, a sitting-out hero is still matched by mask.
            if ((hero != null || displayOptions.HerosPosition != PositionExtensions.AllPositions) &&
                (hero == null || ((int)displayOptions.HerosPosition & (int)hero.EstimatedPositionInNextHand) <= 0))
            {
                return false;
            }

            // Example: an estimated stack of 3000 chips with BBAmount 100 gives 30 BB, which
            // RoundDeviation adjusts before the range test.
            if(!displayOptions.InitialStacksizeInMRange.Contains((player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()) ||
                !displayOptions.InitialStacksizeInBBRange.Contains((player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()) ||
                !displayOptions.EffInitialStacksizeInBBRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation()) ||
                !displayOptions.EffInitialStacksizeInMRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation()))
            {
                return false;
            }

            // Effective stack versus hero uses the smaller estimated stack; an open range skips
            // the check, while a non-open range with no hero fails.
            if(!displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf && (hero == null ||
                     !displayOptions.EffInitialStackVsHeroInBB.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount).RoundDeviation())) ||
                    !displayOptions.EffInitialStackVsHeroInM.IsZeroToInf && (hero == null ||
                     !displayOptions.EffInitialStackVsHeroInM.Contains((Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M).RoundDeviation())))
            {
                return false;
            }

            // A non-open hero stack range requires a hero; an open range passes even with no hero.
            if (!displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf)
            {
                if (hero == null)
                {
                    return false;
                }
                if(!displayOptions.HerosInitialStacksizeInBBRange.Contains((hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()))
                {
                    return false;
                }
            }

            if(!displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf &&
                (hero == null || !displayOptions.HerosInitialStacksizeInMRange.Contains((hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())))
            {
                return false;
            }

            if (!displayOptions.HandsRange.Contains(handsCount))
            {
                return false;
            }

            if(displayOptions.IsInPositionToHero)
            {
                if(hero == null || !PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand))
                {
                    return false;
                }
            }

            if(displayOptions.IsOutOfPositionToHero)
            {
                if (hero == null || PositionExtensions.IsInPosition(player.EstimatedPositionInNextHand, hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand))
                {
                    return false;
                }
            }

            if ((displayOptions.IsReg && playerIsFish) || (displayOptions.IsFish && !playerIsFish)) return false;

            if ((displayOptions.IsInPositionToHeroPreflop && (hero == null || (int)player.EstimatedPositionInNextHand >= (int)hero.EstimatedPositionInNextHand)) ||
                (displayOptions.IsOutOfPositionToHeroPreflop && (hero == null || (int)player.EstimatedPositionInNextHand <= (int)hero.EstimatedPositionInNextHand)) ||
                (displayOptions.IsZoom && !hand.IsZoom) ||
                (displayOptions.IsPacific && hand.Room != Rooms.Pacific) ||
                (!displayOptions.Ante.Contains(hand.Ante)) ||
                (!displayOptions.HitsOpportunities(gameTypeStatData, contextFilterId)) ||
                (!displayOptions.Chipsum.Contains(hand.Chipsum)) ||
                (displayOptions.Rooms != null && !displayOptions.Rooms.Contains(hand.Room)) ||
                (displayOptions.IsNotPacific && hand.Room == Rooms.Pacific))
            {
                return false;
            }

            return displayOptions.CanHitOnHandStart();
        }

        /// <summary>
        /// Null options always hit; ignored options or missing data never do. The remaining checks
        /// read state captured during the hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
        {
            if(options == null)
            {
                return true;
            }
            if (options.IsIgnored || data == null)
            {
                return false;
            }
            // Include filters: with the OR flag any one hit id suffices, otherwise every id must
            // be in HitedDisplayFiltersIds; e.g. filters {1,2} against hits {2} pass with OR and
            // fail with AND.
            if (options.FiltersToHit.Count > 0)
            {
                if (options.IsIncludingFiltersOR)
                {
                    if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
            }
            // Exclude filters reverse this: OR rejects when any listed id was hit, AND rejects
            // only when all were; e.g. exclusions {1,2} against hits {2} reject with OR but pass
            // with AND.
            if (options.ExcludingFilters.Count > 0)
            {
                if (options.IsExcludingFiltersOR)
                {
                    if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
                else
                {
                    if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x)))
                    {
                        return false;
                    }
                }
            }
            // A folded player is hidden if either this option or the global HUD setting asks for
            // it.
            if ((options.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded) && data.IsFolded)
            {
                return false;
            }

            if (options.IsPlayerDid3bet && !data.Did3betPreflop)
            {
                return false;
            }

            if (options.IsPlayerDidCall3bet && !data.Called3betPreflop)
            {
                return false;
            }

            if (options.IsPlayerDidCallOpenRaise)
            {
                if (!data.CalledOpenRaisePreflop)
                {
                    return false;
                }
            }

            if (options.IsPlayerDidOpenRaise && !data.OpenRaisedPreflop)
            {
                return false;
            }

            if (options.IsHuOnFlop && !data.IsHeadsUpOnFlop)
            {
                return false;
            }

            // Each street flag hides the options on its own street only; a street with no matching
            // check here is never hidden by these flags.
            if (!options.ShowOnPreflop && data.CurrentStreet == Streets.PreflopAndBeforeHandStart)
            {
                return false;
            }

            if (!options.ShowOnFlop && data.CurrentStreet == Streets.Flop)
            {
                return false;
            }

            if (!options.ShowOnTurn && data.CurrentStreet == Streets.Turn)
            {
                return false;
            }

            if (!options.ShowOnRiver && data.CurrentStreet == Streets.River)
            {
                return false;
            }

            if (!options.PlayersLeftRange.Contains(data.PlayersLeftCount))
            {
                return false;
            }

            // A non-open first-action range fails when the first-action stack is missing, and
            // otherwise tests the BB or M value as the flag selects.
            if (!options.EffStackOnFirstActionRange.IsZeroToInf)
            {
                if(!data.EffStackOnFirstActionInBB.HasValue || !options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ?
                    data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value))
                {
                    return false;
                }
            }

            // This is the last check, so its range result is returned directly.
            if(!options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf)
            {
                if(!data.EffStackOnFirstActionAmongVpipedInBB.HasValue)
                {
                    return false;
                }
                return options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ?
                    data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value);
            }
            return true;
        }

        /// <summary>
        /// Checks the stat's opportunity count, taking the options' own OpportuniesFilterId first
        /// and falling back to contextFilterId. With both ids zero, or an open Opportunities range,
        /// it always hits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            if(displayOptions.OpportuniesFilterId == 0 && contextFilterId == 0)
            {
                return true;
            }

            if(displayOptions.Opportunities.IsZeroToInf)
            {
                return true;
            }

            // Without stat data the count is treated as zero, so a range that excludes 0 fails.
            if(gameTypeStatData == null)
            {
                return displayOptions.Opportunities.Contains(0);
            }
            return displayOptions.Opportunities.Contains
                (
                    gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId)
                );
        }
    }
}
