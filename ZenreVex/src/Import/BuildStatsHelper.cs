/*
 * Turns each imported poker hand into per-player statistics. HandleHand first puts the hand
 * through the license check. It then asks BuildStatsDataHelper which prepared filters and filter
 * groups each player hit, and folds those hits, hand counts, report rows, cash win data and
 * tournament data into the PlayersStatisticsData held in PsdCache. For the configured hero, hits
 * marked in HitCaseOpp are also written into each opponent's hero-facing statistics.
 * BuildUnbuiltHands replays hands past the stored built-hands counter, then flushes the changed
 * statistics, saves the counter from MaxImportedHandId and saves the tournament repository, in
 * that order.
 */
namespace ZenreVex.Import
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using ClientServerCommon;

    using global::Common;

    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.Database;
    using ZenreVex.DataModel;
    using ZenreVex.DataView;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    public class BuildStatsHelper
    {
        #region Static Fields

        /// <summary>
        /// HandHits caches the decrypted trial and subscription details here, shared by all
        /// instances; while an answer is absent the lookup is retried for each hand.
        /// </summary>
        private static TrialInfo trialInfo;

        private static SubscriptionInfo subscriptionInfo;

        private static object locker = new object();

        #endregion

        #region Fields

        /// <summary>
        /// HandleHand locks each object it takes from this cache for as long as it changes that
        /// object.
        /// </summary>
        public readonly PsdCache PsdCache;

        /// <summary>
        /// BuildUnbuiltHands reads hands from here, starting at the stored built-hands counter.
        /// </summary>
        private readonly IUnbuiltHandsProvider handsProvider;

        private BuildStatsDataHelper buildStatsDataHelper;

        private PreparedFiltersRepository preparedFiltersRepository;

        private PlayersBaseStatsRepository playersBaseStatsRepository;

        private TournamentInfoRepository tournamentInfoRepository;

        /// <summary>
        /// Highest hand.IdInDatabase among the hands that passed the license check and were handled
        /// without throwing; SaveProgress writes it out but never resets it.
        /// </summary>
        public int MaxImportedHandId;

        /// <summary>
        /// Hands built since the last SaveProgress, which resets it to zero; hands rejected by the
        /// license check or hands that throw are not counted.
        /// </summary>
        public int HandsBuiltCount;

        #endregion

        #region Constructors

        public BuildStatsHelper(PsdCache psdCache, IUnbuiltHandsProvider handsProvider)
        {
            this.PsdCache = psdCache;
            this.handsProvider = handsProvider;
            this.buildStatsDataHelper = new BuildStatsDataHelper();
            this.preparedFiltersRepository = new PreparedFiltersRepository();
            // The two repositories come from the shared Workflow container, while the data helper
            // and the filters repository belong to this instance.
            this.playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            this.tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// updateCachedDatas also refreshes the cached per-filter data and raises PsdChanged.
        /// markPsdAsChangedByAutoImport flags each touched player so FlushChangedByAutoImport can
        /// store it. A failure after the license check is logged and rethrown wrapped in
        /// HandHandlingException; statistics already changed for this hand stay changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHand(Hand hand, bool updateCachedDatas = false, bool markPsdAsChangedByAutoImport = false)
        {
            if (hand == null)
            {
                throw new ArgumentNullException("hand");
            }

            // A hand outside the trial or subscription is dropped without notice: it gets no
            // statistics, no id tracking and no hero name update.
            if (!HandHits(hand))
            {
                return;
            }

            try
            {
                // Both lookups are keyed by the hand's game type, so only filters prepared for
                // that game are checked.
                var filtersToImport = this.preparedFiltersRepository.GetFiltersToImport(hand.GameType);
                var filterGroupsToImport = this.preparedFiltersRepository.GetFilterGroupsToImport(hand.GameType);

                var buildStatsHandData = this.buildStatsDataHelper.GetBuildStatsHandData(
                    hand,
                    filterGroupsToImport,
                    filtersToImport);

                // When the result is null, nothing is recorded per player, but the id, counter,
                // hero name and tournament steps below still run.
                if (buildStatsHandData != null)
                {
                    foreach (var playerCheckData in buildStatsHandData.PlayerDatas)
                    {
                        PlayersStatisticsData psd;
                        // The cached object is both the lock target and the object being updated,
                        // so every change to this player's statistics in the block happens under
                        // its lock.
                        lock (psd = this.PsdCache.GetItem(playerCheckData.Player))
                        {
                            foreach (var filterDatas in playerCheckData.FilterDatas)
                            {
                                // Each hit filter gets its stats slot for this game type option,
                                // created on the first hit; UpdateFilterStat merges this hand's
                                // result into that slot.
                                var filterStatData = psd.GetFilterStatDataOrCreate(filterDatas.Key, hand.GameTypeOption.Id);
                                psd.UpdateFilterStat(filterStatData, filterDatas.Value);

                                if (updateCachedDatas)
                                {
                                    psd.UpdateCachedFilterStatData(
                                        filterDatas.Key,
                                        hand.GameTypeOption.Id,
                                        filterDatas.Value);
                                }
                            }

                            // These counts go up for every player in the hand data, even a player
                            // who hit no filter.
                            psd.GetGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
                            psd.TotalHandsCount++;

                            if (markPsdAsChangedByAutoImport)
                            {
                                psd.IsChangedByAutoImport = true;
                            }

                            // A player who hit no filter raises no event, so listeners only
                            // receive non-empty ChangedFiltersIds.
                            if (updateCachedDatas && playerCheckData.FilterDatas.Count > 0)
                            {
                                Workflow.EventAggregator.GetEvent<PsdChanged>().Publish(
                                    new PsdChangedEventArgs
                                        {
                                            GameTypeOption = hand.GameTypeOption,
                                            Psd = psd,
                                            Player = psd.Player,
                                            ChangedFiltersIds = playerCheckData.FilterDatas.Keys.ToList(),
                                            GameType = hand.GameType
                                        });
                            }

                            // The player is looked up by nickname, and the report row is tied to
                            // the hand's database id.
                            var player = hand.GetPlayer(playerCheckData.Player.Nickname);
                            psd.Add(ReportHandData.FromHand(hand, player, hand.IdInDatabase, this.playersBaseStatsRepository));

                            // Обновляем данные по винрейту в кеше.
                            if (!hand.IsTourney)
                            {
                                // The big-blind values divide by BBAmount, for example 5.00 won at
                                // a 0.50 big blind gives NetWonInBB 10. All-in EV adds AllInEvDiff
                                // first, so 5.00 with a difference of -1.00 gives AllinEvInBB 8.
                                psd.IncrementCashWinData(
                                    new PlayerStatisticsWinData
                                        {
                                            NetWon = player.AmountWonInHand.ConvertCurrencies(
                                                hand.Currency,
                                                ConfigCurrencies.I.MainCurrency),
                                            AllinEv = (player.AmountWonInHand + player.AllInEvDiff).ConvertCurrencies(
                                                hand.Currency,
                                                ConfigCurrencies.I.MainCurrency),
                                            NetWonInBB = player.AmountWonInHand / hand.BBAmount,
                                            AllinEvInBB = (player.AmountWonInHand + player.AllInEvDiff) / hand.BBAmount,
                                            NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(
                                                hand.Currency,
                                                ConfigCurrencies.I.MainCurrency),
                                            HandsCount = 1
                                        });
                            }

                            if (hand.IsTourney)
                            {
                                // Обновляем счетчик рук в турнирах.
                                psd.WinnningsSummary.TournamentsWinData.HandsCount++;

                                // обновлям инфу по реббаям
                                if (player.TournamentInfo.DidRebuy)
                                {
                                    // Rebuys are counted per tournament id, and the win data is
                                    // told about the rebuy together with the buy-in including
                                    // rake.
                                    psd.TournamentSummaries.IncrementRebuys(
                                        hand.TournamentInfo.TournamentId,
                                        player.TournamentInfo.RebuysCount);
                                    psd.WinnningsSummary.TournamentsWinData.OnDidRebuy(
                                        hand.TournamentInfo.BuyInWithRake);
                                }

                                // обновляем данные по баунти
                                if (player.TournamentInfo.Bounty > 0)
                                {
                                    // The bounty is added to the win data along with the buy-in,
                                    // and to the tournament summary with a zero prize and a zero
                                    // place.
                                    psd.WinnningsSummary.TournamentsWinData.AddBounty(
                                        player.TournamentInfo.Bounty,
                                        hand.TournamentInfo.BuyInWithRake);

                                    // проверка надо ли обновлять информацию по турам из зп
                                    psd.TournamentSummaries.UpdateSummary(
                                        hand.TournamentInfo.TournamentId,
                                        0,
                                        0,
                                        player.TournamentInfo.Bounty);
                                }

                                // обновляем данные по завершенным турам.
                                if (player.TournamentInfo.LeftTournament)
                                {
                                    // A tournament played for points is passed a buy-in of zero.
                                    // The summary then receives the prize and the place, with no
                                    // bounty.
                                    psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(
                                        player.TournamentInfo.Prize,
                                        hand.TournamentInfo.Currency == Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);

                                    // проверка надо ли обновлять информацию по турам из зп
                                    psd.TournamentSummaries.UpdateSummary(
                                        hand.TournamentInfo.TournamentId,
                                        player.TournamentInfo.Prize,
                                        player.TournamentInfo.Place,
                                        0);
                                }

                                // This runs for every tournament hand, whether or not the player
                                // rebought, won a bounty or left.
                                psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
                            }
                        }

                        // When the hand has no configured hero, the right side is null and the
                        // block is skipped for any player with a nickname.
                        if (playerCheckData.Player.Nickname == hand.HeroPlayerByConfig?.Nickname)
                        {
                            // Each other player's statistics are looked up by nickname within the
                            // hand's room, and they receive the hero's hits from that opponent's
                            // side.
                            foreach (var playerNickname in hand.Players.Select(x => x.Nickname).NotEqual(hand.HeroPlayerByConfig.Nickname))
                            {
                                // The opponent psd is locked the same way as the per-player
                                // block above.
                                lock (psd = this.PsdCache.GetItem(playerNickname.ToNicknameRoom(hand.Room)))
                                {
                                // Only hit data whose HitCaseOpp.Opp is true is copied into the
                                // opponent's hero statistics.
                                foreach (var filterDatas in playerCheckData.FilterDatas.Where(x => x.Value.HitCaseOpp.Opp))
                                {
                                    var filterStatData = psd.GetHerosFilterStatDataOrCreate(filterDatas.Key, hand.GameTypeOption.Id);
                                    // IsVsHero is set before the merge. It is true when the hit
                                    // action's previous non-fold action belongs to this opponent,
                                    // or when the opponent is among VillainsLeftInHand. It is
                                    // false when there is no hit action.
                                    psd.UpdateFilterStat(
                                        filterStatData,
                                        filterDatas.Value.Do(x => x.IsVsHero = x.HitedAction != null && (x.HitedAction.PreviousNonFoldAction?.Nickname == playerNickname || x.HitedAction.VillainsLeftInHand.Contains(playerNickname))));

                                    if (updateCachedDatas)
                                    {
                                        psd.UpdateCachedHerosFilterStatData(
                                            filterDatas.Key,
                                            hand.GameTypeOption.Id,
                                            filterDatas.Value);
                                    }
                                }

                                // The opponent's hero hand count goes up once per hand, even when
                                // no hit data passed the check above.
                                psd.GetHerosGameTypeDateOrCreate(hand.GameTypeOption.Id).HandsCount++;
                                }
                            }
                        }
                    }
                }

                // The id is kept as a maximum, so hands built out of order still leave the highest
                // one: building 7 and then 5 keeps 7.
                this.MaxImportedHandId = Math.Max(this.MaxImportedHandId, hand.IdInDatabase);
                this.HandsBuiltCount++;

                // если происходит импорт с другого рума, то заменяем текущий ник
                if (hand.Heroname != null && ConfigRooms.I.GetHeroname(hand.Room) != hand.Heroname)
                {
                    // The new name is saved at once, so later hands from this room are compared
                    // against it.
                    ConfigRooms.I.SetHeroname(hand.Room, hand.Heroname);
                    ConfigRooms.I.Save();
                }

                // проверка надо ли обновлять информацию по турам из зп
                if (hand.IsTourney)
                {
                    // This runs only for tournament hands; BuildUnbuiltHands saves the repository
                    // after its batch.
                    this.tournamentInfoRepository.OnHandImported(hand);
                }
            }
            catch (Exception scoped)
            {
                // The original exception is wrapped together with its hand, so BuildUnbuiltHands
                // can catch it and move on to the next hand.
                var exception = new HandHandlingException(hand, scoped);
                LogSessions.Import.LogExceptionUnique("in BuildStratsHelper.Handlehand", exception);
                throw exception;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveProgress()
        {
            // Nothing is written until a hand passing the license check has been imported; the
            // stored progress then goes up to the highest built hand id (the hands are numbered in
            // the order stored, so it counts the hands built or passed over), whatever hands the
            // license or a failure skipped before it.
            if (MaxImportedHandId <= 0)
            {
                return;
            }

            // The stored counter only moves forward: a MaxImportedHandId of 40 against a stored 50
            // is not written.
            if (MaxImportedHandId > DatabaseService.GetBuiltHandsCount())
            {
                DatabaseService.SetValue(DatabaseService.BuiltHandsCountKey, MaxImportedHandId);
            }

            // HandsBuiltCount is reset even when the stored counter was already higher and nothing
            // was written.
            HandsBuiltCount = 0;
        }

        /// <summary>
        /// Builds the stored hands after the last built one (SaveProgress), as auto-import builds its
        /// own, then stores the statistics they changed and saves the progress: the manual import's
        /// hands get their statistics so.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildUnbuiltHands()
        {
            var regHelper = Workflow.Get<IRegHelper>();
            // Hands are requested from the stored count onward, and regHelper is fetched once for
            // the whole batch.
            foreach (var hand in this.handsProvider.GetUnbuiltHands(DatabaseService.GetBuiltHandsCount()))
            {
                try
                {
                    // Process runs before HandleHand. A hand that fails with either caught
                    // exception type is skipped and the loop goes on; any other exception ends the
                    // batch before anything is flushed or saved.
                    hand.Process(regHelper);
                    this.HandleHand(hand, false, true);
                }
                catch (HandProcessingException) { }
                catch (HandHandlingException) { }
            }

            // If flushing throws, SaveProgress and the tournament save do not run, so the counter
            // is not raised past hands whose statistics were not flushed.
            this.PsdCache.FlushChangedByAutoImport();
            this.SaveProgress();
            this.tournamentInfoRepository.Save();
        }
        
        /// <summary>
        /// Asks LicenseProvider whether the hand is covered, decrypting the trial and subscription
        /// answers with the shared decryptor and caching them in the static fields; an answer that
        /// is absent is passed on as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HandHits(Hand hand)
        {
            var decryptor = Workflow.Get<IEncryptedMessageSender>().Decryptor;
            return LicenseProvider.Hits(
                hand,
                trialInfo ?? (trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor)),
                subscriptionInfo ?? (subscriptionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor)));
        }

        #endregion
    }
}
