using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        /// <summary>Initializes a new instance of the <see cref="ConfigNotesView"/> class.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigNotesView()
        {
            // Loads the XAML-defined content; nothing in this class sets the DataContext.
            InitializeComponent();
        }
    }
}
