using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens an element's popup when the mouse rests on it for the delay, and lets PopupTreeHelper
    /// close the chain when the mouse leaves. The popup is made by the given function (null: none).
    /// </summary>
    public class PopupTreeController
    {
        private readonly UIElement element;
        private readonly DispatcherTimer timer;

        public PopupTreeController(UIElement element, Func<Window> createPopup, int delayMs)
        {
            this.element = element;
            PopupTreeHelper.SetCreatePopupFunc(element, createPopup);

            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(delayMs) };
            timer.Tick += OnDelayPassed;

            element.MouseEnter += OnMouseEnter;
            element.MouseLeave += OnMouseLeave;
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            timer.Start();
        }

        private void OnDelayPassed(object sender, EventArgs e)
        {
            timer.Stop();
            if (element.IsMouseOver)
                PopupTreeHelper.OnMouseHovered(element, new RoutedEventArgs());
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            timer.Stop();
            PopupTreeHelper.OnMousLeaveRootElement(element, e);
        }
    }
}
