using System;
using Common;

namespace CalsaLia
{
    public class CriticalErrorDialogViewModel : ObservableObject
    {
        public CriticalErrorDialogViewModel(Exception exception)
        {
            Details = exception.ToString();
        }

        public string Details { get; private set; }
    }
}
