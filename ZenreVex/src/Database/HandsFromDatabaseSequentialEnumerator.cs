namespace ZenreVex.Database
{
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>Предоставляет руки из базы данных по их id, в порядке этих id (QueryHelper).</summary>
  public class HandsFromDatabaseSequentialEnumerator : HandsFromDatabaseEnumerator
  {
    /// <summary>Initializes a new instance of the <see cref="HandsFromDatabaseSequentialEnumerator"/> class.</summary>
    /// <param name="handIds">The ids; the list is taken when the query first runs.</param>
    public HandsFromDatabaseSequentialEnumerator(IEnumerable<int> handIds)
      : base(() => QueryHelper.GetHandsQueryString(handIds.ToList()))
    {
    }
  }
}
