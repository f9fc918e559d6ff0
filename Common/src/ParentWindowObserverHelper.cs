/*
 * Defines two attached properties that let an element get callbacks when its containing window
 * loads or starts closing. Assigning a non-null observer to either property hooks the element's
 * Loaded event. When the element loads, that handler unhooks itself. It then subscribes to the
 * parent window's Closing event if a closing observer is present, and finally notifies the loaded
 * observer.
 */
using System.Windows;

namespace Common
{
    public class ParentWindowObserverHelper
    {
        /// <summary>
        /// Shares its change callback with the loaded-observer property, so either one arms the
        /// same Loaded handler.
        /// </summary>
        public static readonly DependencyProperty ClosingObserverProperty = DependencyProperty.RegisterAttached(
            "ClosingObserver", 
            typeof(IParentWindowClosingObserver), 
            typeof(ParentWindowObserverHelper), 
            new PropertyMetadata(null, ObserverHelper_ObserverPropertyChanged));

        public static readonly DependencyProperty LoadedObserverProperty = DependencyProperty.RegisterAttached(
            "LoadedObserver",
            typeof(IParentWindowLoadedObserver),
            typeof(ParentWindowObserverHelper),
            new PropertyMetadata(null, ObserverHelper_ObserverPropertyChanged));

        public static IParentWindowClosingObserver GetClosingObserver(DependencyObject obj)
        {
            return (IParentWindowClosingObserver)obj.GetValue(ClosingObserverProperty);
        }

        public static void SetClosingObserver(DependencyObject obj, IParentWindowClosingObserver value)
        {
            obj.SetValue(ClosingObserverProperty, value);
        }

        public static IParentWindowLoadedObserver GetLoadedObserver(DependencyObject obj)
        {
            return (IParentWindowLoadedObserver)obj.GetValue(LoadedObserverProperty);
        }

        public static void SetLoadedObserver(DependencyObject obj, IParentWindowLoadedObserver value)
        {
            obj.SetValue(LoadedObserverProperty, value);
        }

        private static void ObserverHelper_ObserverPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if (e.NewValue != null)
            {
                // Setting either property, or setting one again before the element loads, leaves
                // this handler subscribed once; clearing a property never removes it.
                element.Loaded -= ObserverHelper_ObserverLoaded;
                element.Loaded += ObserverHelper_ObserverLoaded;
            }
        }

        private static void ObserverHelper_ObserverLoaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if (element != null)
            {
                // Unsubscribing first makes each arming fire once; a later non-null assignment
                // arms it again.
                element.Loaded -= ObserverHelper_ObserverLoaded;

                // Closing is hooked only if a closing observer is set when the element loads; one
                // assigned afterwards gets no Closing subscription unless the handler is armed
                // again.
                if (GetClosingObserver(element) != null)
                {
                    var window = element.FindParentWindow();
                    if (window != null)
                    {
                        window.Closing += (s, e1) =>
                        {
                            // Reading the property here, at closing time, lets a replaced observer
                            // receive the call and a cleared one skip it.
                            var closingObserver = GetClosingObserver(element);
                            closingObserver?.OnParentWindowClosing();
                        };
                    }
                }

                var loadedObserver = GetLoadedObserver(element);
                loadedObserver?.OnParentWindowLoaded();
            }
        }
    }
}
