using System.ComponentModel;
using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The progress of a range report build as the view shows it: working or not, the stage and
    /// its percents, following the build's observer.
    /// </summary>
    public class ProgressViewModel : ObservableObject
    {
        private readonly RangeReportBuildObserver observer;

        public ProgressViewModel(RangeReportBuildObserver observer)
        {
            this.observer = observer;
            observer.PropertyChanged += OnObserverPropertyChanged;
        }

        public bool IsWorking => observer.IsWorking;

        public RangeReportBuildObserver.Stages Stage => observer.Stage;

        public double Percents => observer.Percents;

        private void OnObserverPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }
    }
}
