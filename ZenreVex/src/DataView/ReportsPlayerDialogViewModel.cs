using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The players dialog: several players gathered from the player dialog's nickname and room;
    /// Apply tells the subscribers which players were chosen. It starts with the initial result's
    /// players.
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
            Players = new ObservableCollection<NicknameRoom>(initialDialogResult.Players);
        }

        public ObservableCollection<NicknameRoom> Players { get; }

        public ICommand AddPlayerCommand => new RelayCommand<PlayerDialogViewModel>(x => Players.Add(x.Nickname.ToNicknameRoom(x.Room)), x => !string.IsNullOrEmpty(x?.Nickname));

        public ICommand RemovePlayerCommand => new RelayCommand<NicknameRoom>(x => Players.Remove(x));

        public ICommand ApplyCommand => new RelayCommand(() => m_onSelectedPlayersChanged?.Invoke(new ReportsPlayersDialogResult { Players = Players.Distinct().ToList() }), () => Players.Count > 0);
    }
}
