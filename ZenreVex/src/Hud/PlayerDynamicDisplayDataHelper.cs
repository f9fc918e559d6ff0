/*
 * Builds a snapshot of one player's situation in a hand for HUD display filters, covering preflop
 * actions, street, folds and effective stacks expressed in big blinds and in M.
 */
using Common;
using KellermanSoftware.CompareNetObjects;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Hud {
	public class PlayerDynamicDisplayDataHelper {
		/// <summary>
		/// A null filter list becomes an empty set, so HitedDisplayFiltersIds is never null.
		/// </summary>
		public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFilters) {
			// Each effective stack stays null when the player's value is null, and is otherwise
			// divided by BBAmount or M and then rounded, so a 2000 stack with a big blind of 100
			// gives 20 before rounding. IsHeroFolded is true when the hand has no hero, so GetHero
			// runs only when HasHero holds.
			PlayerDynamicDisplayData data = new PlayerDynamicDisplayData {
				Player = player.Nickname.ToNicknameRoom(hand.Room),
                CurrentStreet = hand.LastStreet,
				HitedDisplayFiltersIds = hitedDisplayFilters == null ? new HashSet<int>() : hitedDisplayFilters.ToHashSet(),
				IsFolded = player.IsFolded,
				OpenRaisedPreflop = player.OpenRaisedPreflop,
				Called3betPreflop = player.Called3betPreflop,
				CalledOpenRaisePreflop = player.CalledOpenRaisePreflop,
				Did3betPreflop = player.Did3betPreflop,
				IsHeadsUpOnFlop = player.WasHuOnFlop,
				EffStackOnFirstActionInBB = player.EffStackOnFirstAction == null ? null : (player.EffStackOnFirstAction.Value / hand.BBAmount).RoundDeviation(),
				EffStackOnFirstActionInM = player.EffStackOnFirstAction == null ? null : (player.EffStackOnFirstAction.Value / hand.M).RoundDeviation(),
				EffStackOnFirstActionAmongVpipedInBB = player.EffStackAmongVpipedOnFirstAction == null ? null : (player.EffStackAmongVpipedOnFirstAction.Value / hand.BBAmount).RoundDeviation(),
				EffStackOnFirstActionAmongVpipedInM = player.EffStackAmongVpipedOnFirstAction == null ? null : (player.EffStackAmongVpipedOnFirstAction.Value / hand.M).RoundDeviation(),
				PlayersLeftCount = hand.PlayersLeftCount,
				IsHeroFolded = !hand.HasHero || hand.GetHero().IsFolded
			};
			
			return data;
		}
	}
}
