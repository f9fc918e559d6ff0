/*
 * A WPF user control with no logic of its own; its constructor only loads the layout defined in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using TextBox = System.Windows.Controls.TextBox;

namespace ZenreVex.Import
{
    public partial class PlayedHandsIndicatorView : UserControl
    {
        public PlayedHandsIndicatorView()
        {
            InitializeComponent();
        }
    }
}
