using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Makes new saved entities of one kind from a given one.
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        private readonly Repository<T> repository;

        public Factory(Repository<T> repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// A copy of the template with the next free Id and the given name, unlocked and not base,
        /// saved into the repository.
        /// </summary>
        public T CreateObject(T template, string name)
        {
            var obj = template.CloneByProto();
            obj.Id = repository.GetNextId();
            obj.Name = name;
            obj.IsBase = false;
            obj.PackId = null;
            obj.PackName = null;
            obj.IsHiddenInEditor = false;
            obj.PathDirectory = null;
            return repository.SaveObject(obj);
        }
    }
}
