/*
 * Code-behind for a WPF user control whose constructor only loads the visual tree defined in its
 * markup through InitializeComponent.
 */
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для EditorFontDialogView.xaml
    /// </summary>
    public partial class EditorFontDialogView : UserControl
    {
        public EditorFontDialogView()
        {
            InitializeComponent();
        }
    }
}
