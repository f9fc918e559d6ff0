/*
 * Drives a HUD over a replayer window as the replay moves between hands and steps. The constructor
 * subscribes to the view model's hand changes and to the current hand's step events. A hand change
 * rewinds that hand, builds or refreshes the HUD through OnHandStarted, and moves the step
 * subscription to it. Each non-final step reaches the public OnHandStateChanged, which cuts the
 * hand at the last action and updates the HUD. Every handler locks the same object and logs its
 * exceptions rather than throwing.
 */
using System;
using System.Linq;
using System.Windows;
using ZenreVex.ParseAndProcess;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Import;
using ZenreVex.Replayer;
using ZenreVex.Common;
using ZenreVex.Poker;
using Gurock.SmartInspect;
using Common;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class ReplayerHudController : IReplayerHudController
    {
        /// <summary>
        /// The HUD over the replayer window hWnd for the hands that the view model shows; hudProfile is the profile
        /// shown (the game type's when null).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReplayerHudController(IntPtr hWnd, ReplayerViewModel replayerViewModel, HudProfile hudProfile)
        {
            m_hWnd = hWnd;
            HudProfile = hudProfile;
            Name = "Replayer";
            Session = LogSessions.Replayer;
            // One HUD manager is made for the window, and every hand reuses it.
            m_TableHudManager = new TableHudManager(hWnd, Rooms.PokerStars, null, true) { TableHwnd = hWnd };
            ReplayerViewModel = replayerViewModel;
            // Without a view model nothing is subscribed and _currentReplayerHandViewModel stays
            // null. The public OnHandStateChanged then logs an InvalidOperationException instead
            // of updating the HUD.
            if (replayerViewModel != null)
            {
                replayerViewModel.CurrentHandChanged += OnReplayerHandChanged;
                // The view model set its first hand before this controller existed: its steps come here too.
                _currentReplayerHandViewModel = replayerViewModel.CurrentHand;
                _currentReplayerHandViewModel.HandStateChanged += OnHandStateChanged;
            }
        }

        public ReplayerViewModel ReplayerViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        readonly IntPtr m_hWnd;
        readonly TableHudManager m_TableHudManager;
        public ZenreVex.Database.IRegHelper IRegHelper;
        public IProfileForGametypeProvider ProfileForGametypeProvider;
        public IActionHitsStatRanges IActionHitsStatRanges;
        readonly HudProfileProxyProvider _hudProfileProxyProvider;
        readonly FilterCheckProxyProvider _filterCheckProxyProvider;

        SessionAdvanced Session;

        string Name;
        /// <summary>
        /// All handlers lock this object. Monitor locks are re-entrant on the same thread, so
        /// OnReplayerHandChanged can call OnHandStarted, and the step handler can call the public
        /// OnHandStateChanged, while already holding it.
        /// </summary>
        public object _lockObject = new object();
        public HudProfile HudProfile;
        public bool IsEditorsPreview;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandStarted(Hand hand, string nicknameOnPrefferedSeat)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod(string.Format("ReplayerHudController.OnHandStarted, gameNumber = {0}, nicknameOnPrefferedSeat={1}", hand.GameNumber, nicknameOnPrefferedSeat));
                try
                {
                    // The HUD at hand start is built from the hand in its initial processed state.
                    // The returned hand is tagged with this controller's name and window.
                    hand = HandHelper.GetHandInInitialStateProcessed(hand);
                    hand.TableName = Name;
                    hand.TableHwnd = m_hWnd;
                    hand.IsDynamic = true;

                    // Stats are shown for the player on the preferred seat when a nickname is
                    // given, otherwise for the hand's hero.
                    HudData hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Replayer, hand.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), Session, HudProfile);
                    if (hudData != null)
                    {
                        hudData.IsEditorsPreview = this.IsEditorsPreview;
                        hudData.TableHudManager = m_TableHudManager;
                        // The first hand that yields HUD data creates the HUD; later hands only
                        // refresh it for the new hand.
                        if (!this.m_TableHudManager.IsHudCreated)
                            m_TableHudManager.CreateHud(hudData);
                        else
                            m_TableHudManager.UpdateHudForNewHand(hudData);
                        Session.LogInt("hudData.HudProfile.DisplayFiltersProxies.Count", hudData.HudPopupProxy.DisplayFiltersProxies == null ? 0 : hudData.HudPopupProxy.DisplayFiltersProxies.Count);
                    }
                    else
                    {
                        // With no HUD data the HUD is left as it was and only an error is logged.
                        this.Session.LogErrorUnqiue("HudData is null");
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged and not rethrown, so LeaveMethod still runs and the
                    // lock is released normally.
                    Session.LogExceptionUnique("ReplayerHudController.OnHandStarted", e);
                }
                LogSessions.Replayer.LeaveMethod("ReplayerHudController.OnHandStarted");
            }
        }

        /// <param name="lastAction">null если нет определенного действия</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandStateChanged(Hand hand, ActionInHand lastAction, Streets lastStreet, string nicknameOnPrefferedSeat = null)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod(string.Format("OnHandStateChanged, lastAction={0}, lastStreet = {1}", lastAction, lastStreet));
                try
                {
                    Hand processedHand;
                    // Requires this hand to be the current one (the view model's first hand or one
                    // that OnReplayerHandChanged took); otherwise the throw is caught and logged below.
                    if (_currentReplayerHandViewModel == null)
                        throw new InvalidOperationException("OnHandStateChanged called but _currentReplayerHandViewModel is null");
                    else
                    {
                        if (!object.ReferenceEquals(_currentReplayerHandViewModel.Hand, hand))
                            throw new InvalidOperationException("OnHandStateChanged called before OnHandStarted called for the given hand");
                        // A null lastAction means the replay is at the start, so the initial state
                        // is used. Otherwise the index of lastAction among all the hand's actions
                        // (2 for the third action) and lastStreet build the partial state.
                        if (lastAction == null)
                            processedHand = HandHelper.GetHandInInitialStateProcessed(hand);
                        else
                            processedHand = HandHelper.GetPartialHandProcessed(hand, hand.GetAllActions().IndexOf(lastAction), lastStreet);
                        processedHand.TableName = Name;
                        processedHand.TableHwnd = m_hWnd;
                    }

                    processedHand.IsDynamic = true;
                    // The player is looked up in the processed hand, but the hero name is taken
                    // from the hand passed in.
                    HudData hudData = HudDataHelper.GetHudDataOnActionInHand(processedHand, HandSources.Replayer, processedHand.GetPlayer(nicknameOnPrefferedSeat ?? hand.Heroname), Session, HudProfile);
                    if (hudData != null)
                    {
                        hudData.IsEditorsPreview = this.IsEditorsPreview;
                        hudData.TableHudManager = m_TableHudManager;
                    }
                    // Unlike OnHandStarted, this update is called even when hudData is null.
                    m_TableHudManager.UpdateHudForHand(hudData);

                }
                catch (Exception e)
                {
                    Session.LogExceptionUnique("in ReplayerHudController.OnHandStateChanged", e);
                }
                LogSessions.Replayer.LeaveMethod("OnHandStateChanged");
            }
        }

        ReplayerHandViewModel _currentReplayerHandViewModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnReplayerHandChanged(ReplayerHandViewModel replayerHandViewModel)
        {
            lock (_lockObject)
            {
                LogSessions.Replayer.EnterMethod(string.Format("OnReplayerHandChanged, .CurrentHandState.IsFirstState = {0}, .Hand.GameNumber = {1}", replayerHandViewModel.CurrentHandState.IsFirstState, replayerHandViewModel.Hand.GameNumber));
                try
                {
                    // A hand shown mid-replay is rewound to its first state so the HUD built next
                    // matches the replay's starting point.
                    if (!replayerHandViewModel.CurrentHandState.IsFirstState)
                        replayerHandViewModel.Restart();
                    OnHandStarted(replayerHandViewModel.Hand, replayerHandViewModel.NicknameOnPrefferedSeat);
                    // The step handler moves from the old hand to the new one only after the HUD
                    // is set up, so step events are taken from one hand at a time.
                    if (_currentReplayerHandViewModel != null)
                        _currentReplayerHandViewModel.HandStateChanged -= OnHandStateChanged;
                    _currentReplayerHandViewModel = replayerHandViewModel;
                    replayerHandViewModel.HandStateChanged += OnHandStateChanged;
                }
                catch (Exception e)
                {
                    LogSessions.Replayer.LogExceptionUnique("in ReplayerHudController.OnReplayingHandChanged", e);
                }
                LogSessions.Replayer.LeaveMethod("OnReplayerHandChanged");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnHandStateChanged(ReplayerHandViewModel replayerHandViewModel, ReplayerHandState replayerHandState)
        {
            lock (_lockObject)
            {
                // A final-state step produces no HUD update; any other step is forwarded with its
                // last action, street and preferred-seat nickname.
                if (!replayerHandState.IsFinalState)
                    OnHandStateChanged(replayerHandViewModel.Hand, replayerHandState.LastActionInHand, replayerHandState.Street, replayerHandViewModel.NicknameOnPrefferedSeat);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Releases the HUD manager created in the constructor.
            m_TableHudManager?.Dispose();
        }
    }
}
