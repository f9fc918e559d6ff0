using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Finds and saves entities through the registered Repository&lt;T&gt;.
    /// </summary>
    public static class MultyEntityExtensions
    {
        /// <summary>
        /// The entities of T with the given ids, in the ids' order; ids no entity has are skipped.
        /// </summary>
        public static IEnumerable<T> GetEntities<T>(this IEnumerable<int> ids) where T : MultiEntity
        {
            return ids.Select(x => x.GetEntity<T>()).Where(x => x != null);
        }

        /// <summary>
        /// Null when no entity of T has the id.
        /// </summary>
        public static T GetEntity<T>(this int id) where T : MultiEntity
        {
            return Workflow.Get<Repository<T>>().ListObjects.FirstOrDefault(x => x.Id == id);
        }

        public static Filter GetFilter(this int id)
        {
            return id.GetEntity<Filter>();
        }

        /// <summary>
        /// One result per id, null where no filter has it.
        /// </summary>
        public static IEnumerable<Filter> GetFilters(this IEnumerable<int> ids)
        {
            return ids.Select(x => x.GetFilter());
        }

        public static bool IsValidEntityId<T>(this int id) where T : MultiEntity
        {
            return id.GetEntity<T>() != null;
        }

        /// <summary>
        /// A new entity (Id 0) gets the next free Id first.
        /// </summary>
        public static T SaveEntity<T>(T entity) where T : MultiEntity
        {
            var repository = Workflow.Get<Repository<T>>();
            if (entity.Id == 0)
                entity.Id = repository.GetNextId();
            return repository.SaveObject(entity);
        }
    }
}
