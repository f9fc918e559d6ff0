using System.IO;
using System.Linq;

namespace Common
{
    public static class FileHelper
    {
        /// <summary>
        /// True when the file's first character after white space (and a byte-order mark) is '&lt;'.
        /// The file may still be open for writing by a poker client.
        /// </summary>
        public static bool IsInXmlFormat(string filePath)
        {
            using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs))
            {
                int c;
                while ((c = sr.Read()) != -1)
                {
                    if (!char.IsWhiteSpace((char)c) && c != '\uFEFF')
                        return c == '<';
                }
            }

            return false;
        }

        public static void RemoveIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// Each character a file name may not hold becomes '_'.
        /// </summary>
        public static string ReplaceRestrictedCharsInFileName(string fileName)
        {
            var restricted = Path.GetInvalidFileNameChars().Union(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return new string(fileName.Select(c => restricted.Contains(c) ? '_' : c).ToArray());
        }
    }
}
