/*
 * Tests of the statistics build. Each test parses and processes stored hand histories and feeds
 * them one at a time to BuildStatsHelper.HandleHand, backed by a PsdCache or PsdPartialCache. It
 * then reads counts from that cache or, after FlushAllItems, from a new cache that reads what was
 * stored. The constructor gives every test a fresh database and registers in Workflow a filter
 * repository holding five preflop filters keyed by the id constants, plus the other repositories
 * the tests use. CasesOpps reduces a player's stat data for one filter and the hand's game type to
 * a (cases, opportunities) pair.
 */
using System;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The statistics build: processed hands through BuildStatsHelper.HandleHand into PsdCache, with
    /// filters for a preflop call, a raise first in, VPIP (call or raise in one row), any action facing
    /// a raise and a villain's raise, unlicensed (free limits).
    /// </summary>
    [Collection("Database")]
    public class StatisticsBuildTests : TempStoreTest
    {
        /// <summary>
        /// These ids tie the filters added in the constructor to the lookups in CasesOpps and
        /// GetFilterStatData; the import test reads RfiId under game type 2 directly.
        /// </summary>
        private const int CallId = 1, RfiId = 2, AnyVsRaiseId = 3, VillainRaisesId = 4, VpipId = 5;

        public StatisticsBuildTests(OwnDatabaseFixture fixture)
        {
            // The database is replaced first, then updated and given the large-objects table,
            // where the tournament test's TournamentInfoRepository save and load keep their data.
            fixture.UseFreshDatabase();
            UpdateDbHelper.Update();
            LargeObjectsTableHelper.CreateTableIfNotExists();

            var filters = new Repository<Filter>();
            filters.ListObjects.Clear();
            // A single row matching the player's own preflop call.
            filters.ListObjects.Add(Preflop(CallId, Players(ActionTypes.Call)));
            var rfi = Players(ActionTypes.Raise);
            // A raise only counts as a case when it is also the first non-fold action on the
            // street.
            rfi.Pars[ActionParameters.IsFirstNonFoldActionOnStreet] = 1;
            filters.ListObjects.Add(Preflop(RfiId, rfi));
            var any = Players(ActionTypes.None);
            // Row 1 puts the player's action of any type after the villain's raise in row 0, so
            // Alice, who raised first in hand 1, gets no opportunity (0, 0) while Hero, calling
            // her raise, gets (1, 1).
            any.Row = 1;
            filters.ListObjects.Add(Preflop(AnyVsRaiseId, new ActionInFilter { Type = ActionTypes.Raise }, any));
            // Without IsPlayersAction the only row is someone else's raise: Hero gets (1, 1) from
            // Alice's raise, Alice gets (0, 1).
            filters.ListObjects.Add(Preflop(VillainRaisesId, new ActionInFilter { Type = ActionTypes.Raise }));
            // Call and raise both sit in the default row, so either one hits: Alice's raise gives
            // her 1 case in 2 opportunities, Hero's call and limp give him 2 in 2.
            filters.ListObjects.Add(Preflop(VpipId, Players(ActionTypes.Call), Players(ActionTypes.Raise)));
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            groups.ListObjects.Clear();
            Workflow.RegisterInstance(groups);
            Workflow.RegisterInstance(new FilterCheckProxyProvider());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            Workflow.RegisterInstance(new TournamentInfoRepository());
            OwnDatabaseFixture.RegisterLicenseSender();
        }

        private static ActionInFilter Players(ActionTypes type)
        {
            return new ActionInFilter { Type = type, IsPlayersAction = true };
        }

        private static Filter Preflop(int id, params ActionInFilter[] actions)
        {
            var filter = new Filter { Id = id };
            filter.Streets.Add(new StreetFilterOptions { Street = Streets.Preflop, Actions = new System.Collections.Generic.List<ActionInFilter>(actions) });
            return filter;
        }

        /// <summary>
        /// The edit, when given, rewrites the text before parsing with the given id and room;
        /// Process(null) then prepares the hand for the build.
        /// </summary>
        private static Hand Processed(string file, int id, Rooms room = Rooms.PokerStars, Func<string, string> edit = null)
        {
            var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file));
            var hand = ParseManager.ParseHand(id, room, edit == null ? text : edit(text));
            hand.Process(null);
            return hand;
        }

        /// <summary>
        /// A player with no stat data for this filter and game type yields (0, 0) instead of a null
        /// dereference.
        /// </summary>
        private static (int, int) CasesOpps(PlayersStatisticsData psd, int filterId, Hand hand)
        {
            var statData = psd.GetFilterStatData(filterId, hand.GameTypeOption.Id);
            return statData == null ? (0, 0) : (statData.Cases, statData.Opportunities);
        }

        [Fact]
        public void HandsOfTwoPlayersBuildTheirPreflopStatistics()
        {
            var cache = new PsdCache();
            // Both hands go through one helper and cache, so their counts add up under hand1's
            // game type.
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());
            var hand1 = Processed("stars_hu_1.txt", 1);
            helper.HandleHand(hand1);
            helper.HandleHand(Processed("stars_hu_2.txt", 2));

            // Hand 1: Alice raises, Hero calls the raise; hand 2: Hero limps, Alice checks. A filter's
            // opportunity is reaching its last row's decision, the rows before matched in order, in that row's
            // situation (Alice's check after the limp is no raise first in); its case is where Filter.Hits holds.
            var alice = cache.GetItem("Alice".ToNicknameRoom(Rooms.PokerStars));
            var hero = cache.GetItem("Hero".ToNicknameRoom(Rooms.PokerStars));
            // Alice never calls, yet she reaches a call decision in both hands, giving 0 cases in
            // 2 opportunities.
            Assert.Equal((0, 2), CasesOpps(alice, CallId, hand1));
            Assert.Equal((1, 1), CasesOpps(alice, RfiId, hand1));
            Assert.Equal((1, 2), CasesOpps(alice, VpipId, hand1));
            Assert.Equal((0, 0), CasesOpps(alice, AnyVsRaiseId, hand1));
            Assert.Equal((2, 2), CasesOpps(hero, CallId, hand1));
            Assert.Equal((0, 1), CasesOpps(hero, RfiId, hand1));
            Assert.Equal((2, 2), CasesOpps(hero, VpipId, hand1));
            Assert.Equal((1, 1), CasesOpps(hero, AnyVsRaiseId, hand1));
            Assert.Equal((1, 1), CasesOpps(hero, VillainRaisesId, hand1));
            Assert.Equal((0, 1), CasesOpps(alice, VillainRaisesId, hand1));
            // The total, the game type's count, the report rows and the cash winnings each count
            // both hands, matching the helper's own tally.
            Assert.Equal(2, hero.TotalHandsCount);
            Assert.Equal(2, hero.GetGameTypeDateOrCreate(hand1.GameTypeOption.Id).HandsCount);
            Assert.Equal(2, hero.HandsData.Count);
            Assert.Equal(2, hero.WinnningsSummary.CashWinData.HandsCount);
            Assert.Equal(2, helper.HandsBuiltCount);

            // The flush stores the statistics; a new cache reads them back.
            cache.FlushAllItems();
            // Reading through a new PsdCache rather than the flushed one checks what the flush
            // stored.
            var stored = new PsdCache().GetItem("Hero".ToNicknameRoom(Rooms.PokerStars));
            Assert.Equal((2, 2), CasesOpps(stored, CallId, hand1));
            Assert.Equal(2, stored.TotalHandsCount);
        }

        [Fact]
        public void FilterEditedAfterHandsWereCountedCountsTheNextHandsByItsNewForm()
        {
            var cache = new PsdCache();
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());
            var hand = Processed("stars_hu_2.txt", 2);
            helper.HandleHand(hand);

            // Saved as the editor saves: Hero's limp no longer hits the filter.
            MultyEntityExtensions.SaveEntity(Preflop(CallId, Players(ActionTypes.Raise)));
            // Id 3 lets the same hand text be counted again as a separate hand.
            helper.HandleHand(Processed("stars_hu_2.txt", 3));

            // The first hand's limp counted as a case (1, 1); the identical next hand, under the
            // raise-only filter, adds an opportunity but no case, giving (1, 2).
            Assert.Equal((1, 2), CasesOpps(cache.GetItem("Hero".ToNicknameRoom(Rooms.PokerStars)), CallId, hand));
        }

        [Fact]
        public void ManualImportBuildsTheStatisticsOfItsPlayersOnce()
        {
            // The light import looks up the duplicate check, a null IRegHelper and a loaded
            // players repository, so they are registered first.
            Workflow.RegisterInstance(new CheckDuplicates());
            Workflow.RegisterInstance<IRegHelper>(null);
            var players = new PlayersRepository();
            players.Load();
            Workflow.RegisterInstance(players);
            // Root comes from TempStoreTest; the files are copied there so each run imports paths
            // of its own.
            Directory.CreateDirectory(Root);
            var files = new[] { "stars_reports.txt", "stars_cash_3bet.txt" }.Select(x => Path.Combine(Root, x)).ToArray();
            foreach (var file in files)
                File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", Path.GetFileName(file)), file);
            // A stored hand that the full parse fails on (a PokerStars Omaha hand) is passed over.
            files = files.Append(Path.Combine(Root, "omaha.txt")).ToArray();
            File.WriteAllText(files[2], File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", "stars_cash.txt"))
                .Replace("Hold'em No Limit", "Omaha Pot Limit").Replace("[Ah Kd]", "[Ah Kd Qs Js]").Replace("[Qd Qc]", "[Qd Qc 4h 5h]"));

            // As the main window's "Import files...": the import, then the build of the hands not built.
            using (var import = new LightManualImportHelper(new LightImportObserver()))
                import.ImportFromFiles(files);
            var changed = new System.Collections.Generic.List<string>();
            // Subscribing after the import means only the builds' player changes are recorded;
            // three distinct nicknames are expected.
            players.PlayerChanged += x => changed.Add(x.Player.Nickname);
            new BuildStatsHelper(new PsdCache(), new UnbuiltHandsProvider()).BuildUnbuiltHands();
            // The second build runs over a database whose hands are already built, so Hero's total
            // stays 5 rather than doubling.
            new BuildStatsHelper(new PsdCache(), new UnbuiltHandsProvider()).BuildUnbuiltHands();

            // Stored once; Hero raised first in one hand and 3-bet in another (3 players: game type 2).
            var hero = new PsdCache().GetItem("Hero".ToNicknameRoom(Rooms.PokerStars));
            var rfi = hero.GetFilterStatData(RfiId, 2);
            Assert.Equal(5, hero.TotalHandsCount);
            Assert.Equal((1, 1), (rfi.Cases, rfi.Opportunities));
            // Four hands from stars_reports.txt, one from stars_cash_3bet.txt and the Omaha hand
            // make 6 stored; the Omaha hand is left unbuilt, so 5 are built.
            Assert.Equal((6, 5), (DatabaseService.GetHandsCount(), DatabaseService.GetBuiltHandsCount()));
            Assert.Equal(3, players.PlayersCount);

            // Without a restart the players have their hands and winnings, as a new load reads them.
            var restarted = new PlayersRepository();
            restarted.Load();
            Func<PlayersRepository, object[]> summaries = x => x.GetAllPlayers().OrderBy(y => y.Player.Nickname)
                .Select(y => (object)(y.Player.Nickname, y.WinningsSummary.CashWinData.HandsCount, y.WinningsSummary.CashWinData.NetWon)).ToArray();
            // The live repository, updated by the builds, must equal a fresh load of the same
            // data.
            Assert.Equal(summaries(restarted), summaries(players));
            Assert.Equal(5, players.GetAllPlayers().Single(x => x.Player.Nickname == "Hero").WinningsSummary.CashWinData.HandsCount);
            Assert.Equal(3, changed.Distinct().Count());
        }

        [Fact]
        public void PeriodBucketsEndSomeDaysAfterTheHandsDateAcrossTheYearsEnd()
        {
            // The date masks of StatData's buckets by period, as IncrementCaseOppStat makes and
            // ages them.
            Assert.Equal(new DateTime(2024, 3, 20), new DateTime(2024, 3, 15).ToDateHash().IncrementDays(5).ToDateTime());
            // From 29 December, five days run through the 30th, the 31st, 1 and 2 January to 3
            // January, so the year carries over.
            Assert.Equal(new DateTime(2024, 1, 3), new DateTime(2023, 12, 29).ToDateHash().IncrementDays(5).ToDateTime());
        }

        [Fact]
        public void TournamentHandUpdatesTournamentInfoAndSummaries()
        {
            var helper = new BuildStatsHelper(new PsdCache(), new UnbuiltHandsProvider());
            var hand = Processed("stars_sng.txt", 5);

            helper.HandleHand(hand);
            helper.HandleHand(Processed("stars_tourney.txt", 6));

            var bob = helper.PsdCache.GetItem("Bob".ToNicknameRoom(Rooms.PokerStars));
            Assert.Equal(1, bob.WinnningsSummary.TournamentsWinData.HandsCount);
            Assert.Equal(1, bob.TournamentSummaries.GetSummary(456).HandsCount);
            // A tournament number above int's range is kept by the summary and the report row.
            var hero = helper.PsdCache.GetItem("Hero".ToNicknameRoom(Rooms.PokerStars));
            // 2901234567 exceeds int's maximum of 2147483647, so only a long-typed id keeps it.
            Assert.Equal(1, hero.TournamentSummaries.GetSummary(2901234567).HandsCount);
            Assert.Equal(2901234567, hero.HandsData[1].TournamentId);

            // The tournament's info is kept in the large-objects table and read back.
            Workflow.Get<TournamentInfoRepository>().Save();
            var repository = new TournamentInfoRepository();
            repository.Load();
            var info = repository.Get(456);
            // The sit-and-go's buy-in of 1.10 with its 0.10 rake, room and 700-chip starting stack
            // come back after Save and a new Load.
            Assert.Equal(1.10, info.BuyIn.Value, 3);
            Assert.Equal(0.10, info.Rake.Value, 3);
            Assert.Equal(Rooms.PokerStars, info.Room);
            Assert.Equal(700, info.InitialStacksize);
        }

        /// <summary>
        /// Each report row field has its own bits: a euro hold'em hand stays hold'em in euros, a
        /// Full Tilt hand stays Full Tilt, after the statistics are stored and read back.
        /// </summary>
        [Fact]
        public void ReportRowsKeepTheirRoomGameAndCurrency()
        {
            var cache = new PsdCache();
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());
            // Swapping the currency sign and code turns the PokerStars cash hand into a euro hand
            // without touching its game.
            helper.HandleHand(Processed("stars_cash.txt", 1, edit: x => x.Replace("$", "€").Replace("USD", "EUR")));
            helper.HandleHand(Processed("fulltilt_cash.txt", 2, Rooms.FullTiltPoker));
            cache.FlushAllItems();

            var euro = new PsdCache().GetItem("Hero".ToNicknameRoom(Rooms.PokerStars)).HandsData.Single();
            Assert.Equal(Currencies.Euro, euro.Currency);
            Assert.True(new ReportHandDataFilter { IsHoldem = true }.Hits(euro));
            Assert.Equal(Rooms.FullTiltPoker, new PsdCache().GetItem("Hero".ToNicknameRoom(Rooms.FullTiltPoker)).HandsData.Single().Room);
        }

        [Fact]
        public void PartialStatisticsAreWrittenInBulkAndLeaveTheCache()
        {
            // The partial cache marks its items as partial, and its flush writes them in bulk to
            // their own table.
            var cache = new PsdPartialCache();
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());
            helper.HandleHand(Processed("stars_hu_1.txt", 1));
            Assert.True(cache.GetItem("Hero".ToNicknameRoom(Rooms.PokerStars)).IsPartial);

            cache.FlushAllItems();

            Assert.Equal(2, $"SELECT count(*) FROM {SavePsdCachePartialCopyIn.TableName}".ExecuteQuery(x => x.GetInt64(0))[0]);
            // After the flush the item has left the cache, so a new lookup starts at 0 hands.
            Assert.Equal(0, cache.GetItem("Hero".ToNicknameRoom(Rooms.PokerStars)).TotalHandsCount);
        }

        [Fact]
        public void HandAboveTheFreeLimitsIsNotCountedWithoutLicence()
        {
            var cache = new PsdCache();
            var helper = new BuildStatsHelper(cache, new UnbuiltHandsProvider());

            helper.HandleHand(Processed("stars_hu_high.txt", 3));

            Assert.Equal(0, cache.GetItem("Carol".ToNicknameRoom(Rooms.PokerStars)).TotalHandsCount);
            // No trial or subscription is set here, so the hand above the free limits is skipped
            // and MaxImportedHandId stays 0.
            Assert.Equal(0, helper.MaxImportedHandId);
        }

        [Fact]
        public void LicenceLimitsOfStatistics()
        {
            var micro = Processed("stars_hu_1.txt", 1);
            var high = Processed("stars_hu_high.txt", 3);
            var subscription = new SubscriptionInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(1), NlCashMaxBb = 50 };

            // Micro stakes pass with no trial or subscription; the high hand needs an active trial
            // or an unexpired subscription whose cap covers its stake.
            Assert.True(LicenseProvider.Hits(micro, null, null));
            Assert.False(LicenseProvider.Hits(high, null, null));
            Assert.True(LicenseProvider.Hits(high, new TrialInfo { IsActive = true }, null));
            Assert.True(LicenseProvider.Hits(high, null, subscription));
            subscription.NlCashMaxBb = 25;
            // A cap of 50 big blinds admits the high hand but 25 does not, so its stake sits above
            // 25 and at most 50.
            Assert.False(LicenseProvider.Hits(high, null, subscription));
            subscription.NlCashMaxBb = 50;
            subscription.DateEnds = DateTime.Now.AddDays(-1);
            // With the cap back at 50, a DateEnds of yesterday fails the subscription again, even
            // though IsActive is still true.
            Assert.False(LicenseProvider.Hits(high, null, subscription));
        }
    }
}
