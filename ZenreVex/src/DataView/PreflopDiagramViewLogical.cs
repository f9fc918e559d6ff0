/*
 * Builds a preflop hand diagram from a filter's per-hand statistics, draws it inside a fixed-size
 * grid and opens a hand-list popup when a cell is hovered. The constructor resolves the size and
 * fills Cells through UpdateCells. GetRootView turns those cells into one drawn element, adds an
 * overlay rectangle, and wraps the grid in a rounded clipping border when the size has a corner
 * radius. AddChild, GetChildrenViews and RemoveChild walk that same nesting, so they must change
 * together with GetRootView. The hover handler registers each popup with PopupTreeHelper, and the
 * static mouse-leave handler uses those links to decide which popups to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView.Filters;
using ZenreVex.Hud;
using ZenreVex.Model;
using MaterialGglDesign;

namespace ZenreVex.DataView
{
	public class PreflopDiagramViewLogical : GridLogical
	{
		private readonly PreflopDiagramOptions options;
		private readonly StatisticsViewData viewData;
		private readonly StatisticsViewContext context;
		private readonly bool isPostflop;
		private readonly int actionNumber;
		private readonly bool[] postflopActions;
		/// <summary>
		/// Set from the filter on the first UpdateCells that gets past both null checks, then
		/// reused on every rebuild.
		/// </summary>
		private bool? lastActionRaise = null;
		private PreflopDiagramSize size;
		private List<PreflopDiagramCellRenderData> Cells;
		/// <summary>
		/// Static, so every diagram instance shares the same brushes.
		/// </summary>
		public static BrushCache PreflopDiagramBrushCache = new BrushCache();

		public PreflopDiagramViewLogical(PreflopDiagramOptions options, StatisticsViewData viewData, StatisticsViewContext context,
			bool isPostflop = false, int actionNumber = 0, bool[] postflopActions = null)
		{
			this.options = options;
			this.viewData = viewData;
			this.context = context;
			this.isPostflop = isPostflop;
			this.actionNumber = actionNumber;
			this.postflopActions = postflopActions;
			size = PreflopDiagramAllowedSizes.GetPreflopDiagramSize(options.SizeId);
			Cells = new List<PreflopDiagramCellRenderData>();
			UpdateCells();
		}

		private void UdpateRootViewInternal()
		{
			int? lastHandId = viewData.GameTypeStatData?.GetStatData(options.FilterId)?.PreflopDiagramData?.Hands?.LastOrDefault().HandId;
			// Rebuilds only when the newest hand of the filter's cell data does not yet appear in any
			// drawn cell; otherwise the current cells stay as they are.
			if (lastHandId != null && lastHandId != 0 && !Cells.Any(x => x.CallHands.Contains((int)lastHandId) || x.RaiseHands.Contains((int)lastHandId)))
			{
				// Cells must be cleared first, because UpdateCells only appends and would
				// otherwise duplicate every cell.
				RequiresUpdate = true;
				Cells.Clear();
				UpdateCells();
			}
		}

		private void UpdateCells()
		{
			// When any link of this chain yields null, the method returns early and Cells stays
			// empty, so the diagram draws no cells.
			var diagramData = viewData.GameTypeStatData?.GetStatData(options.FilterId)?.GetPreflopDiagramData()?.GetDataProxy(isPostflop, actionNumber, !context.IsRangeResearchReport, postflopActions);
			if (diagramData == null)
				return;

			var filter = options.FilterId.GetEntity<Filter>();
			if (filter == null)
				return;

			// When true, each cell carries both call and raise hands, and lastActionRaise does not
			// choose a single list.
			bool buildSecondDiagram = BuildSecondDiagram(context, options, filter);

			if (!lastActionRaise.HasValue)
				lastActionRaise = filter.IsLastPlayersActionRaise();

			if (buildSecondDiagram)
			{
				var sameFreq = GetAvarageFreqency(diagramData.CallHands);
				var sameFreqRaise = GetAvarageFreqency(diagramData.RaiseHands);

				// The key union gives a cell to a hand that appears in only one of the two
				// dictionaries.
				foreach (var hand in diagramData.CallHands.Select(x => x.Key).Union(diagramData.RaiseHands.Select(x => x.Key)).Distinct())
				{
					// Argument order follows the single-list branches below: the second argument
					// is the raise list and the third is the call list.
					Cells.Add(new PreflopDiagramCellRenderData(hand, diagramData.GetHands(true, hand), diagramData.GetHands(false, hand),
						sameFreq, sameFreqRaise,
						lastActionRaise.Value, viewData.Player, true, size, null));
				}

				return;
			}

			if (lastActionRaise.Value)
			{
				var sameFreqRaise = GetAvarageFreqency(diagramData.RaiseHands);

				foreach (var hand in diagramData.RaiseHands)
				{
					// Raise-only cells get an empty call list and a call average of 0.
					Cells.Add(new PreflopDiagramCellRenderData(hand.Key, hand.Value, new List<int>(),
						0, sameFreqRaise, (bool)lastActionRaise, viewData.Player, false, size, null));
				}
			}
			else
			{
				var sameFreq = GetAvarageFreqency(diagramData.CallHands);

				foreach (var hand in diagramData.CallHands)
				{
					Cells.Add(new PreflopDiagramCellRenderData(hand.Key, new List<int>(), hand.Value,
						sameFreq, 0, false, viewData.Player, false, size, null));
				}
			}
		}

		/// <summary>
		/// Divides each cell's hand count by that cell's weight, then averages over the cells. With
		/// counts 3 and 2 and weights 6 and 4, the result is (0.5 + 0.5) / 2 = 0.5. An empty
		/// dictionary gives 0.0 / 0, which is NaN in double arithmetic, not an exception.
		/// </summary>
		private double GetAvarageFreqency(Dictionary<byte, List<int>> hands)
		{
			return hands.Sum(x => (double)x.Value.Count / PreflopDiagramHelper.GetCellWeight(x.Key)) / hands.Count;
		}

		/// <summary>
		/// Any matching configuration switch turns the second diagram off. A null filter skips the
		/// filter check and the method returns true. The parameters shadow the fields of the same
		/// names.
		/// </summary>
		private bool BuildSecondDiagram(StatisticsViewContext context, PreflopDiagramOptions options, Filter filter)
		{
			if (ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramAtAll)
				return false;

			if (context.IsHud && ConfigPreflopDiagram.I.DoNotDisplayDoubleDiagramInHUD)
				return false;

			if(ConfigPreflopDiagram.I.DoNotDisplaySecondDiagramInMainPopup && context.IsMainPopup)
				return false;

			if(ConfigPreflopDiagram.I.DisplaySecondDiagramSeparateInStatsPopup && context.IsStatsPopup)
				return false;

			if (filter != null && !filter.BuildSecondDiagram)
				return false;

			return true;
		}

		/// <summary>
		/// Ignores the passed view and builds a new tree from the current Cells.
		/// </summary>
		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			return GetRootView();
		}

		public override FrameworkElement GetRootView()
		{
			var grid = new SimpleGrid()
			{
				Width = size.Edge,
				Height = size.Edge,
				Background = PreflopDiagramBrushProvider.GetBackgroundBrush(options.SizeId)
			};

			// The cell edge is the diagram edge divided by 13; for example, an edge of 260 gives
			// cells of 20.
			var diagram = new PreflopDiagramDataRendered(Cells, size.Edge / 13.0, PreflopDiagramBrushCache, size);
			DrawnElementMouseEvents.SetEnabled(diagram, true);
			DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(diagram, OnHoveredOverCell);
			diagram.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
			grid.Children.Add(diagram);

			// Not hit-test visible, so hover events pass through to the diagram underneath it.
			var cardMarkersRectangle = new Rectangle()
			{
				Fill = PreflopDiagramBrushProvider.GetForegroundBrush(size.Id),
				IsHitTestVisible = false,
			};
			if (size.ShowCardMarkers)
				cardMarkersRectangle.Margin = new Thickness(-10, -10, 0, 0);
			grid.Children.Add(cardMarkersRectangle);

			// RootView is assigned only in this branch; the rounded branch returns mainGrid
			// without assigning it.
			if (DoubleExtensions.IsAlmostZero(size.CornerRadius))
			{
				RootView = grid;
				return grid;
			}

			var borderControl = new ClippingBorder()
			{
				CornerRadius = new CornerRadius(size.CornerRadius),
				Child = grid
			};

			var mainGrid = new SimpleGrid();
			mainGrid.Children.Add(borderControl);

			return mainGrid;
		}
		/// <summary>
		/// With a corner radius, children belong to the inner grid: mainGrid, then the border, then
		/// grid. This matches GetRootView.
		/// </summary>
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			if (DoubleExtensions.IsAlmostZero(size.CornerRadius))
			{
				rootView.Cast<SimpleGrid>().Children.Add(child);
				return;
			}

			rootView.Cast<SimpleGrid>().Children[0].Cast<Border>().Child.Cast<SimpleGrid>().Children.Add(child);
		}

		/// <summary>
		/// Either way, the yielded element is the inner grid's first child, which is the drawn
		/// diagram.
		/// </summary>
		public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
		{
			if (DoubleExtensions.IsAlmostZero(size.CornerRadius))
				yield return rootView.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
			else
				yield return rootView.Cast<SimpleGrid>().Children[0].Cast<Border>().Child.Cast<SimpleGrid>().Children[0].Cast<FrameworkElement>();
		}
		public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
		{
			if (DoubleExtensions.IsAlmostZero(size.CornerRadius))
				rootView.Cast<SimpleGrid>().Children.Remove(child);
			else
				rootView.Cast<SimpleGrid>().Children[0].Cast<Border>().Child.Cast<SimpleGrid>().Children.Remove(child);
		}

		/// <summary>
		/// Skips popups entirely for a HUD while HUD popups are disabled.
		/// </summary>
		private void OnHoveredOverCell(object sender, DrawnElementEventArgs e)
		{
			UIElement rootElement = (UIElement)sender;
			if(context.IsHud && HudManager.IsPopupsDisabled)
				return;

			var hands = e.DrawnElement.Cast<List<int>>();
			// Closes earlier child popups before opening a new one, so hovering a new cell
			// replaces the previous list.
			PopupTreeHelper.CloseAllChildPopupsOfParentWindow(rootElement);

			// Range research reports list at most 30 hands. Other contexts list all of them.
			var handsList = new HandListView(context.IsRangeResearchReport ? hands.Take(30).ToHandsFromDatabase(true, true) : hands.ToHandsFromDatabase(true, true),
				context.IsHerosStatisticsMode? context.HeroName: viewData.Nickname, null, context.NoteGroups, options.FilterId);

			var window = new PopupWindow(5,5)
			{
				Content = handsList,
			}.ReduceHeightToFitWorkingArea()
				.ToMoveWindowByLeftMouse()
				.ToPinOnRightClick()
				.ToPinOnMoved()
				.ToCloseOnLeftClick();

			// These links let the mouse-leave handler and the close helpers find the diagram, the
			// hovered cell and the parent window from the popup.
			PopupTreeHelper.SetGuid(rootElement, window);
			PopupTreeHelper.SetParentElement(window, rootElement);
			PopupTreeHelper.SetChildPopupWindow(rootElement, window);
			PopupTreeHelper.SetParentDrawnElement(window, e.DrawnElement);
			Window parentWindow = rootElement.FindParentWindow();
			if (parentWindow != null)
				PopupTreeHelper.SetChildPopupWindow(parentWindow, window);
			window.Show();
			window.MouseLeave += OnPopupWidnowMouseLeave;
		}

		/// <summary>
		/// If nothing is under the mouse, the whole tree closes. Back on the same cell, everything
		/// stays open. On another cell, that diagram's child popups close. Over anything else, the
		/// child popups of that element's window close, or the whole tree if it has no window.
		/// </summary>
		public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
		{
			var window = (PopupWindow)sender;
			Guid guid = PopupTreeHelper.GetGuid(window);
			UIElement element = HitTestHelper.GetElementUnderMouse();
			if(element == null)
			{
				PopupTreeHelper.ClosePopupsTree(guid);
				return;
			}

			// This cast assumes the popup's parent element is the diagram, which is registered
			// through SetParentElement.
			if (Equals(element, PopupTreeHelper.GetParentElement(window)))
			{
				var diagram = (IDrawnElementsHitTester)element;
				var mousePos = e.GetPosition(element);
				var elem = diagram.GetHitedDrawnElement(mousePos);
				var parentDrawnElement = PopupTreeHelper.GetParentDrawnElement(window);

				if (elem == parentDrawnElement)
					return;

				PopupTreeHelper.CloseAllChildPopupsOfParentWindow(element);
				return;
			}

			var parentWindow = element.FindParentWindow();

			if (parentWindow != null)
				PopupTreeHelper.CloseAllChildPopups(parentWindow);
			else
				PopupTreeHelper.ClosePopupsTree(guid);
		}
	}
}
