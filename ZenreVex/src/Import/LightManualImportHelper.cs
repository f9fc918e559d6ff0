/*
 * Runs one hand-import session. The constructor takes the next import number, marks the hand
 * history as not consistent and opens a copy-in writer. ImportFromFiles and ImportFromHandHistory
 * parse hands in parallel and feed them to ImportHands. ImportHands drops failed, outdated and
 * already-stored hands, then updates player base stats, writes the hand and widens the session's
 * date range. Dispose flushes the stats, stretches the stored date range, marks the history
 * consistent again, reports stopped or completed, and disposes the writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.Import
{
    /// <summary>
    ///     Класс для работы со светлыми импортами. В классе происходит импорт, сохраняется статистика игроков и обновляется прогресс.
    /// </summary>
    public class LightManualImportHelper : IDisposable
    {
        /// <summary>
        /// This token is checked before each file and each hand, and it is passed to PLINQ's
        /// WithCancellation. The default token never cancels, so set it before calling the import
        /// methods.
        /// </summary>
        public System.Threading.CancellationToken CancellationToken {get; set;}

        private PlayersBaseStatsRepository _baseStatsRepository = null;
        private CheckDuplicates _checkDuplicates;
        /// <summary>
        /// Each ImportFrom method resets this to zero, so its return value counts only that call's
        /// imported hands.
        /// </summary>
        private int _handsImported;
        /// <summary>
        /// These start at MaxValue and MinValue. Only hands that are actually imported move them,
        /// and EndSessionSettings ignores them while they still hold these starting values.
        /// </summary>
        private DateTime _minDateInHistory,_maxDateInHistory;
        private LightImportObserver _observer;
        /// <summary>
        /// default(DateTime) is DateTime.MinValue, so with the default argument no hand counts as
        /// outdated.
        /// </summary>
        private readonly DateTime _earliestDate;
        private readonly int _importNmb;
        private SaveHandLightServiceCopyIn _saveHandLightService;

        /// <summary>
        /// Starts an import session with the registered services (DatabaseModule); each session gets the
        /// next import number. Dispose ends the session: it stores the hands and the players' stats.
        /// </summary>
        /// <param name="earliestDate">hands played before it are outdated and not imported</param>
        public LightManualImportHelper(LightImportObserver observer, DateTime earliestDate = default(DateTime))
        {
            _observer = observer;
            _earliestDate = earliestDate;
            _baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            _checkDuplicates = Workflow.Get<CheckDuplicates>();
            _minDateInHistory = DateTime.MaxValue;
            _maxDateInHistory = DateTime.MinValue;
            // The value is incremented and then read back. For example, if 4 is stored, this
            // session uses 5, and that number is passed to the copy-in writer.
            DatabaseService.IncrementValue(DatabaseService.ImportNumberKey, 1);
            _importNmb = DatabaseService.GetIntValue(DatabaseService.ImportNumberKey);
            InitSessionSettings();
        }

        /// <summary>
        /// Съэкономим время, будем использовать copy in с импортом.
        /// </summary>
        private void InitSessionSettings()
        {
            // The flag stays false for the whole session and is set back to true only in
            // EndSessionSettings, when Dispose runs.
            DatabaseService.IsHandHistoryConstistent = false;
            _baseStatsRepository.WaitLoadingPlayers();
            _saveHandLightService = new SaveHandLightServiceCopyIn(_importNmb);
        }

        /// <summary>
        /// Импорт файлов. Формат файлов - xml iPoker или текстовые файлы с протоколами.
        /// </summary>
        public int ImportFromFiles(IEnumerable<string> files)
        {
            this._handsImported = 0;
            try
            {
                foreach (var file in files)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    if (ImportedFilesService.IsFileImportedOrCatch(file, true))
                    {
                        continue;
                    }
                    if (FileHelper.IsInXmlFormat(file))
                    {
                        // Parsing runs on PLINQ worker threads, while ImportHands takes the
                        // results one at a time on the calling thread.
                        ImportHands(

                            HandsFromFilesProvider.GetHhFromIpokerFile(file).NotNull().AsParallel()
                                .WithCancellation(CancellationToken).Select(x =>
                                ParseManager.ParseHandLightOrCatch(new System.Text.StringBuilder(x),
                                    new ParserIpoker(x))).NotNull());
                    }
                    else
                    {
                        
                        // Files that are not XML are read by HhFromFileEnumerator and parsed from
                        // their text strokes. The using block disposes the enumerator even when
                        // the loop is left by break.
                        using (var enumerator = new HhFromFileEnumerator(file))
                        {
                            
                            try
                            {
                                ImportHands(enumerator.ToHhStrokesEnumeration()
                                    .NotNull()
                                    .AsParallel()
                                    .WithCancellation(CancellationToken)
                                    .Select(hs => ParseManager.ParseHandLightOrCatch(
                                        hs.Strokes, hs.Hh))
                                    .NotNull());
                            }
                            catch (OperationCanceledException) { break; }
                        }
                    }
                    // This is checked again, so a file whose hands were cut short by cancellation
                    // is neither reported as processed nor marked as imported.
                    if (CancellationToken.IsCancellationRequested)
                    {
                        break;
                    }
                    _observer.OnFileProcessed(file);
                    // A file is marked only after all of its hands went through ImportHands. Hands
                    // that were duplicates or failed to parse do not stop the marking.
                    ImportedFilesService.MarkFileAsImported(file);
                }
            }
            catch (OperationCanceledException e) { } //do nothing, ok
            return _handsImported;
        }

        /// <summary>
        /// Импорт рук напрямую. На вход должен быть массив строк, являющиеся протоколами.
        /// </summary>
        public int ImportFromHandHistory(IEnumerable<string> handhistories)
        {
            this._handsImported = 0;
            try
            {
                
                // AsParallel is used without AsOrdered, so hands may reach ImportHands in a
                // different order than the input strings.
                ImportHands(
                    handhistories.AsParallel().WithCancellation(CancellationToken)
                        .Select(ParseManager.ParseHandLightOrCatch).NotNull());
            }
            catch (OperationCanceledException e) { }
            return this._handsImported;
        }

        /// <summary>
        /// Порверка перед добавлением руки в базу. 
        /// </summary>
        public void ImportHands(IEnumerable<HandLight> hands)
        {
            // The enumerator is driven by hand, not by foreach, so an exception from MoveNext or
            // from handling one hand is caught inside the loop, and the loop then tries the next
            // MoveNext.
            var enumerator = hands.GetEnumerator();
            // This is declared outside the try so the catch blocks can report the last fetched
            // hand. It is null before the first hand and stays at the previous hand if MoveNext
            // throws.
            HandLight handLight = null;
            while (true)
            {
                try
                {
                    // Besides the end of the sequence, this is the only exit. A caught
                    // OperationCanceledException just leads back here, where the token check ends
                    // the loop.
                    if (CancellationToken.IsCancellationRequested || !enumerator.MoveNext())
                        break;
                    handLight = enumerator.Current;
                    if (handLight.ErrorOccured)
                    {
                        _observer.OnError(handLight.HH.ToString());
                        continue;
                    }
                    // The comparison is strict, so a hand played exactly at _earliestDate is
                    // imported.
                    if(handLight.DatePlayed<this._earliestDate){
                        _observer.OnOutdatedHand(handLight);
                        continue;
                    }
                    // Hands are matched in the database by room and game number.
                    if (!_checkDuplicates.DoesHandsExistsInDb(handLight.Room, handLight.GameNumber))
                    {
                        // Each player's base stats are updated before the hand is written. Both
                        // happen only for hands that are not duplicates.
                        handLight.BaseStatsDatas.ForEach(x=>_baseStatsRepository.UpdateBaseStats(x.Nickname, handLight.Room, x.DidVpip,
                            x.DidPfr, x.VpipOpp, x.DidLimp, x.LimpOpp));


                        _saveHandLightService.Write(handLight);
                        
                        _observer.OnHandImported(handLight);
                        this._handsImported++;

                        // Example: hands played at 10:00 and then 09:00 leave the minimum at 09:00
                        // and the maximum at 10:00.
                        if(handLight.DatePlayed<this._minDateInHistory){
                            this._minDateInHistory = handLight.DatePlayed;
                        }
                        if(handLight.DatePlayed>this._maxDateInHistory){
                            this._maxDateInHistory = handLight.DatePlayed;
                        }
                    }
                    else
                    {
                        _observer.OnDuplicate(handLight);
                    }
                }
                catch (OperationCanceledException e){} // do nothing
                catch (AggregateException aggregateException)
                {
                    // Each inner exception is reported on its own. Parsing errors carry their own
                    // hand text, and any other error reports the last fetched hand and is logged.
                    foreach (var exception in aggregateException.InnerExceptions)
                    {
                        if (exception is HandParsingException)
                        {
                            _observer.OnError(exception.Cast<HandParsingException>().Hh);
                        }
                        else
                        {
                            // When no hand has been fetched yet, the null-conditional passes null
                            // to OnError.
                            _observer.OnError(handLight?.HH.ToString());
                            LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", exception);
                        }
                    }
                }
                catch (HandParsingException e)
                {
                    _observer.OnError(e.Hh);
                }
                catch (Exception e)
                {
                    _observer.OnError(handLight?.HH.ToString());
                    LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", e);
                }
            }
        }

        private void EndSessionSettings()
        {
            _observer.PerformingProgresslessOperation = true;
            // The stats are flushed while the observer is told the operation has no progress, and
            // that flag is cleared afterwards.
            _baseStatsRepository.FlushChanges();

            // The stored maximum only moves later and the stored minimum only moves earlier. If no
            // hand was imported, the starting values make both updates skip.
            if(this._maxDateInHistory != DateTime.MinValue && DatabaseService.MaxDatePlayed < this._maxDateInHistory){
                DatabaseService.MaxDatePlayed = this._maxDateInHistory;
            }

            if(this._minDateInHistory != DateTime.MaxValue && DatabaseService.MinDatePlayed > this._minDateInHistory){
                DatabaseService.MinDatePlayed = this._minDateInHistory;
            }

            // The flag is set back even when the session was cancelled.
            DatabaseService.IsHandHistoryConstistent = true;

            _observer.PerformingProgresslessOperation = false;
            _observer.OnOperationChanged();

            // The token's state at Dispose time decides whether the observer gets OnStopped or
            // OnCompleted.
            if (CancellationToken.IsCancellationRequested)
                _observer.OnStopped();
            else
                _observer.OnCompleted();
        
            // The writer is disposed last, after the observer has been notified.
            _saveHandLightService.Dispose();
        }
        /// <summary>
        /// Dispose is what ends the session, so it has to be called after the last import call.
        /// </summary>
        public void Dispose()
        {
            this.EndSessionSettings();
        }
    }
}
