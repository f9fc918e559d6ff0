using System;

namespace ZenreVex.Model
{
    /// <summary>
    /// Reads and writes one object as a file; TryLoadObject gives null where the file is missing or
    /// cannot be read.
    /// </summary>
    public abstract class SaveLoadObjectBase
    {
        public abstract T LoadObject<T>(string path) where T : class;

        public abstract void SaveObject<T>(string path, T obj);

        public T TryLoadObject<T>(string path) where T : class
        {
            try
            {
                return LoadObject<T>(path);
            }
            catch (Exception e)
            {
                Common.LogSessions.Main.LogException("can't load " + path, e);
                return null;
            }
        }
    }
}
