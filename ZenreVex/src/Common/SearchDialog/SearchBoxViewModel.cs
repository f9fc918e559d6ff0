using Common;

namespace ZenreVex.Common.SearchDialog
{
    /// <summary>
    /// A search text box: typing into an empty box starts a search, each change of a non-empty text
    /// is passed on, and clearing the box completes the search.
    /// </summary>
    public class SearchBoxViewModel : ObservableObject
    {
        private readonly ISearchBoxObserver observer;
        private string searchedText;

        public SearchBoxViewModel(ISearchBoxObserver observer)
        {
            this.observer = observer;
        }

        public string SearchedText
        {
            get { return searchedText; }
            set
            {
                var wasEmpty = string.IsNullOrWhiteSpace(searchedText);
                searchedText = value;
                RaisePropertyChanged();

                if (string.IsNullOrWhiteSpace(value))
                {
                    if (!wasEmpty)
                        observer.OnSearchCompleted();
                    return;
                }

                if (wasEmpty)
                    observer.OnSearchStarted();
                observer.OnSearchedTextChanged(value.Trim());
            }
        }
    }
}
