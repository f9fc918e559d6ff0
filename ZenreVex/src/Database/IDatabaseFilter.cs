using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Decides whether a database on a server is offered for a choice.
    /// </summary>
    public interface IDatabaseFilter
    {
        bool HitsFilter(ServerConnection sc, string databaseName);
    }
}
