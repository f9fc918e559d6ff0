using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ZenreVex.Model;
using ZenreVex.DataView;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigHudGeneralView.xaml
    /// </summary>
    public partial class ConfigHudGeneralView : UserControl
    {
        public ConfigHudGeneralView()
        {
            InitializeComponent();
        }
    }
}
