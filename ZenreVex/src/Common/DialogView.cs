/*
 * Defines a content control that carries a separate DialogContent element, and a subclass that
 * fills it from its constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DialogView : ContentControl
    {
        /// <summary>
        /// Registered with a null default, so a DialogView built without content has a null
        /// DialogContent.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(nameof(DialogContent), typeof(FrameworkElement), typeof(DialogView), new PropertyMetadata(null));

        public FrameworkElement DialogContent
        {
            get { return (FrameworkElement)GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
    }

    /// <summary>
    /// A dialog with OK and Cancel around its content (DialogService draws the buttons).
    /// </summary>
    public class OkCancelDialogView : DialogView
    {
        /// <summary>
        /// The parameter is optional, and omitting it leaves DialogContent at its null default.
        /// </summary>
        public OkCancelDialogView(FrameworkElement content = null)
        {
            DialogContent = content;
        }
    }
}
