using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// All saved entities of one kind, loaded from their folder (PathsProvider) on creation; each
    /// is kept in a file named by its Id, in the folder it was loaded from (PathDirectory).
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        public List<T> ListObjects { get; private set; }

        public Repository()
        {
            ListObjects = new List<T>();
            var dir = PathsProvider.GetAbsoluteDir<T>();
            if (!Directory.Exists(dir))
                return;

            foreach (var path in Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<T>(), SearchOption.AllDirectories))
            {
                var obj = new SaveLoadObjectProto().LoadObject<T>(path);
                if (obj == null)
                    continue;
                obj.PathDirectory = Path.GetDirectoryName(path);
                ListObjects.Add(obj);
            }
            ListObjects.Sort();
        }

        public int GetNextId()
        {
            return ListObjects.Count == 0 ? 1 : ListObjects.Max(x => x.Id) + 1;
        }

        /// <summary>
        /// Writes the entity and puts it in place of the one with its Id.
        /// </summary>
        public T SaveObject(T obj)
        {
            if (obj.PathDirectory == null)
                obj.PathDirectory = PathsProvider.GetAbsoluteDir<T>();
            new SaveLoadObjectProto().SaveObject(GetPath(obj), obj);

            ListObjects.RemoveAll(x => x.Id == obj.Id);
            ListObjects.Add(obj);
            ListObjects.Sort();

            Workflow.EventAggregator.GetEvent<MultiEntitySaved<T>>().Publish(obj);
            return obj;
        }

        public void RemoveAndDeleteObject(T obj)
        {
            ListObjects.RemoveAll(x => x.Id == obj.Id);
            var path = GetPath(obj);
            if (File.Exists(path))
                File.Delete(path);

            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Publish(obj);
        }

        private static string GetPath(T obj)
        {
            return Path.Combine(obj.PathDirectory ?? PathsProvider.GetAbsoluteDir<T>(), obj.Id + PathsProvider.GetExtension<T>());
        }
    }

    public class MultiEntitySaved<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
    {
    }

    public class MultiEntityDeleted<T> : Microsoft.Practices.Prism.Events.CompositePresentationEvent<T>
    {
    }
}
