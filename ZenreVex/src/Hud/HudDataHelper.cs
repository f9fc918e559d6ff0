/*
 * Builds the HudData a HUD draws from, in two forms. The first is a start-of-hand snapshot with no
 * per-player display data. The second is an in-hand snapshot that also runs each display filter of
 * the HUD profile's popup proxy against the hand. Both resolve the HUD profile by game type unless
 * one is passed, and both log and return null when no profile is found. The providers are fetched
 * from Workflow once, in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class HudDataHelper
    {
        private static readonly HudProfileProxyProvider hudProfileProvider;

        private static readonly FilterCheckProxyProvider filterCheckProxyProvider;

        /// <summary>
        /// Public and mutable, unlike the two providers above, so it can be replaced after the
        /// static constructor sets it.
        /// </summary>
        public static IProfileForGametypeProvider ProfileForGametypeProvider;

        #region Constructor

        static HudDataHelper()
        {
            hudProfileProvider = Workflow.Get<HudProfileProxyProvider>();
            filterCheckProxyProvider = Workflow.Get<FilterCheckProxyProvider>();
            ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        #endregion

        /// <summary>
        /// When hudProfile is given, the lookup by game type is skipped.
        /// </summary>
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat,
            SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);

            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue(
                    "HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged");
                return null;
            }

            // PlayerOnPrefferedSeat falls back from the passed player to the hero, and then to the
            // hero recorded as sat out.
            return new HudData
            {
                Hand = hand,
                GameTypeOption = hand.GameTypeOption,
                IsInitialHandState = true,
                HandSource = handSource,
                HudProfile = hudProfile,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = null,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = hudProfileProvider.GetProxy(hudProfile.Id),
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                DynamicMessage = hand.DynamicMessage
            };
        }

        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat,
            SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            // An action-time snapshot must be tied to a table window, so a zero handle throws
            // instead of returning null.
            if (hand.TableHwnd == IntPtr.Zero)
                throw new InvalidOperationException("hand.TableHwnd can't be zero");

            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);

            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue(
                    "HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged");
                return null;
            }

            var hudPopupProxy = hudProfileProvider.GetProxy(hudProfile.Id);
            // A new analyzer is built on each call over this hand only.
            var handAnalyzer = new HandAnalyzer(hand, new ActionHitsRanges());

            //	save data about hited filters for players in this hand
            var playersHitedFilters = new Dictionary<string, List<int>>();

            // Maps each nickname to the ids of the filters it hit. For example, filters 3 and 7
            // both returning P1 give P1 -> [3, 7]. With no popup proxy the map stays empty.
            if (hudPopupProxy != null)
            {
                foreach (var filterCheckProxy in hudPopupProxy.DisplayFiltersProxies)
                {
                    var res = handAnalyzer.CheckCases(filterCheckProxy);

                    // A null result means the filter matched no one and adds nothing to the map.
                    if (res != null)
                        res.ForEach(x => playersHitedFilters.AddOrAddToList(x, filterCheckProxy.FilterId));
                }
            }

            // Each player's display data gets the filter ids looked up by nickname from the map
            // built above.
            return new HudData
            {
                Hand = hand,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = hand.Players
                    .Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = hudPopupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage
            };
        }
    }
}
