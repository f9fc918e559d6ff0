/*
 * Builds a draggable menu view. On each drag, the pixel shift is turned into fractions of the
 * parent grid, added to the stored delta, saved and published as HudMenuMoved. Every other
 * instance with equal HudDeltaParams scales those fractions by its own grid size and shifts its
 * root view. Menus on tables of different sizes therefore move in proportion. A replayer menu and
 * a live menu follow each other only when ConfigReplayer synchronisation is on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Floating HUD menu that builds its own view, keeps its drag offset in ConfigHudDeltas and shares it with other
	/// menus whose HudDeltaParams are equal.
	/// </summary>
	public class HudMenuLogical : FrameworkElementLogical
	{
		public HudMenuLogical()
		{
			// Handlers run on the UI thread because they change view margins.
			Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
		}

		public GameTypeOption GameType { get; set; }

		public int HudProfileId { get; set; }

		public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

		public HudDeltaParams HudDeltaParams { get; set; }

		public IntPtr TableHwnd { get; set; }

		public bool IsReplayer { get; set; }

		public override FrameworkElement GetRootView()
		{
			var hudMenuView = new HudMenuView
			{
				DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
				Background = "#01000000".ToBrush()
			};
			MovingHelper.SetEnabled(hudMenuView, true);
			MovingHelper.SetContainerType(hudMenuView, MovingHelper.ContainerTypes.Grid);
			MovingHelper.SetMoveByLeftMouse(hudMenuView, true);
			MovingHelper.SetSubsribeOnPreviewEvents(hudMenuView, true);
			MovingHelper.SetAllowCaptureMouse(hudMenuView, false);
			MovingHelper.SetPublishBoolEventContinuosly(hudMenuView, true);
			// OnMenuMoved receives each finished move from MovingHelper.
			MovingHelper.AddMovedHandler(hudMenuView, OnMenuMoved);

			return SetProperties(hudMenuView);
		}

		private void OnMenuMoved(object sender, MovingHelper.MovedEventArgs args)
		{
			Grid tableArea = ((UIElement)sender).FindParent<Grid>();
			// Pixels become fractions. For example, 40 px on an 800-wide grid gives 0.05.
			Point delta = new Point(args.Delta.X / tableArea.ActualWidth, args.Delta.Y / tableArea.ActualHeight);
			// Kept, as the HUD's items keep theirs, so that the next hand places the menu where it was dropped.
			ConfigHudDeltas.I.ShiftDelta(HudDeltaParams, delta);
			ConfigHudDeltas.I.Save();
			Margin = ((FrameworkElement)sender).Margin;

			Workflow.EventAggregator
				.GetEvent<HudMenuMoved>()
				.Publish(new HudMenuMovedEventArgs
				{
					HudMenuLogical = this,
					Delta = delta,
				});
		}

		private void BroadcastDeltaToAll(HudMenuMovedEventArgs args)
		{
			var otherDeltaParams = args.HudMenuLogical.HudDeltaParams;
			// Only menus for the same HudDeltaParams follow a move.
			if (!otherDeltaParams.Equals(HudDeltaParams))
			{
				return;
			}

			// && binds tighter than ||. The method returns for its own event, or when sync is off
			// and exactly one of the two menus is a replayer.
			if (args.HudMenuLogical == this || !ConfigReplayer.I.SynscronizeHUDWithRealGame && IsReplayer != args.HudMenuLogical.IsReplayer)
			{
				return;
			}

			// If the view has not been built yet or has no Grid parent, there is nothing to shift.
			var parentGrid = RootView?.FindParent<Grid>();
			if (parentGrid == null)
			{
				return;
			}

			// For example, a delta of 0.05 on a 1000-wide grid shifts the margin by 50 px.
			RootView.ShiftMargin(parentGrid.ActualWidth * args.Delta.X, parentGrid.ActualHeight * args.Delta.Y);
		}

		private void OnHudMenuMoved(HudMenuMovedEventArgs args)
		{
			// The sender's view has already moved with the drag, so it is skipped here, and
			// BroadcastDeltaToAll checks this again.
			if (args.HudMenuLogical != this)
			{
				BroadcastDeltaToAll(args);
			}
		}
	}
}
