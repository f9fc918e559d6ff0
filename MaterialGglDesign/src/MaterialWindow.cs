using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace MaterialGglDesign
{
    /// <summary>
    /// The program's window: borderless, with a drop shadow drawn inside a transparent margin of
    /// ShadowMarginShift pixels around its content.
    /// </summary>
    public class MaterialWindow : Window
    {
        public const double ShadowMarginShift = 10;

        public MaterialWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            Padding = new Thickness(ShadowMarginShift);
            Effect = new DropShadowEffect { BlurRadius = ShadowMarginShift, ShadowDepth = 0, Opacity = 0.5 };
        }
    }
}
