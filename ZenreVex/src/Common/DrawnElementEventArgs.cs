/*
 * Routed event data that carries a drawn element and the element that contains it.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class DrawnElementEventArgs : RoutedEventArgs
    {
        public FrameworkElement DrawnElementsContainer;
        public object DrawnElement;
    }
}
