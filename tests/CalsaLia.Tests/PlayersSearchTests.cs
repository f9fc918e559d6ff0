/*
 * The test class is its own search observer: each callback appends to calls, so the test can check
 * the order and results of the box's notifications.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.Common.SearchDialog;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The players list's search box, as the list observes it.
    /// </summary>
    public class PlayersSearchTests : ISearchBoxObserver
    {
        private readonly List<string> calls = new List<string>();
        private readonly string[] players = { "zzrunfold", "Bex47", "rivermoon333", "bexley", "qelvo" };

        public void OnSearchStarted() => calls.Add("started");

        public void OnSearchCompleted() => calls.Add("completed");

        /// <summary>
        /// Records the comma-joined results of SearchByContain over the five names, capped at 10.
        /// </summary>
        public void OnSearchedTextChanged(string searchedText) => calls.Add(string.Join(",", SearchHelper.SearchByContain(searchedText, players, x => x, 10)));

        [Fact]
        public void TypingSearchesThePlayersAndClearingCompletes()
        {
            var box = new SearchBoxViewModel(this);

            // "r" starts the search and matches two names. "RIV" matches one name regardless of
            // case. Clearing the text completes the search, and null after that adds no call.
            box.SearchedText = "r";
            box.SearchedText = "RIV";
            box.SearchedText = "";
            box.SearchedText = null;

            // Names starting with the text come first.
            Assert.Equal(new[] { "started", "rivermoon333,zzrunfold", "rivermoon333", "completed" }, calls);
            // With a limit of 1, only one of the names containing "e" is returned.
            Assert.Equal(new[] { "Bex47" }, SearchHelper.SearchByContain("e", players, x => x, 1));
        }
    }
}
