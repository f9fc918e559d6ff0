using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shown while the program saves statistics changed by auto-import before it closes.
    /// </summary>
    public partial class ShutDownWindow : Window
    {
        public ShutDownWindow()
        {
            InitializeComponent();
        }
    }
}
