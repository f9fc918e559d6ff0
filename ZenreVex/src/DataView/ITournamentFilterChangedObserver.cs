namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when the tournament part of a report filter is edited.
    /// </summary>
    public interface ITournamentFilterChangedObserver
    {
        void OnTournamentFilterChanged(TournamentInfoFilter filter);
    }
}
