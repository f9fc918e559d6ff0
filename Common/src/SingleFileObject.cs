using System;
using System.IO;
using Microsoft.Practices.Prism.Events;
using ProtoBuf;

namespace Common
{
    public abstract class SingleFileObject
    {
        /// <summary>
        /// The folder of the settings files, in the user's application data.
        /// </summary>
        public static string Directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalsaLia", "Config");
    }

    /// <summary>
    /// A settings class kept in one protobuf file named after it; Load gives the saved copy, or this
    /// new one with its defaults when nothing was saved, and Save publishes SingletonChanged.
    /// </summary>
    public abstract class SingleFileObject<T> : SingleFileObject where T : SingleFileObject<T>
    {
        public static string FilePath
        {
            get { return Path.Combine(Directory, typeof(T).Name + ".dat"); }
        }

        public virtual T Load()
        {
            if (!File.Exists(FilePath))
                return (T)this;

            using (var stream = File.OpenRead(FilePath))
                return Serializer.Merge(stream, (T)this);
        }

        public virtual void Save()
        {
            System.IO.Directory.CreateDirectory(Directory);
            var temp = FilePath + ".tmp";
            using (var stream = File.Create(temp))
                Serializer.Serialize(stream, (T)this);
            File.Copy(temp, FilePath, true);
            File.Delete(temp);

            Workflow.EventAggregator.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }

    public class SingletonChanged<T> : CompositePresentationEvent<T>
    {
    }
}
