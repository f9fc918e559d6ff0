using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// The marked hands window: the marked hands, newest first, kept in step with marks and unmarks
    /// made anywhere in the program.
    /// </summary>
    public class MarkedHandsWindowViewModel : ObservableObject
    {
        private Hand selectedHand;

        public MarkedHandsWindowViewModel()
        {
            Hands = new ObservableCollection<Hand>(Workflow.Get<IMarkedHandsProvider>().GetMarkedHands());
            Workflow.EventAggregator.GetEvent<HandMarked>().Subscribe(OnHandMarked);
            Workflow.EventAggregator.GetEvent<HandUnmarked>().Subscribe(OnHandUnmarked);
        }

        public ObservableCollection<Hand> Hands { get; private set; }

        public Hand SelectedHand
        {
            get { return selectedHand; }
            set
            {
                selectedHand = value;
                RaisePropertyChanged();
            }
        }

        public ICommand UnmarkCommand
        {
            get { return new RelayCommand(() => Workflow.Get<IMarkedHandsProvider>().Unmark(SelectedHand), () => SelectedHand != null); }
        }

        /// <summary>
        /// Shows the selected hand in the replayer (a double click); next and previous step through the marked hands.
        /// </summary>
        public ICommand OpenHandCommand
        {
            get { return new RelayCommand(() => ReplayerService.ShowReplayer(SelectedHand, false, Hands.ToList(), null, null, true, null, false), () => SelectedHand != null); }
        }

        private void OnHandMarked(Hand hand)
        {
            Hands.Insert(0, hand);
        }

        private void OnHandUnmarked(Hand hand)
        {
            for (var i = Hands.Count - 1; i >= 0; i--)
                if (Hands[i].GameNumber == hand.GameNumber && Hands[i].Room == hand.Room)
                    Hands.RemoveAt(i);
        }
    }
}
