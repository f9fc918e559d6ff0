/*
 * Tracks marked hands as hand-history text files, one per hand, named by game number under a
 * per-room subfolder of the marked-hands directory. Load fills an in-memory set of game numbers
 * from those files, so IsHandMarked needs no disk access. Mark and Unmark change the file, publish
 * an event and adjust the set together under a lock. GetMarkedHands reparses every file and
 * processes each hand before yielding it.
 */
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        private object lockObject = new object();
        /// <summary>
        /// Holds game numbers without their room, so equal numbers from different rooms share one
        /// entry.
        /// </summary>
        private HashSet<long> markedGameNumbers = new HashSet<long>();

        public MarkedHandsProvider Load()
        {
            if (Directory.Exists(PathsProvider.MarkedHandsDir))
            {
                // Searches all subfolders, so every room's files are read; the room folder name
                // itself is ignored.
                Directory.GetFiles(PathsProvider.MarkedHandsDir, "*", SearchOption.AllDirectories).ForEach(
                    filePath =>
                    {
                        // Files whose name, minus the .txt suffix, is not a number are skipped.
                        if (long.TryParse(new FileInfo(filePath).Name.Remove(".txt"), out long gameNumber))
                        {
                            markedGameNumbers.Add(gameNumber);
                        }
                    });
            }
            // Returns itself so Load can be chained after construction.
            return this;
        }

        public IEnumerable<Hand> GetMarkedHands()
        {
            // The lock is held across each yield, so it stays taken until the caller finishes or
            // disposes the enumeration.
            lock (lockObject)
            {
                if (Directory.Exists(PathsProvider.MarkedHandsDir))
                {
                    var result = HandsFromFilesProvider.GetHandsFromDirectory(PathsProvider.MarkedHandsDir).NotNull()
                     .ToList();
                    // Sorting on time elapsed since play, so the smallest key is the most recently
                    // played hand.
                    result.SortBy(x => DateTime.Now - x.DatePlayed);
                    foreach (var hand in result)
                    {
                        try
                        {
                            hand.Process(new DataView.RegHelper_EveryoneFish());
                        }
                        catch (Exception e)
                        {
                            Common.LogSessions.Main.LogException("can't parse marked hand", e);
                        }

                        // A hand whose processing threw is logged and still yielded.
                        yield return hand;
                    }
                }
            }
        }

        public void Unmark(Hand hand)
        {
            lock (lockObject)
            {
                FileHelper.RemoveIfExists(GetFilePath(hand.GameNumber, hand.Room));
                EventAggregator.GetEvent<HandUnmarked>().Publish(hand);
                markedGameNumbers.Remove(hand.GameNumber);
            }
        }

        public void Mark(Hand hand)
        {
            if (hand == null)
                throw new ArgumentNullException(nameof(hand));

            lock (lockObject)
            {
                DirectoryHelper.CreateIfNotExists(GetRoomMarkedHandDir(hand.Room));
                File.WriteAllText(GetFilePath(hand.GameNumber, hand.Room), hand.HH);
                EventAggregator.GetEvent<HandMarked>().Publish(hand);
                markedGameNumbers.Add(hand.GameNumber);
            }
        }
        /// <summary>
        /// Answers only from the set filled by Load and kept current by Mark and Unmark.
        /// </summary>
        public bool IsHandMarked(Hand hand) => markedGameNumbers.Contains(hand.GameNumber);

        private string GetFilePath(long gameNumber, Rooms room) => Path.Combine(GetRoomMarkedHandDir(room), gameNumber + ".txt");

        private string GetRoomMarkedHandDir(Rooms room) => Path.Combine(PathsProvider.MarkedHandsDir, room.ToString());
    }
}
