using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Splits a text hand-history file into hands: a hand is a run of non-blank lines, and one or
    /// more blank lines end it. The file is read while a poker client may still write it.
    /// </summary>
    public class HhFromFileEnumerator : IEnumerator<StringBuilder>
    {
        private readonly string filePath;
        private StreamReader reader;

        public HhFromFileEnumerator(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>The current hand's text, lines joined by "\r\n".</summary>
        public StringBuilder Current { get; private set; }

        object IEnumerator.Current => Current;

        /// <summary>The current hand's lines.</summary>
        public List<string> CurrentHhStrokes { get; private set; }

        public bool MoveNext()
        {
            if (reader == null)
                reader = new StreamReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

            var strokes = new List<string>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    if (strokes.Count > 0)
                        break;
                    continue;
                }

                strokes.Add(line);
            }

            if (strokes.Count == 0)
            {
                Current = null;
                CurrentHhStrokes = null;
                return false;
            }

            CurrentHhStrokes = strokes;
            Current = new StringBuilder(string.Join("\r\n", strokes));
            return true;
        }

        public IEnumerable<HhStrokes> ToHhStrokesEnumeration()
        {
            while (MoveNext())
                yield return new HhStrokes { Hh = Current, Strokes = CurrentHhStrokes };
        }

        public void Reset()
        {
            Dispose();
        }

        public void Dispose()
        {
            reader?.Dispose();
            reader = null;
        }
    }
}
