using System;
using System.Collections.Concurrent;
using System.IO;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Remembers, for the program's run, the files whose hands were all imported, with their last
    /// write time, so that an import does not read an unchanged file again.
    /// </summary>
    public static class ImportedFilesService
    {
        private static readonly ConcurrentDictionary<string, DateTime> ImportedFiles = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public static void MarkFileAsImported(string filePath)
        {
            ImportedFiles[Path.GetFullPath(filePath)] = File.GetLastWriteTimeUtc(filePath);
        }

        /// <summary>
        /// True when the file was marked as imported and, with checkLastWriteTime, has not been written
        /// since. An error reading the file is logged and gives false, so the file is imported.
        /// </summary>
        public static bool IsFileImportedOrCatch(string filePath, bool checkLastWriteTime)
        {
            try
            {
                DateTime lastWriteTime;
                if (!ImportedFiles.TryGetValue(Path.GetFullPath(filePath), out lastWriteTime))
                    return false;
                return !checkLastWriteTime || File.GetLastWriteTimeUtc(filePath) == lastWriteTime;
            }
            catch (Exception e)
            {
                LogSessions.Import.LogExceptionUnique("in ImportedFilesService.IsFileImportedOrCatch", e, null, Level.Warning);
                return false;
            }
        }
    }
}
