/*
 * Appends hands in iPoker XML form to an archive file. If the file does not exist yet, the first
 * hand's general block is written as the header after an XML declaration. Each hand's game element
 * is then appended on its own line through one writer, opened when the first hand arrives and
 * disposed at the end.
 */
namespace ZenreVex.Import
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;

    using global::Common;

    using ZenreVex.ParseAndProcess;

    public class IPokerArchiveHelper
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteHandsIntoFile(string fileName, IEnumerable<Hand> hands)
        {
            Hand lastHand = null;
            StreamWriter sw = null;

            try
            {
                foreach (var hand in hands)
                {
                    // The header is written only before the first hand and only for a new file, so
                    // appending to an existing archive never repeats it. WriteHeader has closed
                    // the file before AppendText reopens it.
                    if (lastHand == null && !File.Exists(fileName))
                    {
                        WriteHeader(fileName, hand);
                    }

                    lastHand = hand;

                    if (sw == null)
                    {
                        sw = File.AppendText(fileName);
                    }

                    IPokerArchiveHelper.WtiteHand(sw, hand);
                }
            }
            catch (Exception scoped)
            {
                // The failure is logged and not rethrown, so hands written before it stay in the
                // file and the caller is not told.
                ZenreVex.Common.LogSessions.Main.LogExceptionUnique("In WriteHandsIntoFile", scoped, "writehands");
            }
            finally
            {
                if (sw != null)
                {
                    sw.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WtiteHand(StreamWriter sw, Hand hand)
        {
            // Only the first game element in HH is written, from its opening tag through the
            // following closing tag.
            var start = hand.HH.IndexOf("<game gamecode=", StringComparison.Ordinal);
            var end = hand.HH.IndexOf("</game>", start, StringComparison.Ordinal) + "</game>".Length;
            sw.WriteLine(hand.HH.Substring(start, end - start));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteHeader(string fileName, Hand hand)
        {
            string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            // The header copies the first general span of the hand's text, including the closing
            // tag.
            var startGeneral = hand.HH.IndexOf("<general>", StringComparison.Ordinal);
            var endGeneral = hand.HH.IndexOf("</general>", StringComparison.Ordinal) + "</general>".Length;
            text = text + "\n" + hand.HH.Substring(startGeneral, endGeneral - startGeneral);
            File.WriteAllText(fileName, text);
        }

        #endregion
    }
}
