using System.IO;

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
    }
}
