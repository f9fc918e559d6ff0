using System;
using System.IO;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// Moves the hand-history files of a watched folder whose hands were all imported (and which
    /// were not written since) into the archive folder, under the same relative path. When the
    /// archive already holds a file of that name, the hands are added to it: iPoker's XML through
    /// IPokerArchiveHelper (one header, then the games), text after a blank line.
    /// A file that cannot be moved now (the poker client still writes it) stays for the next pass.
    /// </summary>
    public class ArchiveService
    {
        public void Archive(string directory, string archiveDirectory)
        {
            if (string.IsNullOrEmpty(archiveDirectory) || !Directory.Exists(directory))
            {
                return;
            }

            foreach (var file in HandsFromFilesProvider.GetHhFilesExcludingTempData(directory))
            {
                if (!ImportedFilesService.IsFileImportedOrCatch(file, true))
                {
                    continue;
                }

                try
                {
                    var target = Path.Combine(archiveDirectory, Path.GetRelativePath(directory, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));

                    if (!File.Exists(target))
                    {
                        File.Move(file, target);
                    }
                    else if (FileHelper.IsInXmlFormat(file))
                    {
                        IPokerArchiveHelper.WriteHandsIntoFile(target, HandsFromFilesProvider.GetHandsFromFile(file));
                        File.Delete(file);
                    }
                    else
                    {
                        File.AppendAllText(target, Environment.NewLine + Environment.NewLine + File.ReadAllText(file));
                        File.Delete(file);
                    }
                }
                catch (Exception e)
                {
                    LogSessions.AutoImport.LogExceptionUnique("in ArchiveService.Archive", e, file, Level.Warning);
                }
            }
        }
    }
}
