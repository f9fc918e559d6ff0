using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A node of the logical tree that popups and the HUD are described in. GetRootView makes the
    /// node's own WPF element; ManualTreeHelper builds the children's views, puts them in with
    /// AddChild, and on later updates asks the nodes that set RequiresUpdate for UpdateRootView.
    /// </summary>
    public abstract class FrameworkElementLogical
    {
        public readonly List<FrameworkElementLogical> Children = new List<FrameworkElementLogical>();

        /// <summary>
        /// The view last built for this node (set by ManualTreeHelper, or by nodes that build it
        /// themselves).
        /// </summary>
        public FrameworkElement RootView;

        /// <summary>
        /// Set when the node's data changed; the next UpdateVisualTree renews its view and clears it.
        /// </summary>
        public bool RequiresUpdate;

        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Stretch;
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Stretch;
        public Thickness Margin;
        public double Width = double.NaN;
        public double Height = double.NaN;
        public double Opacity = 1;

        /// <summary>
        /// The cell of the node in a GridLogical parent.
        /// </summary>
        public int Row;
        public int Column;
        public int RowSpan = 1;
        public int ColumnSpan = 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public abstract FrameworkElement GetRootView();

        /// <summary>
        /// Renews the view of a node that requires an update. Returns the view to show: the given
        /// one changed in place, or a new one (this default builds a new one).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return GetRootView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (rootView is Panel panel)
                panel.Children.Add(child);
            else if (rootView is ContentControl contentControl)
                contentControl.Content = child;
            else if (rootView is Decorator decorator)
                decorator.Child = child;
            else if (rootView is ItemsControl itemsControl)
                itemsControl.Items.Add(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            if (rootView is Panel panel)
                return panel.Children.OfType<FrameworkElement>().ToList();
            if (rootView is ContentControl contentControl && contentControl.Content is FrameworkElement content)
                return new[] { content };
            if (rootView is Decorator decorator && decorator.Child is FrameworkElement child)
                return new[] { child };
            if (rootView is ItemsControl itemsControl)
                return itemsControl.Items.OfType<FrameworkElement>().ToList();
            return Enumerable.Empty<FrameworkElement>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            if (rootView is Panel panel)
                panel.Children.Remove(child);
            else if (rootView is ContentControl contentControl && Equals(contentControl.Content, child))
                contentControl.Content = null;
            else if (rootView is Decorator decorator && Equals(decorator.Child, child))
                decorator.Child = null;
            else if (rootView is ItemsControl itemsControl)
                itemsControl.Items.Remove(child);
        }

        /// <summary>
        /// Puts the node's layout (alignments, margin, size, opacity) on its view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrameworkElement SetProperties(FrameworkElement element)
        {
            element.HorizontalAlignment = HorizontalAlignment;
            element.VerticalAlignment = VerticalAlignment;
            element.Margin = Margin;
            element.Width = Width;
            element.Height = Height;
            element.Opacity = Opacity;
            return element;
        }
    }
}
