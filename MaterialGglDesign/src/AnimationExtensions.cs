using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace MaterialGglDesign
{
    /// <summary>
    /// Short animations of elements used by the program's dialogs.
    /// </summary>
    public static class AnimationExtensions
    {
        /// <summary>
        /// Animates the element's opacity to the value over the duration (ms), after the delay
        /// (ms); completed runs when it ends.
        /// </summary>
        public static void AnimateOpacity(this UIElement element, double to, int durationMs, IEasingFunction easing, FillBehavior fillBehavior, Action completed, int delayMs)
        {
            var animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = easing,
                FillBehavior = fillBehavior,
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };
            if (completed != null)
                animation.Completed += (s, e) => completed();
            element.BeginAnimation(UIElement.OpacityProperty, animation);
        }
    }
}
