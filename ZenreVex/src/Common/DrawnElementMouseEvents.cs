using System;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// Mouse events for the items an IDrawnElementsHitTester draws itself. Once enabled on such an
    /// element, moving the mouse onto another drawn item raises MouseHoverDrawnElement with that
    /// item; leaving the element forgets the last item, so coming back raises it again.
    /// </summary>
    public static class DrawnElementMouseEvents
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DrawnElementMouseEvents),
            new PropertyMetadata(false, OnEnabledChanged));

        private static readonly DependencyProperty LastDrawnElementProperty = DependencyProperty.RegisterAttached("LastDrawnElement", typeof(object), typeof(DrawnElementMouseEvents),
            new PropertyMetadata(null));

        public static readonly RoutedEvent MouseHoverDrawnElementEvent = EventManager.RegisterRoutedEvent("MouseHoverDrawnElement", RoutingStrategy.Bubble,
            typeof(EventHandler<DrawnElementEventArgs>), typeof(DrawnElementMouseEvents));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static void AddMouseHoverDrawnElementHandler(UIElement element, EventHandler<DrawnElementEventArgs> handler)
        {
            element.AddHandler(MouseHoverDrawnElementEvent, handler);
        }

        public static void RemoveMouseHoverDrawnElementHandler(UIElement element, EventHandler<DrawnElementEventArgs> handler)
        {
            element.RemoveHandler(MouseHoverDrawnElementEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            if (element == null)
                return;

            element.MouseMove -= OnMouseMove;
            element.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                element.MouseMove += OnMouseMove;
                element.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var drawnElement = ((IDrawnElementsHitTester)element).GetHitedDrawnElement(e.GetPosition(element));
            if (drawnElement == element.GetValue(LastDrawnElementProperty))
                return;

            element.SetValue(LastDrawnElementProperty, drawnElement);
            if (drawnElement == null)
                return;

            element.RaiseEvent(new DrawnElementEventArgs
            {
                RoutedEvent = MouseHoverDrawnElementEvent,
                DrawnElementsContainer = element,
                DrawnElement = drawnElement
            });
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ((DependencyObject)sender).SetValue(LastDrawnElementProperty, null);
        }
    }
}
