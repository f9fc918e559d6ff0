using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for DisplayOptionsView.xaml
	/// </summary>
	public partial class DisplayOptionsView
	{
		public DisplayOptionsView()
		{
			InitializeComponent();
		}

		/// <summary>A filter dragged from the filter tree joins the including or excluding list it is dropped on (once).</summary>
		private void FiltersList_Drop(object sender, DragEventArgs e)
		{
			var list = (ListViewModel<Filter, MultiEntityViewModel<Filter>>)((FrameworkElement)sender).DataContext;
			if (e.Data.GetData(typeof(Filter)) is Filter filter && list.Items.All(x => x.Id != filter.Id))
				list.Add(filter);
			e.Handled = true;
		}

		private void RemoveFilter_Click(object sender, RoutedEventArgs e)
		{
			var item = (MultiEntityViewModel<Filter>)((FrameworkElement)sender).DataContext;
			((ListViewModel<Filter, MultiEntityViewModel<Filter>>)item.Parent).RemoveItem(item);
		}
	}
}
