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

        #endregion
    }
}
