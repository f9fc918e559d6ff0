/*
 * Holds a table's current game type and profile id and offers two commands that change them.
 * Switching the game type also replaces the profile with that game type's HudProfileId and raises
 * change notices for both properties before the observer hears of it. Switching the profile keeps
 * the game type. Both lists are built afresh from the repository and the game-type settings on
 * each read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The HUD menu's switch of a table's profile (of T, e.g. HudProfile) and game type: picking a profile or a game
    /// type tells the observer (the table's HUD), which saves the choice and redraws.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly ISwitchProfileDialogObserver _observer;
        private GameTypeOption _gameType;
        private int _profileId;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            _gameType = gameType;
            _profileId = profileId;
            _observer = observer;
            // Can run only for a non-null profile whose id differs from the current one, so
            // picking the profile already in use does nothing.
            SwitchProfileCommand = new RelayCommand<T>(SwitchProfile, x => x != null && x.Id != _profileId);
            // Compares by reference, so a different GameTypeOption object with the same content
            // still counts as a new choice.
            SwitchGameTypeCommand = new RelayCommand<GameTypeOption>(SwitchGameType, x => x != null && !ReferenceEquals(x, _gameType));
        }

        public List<T> Profiles
        {
            get { return Workflow.Get<Repository<T>>().ListObjects.ToList(); }
        }

        public List<GameTypeOption> GameTypes
        {
            get { return ConfigGameTypes.I.GameTypes.ToList(); }
        }

        public GameTypeOption GameType
        {
            get { return _gameType; }
        }

        public int ProfileId
        {
            get { return _profileId; }
        }

        public ICommand SwitchProfileCommand { get; private set; }

        public ICommand SwitchGameTypeCommand { get; private set; }

        private void SwitchProfile(T profile)
        {
            _profileId = profile.Id;
            RaisePropertyChanged(nameof(ProfileId));
            _observer?.OnProfileSwitched(_gameType, profile.Id);
        }

        private void SwitchGameType(GameTypeOption gameType)
        {
            _gameType = gameType;
            // The profile follows the game type's own HudProfileId. For example, switching to a
            // type whose HudProfileId is 3 sets ProfileId to 3, whatever profile was picked
            // before.
            _profileId = gameType.HudProfileId;
            RaisePropertyChanged(nameof(GameType));
            RaisePropertyChanged(nameof(ProfileId));
            // The observer may be null; then only the properties and their notices change.
            _observer?.OnGameTypeSwitched(gameType, _profileId);
        }
    }
}
