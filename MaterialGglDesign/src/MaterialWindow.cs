using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace MaterialGglDesign
{
    /// <summary>
    /// The program's window: borderless, with a drop shadow drawn inside a transparent margin of
    /// ShadowMarginShift pixels around its content, and a title bar 30 pixels high
    /// (Themes/Generic.xaml; the HUD over the replayer leaves it out) that moves and closes the window.
    /// </summary>
    public class MaterialWindow : Window
    {
        public const double ShadowMarginShift = 10;

        static MaterialWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialWindow), new FrameworkPropertyMetadata(typeof(MaterialWindow)));
        }

        public MaterialWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            Padding = new Thickness(ShadowMarginShift);
            Effect = new DropShadowEffect { BlurRadius = ShadowMarginShift, ShadowDepth = 0, Opacity = 0.5 };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_TitleBar") is UIElement titleBar)
                titleBar.MouseLeftButtonDown += (sender, e) => DragMove();
            if (GetTemplateChild("PART_CloseButton") is Button closeButton)
                closeButton.Click += (sender, e) => Close();
        }
    }
}
