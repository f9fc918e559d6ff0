/*
 * Wraps Directory calls so that creating an existing folder, or deleting a missing one, does
 * nothing; deletion is recursive.
 */
using System.IO;

namespace ZenreVex.Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public static void DeleteIfExists(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
