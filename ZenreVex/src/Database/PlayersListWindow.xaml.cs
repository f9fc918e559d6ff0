using System.Windows.Input;
using MaterialGglDesign;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list; its DataContext is a PlayersListViewModel. A double click opens the player's popup.
    /// </summary>
    public partial class PlayersListWindow : MaterialWindow
    {
        public PlayersListWindow()
        {
            InitializeComponent();
        }

        private void OnPlayerDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = (PlayersListViewModel)DataContext;
            var player = PlayersGrid.SelectedItem as PlayerInListViewModel;
            if (player != null && viewModel.OpenMainPopupCommand.CanExecute(player))
                viewModel.OpenMainPopupCommand.Execute(player);
        }
    }
}
