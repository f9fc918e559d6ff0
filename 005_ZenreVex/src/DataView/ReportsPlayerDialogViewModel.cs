using System;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Holds subscribers for selected-player changes. The initial result passed to the constructor
    /// is not used.
    /// </summary>
    public class ReportsPlayerDialogViewModel : ObservableObject
    {
        private Action<ReportsPlayersDialogResult> m_onSelectedPlayersChanged;
        /// <summary>
        /// Explicit accessors store handlers in a private delegate field that the class can invoke
        /// directly.
        /// </summary>
        public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged
        {
            add { m_onSelectedPlayersChanged += value; }
            remove { m_onSelectedPlayersChanged -= value; }
        }

        public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
        {
        }
    }
}
