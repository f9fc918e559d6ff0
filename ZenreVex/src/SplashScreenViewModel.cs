using Common;

namespace ZenreVex
{
    /// <summary>
    /// What the splash shows while the program loads: the step under way.
    /// </summary>
    public class SplashScreenViewModel : ObservableObject
    {
        private string status = "Loading...";

        public string Status
        {
            get { return status; }
            private set
            {
                status = value;
                RaisePropertyChanged();
            }
        }

        public void OnStatusChanged(string newStatus)
        {
            Status = newStatus;
        }
    }
}
