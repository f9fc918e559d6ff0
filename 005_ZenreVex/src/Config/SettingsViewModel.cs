using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window's pages; Save writes every page back into its settings and saves them.
    /// </summary>
    public class SettingsViewModel : ObservableObject
    {
        private static readonly List<double> FontSizes = new List<double> { 8, 9, 10, 11, 12, 13, 14, 15, 16, 18, 20, 22, 24 };

        public SettingsViewModel()
        {
            Notes = new ConfigNotesViewModel { AvailableFontSizes = FontSizes };
            HudGeneral = new ConfigHudGeneralViewModel();
            GameTypes = ConfigGameTypes.I.GameTypes.Select(x => new GameTypeViewModel(x.GameType)).ToList();
            Maintainance = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
        }

        public ConfigNotesViewModel Notes { get; private set; }

        public ConfigHudGeneralViewModel HudGeneral { get; private set; }

        public List<GameTypeViewModel> GameTypes { get; private set; }

        public ConfigMaintainanceViewModel Maintainance { get; private set; }

        public ICommand SaveCommand => new RelayCommand(Save);

        public void Save()
        {
            Notes.Save();
            HudGeneral.Save();
            GameTypes.ForEach(x => x.GetModel());
            ConfigGameTypes.I.Save();
        }
    }
}
