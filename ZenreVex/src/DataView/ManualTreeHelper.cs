using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Turns a logical tree (FrameworkElementLogical) into WPF elements and renews the parts whose
    /// nodes require an update. Each view knows its node through the attached LogicalView.
    /// </summary>
    public static class ManualTreeHelper
    {
        public static readonly DependencyProperty LogicalViewProperty = DependencyProperty.RegisterAttached(
            "LogicalView", typeof(FrameworkElementLogical), typeof(ManualTreeHelper), new PropertyMetadata(null));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLogicalView(DependencyObject element, FrameworkElementLogical value)
        {
            element.SetValue(LogicalViewProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FrameworkElementLogical GetLogicalView(DependencyObject element)
        {
            return (FrameworkElementLogical)element.GetValue(LogicalViewProperty);
        }

        /// <summary>
        /// Builds the views of the node and its children. With a parent panel the view is added to
        /// it. When toCancel answers true, the children not yet built are left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FrameworkElement BuildVisualTree(Panel parent, FrameworkElementLogical logical, Func<bool> toCancel = null)
        {
            var view = BuildNode(logical, toCancel);
            if (parent != null && view != null)
                parent.Children.Add(view);
            return view;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FrameworkElement BuildNode(FrameworkElementLogical logical, Func<bool> toCancel)
        {
            var view = logical.GetRootView();
            logical.RootView = view;
            logical.RequiresUpdate = false;
            if (view == null)
                return null;
            SetLogicalView(view, logical);
            AddChildren(logical, view, toCancel);
            return view;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddChildren(FrameworkElementLogical logical, FrameworkElement view, Func<bool> toCancel)
        {
            foreach (var child in logical.Children.ToList())
            {
                if (toCancel != null && toCancel())
                    return;
                var childView = BuildNode(child, toCancel);
                if (childView != null)
                    logical.AddChild(view, childView);
            }
        }

        /// <summary>
        /// Renews the views of the nodes that require an update, top down. A node whose
        /// UpdateRootView gives a new view gets its children built into it and takes the old
        /// view's place in its parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateVisualTree(FrameworkElementLogical logical, Func<bool> toCancel)
        {
            UpdateNode(null, logical, toCancel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateNode(FrameworkElementLogical parent, FrameworkElementLogical logical, Func<bool> toCancel)
        {
            if (toCancel != null && toCancel())
                return;
            if (logical.RootView == null)
                return;

            if (logical.RequiresUpdate)
            {
                var oldView = logical.RootView;
                var newView = logical.UpdateRootView(oldView);
                logical.RequiresUpdate = false;
                if (newView != null && !ReferenceEquals(newView, oldView))
                {
                    logical.RootView = newView;
                    SetLogicalView(newView, logical);
                    AddChildren(logical, newView, toCancel);
                    if (parent?.RootView != null)
                        ReplaceChild(parent, oldView, newView);
                    return;
                }
            }

            foreach (var child in logical.Children.ToList())
                UpdateNode(logical, child, toCancel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ReplaceChild(FrameworkElementLogical parent, FrameworkElement oldView, FrameworkElement newView)
        {
            // In a panel the new view keeps the old one's place, so docking and z-order stay.
            if (parent.RootView is Panel panel && panel.Children.Contains(oldView))
            {
                var index = panel.Children.IndexOf(oldView);
                panel.Children.RemoveAt(index);
                panel.Children.Insert(index, newView);
                return;
            }
            if (parent.RootView is ItemsControl itemsControl && itemsControl.Items.Contains(oldView))
            {
                var index = itemsControl.Items.IndexOf(oldView);
                itemsControl.Items.RemoveAt(index);
                itemsControl.Items.Insert(index, newView);
                return;
            }
            parent.RemoveChild(parent.RootView, oldView);
            parent.AddChild(parent.RootView, newView);
        }
    }
}
