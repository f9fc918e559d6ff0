using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigPreflopDiagramView.xaml
    /// </summary>
    public partial class ConfigPreflopDiagramView : UserControl
    {
        public ConfigPreflopDiagramView()
        {
            InitializeComponent();
        }
    }
}
