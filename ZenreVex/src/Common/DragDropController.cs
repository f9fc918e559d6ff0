using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Makes an element a drop target for its DataContext: an object dragged over it is offered to
    /// the DataContext's IDropReceiver&lt;T&gt; for the object's type (OnDragOver decides whether
    /// the drop is allowed, Receive takes it).
    /// </summary>
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController),
            new PropertyMetadata(false, OnIsDropTargetChanged));

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null)
                return;

            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            element.AllowDrop = (bool)e.NewValue;
            if ((bool)e.NewValue)
            {
                element.DragOver += OnDragOver;
                element.Drop += OnDrop;
            }
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var accepted = Offer((FrameworkElement)sender, e, false);
            e.Effects = accepted ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            e.Handled = Offer((FrameworkElement)sender, e, true);
        }

        /// <summary>
        /// Whether the DataContext takes one of the dragged objects; with receive it takes it.
        /// </summary>
        private static bool Offer(FrameworkElement element, DragEventArgs e, bool receive)
        {
            var receiver = element.DataContext;
            if (receiver == null)
                return false;

            foreach (var data in e.Data.GetFormats().Select(x => e.Data.GetData(x)).Where(x => x != null))
            {
                var receiverType = receiver.GetType().GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)
                    && x.GetGenericArguments()[0].IsInstanceOfType(data));
                if (receiverType == null)
                    continue;

                if (!(bool)receiverType.GetMethod("OnDragOver").Invoke(receiver, new[] { data }))
                    return false;
                if (receive)
                    receiverType.GetMethod("Receive").Invoke(receiver, new[] { data });
                return true;
            }

            return false;
        }
    }
}
