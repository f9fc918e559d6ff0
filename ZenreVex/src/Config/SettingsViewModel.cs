/*
 * Builds one view model per settings page when it is constructed and saves them together. The
 * pages edit their own copies, and Save pushes them back into the settings singletons. Font and
 * card size choices come from two fixed lists shared by the pages that need them.
 */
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
        /// <summary>
        /// The same list instances go to each page that offers font or card sizes.
        /// </summary>
        private static readonly List<double> FontSizes = new List<double> { 8, 9, 10, 11, 12, 13, 14, 15, 16, 18, 20, 22, 24 };
        private static readonly List<double> CardSizes = new List<double> { 20, 25, 30, 35, 40, 45, 50 };

        public SettingsViewModel()
        {
            Notes = new ConfigNotesViewModel { AvailableFontSizes = FontSizes };
            HudGeneral = new ConfigHudGeneralViewModel();
            HandView = new ConfigHandViewViewModel { AvailableFontSizes = FontSizes, AvailableCardSizes = CardSizes };
            // Builds one view model per entry of ConfigGameTypes.I.GameTypes, in list order, from
            // each entry's GameType.
            GameTypes = ConfigGameTypes.I.GameTypes.Select(x => new GameTypeViewModel(x.GameType)).ToList();
            // Constructing FiltersMaintainaceViewModel loads the filter list from the repository
            // right away.
            Maintainance = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
            PreflopDiagram = new ConfigPreflopDiagramViewModel();
        }

        public ConfigNotesViewModel Notes { get; private set; }

        public ConfigHudGeneralViewModel HudGeneral { get; private set; }

        public ConfigHandViewViewModel HandView { get; private set; }

        public List<GameTypeViewModel> GameTypes { get; private set; }

        public ConfigMaintainanceViewModel Maintainance { get; private set; }

        public ConfigPreflopDiagramViewModel PreflopDiagram { get; private set; }

        public ICommand SaveCommand => new RelayCommand(Save);

        /// <summary>
        /// Pages with their own Save write and save their settings in turn. Game types have no
        /// per-page save: each view model's GetModel() runs first, and ConfigGameTypes.I is saved
        /// once after them. The maintenance page has no step here, because its filter toggles are
        /// saved as they happen.
        /// </summary>
        public void Save()
        {
            Notes.Save();
            HudGeneral.Save();
            HandView.Save();
            PreflopDiagram.Save();
            GameTypes.ForEach(x => x.GetModel());
            ConfigGameTypes.I.Save();
        }
    }
}
