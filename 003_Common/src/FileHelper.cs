using System.IO;
using System.Linq;

namespace Common
{
    /// <summary>
    /// File operations the program repeats: deleting a file that may be absent, making a file name
    /// out of free text.
    /// </summary>
    public static class FileHelper
    {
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
