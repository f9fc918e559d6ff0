/*
 * Tracks the drag of one stat page item across the popup HUD editor and moves it to the stat page
 * it is dropped on. OnDragStarted must run first. It caches the item's enclosing popup item, the
 * page that popup sits on, the popups on the canvas and the item's descendants. Each OnDragDelta
 * picks the target page under the item's centre, sets WantsReceiveItem on it and clears the flag
 * on the other pages. OnDragCompleted clamps the item inside the target and moves it there in one
 * undo transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using Common;

namespace ZenreVex.PopupHudEditor
{
	public class StatPageItemDragObserver : IDragObserver
	{
		private readonly StatPageItemViewModel draggedItem;
		private List<object> draggedItemChildrens;
		private StatPageViewModel draggedItemParent;
		private List<StatPageItemViewModel> statPagesOnCanvas;
		private StatPageItemViewModel draggedItemPopup;
		private StatPageViewModel startPageParent;
		/// <summary>
		/// Target chosen by the latest OnDragDelta; null means the drop changes nothing.
		/// </summary>
		private StatPageViewModel endPageParent;
		private StatPageViewModel currentPageParent;

		public StatPageItemDragObserver(StatPageItemViewModel draggedItem)
		{
			this.draggedItem = draggedItem;
		}

		public void OnDragCompleted()
		{
			if (endPageParent == null)
			{
				return;
			}

			StatPageItemViewModel parent = endPageParent.FindParent<StatPageItemViewModel>();
			// A target page with no owning popup item gets an unbounded rectangle, so only the
			// lower limit of 2 applies.
			Rect parentRect =
				parent == null ?
					new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity) :
					parent.GetBoundsRelativeToRoot().Shift(parent.GetGapBetweenContent().Left, parent.GetGapBetweenContent().Top);
			Rect itemBounds = draggedItem.GetBoundsRelativeToRoot();
			double x = Math.Max(2, itemBounds.X - parentRect.X);

			// Keeps the right edge 10 units inside the parent: with parent width 300, item width
			// 100 and relative X 250, 350 > 290, so x becomes 190.
			if (x + itemBounds.Width > parentRect.Width - 10)
			{
				x = parentRect.Width - itemBounds.Width - 10;
			}

			double y = Math.Max(2, itemBounds.Y - parentRect.Y);

			if (y + itemBounds.Height > parentRect.Height - 10)
			{
				y = parentRect.Height - itemBounds.Height - 10;
			}

			// Max is applied again because an item wider or taller than the parent would otherwise
			// get a negative coordinate.
			draggedItem.SetBounds(new Rect(Math.Max(2, x), Math.Max(2, y), itemBounds.Width, itemBounds.Height));
			StatPageViewModel oldParent = this.draggedItem.Parent as StatPageViewModel;

			// Removal and insertion share one transaction, so a single undo puts the item back on
			// its old page.
			using (new UndoTransaction(oldParent.UndoRedoManager, ""))
			{
				oldParent.RemoveItem(draggedItem);
				endPageParent.AddItem(draggedItem, true).IsSelected = true;
			}
			endPageParent.WantsReceiveItem = false;
		}

		public void OnDragStarted()
		{
			draggedItemPopup = draggedItem.GetAllParents().
						OfType<StatPageItemViewModel>().
						FirstOrDefault();

			if (draggedItemPopup != null)
			{
				startPageParent =
							draggedItemPopup.GetAllParents().
							OfType<StatPageViewModel>().
							FirstOrDefault();
			}

			draggedItemParent = draggedItem.GetAllParents().
				OfType<StatPageViewModel>().
				Last();
			
			statPagesOnCanvas = draggedItemParent.
				GetAllItems().
				Where(x => x.Content is PopupViewModel && x.Content.Cast<PopupViewModel>().SelectedStatPage != null).
				ToList();

			// Reversed so that OnDragDelta tests popups from the end of GetAllItems first and
			// stops at the first match.
			statPagesOnCanvas.Reverse();

			draggedItemChildrens = draggedItem.GetAllChildren().
				ToList();
		}

		public void OnDragDelta()
		{
			Point dragedItemCenter = draggedItem.GetBoundsRelativeToRoot().Center();

			endPageParent = null;

			// Skips the item, its own popup and its descendants, so the item cannot be dropped
			// into itself.
			foreach (StatPageItemViewModel statPage in statPagesOnCanvas.Where(x => x != draggedItem && x != draggedItemPopup && !draggedItemChildrens.Contains(x)))
			{
				Rect popupBounds = statPage.GetVisibleBoundsRelativeToRoot();
				PopupViewModel popup = statPage.Content.Cast<PopupViewModel>();

				if (!popupBounds.Contains(dragedItemCenter) || popup.SelectedStatPage == null)
				{
					continue;
				}

				// A page is rejected when the centre lies over a popup item on it, which leaves
				// that nested popup's page to match instead.
				var noPopupUnderCenter = popup.SelectedStatPage.StatPageItems.
					Where(x => x.Content is PopupViewModel).
					All(x => !x.Bounds.GetModel().Contains(dragedItemCenter));

				if (!noPopupUnderCenter)
				{
					continue;
				}

				popup.SelectedStatPage.WantsReceiveItem = true;
				endPageParent = popup.SelectedStatPage;
				break;
			}

			if (draggedItemPopup != null)
			{
				Point itemCenter = draggedItem.Bounds.Center;

				// Moving past the right or bottom edge of the enclosing popup, or more than 10
				// units past its top or left, sends the item back to the page it started on.
				if (itemCenter.X > draggedItemPopup.Bounds.Width ||
					itemCenter.Y > draggedItemPopup.Bounds.Height ||
					draggedItem.Bounds.X < -10 ||
					draggedItem.Bounds.Y < -10)
				{
					endPageParent = startPageParent;
					endPageParent.WantsReceiveItem = true;
				}
			}

			statPagesOnCanvas.
				Select(x => x.Content).
				Cast<PopupViewModel>().
				Select(x => x.SelectedStatPage).
				NotEqual(endPageParent).
				ForEach(x => x.WantsReceiveItem = false);

			// startPageParent is cleared separately when it is not the target.
			if (startPageParent != endPageParent && startPageParent != null)
			{
				startPageParent.WantsReceiveItem = false;
			}
		}
	}
}
