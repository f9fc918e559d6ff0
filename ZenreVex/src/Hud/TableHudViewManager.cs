/*
 * Hosts a WPF HUD over one table window and keeps it aligned with that window. Create builds the
 * visual tree inside a Grid and shows the Grid through HudBaseController. Only when that yields a
 * non-zero handle does Create set IsHudCreated, size the view and subscribe to move, resize and
 * close notifications. OnNewHandReceived rebuilds the tree and OnHandUpdate refreshes it in place,
 * and both do nothing until IsHudCreated is set. SetHudViewSize and UpdateHudWindowSize read the
 * table client area anew on each call, corrected for replayer hands.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using HudBase;

namespace ZenreVex.Hud
{
	public class TableHudViewManager : IDisposable
	{
		private SessionAdvanced log;
		private FrameworkElement _hudView;
		/// <summary>
		/// Handle of the followed table; the event handlers ignore notifications carrying any other
		/// handle.
		/// </summary>
		public IntPtr TableHwnd;
		private HudData _hudData;
		private HudViewLogical _hudViewLogical;
		public HwndSource HwndSource;
		public bool IsHudCreated;
		/// <summary>
		/// Stays the same for the HUD's lifetime while the built view inside it is swapped; it
		/// carries the size and the scale transform.
		/// </summary>
		private Grid _hudAreaGrid;
		public HudBaseController HudBaseController;

		#region Initializing and Destructing

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
		{
			var stopwatch = Stopwatch.StartNew();

			log.EnterMethod($"TableHudView.ctstr, gamenumber={hudData.Hand.GameNumber}{(hudData.DynamicMessage != null ? $", #{hudData.DynamicMessage.IndexOverall}" : null)}");

			if (hudViewLogical == null) throw new ArgumentNullException(nameof(hudViewLogical));
			if (hudData == null) throw new ArgumentNullException(nameof(hudData));
			// A zero handle is rejected because sizing and positioning read the client area
			// through it.
			if (hudData.TableHwnd == IntPtr.Zero) throw new ArgumentNullException("TableHwnd");

			this.log = log;
			TableHwnd = hudData.TableHwnd;
			_hudData = hudData;
			_hudViewLogical = hudViewLogical;
			_hudAreaGrid = new Grid {};
			_hudView = ManualTreeHelper.BuildVisualTree(null, hudViewLogical);
			_hudAreaGrid.Children.Add(_hudView);
			// This is the same ShadowMarginShift that CorrectClientAreaForReplayer removes from
			// the replayer's client area.
			if (hudData.HandSource == HandSources.Replayer) _hudView.Margin = new Thickness(MaterialGglDesign.MaterialWindow.ShadowMarginShift);
			_hudView.HorizontalAlignment = HorizontalAlignment.Stretch;
			_hudView.VerticalAlignment = VerticalAlignment.Stretch;

			HwndSource = HudBaseController.ShowHudBaseOnWindow(
				tableHWnd: hudData.TableHwnd, 
				hudView: _hudAreaGrid, 
				gapX: ConfigHudGeneral.I.HudAreaGapX, 
				gapY: ConfigHudGeneral.I.HudAreaGapY, 
				isReplayer: false);

			// create success
			if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
			{
				// Subscriptions happen only on success, so a failed create gets no window events
				// and the update methods return early.
				IsHudCreated = true;

				SetHudViewSize();
				HudBaseController.WindowSizeChanged += OnTableWindowResized;
				HudBaseController.WindowMoved += OnTableWindowMoved;
				HudBaseController.WindowClosed += OnTableWindowClosed;
			}

			stopwatch.Stop();
			log.LeaveMethod($"TableHudView.ctstr, {stopwatch.ElapsedMilliseconds}ms");
		}

		#endregion Initializing and Destructing

		#region Events processing

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated) return;
			var stopwatch = Stopwatch.StartNew();
			log.EnterMethod($"TableHudView.OnNewHandReceived, gamenumber={hudData.Hand.GameNumber}");
			LogSessions.Main.IncCounter("OnNewHandReceived");

			try
			{
				// The old view is removed first; here BuildVisualTree receives the Grid, unlike
				// Create, where it gets null and the view is added explicitly.
				_hudAreaGrid.Children.Remove(_hudView);

				_hudData = hudData;
				_hudViewLogical = hudViewLogical;

				_hudView = ManualTreeHelper.BuildVisualTree(_hudAreaGrid, hudViewLogical, toCancelHudUpdate);

				SetHudViewSize();
			}
			catch (Exception ex)
			{
				// Any exception is logged and not rethrown, so the timing and LeaveMethod below
				// still run.
				log.LogException($"in TableHudView.OnNewHandReceived, tableHwnd={hudData.TableHwnd}, gamenumber={hudData.Hand.GameType}", ex);
			}

			stopwatch.Stop();
			log.LeaveMethod($"TableHudView.OnNewHandReceived, {stopwatch.ElapsedMilliseconds}ms");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHandUpdate(Func<bool> toCancelHudUpdate)
		{
			if (!IsHudCreated) return;
			var stopwatch = Stopwatch.StartNew();
			log.EnterMethod($"TableHudView.OnHandUpdate, gameNumber={_hudData.Hand.GameNumber}");
			LogSessions.Main.IncCounter("OnHandUpdate");

			try
			{
				// Only the existing tree changes; the Grid and window size stay as they are.
				ManualTreeHelper.UpdateVisualTree(_hudViewLogical, toCancelHudUpdate);
			}
			catch (Exception ex)
			{
				log.LogException($"in TableHudView.OnHandUpdate, tableHwnd={this.TableHwnd}, gamenumber={_hudData.Hand.GameNumber}", ex);
			}

			stopwatch.Stop();
			log.LeaveMethod( $"TableHudView.OnHandUpdate, {stopwatch.ElapsedMilliseconds}ms");
		}

		/// <summary>
		/// Sizes the Grid as the client area plus HudAreaGapX/Y on each side. With scaling off, a
		/// 1188x819 client with gaps of 10 and 5 gives 1208x829. With scaling on, the Grid is laid
		/// out at 792x546 plus gaps (812x556), and a ScaleTransform of 1188/792 = 1.5 and 819/546 =
		/// 1.5 renders it at 1218x834. isFinishedLoad is true only on the resize path, and only
		/// then, with scaling off, is the logical view told the new size.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetHudViewSize(bool isFinishedLoad = false)
		{
			try
			{
				var tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
				log.LogObjectValue("tableWindowArea", tableWindowArea);
				if (tableWindowArea.HasValue)
				{
					if (_hudData.HandSource == HandSources.Replayer)
					{
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);
					}

					if (!ConfigHudGeneral.I.EnableHudScaling) _hudAreaGrid.Width = tableWindowArea.Value.Width + 2 * ConfigHudGeneral.I.HudAreaGapX;
					else _hudAreaGrid.Width = HudScaleHelper.BaseTableSize.Width + 2 * ConfigHudGeneral.I.HudAreaGapX;
					if (!ConfigHudGeneral.I.EnableHudScaling) _hudAreaGrid.Height = tableWindowArea.Value.Height + 2 * ConfigHudGeneral.I.HudAreaGapY;
					else _hudAreaGrid.Height = HudScaleHelper.BaseTableSize.Height + 2 * ConfigHudGeneral.I.HudAreaGapY;
					if (ConfigHudGeneral.I.EnableHudScaling)
					{
						var scWidth = tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width;
						var scHeight = tableWindowArea.Value.Height / HudScaleHelper.BaseTableSize.Height;
						_hudAreaGrid.LayoutTransform = new ScaleTransform(scWidth, scHeight);
					}

					UpdateHudWindowSize();

					if (isFinishedLoad && !ConfigHudGeneral.I.EnableHudScaling)
						_hudViewLogical.OnTableSizeChanged(new Size(tableWindowArea.Value.Width, tableWindowArea.Value.Height));
				}
			}
			catch (ArgumentException ex)
			{
				// Only ArgumentException is caught here; other exceptions reach the caller.
				log.LogExceptionUnique("in TableHudController.SetHudViewSize", ex);
			}
		}

		/// <summary>
		/// Moves the HUD window to cover the table plus the gaps, each gap multiplied by the scale
		/// factor, which is 1 with scaling off. With the numbers above and scaling on, left = Left
		/// - 15 and width = 1188 + 2*1.5*10 = 1218, which matches the scaled Grid. Values are
		/// truncated to int.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHudWindowSize()
		{
			try
			{
				var tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);

				if (tableWindowArea.HasValue)
				{
					if (_hudData.HandSource == HandSources.Replayer)
					{
						tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value);
					}

					var scWidth = ConfigHudGeneral.I.EnableHudScaling ? tableWindowArea.Value.Width / HudScaleHelper.BaseTableSize.Width : 1;
					var scHeight = ConfigHudGeneral.I.EnableHudScaling ? tableWindowArea.Value.Height / HudScaleHelper.BaseTableSize.Height : 1;
					WinApiHelper.MoveWindow(HwndSource.Handle,
						(int)(tableWindowArea.Value.Left - scWidth * ConfigHudGeneral.I.HudAreaGapX),
						(int)(tableWindowArea.Value.Top - scHeight * ConfigHudGeneral.I.HudAreaGapY),
						(int)(tableWindowArea.Value.Width + 2 * scWidth * ConfigHudGeneral.I.HudAreaGapX),
						(int)(tableWindowArea.Value.Height + 2 * scHeight * ConfigHudGeneral.I.HudAreaGapY),
						true);
				}
			}
			catch (ArgumentException ex)
			{
				log.LogExceptionUnique("in TableHudController.SetHudViewSize", ex);
			}
		}

		/// <summary>
		/// Insets by ShadowMarginShift on every side and removes 30 more from the top. With a shift
		/// of 10, (0,0,800,600) becomes (10,40,780,550).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rect CorrectClientAreaForReplayer(Rect replayerClientArea)
		{
			return new Rect(replayerClientArea.Left + MaterialGglDesign.MaterialWindow.ShadowMarginShift,
				replayerClientArea.Top + MaterialGglDesign.MaterialWindow.ShadowMarginShift + 30,
				replayerClientArea.Width - 2 * MaterialGglDesign.MaterialWindow.ShadowMarginShift,
				replayerClientArea.Height - 2 * MaterialGglDesign.MaterialWindow.ShadowMarginShift - 30);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnTableWindowMoved(IntPtr tableHwnd)
		{
			if (tableHwnd != this.TableHwnd) return;
			log.LogVerbose($"Table {tableHwnd} moved");
			DispatcherHelper.InvokeIfNotSTA(UpdateHudWindowSize);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTableWindowResized(IntPtr tableHwnd)
		{
			if (tableHwnd != this.TableHwnd) return;
			log.LogVerbose($"Table {tableHwnd} resized");
			// A resize goes through SetHudViewSize with isFinishedLoad true, which resizes the
			// Grid and repositions the window.
			DispatcherHelper.InvokeIfNotSTA(TableWindowResizedOperation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTableWindowClosed(IntPtr tableHwnd)
		{
			if (tableHwnd != this.TableHwnd) return;
			log.LogVerbose($"Table {tableHwnd} closed");
			// Closing only unsubscribes; Dispose still releases the HwndSource and the stored
			// data.
			HudBaseController.WindowSizeChanged -= OnTableWindowResized;
			HudBaseController.WindowMoved -= OnTableWindowMoved;
			HudBaseController.WindowClosed -= OnTableWindowClosed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			HudBaseController.WindowSizeChanged -= OnTableWindowResized;
			HudBaseController.WindowMoved -= OnTableWindowMoved;
			HudBaseController.WindowClosed -= OnTableWindowClosed;
			// HwndSource is null if Create never ran or ShowHudBaseOnWindow returned null.
			HwndSource?.Dispose();

			_hudView = null;
			_hudViewLogical = null;
			_hudData = null;
			IsHudCreated = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TableWindowResizedOperation() => SetHudViewSize(isFinishedLoad: true);

		#endregion Events processing
	}
}
