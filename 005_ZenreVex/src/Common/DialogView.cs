using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DialogView : ContentControl
    {
        /// <summary>
        /// Dependency property, so the content can be bound or styled; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(nameof(DialogContent), typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));

        public FrameworkElement DialogContent
        {
            get { return (FrameworkElement)GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
    }

    /// <summary>
    /// Adds no members; its role is to be a distinct type.
    /// </summary>
    public class OkCancelDialogView : DialogView
    {

    }
}
