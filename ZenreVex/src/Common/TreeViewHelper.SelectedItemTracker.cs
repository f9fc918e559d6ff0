using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class TreeViewHelper
    {
        private partial class SelectedItemTracker
        {
            /// <summary>
            /// The first layout pass of the view retries the selection requested before its containers existed.
            /// </summary>
            internal SelectedItemTracker(TreeView view)
            {
                this.view = view;
                view.LayoutUpdated += OnLayoutUpdated;
            }
        }
    }
}
