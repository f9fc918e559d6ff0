/*
 * Runs automatic hand import as a background worker, either by polling a side tracker database or
 * by watching import folders for new .txt and .xml files. Start waits for the player repositories,
 * runs one initial import pass, publishes its hand count, and then arms either the side-tracker
 * timer or the folder watcher with an archive timer, plus a cache flush timer in both modes. Timer
 * ticks, watcher callbacks, Start and Stop all take one shared lock, so imports never overlap a
 * start or stop. Configuration events either restart a running worker or just stop it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Telemetry;

namespace ZenreVex.Import
{
	public class AutoImportWorker : Worker
	{
		/// <summary>
		/// Drives periodic side-tracker imports; it is started only in side-tracker mode.
		/// </summary>
		private Timer _autoCompleteTimer;
		/// <summary>
		/// Fires every 60000 ms to flush cache entries changed by auto import; it runs in both
		/// modes.
		/// </summary>
		private Timer _cacheDump;
		/// <summary>
		/// Fires every 300000 ms to archive files; it is started only in folder mode.
		/// </summary>
		private Timer _fileArchiveTimer;
		/// <summary>
		/// Created anew on each Start in folder mode and disposed in Stop.
		/// </summary>
		private FilesWatcherQueued _filesWatcher;
		private AutoImportHelper _autoImportHelper;

		/// <summary>
		/// Monitor locks are reentrant, so RestartWorker can hold this lock while calling Stop and
		/// Start, which take it again.
		/// </summary>
		private readonly Object _startStopLocker = new object();

		/// <summary>
		/// Static, so the flag is shared by every instance of the worker.
		/// </summary>
		public static bool IsStarted
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AutoImportWorker()
		{
			_autoImportHelper = new AutoImportHelper();

			// The same interval also sets how often the folder watcher polls in Start.
			_autoCompleteTimer = new Timer(ConfigAutoImport.I.MonitorNewHandsIntervalMs);
			_autoCompleteTimer.Elapsed += OnAutoCompleteTimerElapsed;
			_cacheDump = new Timer(TimeSpan.FromMinutes(1).TotalMilliseconds);
			_cacheDump.Elapsed += CacheDumpTimerTick;
			_fileArchiveTimer = new Timer(TimeSpan.FromMinutes(5).TotalMilliseconds);
			_fileArchiveTimer.Elapsed += OnArchiveTimerTick;

			// Every subscriber either restarts a running worker or stops it.
			Workflow.EventAggregator.GetEvent<WatchedFoldersChanged>().Subscribe(OnWatchedFoldersChanged, true);
			Workflow.EventAggregator.GetEvent<EnableImportFromSideTrackerChanged>().Subscribe(EnableImportFromSideTrackerChanged, true);
			Workflow.EventAggregator.GetEvent<DegreeOfParallelismChanged>().Subscribe(DegreeOfParallelismChanged, true);
			Workflow.EventAggregator.GetEvent<SideDatabaseNameChanged>().Subscribe(SideDatabaseNameChanged, true);
			Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(OnImportNewHandsSideTrackerChanged, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Start()
		{
			lock (_startStopLocker)
			{
				LogSessions.AutoImport.EnterMethod("AutoImportWorker.Start");
				// Stays false until Start finishes, so a failure partway through leaves the worker
				// marked as not started.
				IsStarted = false;

				if (ThreadHelper.IsSTAThread())
				{
					throw new InvalidOperationException("Can't start autoimport in STA thread");
				}

				LogSessions.AutoImport.LogMessage("Auto Import started");
				LogSessions.AutoImport.LogString("ConfigAutoImport", JsonHelper.Serialize(ConfigAutoImport.I));

				// Both repositories must be loaded before any hand is imported.
				Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
				Workflow.Get<PlayersRepository>().WaitUntilLoaded();

				if (!ConfigAutoImport.I.EnableImportFromSideTracker)
				{
					try
					{
						// Only a warning is logged; for example, 31 non-temp files across the
						// existing folders gives the warning, and 30 does not. A folder that
						// cannot be read skips the count rather than failing Start.
						var filesCount = ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).Sum(x => Directory.GetFiles(x, "*", SearchOption.AllDirectories).Count(y => !AutoImportHelper.IsFileContainsTempData(y)));

						if (filesCount > 30)
						{
							LogSessions.AutoImport.LogWarning("Too many files in auto import folders. Files count = " + filesCount);
						}
					}
					catch (UnauthorizedAccessException)
					{
					}
				}

				var handsImported = 0;
				// Side-tracker mode needs the flag, a database name and a resolved service value;
				// if any is missing, import falls back to the folders.
				if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideDatabaseName != null && ConfigAutoImport.I.SideTrackerService?.Value != null)
				{
					handsImported = _autoImportHelper.ImportNewHandsFromSideTracker();
				}
				else
				{
					handsImported = _autoImportHelper.ImportFreshHandsFromFolders();
					_autoImportHelper.Arhive();
				}

				LogSessions.AutoImport.LogMessage($"AutoImported {handsImported} fresh hands");
				// Reports the initial pass count, which is 0 when nothing new was found.
				Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Publish(handsImported);

				// This repeats the mode check above, so the live source matches the one used for
				// the initial pass.
				if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideDatabaseName != null && ConfigAutoImport.I.SideTrackerService?.Value != null)
				{
					_autoCompleteTimer.Start();
				}
				else
				{
					// Only folders that exist now are watched; a folder created later is picked up
					// only after a restart.
					_filesWatcher = new FilesWatcherQueued(ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists), ConfigAutoImport.I.MonitorNewHandsIntervalMs, LogSessions.AutoImport, ".txt", ".xml");
					_filesWatcher.FilesChanged += OnAutoImportFilesChanged;
					_filesWatcher.Enabled = true;
					_fileArchiveTimer.Start();
				}

				_cacheDump.Start();

				base.Start();
				IsStarted = true;
				LogSessions.AutoImport.LeaveMethod("AutoImportWorker.Start");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Stop()
		{
			lock (_startStopLocker)
			{
				// A worker that was never started, or whose Start failed, is left untouched.
				if (IsStarted)
				{
					LogSessions.AutoImport.LogMessage("Auto import stopped");
					_autoCompleteTimer?.Stop();
					_filesWatcher?.Dispose();
					_fileArchiveTimer?.Stop();
					_cacheDump?.Stop();

					// Flushes the cache one last time, because the flush timer has just been
					// stopped.
					Workflow.Get<PsdCache>().FlushChangedByAutoImport();

					base.Stop();
					IsStopping = false;
					IsStarted = false;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RestartWorker()
		{
			lock(_startStopLocker)
			{
				Stop();
				Start();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RestartIfStarted()
		{
			if (IsStarted)
			{
				// Start blocks on repository loading and an import pass, and it throws on an STA
				// thread, so a restart requested from the main thread runs on a task-pool thread.
				if (DispatcherHelper.IsMainThread())
					Task.Factory.StartNew(RestartWorker);
				else
					RestartWorker();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAutoImportFilesChanged(List<string> files)
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			lock (_startStopLocker)
			{
				// Files holding temporary data are removed before import, the same filter Start
				// uses for its count.
				files = files.Where(y => !AutoImportHelper.IsFileContainsTempData(y)).ToList();

				LogSessions.AutoImport.EnterMethod($"AutoImportWorker.OnAutoImportFilesChanged(files.count = {files.Count})");
				var handsAutoImported = _autoImportHelper.ImportNewHands(_autoImportHelper.GetHandsToImport(files));
				LogSessions.AutoImport.LeaveMethod($"AutoImportWorker.OnAutoImportFilesChanged; handsAutoImported = {handsAutoImported}");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnAutoCompleteTimerElapsed(object sender, ElapsedEventArgs e)
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			lock (_startStopLocker)
			{
				// Settings are checked again on each tick, because they can change between ticks
				// before the worker is stopped.
				if (StopRequested || !ConfigAutoImport.I.EnableImportFromSideTracker || ConfigAutoImport.I.SideDatabaseName == null)
					return;

				var sideTrackerService = ConfigAutoImport.I.SideTrackerService?.Value;

				if (sideTrackerService != null)
					_autoImportHelper.ImportNewHandsFromSideTracker();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnArchiveTimerTick(object sender, ElapsedEventArgs e)
		{
			if (ApplicationHelper.IsShuttingDown)
				return;

			lock (_startStopLocker)
			{
				if (!StopRequested)
				{
					_autoImportHelper.Arhive();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CacheDumpTimerTick(object sender, ElapsedEventArgs e)
		{
			// Unlike the other handlers, this one takes no lock, so a flush can run alongside an
			// import.
			if (!StopRequested)
				Workflow.Get<PsdCache>().FlushChangedByAutoImport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateTelemetryContext()
		{
			// Restarts before updating telemetry, so a running worker picks up the new settings.
			RestartIfStarted();

			if (ConfigAutoImport.I.EnableImportFromSideTracker && ConfigAutoImport.I.SideTrackerService != null)
				Telemetric.SetContextProperty(TeleProperties.SideTrackerDatabase, ConfigAutoImport.I.SideTrackerService.Value.GetSideTracker());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnWatchedFoldersChanged(object sender)
		{
			RestartIfStarted();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EnableImportFromSideTrackerChanged(object sender)
		{
			// Only stops the worker; nothing here starts it again.
			Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DegreeOfParallelismChanged(object sender)
		{
			// Only stops the worker, the same as a change to the side-tracker flag.
			Stop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SideDatabaseNameChanged(object sender)
		{
			RestartIfStarted();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnImportNewHandsSideTrackerChanged(ConfigAutoImport obj)
		{
			// Raised whenever the auto-import config object changes.
			UpdateTelemetryContext();
		}
	}
}
