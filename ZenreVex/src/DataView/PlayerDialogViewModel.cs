/*
 * Holds the choice as bindable properties (a nickname with its room, or an alias taken from the
 * alias repository), each raising a change notice when set. Two commands hand the choice to the
 * observer given to the constructor: one a nickname and room joined into a NicknameRoom, the other
 * the selected alias. Each command can run only once its input is set.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Chooses the player (nickname and room) or the alias whose sessions or reports are shown,
    /// and tells the observer.
    /// </summary>
    public class PlayerDialogViewModel : ObservableObject
    {
        private readonly IPlayerDialogObserver observer;
        private string nickname;
        /// <summary>
        /// The room starts as PokerStars until the user picks another.
        /// </summary>
        private Rooms room = Rooms.PokerStars;
        private PlayerAlias selectedAlias;

        public PlayerDialogViewModel(IPlayerDialogObserver observer)
        {
            this.observer = observer;
        }

        public string Nickname
        {
            get { return nickname; }
            set { nickname = value; RaisePropertyChanged(); }
        }

        public Rooms Room
        {
            get { return room; }
            set { room = value; RaisePropertyChanged(); }
        }

        public List<Rooms> AvailableRooms => RoomsHelper.AllSupportedRooms;

        /// <summary>
        /// Read from the repository on every get, so the list follows its current objects.
        /// </summary>
        public List<PlayerAlias> Aliases => Workflow.Get<Repository<PlayerAlias>>().ListObjects;

        public PlayerAlias SelectedAlias
        {
            get { return selectedAlias; }
            set { selectedAlias = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// A new command is built on each read; its CanExecute needs a non-empty nickname before
        /// the nickname is joined with the room.
        /// </summary>
        public ICommand SelectPlayerCommand => new RelayCommand(() => observer.OnPlayerSelected(Nickname.ToNicknameRoom(Room)), () => !string.IsNullOrEmpty(Nickname));

        public ICommand SelectAliasCommand => new RelayCommand(() => observer.OnPlayerAliasSelected(SelectedAlias), () => SelectedAlias != null);
    }
}
