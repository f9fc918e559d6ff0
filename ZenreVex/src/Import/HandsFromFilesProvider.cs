/*
 * Turns hand-history files found under a directory into parsed hands, either light HandLight
 * records or full Hand objects. The directory scan picks .txt and .xml files and can drop those
 * under History\TempData. FileHelper.IsInXmlFormat then routes each file: XML files are split into
 * per-game documents by GetHhFromIpokerFile, and other files are walked with HhFromFileEnumerator.
 * Every result is produced lazily, so files are opened and parsed only as the caller enumerates. A
 * hand whose parsing throws is left out, and the rest of the import goes on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public class HandsFromFilesProvider
    {
        /// <summary>
        /// Возвращает руки из всех файлов в директории и в поддиректориях и передает IProcessedFileObserver
        /// </summary>
        public static IEnumerable<HandLight> GetHandsLightFromDirectory(string dirPath, IProcessedFileObserver iProcessedFileObserver = null)
        {
            foreach (var file in GetHhFiles(dirPath))
            {
                foreach (var item in GetHandsLightFromFile(file))
                {
                    yield return item;
                }

                // The observer hears about a file only after the caller has pulled every hand from
                // it. If enumeration stops partway through a file, that file is never reported.
                iProcessedFileObserver?.OnFileProcessed(file);
            }
        }

        public static IEnumerable<string> GetHhFiles(string dirPath)
        {
            try
            {
                // Directory.GetFiles builds the whole list eagerly, so access errors surface
                // inside this try. The extension test is case-sensitive, so a file named "a.TXT"
                // is not picked up.
                return Directory.GetFiles(dirPath,"*", SearchOption.AllDirectories).Where(x => x.EndsWith(".txt") || x.EndsWith(".xml"));
            }
            catch (Exception e)
            {
                LogSessions.Import.LogException("in HandsFromFilesProvider.GetHhFiles", e);
                // A directory that cannot be read gives an empty sequence rather than an
                // exception.
                return new List<string>();
            }
        }

        /// <summary>
        /// Возвращает руки, исключая темповые данные
        /// </summary>
        public static IEnumerable<Hand> GetHandsExludingTempData(string dir)
        {
            return GetHhFilesExcludingTempData(dir).SelectMany(GetHandsFromFile);
        }

        public static IEnumerable<HandLight> GetHandsLightExludingTempData(string dirPath)
        {
            return GetHhFilesExcludingTempData(dirPath).SelectMany(GetHandsLightFromFile);
        }

        /// <summary>
        /// For example, "D:/x/History/TempData/h.txt" becomes "D:\x\History\TempData\h.txt" and is
        /// dropped, while "D:\x\History\h.txt" is kept.
        /// </summary>
        public static IEnumerable<string> GetHhFilesExcludingTempData(string dirPath)
        {
            // Temporary data is skipped by folder name, whichever separator the path uses.
            return GetHhFiles(dirPath).Where(x => !x.Replace('/', '\\').Contains(@"\History\TempData\"));
        }

        public static IEnumerable<HandLight> GetHandsLightFromFile(string file)
        {
            bool isXml;
            try
            {
                isXml = FileHelper.IsInXmlFormat(file);
            }
            catch (Exception e)
            {
                // A file whose format cannot be checked yields no hands; the warning is logged and
                // the iterator ends.
                LogSessions.Main.LogExceptionUnique("in GetHandsLightFromFile", e, null, Level.Warning);
                yield break;
            }

            if (isXml)
            {
                foreach (var hh in GetHhFromIpokerFile(file))
                {
                    HandLight hand = null;
                    try
                    {
                        // The Ipoker path wraps the game text in a StringBuilder for
                        // ParseHandLight. The text path passes the enumerator's own strokes and
                        // its Current value.
                        hand = ParseManager.ParseHandLight(new StringBuilder(hh), new ParserIpoker(hh));
                    }
                    catch (Exception)
                    {
                    }

                    if (hand != null)
                        yield return hand;
                }

                yield break;
            }

            using (var enumerator = new HhFromFileEnumerator(file))
            {
                while (enumerator.MoveNext())
                {
                    HandLight hand = null;
                    try
                    {
                        hand = ParseManager.ParseHandLight(enumerator.CurrentHhStrokes, enumerator.Current);
                    }
                    catch (Exception)
                    {
                    }

                    if (hand != null)
                        yield return hand;
                }
            }
        }

        public static IEnumerable<Hand> GetHandsFromDirectory(string dir)
        {
            // Unlike GetHhFiles, this method checks that the directory exists up front instead of
            // catching exceptions.
            if (!Directory.Exists(dir))
                return new List<Hand>();
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(x => x.EndsWith(".xml") || x.EndsWith(".txt")).SelectMany(GetHandsFromFile);
        }

        public static IEnumerable<Hand> GetHandsFromFile(string file)
        {
            bool isXml;
            try
            {
                isXml = FileHelper.IsInXmlFormat(file);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in GetHandsFromFile", e, null, Level.Warning);
                yield break;
            }

            if (isXml)
            {
                foreach (var hh in GetHhFromIpokerFile(file))
                {
                    Hand hand = null;
                    try
                    {
                        hand = ParseManager.ParseHand(hh, new ParserIpoker(hh));
                    }
                    catch (Exception)
                    {
                    }

                    if (hand != null)
                        yield return hand;
                }

                yield break;
            }

            using (var enumerator = new HhFromFileEnumerator(file))
            {
                while (enumerator.MoveNext())
                {
                    Hand hand = null;
                    try
                    {
                        // For full hands, the current hand history is passed as a string through
                        // ToString().
                        hand = ParseManager.ParseHand(enumerator.CurrentHhStrokes, enumerator.Current.ToString());
                    }
                    catch (Exception)
                    {
                    }

                    if (hand != null)
                        yield return hand;
                }
            }
        }

        public static IEnumerable<HhStrokes> GetHhFromFile(string filePath)
        {
            // Unlike the hand parsers, this method has no try around the format check, so its
            // exceptions reach the caller.
            if (FileHelper.IsInXmlFormat(filePath))
            {
                foreach (var str in GetHhFromIpokerFile(filePath))
                {
                    yield return new HhStrokes() { Hh = new StringBuilder(str), Strokes = str.GetStrokes() };
                }

                yield break;
            }

            using (var enumerator = new HhFromFileEnumerator(filePath))
            {
                foreach (var str in enumerator.ToHhStrokesEnumeration())
                {
                    yield return str;
                }
            }
        }

        public static IEnumerable<string> GetHhFromIpokerFile(string filePath)
        {
            // FileShare.ReadWrite lets the file be opened while another process still writes to
            // it. The stream stays open until the iterator is finished or disposed.
            using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs))
            {
                var text = sr.ReadToEnd();
                string header;
                // The first <general>...</general> section serves as a shared header for every
                // game in the file. Without it, the file yields nothing.
                var xml = text.BetweenFirstAndNext("<general>", "</general>", 0);
                if (xml == null)
                    yield break;
                header = xml.PackIntoXmlNode("general");

                var index = text.IndexOf("<game gamecode=", StringComparison.Ordinal);
                // The search moves from one "<game gamecode=" to the next. A file with three game
                // blocks gives three documents, each beginning with the same header.
                while (index > 0)
                {
                    var end = text.IndexOf("</game>", index, StringComparison.Ordinal);
                    // A final game with no closing tag is not returned, and scanning stops there.
                    if (end < 0)
                        break;
                    var builder = new StringBuilder(header);
                    // The substring stops just before "</game>", so the closing tag is added back
                    // here.
                    builder.Append(text.Substring(index, end - index) + "</game>");
                    // The next search starts at the current game's closing tag, so no game is read
                    // twice.
                    index = text.IndexOf("<game gamecode=", end, StringComparison.Ordinal);
                    yield return builder.ToString().PackIntoRootNode();
                }
            }
        }
    }
}
