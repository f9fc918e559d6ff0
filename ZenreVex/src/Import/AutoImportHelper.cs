/*
 * Imports poker hand histories automatically from recently written files in the configured
 * folders, from a given directory, or from the side-tracker service. Each source yields HandLight
 * items lazily into ImportNewHands. That method skips hands already seen or already stored, writes
 * each new one through the copy-in save service, updates player base stats, and parses and
 * processes a full Hand for stat building and the HandAutoImported event. The static
 * AutoImportedHands set and IsAtLeastOneHandAutoImported flag are shared by every instance.
 */
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ZenreVex.Import
{
    public class AutoImportHelper
    {
        private IRegHelper regHelper;
        private CheckDuplicates checkDuplicates;
        private PlayersBaseStatsRepository playersBaseStatsRepository;

        /// <summary>
        /// Game numbers seen by any instance, so a later call does not take the same hand again;
        /// the shown code only adds to it and never clears it.
        /// </summary>
        public static HashSet<long> AutoImportedHands;
        public static bool IsAtLeastOneHandAutoImported;

        static AutoImportHelper()
        {
            AutoImportedHands = new HashSet<long>();
            // A change to the auto-import config resets only the flag, not AutoImportedHands.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ZenreVex.Config.ConfigAutoImport>>().Subscribe(a => IsAtLeastOneHandAutoImported = false);
        }

        /// <summary>Takes the registered services: the start registers them (DatabaseModule).</summary>
        public AutoImportHelper()
        {
            regHelper = Workflow.Get<IRegHelper>();
            checkDuplicates = Workflow.Get<CheckDuplicates>();
            playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
        }

        public int ImportFreshHandsFromFolders()
        {
            // The chain is lazy: files are found, read and marked as imported only while
            // ImportNewHands iterates over their hands.
            return ImportNewHands(GetHandsToImport(GetHhFilesFromFilesSystem()));
        }

        public int ImportNewHandsFromSideTracker()
        {
            // NotNull drops the null results of ParseHandLightOrCatch before import.
            return
                ImportNewHands(
                    ZenreVex.Config.ConfigAutoImport.I.SideTrackerService.Value.GetNewHands()
                        .Select(ParseManager.ParseHandLightOrCatch)
                        .NotNull());
        }

        public int ImportNewHands(string directory)
        {
            // A missing directory returns 0 without touching the database.
            if (!Directory.Exists(directory))
            {
                return 0;
            }

            return ImportNewHands(GetNewHands(directory));
        }

        public int ImportNewHands(IEnumerable<HandLight> handsLight)
        {
            BuildStatsHelper buildStatHelper = new BuildStatsHelper(Workflow.Get<PsdCache>(), Workflow.Get<UnbuiltHandsProvider>());
            int importedCount = 0;

            // The stored hand count seeds a running id. With 500 hands stored, the first written
            // hand gets IdInDatabase 501 and the next gets 502.
            int initialHandCount = DatabaseService.GetHandsCount();

            DateTime minDate = DateTime.MaxValue;
            DateTime maxDate = DateTime.MinValue;

            // The save service is disposed when this block ends, before stats progress, date range
            // and base stats are saved.
            using (var save = new SaveHandLightServiceCopyIn(DatabaseService.GetIntValue(DatabaseService.ImportNumberKey)))
            {
                handsLight = handsLight.NotNull().Where(x => !x.ErrorOccured && !AutoImportedHands.Contains(x.GameNumber));

                // The database check runs per hand while the loop iterates, after the cheaper
                // in-memory filters.
                foreach (var handLight in handsLight.Where(x => !DatabaseService.DatabaseContainsHand(x.GameNumber, x.Room)))
                {
                    try
                    {
                        // The hand is recorded before it is written, so a hand that throws below
                        // is still skipped by later calls.
                        IsAtLeastOneHandAutoImported = true;
                        AutoImportedHands.Add(handLight.GameNumber);

                        if (handLight.ErrorOccured)
                        {
                            continue;
                        }

                        save.Write(handLight);

                        // The sentinels MaxValue and MinValue stay untouched when nothing is
                        // written; the checks after the loop rely on that.
                        if (handLight.DatePlayed < minDate)
                        {
                            minDate = handLight.DatePlayed;
                        }

                        if (handLight.DatePlayed > maxDate)
                        {
                            maxDate = handLight.DatePlayed;
                        }

                        // The count advances for every written hand, even when the full parse
                        // below returns null, so ids stay in step with written hands.
                        initialHandCount++;

                        // Each player's cached reg entry is dropped before its base stats change;
                        // the repository changes are flushed after the loop.
                        handLight.BaseStatsDatas.ForEach(
                            x =>
                            {
                                (regHelper as RegHelper)?.RemoveFromCache(x.Nickname.ToNicknameRoom(handLight.Room));

                                playersBaseStatsRepository.UpdateBaseStats(x, handLight.Room);
                            });

                        string hand = handLight.HH.ToString();

                        LogSessions.AutoImport.LogString(Level.Verbose, "Auto imported hh", hand);
                        LogSessions.AutoImport.IncCounter("Autoimoprted hhs");

                        // The parser is chosen from the room and the lines of the hand text.
                        Hand h = ParseManager.ParseHand(hand, ParseManager.GetParser(handLight.Room, hand.GetStrokes()), false);
                        if (h != null)
                        {
                            h.IdInDatabase = initialHandCount;
                            h.Process(regHelper);

                            buildStatHelper.HandleHand(h, true, true);

                            LogSessions.AutoImport.IncCounter("Autoimported hands");

                            Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(h);
                            importedCount++;
                        }
                    }
                    catch (HandProcessingException) { }
                    catch (HandParsingException) { }
                    catch (DataFatalException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        LogSessions.AutoImport.LogExceptionUnique("in AutoImportHelper.ImportNewHands()", ex, null, Level.Warning);
                    }
                }
            }

            buildStatHelper.SaveProgress();

            // The stored date range is only ever widened, never narrowed.
            if (maxDate != DateTime.MinValue && DatabaseService.MaxDatePlayed < maxDate)
            {
                DatabaseService.MaxDatePlayed = maxDate;
            }
            if (minDate != DateTime.MaxValue && DatabaseService.MinDatePlayed > minDate)
            {
                DatabaseService.MinDatePlayed = minDate;
            }

            playersBaseStatsRepository.FlushChanges();
            Workflow.Get<TournamentInfoRepository>().Save();

            return importedCount;
        }

        public void Arhive()
        {
            // Archiving runs only when it is enabled and side-tracker import is off or has no
            // service; Distinct keeps a folder listed twice from being archived twice.
            if ((!ZenreVex.Config.ConfigAutoImport.I.EnableImportFromSideTracker ||
                ZenreVex.Config.ConfigAutoImport.I.SideTrackerService == null) &&
                ZenreVex.Config.ConfigAutoImport.I.EnableArchive)
            {
                ZenreVex.Config.ConfigAutoImport.I.AutoImportFolders.Distinct().ForEach(
                    x =>
                        new ArchiveService().Archive(x,
                            ZenreVex.Config.ConfigAutoImport.I.ArchiveDirectory));
            }
        }

        private IEnumerable<string> GetHhFilesFromFilesSystem()
        {
            // Every file is compared with the same instant. With a 10-minute period, a file
            // written 4 minutes ago is yielded and one written 15 minutes ago is not.
            DateTime now = DateTime.Now;
            TimeSpan freshHandsPeriod = TimeSpan.FromMinutes(ZenreVex.Config.ConfigAutoImport.I.FreshHandsPeriodMin);

            foreach (string directory in ZenreVex.Config.ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists))
            {
                var hhFiles = HandsFromFilesProvider.GetHhFilesExcludingTempData(directory);

                foreach (string file in hhFiles)
                {
                    FileInfo fileInfo = new FileInfo(file);

                    if ((now - fileInfo.LastWriteTime) < freshHandsPeriod)
                    {
                        yield return file;
                    }
                }
            }
        }

        private IEnumerable<HandLight> GetNewHands(string directory)
        {
            var hhFiles = HandsFromFilesProvider.GetHhFilesExcludingTempData(directory);
            return GetHandsToImport(hhFiles);
        }

        public IEnumerable<HandLight> GetHandsToImport(IEnumerable<string> files)
        {
            foreach (string file in files.Where(x => !IsFileContainsTempData(x)))
            {
                // Files already marked as imported are skipped whole.
                if (!ImportedFilesService.IsFileImportedOrCatch(file, true))
                {
                    // The flag becomes true only when the iterator resumes after a yielded hand. A
                    // file with no hands is never marked, and a file is marked only once the
                    // consumer has iterated past its last hand.
                    bool allHandsImported = false;

                    foreach (HandLight handLight in HandsFromFilesProvider.GetHandsLightFromFile(file))
                    {
                        yield return handLight;
                        allHandsImported = true;
                    }
                    if (allHandsImported)
                    {
                        ImportedFilesService.MarkFileAsImported(file);
                    }
                }
            }
        }

        public static bool IsFileContainsTempData(string file)
        {
            // The match is a plain substring test on backslash-separated paths.
            return file.Contains("\\History\\TempData\\");
        }
    }
}
