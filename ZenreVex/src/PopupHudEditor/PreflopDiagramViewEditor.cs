/*
 * Draws the preflop diagram for the size in SizeId. ReloadData sets a square width and height from
 * the size's edge and applies that size's background brush. It adds a foreground rectangle only
 * when a brush exists, then has the helper attach adorners. It runs once on initialization, after
 * the grid is marked a drop target, and again on each SizeId change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class PreflopDiagramViewEditor : Grid
	{
		public static readonly DependencyProperty SizeIdProperty = DependencyProperty.Register("SizeId", typeof (int), typeof (PreflopDiagramViewEditor),
																							  new PropertyMetadata(6, OnSizeIdChanged));

		public int SizeId
		{
			get { return (int)GetValue(SizeIdProperty); }
			set { SetValue(SizeIdProperty, value); }
		}

		public void ReloadData()
		{
			// Clearing first stops rectangles built for earlier sizes from piling up across
			// reloads.
			Children.Clear();

			var size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(SizeId);
			Width = size.Edge;
			Height = size.Edge;
			Background = PreflopDiagramBrushProvider.GetBackgroundBrush(SizeId);
			BitmapCacheBrush cacheBrush = PreflopDiagramBrushProvider.GetForegroundBrush(SizeId);
			if (cacheBrush != null)
				this.Add(new Rectangle {Fill = cacheBrush}, 0, 0, 0, 14, 14);

			PreflopDiagramHelper.SetAdorners(this, size);
		}

		/// <summary>
		/// Any change of SizeId rebuilds all children; the default 6 is loaded at
		/// initialization.
		/// </summary>
		private static void OnSizeIdChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			(sender as PreflopDiagramViewEditor).ReloadData();
		}

		protected override void OnInitialized(System.EventArgs e)
		{
			base.OnInitialized(e);
			DragDropController.SetIsDropTarget(this, true);
			ReloadData();
		}
	}
}
