using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Config
{
    /// <summary>
    /// The view part of the hand-view settings page: the HandView preview of the sample hand. It is
    /// out of the build until HandView (the popups part) is in.
    /// </summary>
    public partial class ConfigHandViewViewModel
    {
        private HandView handView;

        /// <summary>
        /// Rebuilt by RefreshViewSample on every settings change, and excluded from the refresh
        /// trigger.
        /// </summary>
        public HandView Hand
        {
            get { return handView; }
            set { handView = value; RaisePropertyChanged("Hand"); }
        }

        partial void ShowSample(ZenreVex.ParseAndProcess.Hand handToShow)
        {
            // Hand is set through the dispatcher because the WPF binding it raises must run on the
            // UI thread. GetModel() snapshots the current settings into a model, so the preview
            // reflects unsaved edits. TightRange matches a player name in the sample text, so the
            // two must change together.
            DispatcherHelper.InvokeIfNotSTA(() => Hand = new HandView(handToShow, "TightRange", new Model.FilterGroup() { Abbreviation = "Top Pair" }, GetModel(), false, true));
        }
    }
}
