/*
 * Attaches popup-tree state to WPF elements and windows through attached properties, and uses
 * mouse events to open and close chains of hover popups. Hovering a root element calls its
 * CreatePopupFunc, gives the root and the popup a shared tree Guid, links parent and child through
 * ParentElement and ChildPopupWindow, and shows the popup. Leaving a popup or a root element
 * hit-tests what is under the mouse. Moving into another window of the same tree closes only that
 * window's child chain, while moving anywhere else closes every unpinned window carrying the
 * tree's Guid. The root-leave path hands its close to a delayed, conditional helper, so the
 * pointer can travel from the root into its popup first.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class PopupTreeHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetMouseLocationWhenOpened(DependencyObject obj)
        {
            // An unset location returns default(Point), which is (0,0), from the registered
            // metadata.
            return (Point)obj.GetValue(MouseLocationWhenOpenedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
        {
            obj.SetValue(MouseLocationWhenOpenedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetParentDrawnElement(DependencyObject obj)
        {
            return obj.GetValue(ParentDrawnElementProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParentDrawnElement(DependencyObject obj, object value)
        {
            obj.SetValue(ParentDrawnElementProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
        {
            // Returns null when no factory is attached; OnMouseHovered invokes the result
            // directly, so hovering such a root throws and ends in its catch block.
            return (Func<Window>)obj.GetValue(CreatePopupFuncProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
        {
            obj.SetValue(CreatePopupFuncProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIElement GetParentElement(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(ParentElementProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetParentElement(DependencyObject obj, UIElement value)
        {
            obj.SetValue(ParentElementProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window GetChildPopupWindow(DependencyObject obj)
        {
            // Both root elements and popup windows carry this property, and following it from
            // window to window is how CloseAllChildPopups walks a chain.
            return (Window)obj.GetValue(ChildPopupWindowProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetChildPopupWindow(DependencyObject obj, Window value)
        {
            obj.SetValue(ChildPopupWindowProperty, value);
        }

        /// <summary>
        /// Guid.Empty is the default and marks an object that belongs to no tree; ClosePopupsTree
        /// returns early for it.
        /// </summary>
        public static readonly DependencyProperty GuidProperty = DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper), new FrameworkPropertyMetadata(Guid.Empty));
        public static readonly DependencyProperty ParentElementProperty = DependencyProperty.RegisterAttached("ParentElement", typeof(UIElement), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty ChildPopupWindowProperty = DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty CreatePopupFuncProperty = DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty ParentDrawnElementProperty = DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty MouseLocationWhenOpenedProperty = DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper), new PropertyMetadata(default(Point)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                var rootElement = (UIElement)sender;

                // A visible popup already opened from this root stops a new one being created on
                // every hover event; a closed or hidden one is replaced.
                if (GetChildPopupWindow(rootElement)?.IsVisible == true)
                {
                    return;
                }

                // The factory can decline by returning null, which leaves all attached state
                // unchanged.
                var childPopupWindow = GetCreatePopupFunc(rootElement).Invoke();

                if (childPopupWindow == null)
                {
                    return;
                }

                // Calls the overload taking the root and the window, which reuses the parent
                // window's Guid so nested popups join the same tree.
                SetGuid(rootElement, childPopupWindow);

                SetParentElement(childPopupWindow, rootElement);

                SetChildPopupWindow(rootElement, childPopupWindow);

                SetMouseLocationWhenOpened(childPopupWindow, MousePositionProvider.GetMousePositionOnScreen());

                Window parentWindow;

                // Linking the root's own window to the new popup lets CloseAllChildPopups, started
                // from that window, reach this popup and its descendants.
                if ((parentWindow = rootElement.FindParentWindow()) != null)
                {
                    SetChildPopupWindow(parentWindow, childPopupWindow);
                }

                // Leaving the popup is routed to OnMouseLeavePopup, which decides how much of the
                // tree to close.
                childPopupWindow.MouseLeave += OnMouseLeavePopup;

                childPopupWindow.Show();
            }
            catch(Exception ex)
            { 
                // Any exception, including one from a missing factory, is logged and swallowed, so
                // the hover handler never throws to its caller.
                LogSessions.Main.LogExceptionUnique($"in {nameof(PopupTreeHelper)}.{nameof(OnMouseHovered)}", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnMouseLeavePopup(object sender, MouseEventArgs e)
        {
            // Hit-tested at leave time, so the result is whatever lies under the pointer just
            // after it exits the popup.
            var elUnderMouse = HitTestHelper.GetElementUnderMouse();

            var childPopupWindow = (Window)sender;

            var guid = GetGuid(childPopupWindow);

            // With no element under the pointer, the whole tree closes.
            if(elUnderMouse == null)
            {
                ClosePopupsTree(guid);
                return;
            }

            var childWindowOfRootElUnderMouse = GetChildPopupWindow(elUnderMouse);

            // The element under the mouse is the root that opened this popup, since its
            // ChildPopupWindow is this window, so the popup stays open.
            if(Equals(childWindowOfRootElUnderMouse, childPopupWindow))
            {
                return;
            }

            var elUnderMouseParentWindow = elUnderMouse.FindParentWindow();

            // Example: tree Guid G, popup P2 opened from an item in popup P1. Leaving P2 back into
            // P1 finds P1 tagged G, so only P1's chain (P2 and below) closes; leaving into an
            // unrelated window closes all of G.
            if (elUnderMouseParentWindow != null && GetGuid(elUnderMouseParentWindow).Equals(guid))
            {
                CloseAllChildPopups(elUnderMouseParentWindow);
            }
            else
            {
                ClosePopupsTree(guid);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            const int baseDelayMs = 300;

            var elUnderMouse = HitTestHelper.GetElementUnderMouse();

            var rootElement = (UIElement)sender;

            var guid = GetGuid(rootElement);

            if (elUnderMouse == null)
            {
                // The close is handed to ActionDelayHelper with a condition lambda and a delay.
                // The lambda reads the mouse whenever it runs. It yields true when nothing is
                // under the mouse, when the root has no popup, or when the element under the mouse
                // is not inside that popup.
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid), 
                    () =>
                    {
                        var currentElUnderMouse = HitTestHelper.GetElementUnderMouse();

                        if (currentElUnderMouse == null)
                        {
                            return true;
                        }

                        var currentChildPopupWindow = GetChildPopupWindow(rootElement);

                        if (currentChildPopupWindow == null)
                        {
                            return true;
                        }

                        return !Equals(currentElUnderMouse.FindParentWindow(), currentChildPopupWindow);
                    }, GetDelayMs(null, baseDelayMs));
                return;
            }

            if (Equals(GetChildPopupWindow(elUnderMouse), rootElement))
            {
                return;
            }

            var elUnderMouseParentWindow = elUnderMouse.FindParentWindow();

            var childPopupWindow = GetChildPopupWindow(rootElement);

            // With no popup opened from this root there is nothing to close.
            if (childPopupWindow == null)
            {
                return;
            }

            // Same split as in OnMouseLeavePopup, but delayed. The condition holds only while the
            // pointer is not inside the root's popup, so moving from the root into its popup keeps
            // it open.
            if (elUnderMouseParentWindow != null && GetGuid(elUnderMouseParentWindow).Equals(guid))
            {
                await ActionDelayHelper.ExecuteWithDelayAsync(() => CloseAllChildPopups(elUnderMouseParentWindow),
                    () => !Equals(HitTestHelper.GetElementUnderMouse()?.FindParentWindow(), childPopupWindow),
                    GetDelayMs(childPopupWindow, baseDelayMs));
            }
            else
            {
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid),
                    () => !Equals(HitTestHelper.GetElementUnderMouse()?.FindParentWindow(), childPopupWindow),
                    GetDelayMs(childPopupWindow, baseDelayMs));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            // Only the element directly under the mouse is checked, not its parent window, so it
            // matches only if that element carries the tree Guid itself.
            UIElement e = HitTestHelper.GetElementUnderMouse();

            if(e == null)
            {
                return false;
            }

            return GetGuid(e) == popupTreeGuid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetGuid(UIElement rootElement, Window popupWindow)
        {
            var parentWindow = rootElement.FindParentWindow();

            // Example: a root inside popup P1 with Guid G gets G again, so its popup joins P1's
            // tree. A root in a window whose Guid is Empty, or in no window, starts a new tree
            // with a fresh Guid.
            var parentWindowGuid = parentWindow != null && GetGuid(parentWindow) != Guid.Empty ? GetGuid(parentWindow) : Guid.NewGuid();

            // Both the root and the popup receive the Guid, so the leave handlers on either end
            // resolve the same tree.
            SetGuid(rootElement, parentWindowGuid);
            SetGuid(popupWindow, parentWindowGuid);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClosePopupsTree(Guid guid)
        {
            // Without this guard, every window still holding the default Guid would satisfy the
            // filter below.
            if (guid == Guid.Empty)
            {
                return;
            }

            // The filter selects windows whose Guid matches and that are not pinned, so pinned
            // popups survive a tree close.
            AppWindowsHelper.CloseWindows((x) => 
                GetGuid(x) == guid && !ZenreVex.Common.PinableWindowHelper.GetIsPinned(x));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopupsOfParentWindow(UIElement el)
        {
            // A null parent window is absorbed by the null check in CloseAllChildPopups.
            CloseAllChildPopups(el.FindParentWindow());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseAllChildPopups(Window popup)
        {
            Window childWindow;

            if (popup == null)
            {
                return;
            }

            childWindow = GetChildPopupWindow(popup);

            // Walks ChildPopupWindow links downward from the given window, closing each unpinned
            // one. The next link is read from the window just handled, so the walk continues past
            // a pinned window.
            while (childWindow != null)
            {
                PinableWindowHelper.CloseIfNotPinned(childWindow);

                childWindow = GetChildPopupWindow(childWindow);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            // Returns baseDelayMs regardless of wnd, so callers in this class get 300 ms unless
            // they pass another base.
            return baseDelayMs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDelayMs(double popupX, double popupY, double popupWidth, 
            double popupHeight, Point initialMousePosition, Point currentMousePosition, int baseDelayMs)
        {
            // Returns baseDelayMs; the position, size and mouse arguments do not affect the
            // result.
            return baseDelayMs;
        }

        /// <summary>
        /// Default base for the first GetDelayMs overload.
        /// </summary>
        public const int BaseClosingPopupsDelaysMs = 300;
    }
}
