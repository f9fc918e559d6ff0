using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The dialog where a hand history is pasted; it gives back the text.
    /// </summary>
    public class HandHistoryDialogViewModel : ObservableObject, IDialogViewModel<string>
    {
        private string handHistory;

        public string HandHistory
        {
            get { return handHistory; }
            set
            {
                handHistory = value;
                RaisePropertyChanged("HandHistory");
            }
        }

        public string DialogResult => HandHistory;
    }
}
