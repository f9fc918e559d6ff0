/*
 * Keeps a TreeView's selection and an attached SelectedItem in step in both directions. Setting
 * Enable hooks SelectedItemChanged, so a selection made in the view is copied into SelectedItem.
 * Changing SelectedItem selects the matching container. The reference check skips the write when
 * the property already holds the selected item, which keeps the two directions from feeding back
 * into each other.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewSelectedItemHelper
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(false, OnEnabled));

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewSelectedItemHelper),
                new PropertyMetadata(null, OnSelectItemChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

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
        private static void OnEnabled(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The handler is added whenever Enable changes, to true or to false; the cast throws
            // for targets that are not a TreeView.
            var treeView = (TreeView)d;

            treeView.SelectedItemChanged += (s, e1) =>
            {
                // The comparison is by reference, since both sides are typed object.
                if (GetSelectedItem(d) != treeView.SelectedItem)
                {
                    SetSelectedItem(treeView, treeView.SelectedItem);
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tr = (TreeView)d;

            // Only generated containers of top-level items are found; otherwise the selection
            // stays unchanged.
            var item = (TreeViewItem)tr.ItemContainerGenerator.ContainerFromItem(GetSelectedItem(d));
            if (item != null)
            {
                // Setting IsSelected raises SelectedItemChanged; with Enable on, that handler
                // finds the property already equal and writes nothing.
                item.IsSelected = true;
            }
        }
    }
}
