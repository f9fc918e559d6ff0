using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Chooses the players of the reports and sessions windows: one player (nickname and room),
    /// several players (the players dialog) or an alias.
    /// </summary>
    public partial class PlayerChoiceView : UserControl
    {
        public PlayerChoiceView()
        {
            InitializeComponent();
        }
    }
}
