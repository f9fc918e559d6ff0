namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// Told by a search box when a search starts, when its text changes, and when it is cleared.
    /// </summary>
    public interface ISearchBoxObserver
    {
        void OnSearchStarted();
        void OnSearchCompleted();
        void OnSearchedTextChanged(string searchedText);
    }
}
