using System;
using System.Linq;
using System.Text;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class LightImportHelper
    {
        private readonly CheckDuplicates duplicateChecker = Workflow.Get<CheckDuplicates>();
        private readonly SaveHandLightService saveHandService = new SaveHandLightService();
        private readonly PlayersBaseStatsRepository _playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();

        /// <summary>
        /// Each helper is one import: its hands are stored with the next import number, as
        /// LightManualImportHelper's are.
        /// </summary>
        public LightImportHelper()
        {
            DatabaseService.IncrementValue(DatabaseService.ImportNumberKey, 1);
            saveHandService.ImportNmbStr = DatabaseService.GetIntValue(DatabaseService.ImportNumberKey).ToString();
        }

        public void ImportFile(string filePath, ILightImportObserver observer)
        {
	    // The file's hands as the manual import reads them: an iPoker file's games each with the
	    // session's header. A hand that did not parse comes as null and ImportHand reports it as an error.
	    // Hands are parsed and imported in parallel, so ImportHand and everything it calls must
	    // tolerate concurrent calls; completion order is not the file order.
	    HandsFromFilesProvider.GetHhFromFile(filePath).AsParallel()
		    .Select(hh => ParseManager.ParseHandLightOrCatch(hh.Strokes, hh.Hh))
                    .Where(x => x?.Room != Rooms.Unrecognized)
		    .ForEach(x => ImportHand(x, observer));
            // Runs only after every hand in the file has been processed, because ForEach blocks
            // until the parallel query finishes.
            if (observer != null)
                observer.OnFileProcessed(filePath);
            ImportedFilesService.MarkFileAsImported(filePath);
        }

        public void ImportHand(HandLight handLight, ILightImportObserver observer)
        {
            try
            {
                if (handLight == null)
                    throw new ArgumentNullException(nameof(handLight));

                // An errored hand is reported, when an observer exists, and dropped.
                if (handLight.ErrorOccured)
                {
                    observer?.OnError(handLight.HH.ToString());
                    return;
                }

                // Only hands not already stored are cached and counted, so a re-imported file
                // changes no player stats.
                if (!duplicateChecker.DoesHandsExistsInDb(handLight.Room, handLight.GameNumber))
                {
                    saveHandService.AddHandToCache(handLight);
                    handLight.BaseStatsDatas.ForEach(x =>
                    {
                        _playersBaseStatsRepository.UpdateBaseStats(x.Nickname, handLight.Room, x.DidVpip, x.DidPfr,
                            x.VpipOpp, x.DidLimp, x.LimpOpp);
                    });
                    if (observer != null)
                        observer.OnHandImported(handLight);
                }
                else
                {
                    if (observer != null)
                        observer.OnDuplicate(handLight);
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported and logged rather than rethrown, so one bad hand never
                // stops the rest of the file.
                observer?.OnError(handLight?.HH.ToString());

                LogSessions.Import.LogExceptionUnique("in LightImportHelper.ImportHand\n" + handLight?.HH.ToString(),
                    ex, null, Level.Warning);
            }
        }

        /// <summary>
        /// Same checks and stat updates as ImportHand, but the hand is not added to the save cache;
        /// returns true only for a new, error-free hand.
        /// </summary>
        public bool PreprocessHandBeforeSaving(HandLight handLight, ILightImportObserver observer)
        {
            try
            {
                if (handLight == null)
                    throw new ArgumentNullException(nameof(handLight));

                if (handLight.ErrorOccured)
                {
                    observer?.OnError(handLight?.HH.ToString());
                    return false;
                }

                if (!duplicateChecker.DoesHandsExistsInDb(handLight.Room, handLight.GameNumber))
                {
                    handLight.BaseStatsDatas.ForEach(x =>
                    {
                        _playersBaseStatsRepository.UpdateBaseStats(x.Nickname, handLight.Room, x.DidVpip, x.DidPfr,
                            x.VpipOpp, x.DidLimp, x.LimpOpp);
                    });
                    if (observer != null)
                        observer.OnHandImported(handLight);
                    return true;
                }
                else
                {
                    if (observer != null)
                        observer.OnDuplicate(handLight);
                }
            }
            catch (Exception ex)
            {
                observer?.OnError(handLight?.HH.ToString());

                LogSessions.Import.LogExceptionUnique("in LightImportHelper.ImportHandWithoutSaving\n" + handLight?.HH.ToString(),
                    ex, null, Level.Warning);
            }

            return false;
        }

        /// <summary>
        /// Cached hands and stat updates stay pending until this is called.
        /// </summary>
        public void FlushCache()
        {
            saveHandService.FlushCache();
            _playersBaseStatsRepository.FlushChanges();
        }
    }
}
