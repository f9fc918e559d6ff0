/*
 * Recognizes hand-history files by a case-sensitive .txt or .xml ending, so .TXT is rejected.
 */
namespace ZenreVex.ParseAndProcess
{
    public class HhFileFormatHelper
    {
        public static readonly string SupportedFormatsString = "*.txt, *.xml";

        public static bool HasSupportedHhFileFormat(string filePath)
        {
            return filePath.EndsWith(".txt") ||
                   filePath.EndsWith(".xml");
        }
    }
}
