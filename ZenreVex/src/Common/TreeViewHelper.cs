/*
 * Adds two attached properties for TreeView: SelectedItem selects the container for a bound data
 * item, and IsBroughtIntoViewWhenSelected scrolls items into view. Setting SelectedItem on a
 * TreeView fetches or creates a per-view tracker from a weak table and asks it to select the
 * matching TreeViewItem. If no container exists yet, the item is remembered so a later layout pass
 * can retry. Items with IsBroughtIntoViewWhenSelected set are scrolled to when the tracker selects
 * them, and also on the next size change after each load.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class TreeViewHelper
    {
        private partial class SelectedItemTracker
        {
            /// <summary>
            /// One tracker per TreeView, held in the static table for as long as the view is alive.
            /// </summary>
            private readonly TreeView view;
            /// <summary>
            /// Last item requested, kept even when no container exists yet so OnLayoutUpdated can
            /// select it later.
            /// </summary>
            private object selectedItem;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void TrySetSelectedItemForView(object item)
            {
                this.selectedItem = item;
                // ContainerFromItem only finds generated containers for the view's direct items;
                // an item nested under a child node, or one not yet generated, gives null.
                var treeViewItem = (TreeViewItem)view.ItemContainerGenerator.ContainerFromItem(item);
                if (treeViewItem == null)
                {
                    // Selection is left as is; selectedItem still holds the item for a retry.
                    return;
                }

                treeViewItem.IsSelected = true;
                // The flag is read from the item container, not from the TreeView.
                if (GetIsBroughtIntoViewWhenSelected(treeViewItem))
                {
                    treeViewItem.BringIntoView();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnLayoutUpdated(object sender, System.EventArgs e)
            {
                // Unsubscribes first, so this handler runs at most once per subscription even
                // though LayoutUpdated fires after every layout pass.
                view.LayoutUpdated -= OnLayoutUpdated;

                // A null item means there is nothing to select.
                if (this.selectedItem == null)
                {
                    return;
                }
                
                var tvi = (TreeViewItem)view.ItemContainerGenerator.ContainerFromItem(selectedItem);
                if (tvi == null)
                {
                    return;
                }

                tvi.IsSelected = true;

                if (GetIsBroughtIntoViewWhenSelected(tvi))
                {
                    tvi.BringIntoView();
                }
            }
        }

        /// <summary>
        /// Keyed weakly by the TreeView; an entry goes away once its view is no longer
        /// referenced elsewhere.
        /// </summary>
        private static readonly ConditionalWeakTable<DependencyObject, SelectedItemTracker> trackers = new ConditionalWeakTable<DependencyObject, SelectedItemTracker>();

        /// <summary>
        /// Default is null; each change on any element calls OnSelectedItemChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewHelper),
                new UIPropertyMetadata(null, OnSelectedItemChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not a TreeView are ignored.
            if (d is TreeView)
            {
                // GetValue creates the tracker only on first use for this view and reuses it
                // afterwards; the key is passed to the factory, so the lambda captures nothing.
                trackers.GetValue(d, key => new SelectedItemTracker(key as TreeView))
                    .TrySetSelectedItemForView(e.NewValue);
            }
        }

        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty =
            DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool), typeof(TreeViewHelper),
                new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject depObj,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(depObj is TreeViewItem item))
            {
                return;
            }

            // Subscribing on true and removing on false keeps one Loaded handler when the flag
            // toggles, since the callback fires only when the value actually changes.
            if (e.NewValue is bool bNewValue)
            {
                if (bNewValue)
                {
                    item.Loaded += OnLoaded;
                }
                else
                {
                    item.Loaded -= OnLoaded;
                }
            }
        }

        /// <summary>
        /// Each Loaded event adds a SizeChanged handler; the next size change removes it and brings
        /// the item into view, so the scroll happens once per load, after layout has sized the
        /// item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as TreeViewItem).SizeChanged += Item_SizeChanged;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Item_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            (sender as TreeViewItem).SizeChanged -= Item_SizeChanged;
            (sender as TreeViewItem).BringIntoView();
        }
    }
}
