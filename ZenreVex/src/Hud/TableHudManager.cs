/*
 * Keeps the HUD of one table window (or of the replayer's window) in step with the hands played at
 * that table. Hands arrive as dynamic message sequences, which a HandFromMessageManager per
 * SideSoftware turns into Hand objects, or as auto-imported hands. Both paths reach a section
 * under m_locker that builds HudData through HudDataHelper and then creates the view for the first
 * usable hand or updates it afterwards. All view work runs on the UI dispatcher while the calling
 * thread waits. IsNeedToUpdate is handed to the view manager as a callback that returns true when
 * an update should be dropped, and profile or game-type switches rebuild HudData from the last
 * hand shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreVex.Common;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

using System.Diagnostics;

namespace ZenreVex.Hud
{
   /// <summary>
   /// Receives the switch-profile dialog's choices through OnProfileSwitched and OnGameTypeSwitched
   /// and owns the view manager, which it releases in Dispose.
   /// </summary>
   public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
   {
      private IntPtr m_TableHwnd;

      private Rooms m_Room;
      /// <summary>
      /// Makes dynamic hands, auto-imported hands and Dispose take turns, so the last-processed
      /// index and game number, the view objects and m_isDisposed are changed by one thread at a
      /// time.
      /// </summary>
      private readonly object m_locker = new object();

      /// <summary>
      /// Highest IndexOnTable accepted so far. A dynamic hand with a lower index is dropped as
      /// stale, while one with an equal index is still processed.
      /// </summary>
      private int m_lastProcessedMessageIndex;

      /// <summary>
      /// Game number of the last dynamic hand handled. A dynamic hand with the same number is
      /// treated as a further action in that hand and updates the view in place, while any other
      /// number is treated as a new hand.
      /// </summary>
      private long m_lastProcessedGameNumber;

      public FrameworkElement HudView;

      // главный контрол в который встраивается hud
      public Grid RootGrid;

      private readonly IRegHelper m_reghelper;

      /// <summary>
      /// Records each accepted dynamic hand. It supplies the current game number, whether hero's
      /// fold has already happened in it, and the last hand, which IsNeedToUpdate compares against.
      /// </summary>
      private readonly TableDynamicHandsFlow m_dynamicFlow;

      /// <summary>
      /// Set each time CreateHud declines to build the view because the hand is above a stakes
      /// limit.
      /// </summary>
      private bool _outOfStakesDontCreateErrLogged;
      /// <summary>
      /// Rebuilt for each new hand and for profile switches, and updated in place for later actions
      /// in the same hand.
      /// </summary>
      private HudViewLogical m_hudViewLogical;

      private TableHudViewManager m_tableHudViewManager;

      /// <summary>
      /// Set under m_locker by Dispose. Both entry points check it and return once it is set.
      /// </summary>
      private bool m_isDisposed;

      public bool IsReplayer;

      /// <summary>
      /// One hand builder per SideSoftware, created on first use by GetHandFromMessageProvider and
      /// reused afterwards.
      /// </summary>
      private readonly Dictionary<SideSoftware, HandFromMessageManager> m_handFromMsgProviders;

      /// <summary>
      /// Last HudData sent to the view. Profile and game-type switches rebuild their data from its
      /// Hand, source and preferred-seat player.
      /// </summary>
      private HudData m_currentHudData;

      /// <summary>
      /// Becomes true only after the dispatcher has finished creating the view. Until then, both
      /// update methods return at once and the entry points call CreateHud instead.
      /// </summary>
      public bool IsHudCreated;

      public global::Common.SessionAdvanced Log;

      /// <summary>
      /// The HUD of one table window (for the replayer, of its window); regHelper marks regulars when hands are
      /// processed.
      /// </summary>
      public TableHudManager(IntPtr tableHwnd, Rooms room, IRegHelper regHelper, bool isReplayer = false)
      {
         m_TableHwnd = tableHwnd;
         m_Room = room;
         m_reghelper = regHelper;
         IsReplayer = isReplayer;
         m_dynamicFlow = new TableDynamicHandsFlow();
         m_handFromMsgProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
         // The session starts out named after the window handle. OnHandAutoImported and CreateHud
         // rename it to the table name once a hand supplies one.
         Log = LogSessions.GetSession(isReplayer ? "Replayer HUD " + tableHwnd : "Table " + tableHwnd);
      }

      public IntPtr TableHwnd {
         get { return m_TableHwnd; }
         set { m_TableHwnd = value; }
      }

      public Rooms Room {
         get { return m_Room; }
         set { m_Room = value; }
      }
      
      /// <summary>
      /// метод вызывается при обработке динамического сообщения (в выделенном потоке), не из диспатчера.
      /// </summary>
      /// <param name="msg"></param>
      public void HandleDynamicMsg(DynamicMessagesSequence msg) {

         // Quick exit outside the lock. HandleDynamicHand checks the flag again under m_locker
         // because Dispose may run in between.
         if (m_isDisposed)
            return;

         Log.EnterMethod(string.Format("TableHudManager.HandleDynamicMsg {0}", msg.IndexString));
         Stopwatch totTimer = Stopwatch.StartNew();

         Hand hand = null;
         try
         {
            // Any exception thrown while building or processing leaves hand null, so the message
            // is only logged and the view is left unchanged.
            hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);

            if (hand != null)
            {
               hand.Process(m_reghelper);
            }
         }
         catch (Exception e)
         {
            Log.LogException("Exception in THM.HandleDynamicMsg", e);
         }

         if (hand == null)
         {
            Log.LogError("hand in null in THM.HandleDynamicMsg");
         }
         else
         {
            HandleDynamicHand(hand);
         }

         totTimer.Stop();
         Log.LeaveMethod(string.Format("TableHudManager.HandleDynamicMsg {0} {1}ms", msg.IndexString, totTimer.ElapsedMilliseconds));
      }

      /// <summary>
      /// метод вызывается при обработке динамического сообщения (в выделенном потоке), не из диспатчера.
      /// </summary>
      /// <param name="hand"></param>
      public void HandleDynamicHand(Hand hand)
      {
         try
         {
            lock (m_locker)
            {
               Log.LogMessage(string.Format("Enter THM.HandleDynamicHand.lock for #{0}", hand.DynamicMessage?.IndexOverall));
               if (m_isDisposed) return;
               if (hand.DynamicMessage == null) throw new ArgumentException("hand.DynamicMessage is null");

               // Example: if message 7 was handled and message 5 arrives late, 5 < 7 and it is
               // skipped. A repeat of message 7 passes this check.
               if (hand.DynamicMessage.IndexOnTable < m_lastProcessedMessageIndex) {
                  Log.LogWarning(string.Format(
                     "Skipping messagesSequence because older sequence has been already processed\r\n" +
                     "msg.IndexOnTable={0}\r\n" +
                     "_lastProcessedMessageIndex={1}\r\n{2}", hand.DynamicMessage.IndexOnTable, m_lastProcessedMessageIndex, hand.DynamicMessage));

                  return;
               }

               m_lastProcessedMessageIndex = hand.DynamicMessage.IndexOnTable;

               // In zoom hands, nothing more is shown once hero has folded.
               if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                  return;

               //ignores dublicated after herosfold
               if (m_dynamicFlow.CurrentGamenumber == hand.GameNumber && m_dynamicFlow.IsHerosFoldHappened)
                  return;

               // The fold-duplicate check above reads the flow's state before this hand is added
               // to it.
               m_dynamicFlow.OnDynamicHandReceived(hand);

               // When this option is on, the hand is already recorded in the flow, but the view
               // changes only when hero is next to act. In the initial state that means hero is
               // the first player to act, and otherwise hero is NextPlayerToAct of the last
               // action. ReferenceEquals requires the very same player object.
               if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
               {
                  if (hand.IsInInitialState && !ReferenceEquals(hand.FirstPlayerToAct, hand.HeroPlayerByConfig) ||
                      !hand.IsInInitialState && !ReferenceEquals(hand.LastAction?.NextPlayerToAct, hand.HeroPlayerByConfig))
                     return;
               }

               if (hand.HeroPlayerSitOuted != null)
                  return;

               // Same game as before: only an action-data update is made. If HudDataHelper returns
               // null, the view keeps its current state. UpdateHudForHand does nothing while no
               // view exists.
               if (hand.GameNumber == m_lastProcessedGameNumber)
               {
                  HudData actionHudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, null);
                  if (actionHudData == null)
                     return;

                  actionHudData.TableHudManager = this;
                  UpdateHudForHand(actionHudData);
                  m_lastProcessedGameNumber = hand.GameNumber;
                  return;
               }

               // A hand still in its initial state gets start-of-hand data, and a hand already
               // under way gets data for its current action.
               HudData hudData = hand.IsInInitialState
                  ? HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log, null)
                  : HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, null);
               hudData.TableHudManager = this;

               if (!IsHudCreated) {
                  CreateHud(hudData);
               }
               else {
                  UpdateHudForNewHand(hudData);
               }

               // The game number is recorded even when CreateHud declined the hand, so later
               // actions of that hand go to UpdateHudForHand, which returns while IsHudCreated is
               // false.
               m_lastProcessedGameNumber = hand.GameNumber;
            }
         }
         catch (System.Exception e)
         {
            Log.LogException("in TableHudManager.HandleDynamicHand", e);
         }
      }

      /// <summary>
      /// Auto-imported hands always build start-of-hand data and do not change the message index,
      /// the game number or the dynamic flow.
      /// </summary>
      public void OnHandAutoImported(Hand hand)
      {
         Log.EnterMethod("TableHudManager.OnHandAutoImported");

         lock (m_locker)
         {
            // Replayer sessions keep their own name, and blank table names are ignored.
            if (Log.Name != hand.TableName && !string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
               Log.Name = hand.TableName;

            Log.LogMessage(string.Format("Entered lock in OnHandAutoImported hand#{0}", hand.GameNumber));

            if (m_isDisposed)
            {
               Log.LeaveMethod("TableHudManager.OnHandAutoImported");
               return;
            }

            HudData hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log, null);

            if (hudData == null)
            {
               Log.LeaveMethod("TableHudManager.OnHandAutoImported");
               return;
            }

            hudData.TableHudManager = this;

            if (!IsHudCreated)
               CreateHud(hudData);
            else
               UpdateHudForNewHand(hudData);
         }

         Log.LeaveMethod("TableHudManager.OnHandAutoImported");
      }
      
      /// <summary>
      /// Called under m_locker from both entry points. It returns without a view when the hand is
      /// over a stakes limit or the window area is unknown, and otherwise blocks until the UI
      /// thread has built the view.
      /// </summary>
      public void CreateHud(HudData hudData)
      {
         if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
            Log.Name = hudData.Hand.TableName;

         Log.EnterMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
         Log.IncCounter("CreateHud calls");

         var hand = hudData.Hand;

         // check whether stakes is permitted to open hud
         if (!(LicenseProvider.TrialInfoAnswer != null && LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive) && hudData.HandSource != HandSources.Replayer)
         {
            // Limits apply only when no active trial exists and the hand is not from the replayer.
            // An active subscription that ends after now supplies its own limits; otherwise the
            // fixed limits below apply.
            var subscription = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

            if (subscription != null && subscription.IsActive && subscription.DateEnds > DateTime.Now)
            {
               // Each value is multiplied by 100 before it is compared with the subscription's
               // MaxBuyIn, LimCashMaxBb or NlCashMaxBb, chosen by tourney, fixed-limit cash or
               // other cash.
               if (hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > subscription.MaxBuyIn ||
                   !hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > subscription.LimCashMaxBb ||
                   !hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > subscription.NlCashMaxBb)
               {
                  // Only the first line of the hand history is logged here, whereas the
                  // fixed-limit branches log the whole history.
                  Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HH) ? hand.TableTitle : global::Common.StringExtensions.GetStrokes(hand.HH).FirstOrDefault()));
                  _outOfStakesDontCreateErrLogged = true;
                  Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
                  return;
               }
            }
            else
            {
               if (hand.IsTourney)
               {
                  // Example: a buy-in of 15 gives 1500, which is above 1300, so no HUD is built. A
                  // buy-in of 13 gives exactly 1300 and passes.
                  if (hand.TournamentInfo.BuyIn * 100 > 1300.0)
                  {
                     Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HH) ? hand.TableTitle : hand.HH));
                     _outOfStakesDontCreateErrLogged = true;
                     Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
                     return;
                  }
               }
               else if (hand.IsLimit)
               {
                  if (hand.BBAmount * 100 > 200)
                  {
                     Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HH) ? hand.TableTitle : hand.HH));
                     _outOfStakesDontCreateErrLogged = true;
                     Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
                     return;
                  }
               }
               else if (hand.BBAmount * 100 > 25)
               {
                  Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HH) ? hand.TableTitle : hand.HH));
                  _outOfStakesDontCreateErrLogged = true;
                  Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
                  return;
               }
            }
         }

         // Without a client area, IsHudCreated stays false and the next hand tries to create the
         // view again.
         Rect? area = GetHudClientArea(hudData);

         if (area == null)
         {
            Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
            return;
         }

         Size size = GetHudSize(area.Value);

         // With scaling on, the view is laid out for HudScaleHelper.BaseTableSize rather than for
         // the window's real client size.
         m_hudViewLogical = new HudViewLogical(hudData, size, ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : area.Value.Size, this);

         m_tableHudViewManager = new TableHudViewManager();

         m_currentHudData = hudData;


         // Wait blocks the caller, which still holds m_locker, until Create has run on the UI
         // thread. Only after that is IsHudCreated set.
         DispatcherHelper.Invoke(() => m_tableHudViewManager.Create(m_hudViewLogical, hudData, Log), DispatcherPriority.Normal).Wait();
         IsHudCreated = true;

         Log.LeaveMethod(string.Format("TableHudManager.CreateHud {0}", hudData.Hand.DynamicMessage?.IndexString));
      }

      /// <summary>
      /// Builds a new HudViewLogical from the current client area, so a changed window size is
      /// picked up with each new hand.
      /// </summary>
      public void UpdateHudForNewHand(HudData hudData)
      {
         Log.IncCounter("UpdateHudForNewHand calls");

         if (!IsHudCreated)
         {
            return;
         }

         Rect? area = GetHudClientArea(hudData);
         
         if (area == null)
         {
            // position and size unknown
            return;
         }

         m_hudViewLogical = new HudViewLogical(hudData, GetHudSize(area.Value), ConfigHudGeneral.I.EnableHudScaling ? HudScaleHelper.BaseTableSize : area.Value.Size, this);
         
         m_currentHudData = hudData;

         // The lambda is evaluated whenever the view manager calls it, so it reads the dynamic
         // flow at that moment rather than when the update was queued.
         DispatcherHelper.Invoke(() => m_tableHudViewManager.OnNewHandReceived(m_hudViewLogical, hudData, () => !IsNeedToUpdate(hudData)), DispatcherPriority.Normal).Wait();
      }

      /// <summary>
      /// Keeps the existing HudViewLogical and its sizes and only feeds it the new data.
      /// </summary>
      public void UpdateHudForHand(HudData hudData)
      {
         Log.IncCounter("UpdateHudForHand calls");

         if (!IsHudCreated)
         {
            return;
         }

         m_hudViewLogical.Update(hudData);

         m_currentHudData = hudData;

         DispatcherHelper.Invoke(() => m_tableHudViewManager.OnHandUpdate(() => !IsNeedToUpdate(hudData)), DispatcherPriority.Normal).Wait();
      }

      /// <summary>
      /// Example: if the flow's last hand is game 101 while hudData holds dynamic game 100 from a
      /// live table, this returns false and the callback reports the update as not needed. With
      /// UpdateHudOnlyOnHerosAction on, it returns false for every hand.
      /// </summary>
      private bool IsNeedToUpdate(HudData hudData)
      {
         Hand lastHand = m_dynamicFlow.GetLastHand();
         long? lastGameNumber = lastHand?.GameNumber;

         // An update is dropped when a newer dynamic hand has been received (the replayer's hands,
         // dynamic too, come through no live flow), when updates are limited to hero's actions, or
         // when the last action was hero's fold.
         if (lastGameNumber != hudData.Hand.GameNumber && hudData.Hand.IsDynamic && hudData.HandSource != HandSources.Replayer ||
             ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction ||
             hudData.Hand.IsLastActionHerosFold())
         {
            return false;
         }

         return true;
      }

      /// <summary>
      /// The builder is created with the Room value current at that moment, and later changes to
      /// Room do not affect builders that already exist.
      /// </summary>
      public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
      {
         if (!m_handFromMsgProviders.ContainsKey(sideSoftware))
         {
            var handsBuilder = new HandFromMessageManager(Room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));

            m_handFromMsgProviders.Add(sideSoftware, handsBuilder);
         }

         return m_handFromMsgProviders[sideSoftware];
      }

      /// <summary>
      /// Example without scaling: an 800×600 area with HudAreaGapX 10 and HudAreaGapY 5 gives
      /// 820×610. With scaling, the base table size takes the place of the area.
      /// </summary>
      private Size GetHudSize(Rect area)
      {
         if (ConfigHudGeneral.I.EnableHudScaling)
         {
            return new Size(HudScaleHelper.BaseTableSize.Width + ConfigHudGeneral.I.HudAreaGapX * 2,
                            HudScaleHelper.BaseTableSize.Height + ConfigHudGeneral.I.HudAreaGapY * 2);
         }
         else
         {
            return new Size(area.Width + ConfigHudGeneral.I.HudAreaGapX * 2,
                            area.Height + ConfigHudGeneral.I.HudAreaGapY * 2);
         }
      }

      /// <summary>
      /// Uses the window handle carried in hudData. For replayer hands it subtracts
      /// MaterialWindow.ShadowMarginShift and applies ExtentTop with -30, just as
      /// GetTableClientArea does when IsReplayer is set.
      /// </summary>
      private Rect? GetHudClientArea(HudData hudData)
      {
         Rect? area = global::Common.WinApiHelper.GetClientArea(hudData.TableHwnd);
         if (area == null)
         {
            LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning("Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
            return null;
         }

         if (hudData.HandSource == HandSources.Replayer)
         {
            area = ZenreVex.Common.RectExtensions.ExtentTop(ZenreVex.Common.RectExtensions.SubsctractMargin(area.Value, MaterialGglDesign.MaterialWindow.ShadowMarginShift), -30);
         }

         return area;
      }

      /// <summary>
      /// Same as GetHudClientArea, but it uses this manager's own TableHwnd and IsReplayer instead
      /// of a HudData and logs nothing on failure.
      /// </summary>
      public Rect? GetTableClientArea()
      {
         Rect? area = global::Common.WinApiHelper.GetClientArea(TableHwnd);
         if (area == null)
         {
            return null;
         }

         if (IsReplayer)
         {
            return ZenreVex.Common.RectExtensions.ExtentTop(ZenreVex.Common.RectExtensions.SubsctractMargin(area.Value, MaterialGglDesign.MaterialWindow.ShadowMarginShift), -30);
         }
         else
         {
            return area.Value;
         }
      }

      public void OnProfileSwitched(GameTypeOption gameType, int profileId)
      {
         // Kept in the saved game type that the next hands read (the hand's own entry is GameTypeHelper's).
         var saved = ConfigGameTypes.I.GameTypes.FirstOrDefault(x => x.GameType.Equals(gameType.GameType));
         // Entries are matched by GameType equality. If none matches, a new entry is added with
         // the dialog's Id and GameType, and the profile id is written to it before saving.
         if (saved == null)
            ConfigGameTypes.I.GameTypes.Add(saved = new GameTypeOption { Id = gameType.Id, GameType = gameType.GameType });
         saved.HudProfileId = profileId;
         ConfigGameTypes.I.RequiresProfilesDialog = true;
         ConfigGameTypes.I.Save();

         OnSwitchProfileUpdateCurrentHud(gameType, profileId);
      }

      /// <summary>
      /// The game type is inserted at the front of PreviousGameTypesInHud only if no equal entry
      /// exists. The config is saved in either case.
      /// </summary>
      public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
      {
         if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
         {
            ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
         }

         ConfigGameTypes.I.Save();

         OnSwitchProfileUpdateCurrentHud(gameType, profileId);
      }

      /// <summary>
      /// Rebuilds data for the last hand shown, keeping its source and preferred-seat player, and
      /// then replaces the game type, profile and popup proxy with the new choice.
      /// </summary>
      private void OnSwitchProfileUpdateCurrentHud(GameTypeOption gameType, int profileId)
      {
         HudData hudData = null;

         if (m_currentHudData.IsInitialHandState)
            hudData = HudDataHelper.GetHudDataOnHandStart(m_currentHudData.Hand, m_currentHudData.HandSource, m_currentHudData.PlayerOnPrefferedSeat, Log, null);
         else
            hudData = HudDataHelper.GetHudDataOnActionInHand(m_currentHudData.Hand, m_currentHudData.HandSource, m_currentHudData.PlayerOnPrefferedSeat, Log, null);

         if (hudData == null)
         {
            return;
         }

         hudData.GameTypeOption = gameType;
         // A game type without a profile of its own (0) takes the one the HUD takes for it.
         hudData.HudProfile = Common.MultyEntityExtensions.GetEntity<HudProfile>(profileId) ?? HudDataHelper.ProfileForGametypeProvider.GetHudProfile(gameType.GameType);
         // The popup proxy is looked up by the id of whichever profile was chosen above.
         hudData.HudPopupProxy = global::Common.Workflow.Get<HudProfileProxyProvider>().GetProxy(hudData.HudProfile.Id);

         hudData.TableHudManager = this;
         // Because this goes through UpdateHudForNewHand, a new HudViewLogical is built, and
         // nothing happens if no view exists yet.
         UpdateHudForNewHand(hudData);
      }

      /// <summary>
      /// Because the flag is set under m_locker, hand handlers that are waiting for the lock return
      /// at their m_isDisposed check once it is released.
      /// </summary>
      public void Dispose()
      {
         lock (m_locker)
         {
            if (Log != null)
            {
               LogSessions.RemoveSession(Log);
            }
            
            m_isDisposed = true;

            // The view manager is disposed on the UI thread, and Dispose waits for it (on the UI
            // thread it has run already).
            var task = DispatcherHelper.InvokeIfNotSTA(DisposeTask, System.Windows.Threading.DispatcherPriority.Normal);

            task.Wait();
         }
      }

      /// <summary>
      /// m_tableHudViewManager stays null when CreateHud never got as far as creating it.
      /// </summary>
      private void DisposeTask()
      {
         m_tableHudViewManager?.Dispose();
      }
   }
}
