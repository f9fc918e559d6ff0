using System.Diagnostics.CodeAnalysis;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    /// Interaction logic for MarkedHandsWindow.xaml
    /// </summary>
    public partial class MarkedHandsWindow
    {
        #region Constructors and Destructors

        /// <summary>
        /// Builds the window from its XAML through InitializeComponent; its data context is set by
        /// whoever creates it.
        /// </summary>
        public MarkedHandsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A double click on a hand opens it in the replayer. The list's own double click event, since a
        /// list item takes the mouse down before a mouse binding on the list sees it.
        /// </summary>
        private void OnHandDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var command = ((MarkedHandsWindowViewModel)DataContext).OpenHandCommand;
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #endregion
    }
}
