/*
 * File system events for the watched folders are filtered by extension and added to a shared list
 * under a lock, from the watchers' own threads. The timer is one-shot: the Enabled setter starts
 * it, and each OnTimer call drains the list, hands the batch to FilesChanged outside the lock and
 * only then starts the timer again, so handlers never overlap. Dispose clears the flags before the
 * timer goes, so a running tick does not start it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// Watches folders (with their subfolders) for created, changed and renamed files with the given
    /// extensions and reports them in batches: the changes are queued and, every interval, the
    /// distinct files queued since the last batch are passed to FilesChanged. A batch is handled
    /// before the next one is taken.
    /// </summary>
    public class FilesWatcherQueued : IDisposable
    {
        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();
        private readonly string[] extensions;
        private readonly int intervalMs;
        private readonly Session log;
        private readonly object queueLocker = new object();
        private readonly List<string> queue = new List<string>();
        private readonly Timer timer;
        private volatile bool enabled;
        private volatile bool disposed;

        public event Action<List<string>> FilesChanged;

        public FilesWatcherQueued(IEnumerable<string> folders, int intervalMs, Session log, params string[] extensions)
        {
            this.intervalMs = intervalMs;
            this.log = log;
            this.extensions = extensions;
            // Made with no due time, so it does not fire until Enabled is set to true.
            timer = new Timer(OnTimer);

            foreach (var folder in folders)
            {
                var watcher = new FileSystemWatcher(folder) { IncludeSubdirectories = true, NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.Size };
                watcher.Created += (s, e) => Enqueue(e.FullPath);
                watcher.Changed += (s, e) => Enqueue(e.FullPath);
                watcher.Renamed += (s, e) => Enqueue(e.FullPath);
                watchers.Add(watcher);
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (var watcher in watchers)
                    watcher.EnableRaisingEvents = value;
                // The period is infinite, so the timer fires once and OnTimer rearms it; false
                // stops a pending tick but leaves the queue as it is.
                timer.Change(value ? intervalMs : Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void Enqueue(string path)
        {
            // A suffix test ignoring case, so ".xml" also matches "Hand.XML".
            if (!extensions.Any(x => path.EndsWith(x, StringComparison.OrdinalIgnoreCase)))
                return;

            lock (queueLocker)
                queue.Add(path);
        }

        private void OnTimer(object state)
        {
            List<string> files;
            lock (queueLocker)
            {
                // Paths that differ only in case count once; for example "C:\a.txt" and "c:\A.TXT"
                // give one entry.
                files = queue.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                queue.Clear();
            }

            try
            {
                // The queue was already cleared, so a batch taken while disabled is dropped.
                if (files.Count > 0 && enabled)
                    FilesChanged?.Invoke(files);
            }
            catch (Exception e)
            {
                log?.LogException("in FilesWatcherQueued.OnTimer", e);
            }
            finally
            {
                // Rearming after the handler makes the interval count from the end of handling.
                if (enabled && !disposed)
                {
                    try
                    {
                        timer.Change(intervalMs, Timeout.Infinite);
                    }
                    catch (ObjectDisposedException)
                    {
                        // Disposed while the batch was handled.
                    }
                }
            }
        }

        public void Dispose()
        {
            disposed = true;
            enabled = false;
            foreach (var watcher in watchers)
                watcher.Dispose();
            timer.Dispose();
        }
    }
}
