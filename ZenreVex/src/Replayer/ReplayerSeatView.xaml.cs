/*
 * Animates one replayer seat: chips sliding between the seat, its bet spot and the pot, extra
 * chips joining a bet, cards fading on fold, a brief action label and a shadow for the active
 * seat. On Loaded the view subscribes its handlers to the view model's animation events. Each
 * handler computes offsets from the view model's seat centre, chips corner or pot point and hands
 * them to AnimateTranslate. Some completion callbacks write BetAmount and ChipsAmount back to the
 * view model, so totals change only once the motion ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;
using System.Windows.Media.Effects;

namespace ZenreVex.Replayer
{
	/// <summary>
	/// Interaction logic for ReplayerSeatView.xaml
	/// </summary>
	public partial class ReplayerSeatView : UserControl
	{


		public ReplayerSeatView()
		{
			InitializeComponent();
		}

		#region Members

		public int ChipsAnimationDurationMs = 600;
		public int FoldAnimationDurationMs = 300;
		public int ActionAnimationDurationMs = 100;
		public int IsActiveAnimationDurationMs = 150;
		public int ChipsFromPotAtSdAnimDelayMs = 0;

		public int LastActionShowDurationMs
		{
			// The action label stays up 200 ms during auto play and 1000 ms otherwise;
			// OnActionAnimated uses this as the fade-out's start delay.
			get { return ViewModel.ParentHandViewModel.IsAutoPlaying ? 200 : 1000; }
		}



		#endregion


		#region Public properties

		public ReplayerSeatViewModel ViewModel
		{
			// Null when DataContext is not a ReplayerSeatViewModel; several handlers dereference
			// it directly, so they need the data context in place.
			get { return DataContext as ReplayerSeatViewModel; }
		}

		public FrameworkElement ChipsView
		{
			get { return ChipsStackPanel; }
		}

		#endregion

		#region Event subscription

		private void ReplayerSeatView_Loaded(object sender, RoutedEventArgs e)
		{
			// Subscribes to whichever view model is the DataContext at load time; the handlers
			// stay attached to that instance.
			ViewModel.ChipsAnimated += OnChipsAnimated;
			ViewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
			ViewModel.ChipsBackAnimated += OnChipsBackAnimated;
			ViewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
			ViewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
			ViewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
			ViewModel.ActionAnimated += OnActionAnimated;
			ViewModel.FoldAnimated += OnFoldAnimated;
			ViewModel.FoldBackAnimated += OnFoldBackAnimated;
			ViewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
			ViewModel.IsActiveAnimated += OnIsActiveAnimated;
		}

		#endregion

		#region Animation control

		public void OnChipsAnimated()
		{
			Point cp;
			double dx, dy;
			cp = ViewModel.SeatBounds.Center;
			// The stack starts offset to the seat centre and slides to its own spot at 0,0 while
			// fading in, e.g. centre (100,200) and corner (140,150) give a start of (-40,50).
			dx = cp.X - ViewModel.ChipsLeftBottomCorner.X;
			dy = cp.Y - ViewModel.ChipsLeftBottomCorner.Y;
			AnimateTranslate(ChipsView, dx, dy, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null);

		}

		public void OnChipsBackAnimated()
		{
			var vm = ViewModel;
			var dx = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
			Point cp = ViewModel.SeatBounds.Center;
			double dy = cp.Y - ViewModel.ChipsLeftBottomCorner.Y;
			// Reverse of OnChipsAnimated: chips return to the seat centre and fade out. vm is
			// captured so the callback clears the seat that started the move.
			AnimateTranslate(ChipsView, 0, 0, dx, dy, EasingMode.EaseIn, EasingMode.EaseIn, 0, () => SetBetAmountToZero(vm));

		}


		public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
		{
			double dx;
			// Math.Abs lets a negative delta still build a visible stack; the totals are not
			// touched here.
			ExtraChips.Content = CreateChipsView(Math.Abs(deltaChipsAmount.Rounded()));
			ExtraChips.Opacity = 1;
			dx = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
			double dy = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;
			AnimateTranslate(ExtraChips, 0, 0, dx, dy, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
		}

		public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
		{
			double dx, dy;
			// The extra stack slides from the seat to the bet spot. When X finishes, the absolute
			// deltas are added to the totals (the bet delta rounded, the chips delta not), and the
			// extra stack is hidden because the main stack now shows the new amount.
			ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded());
			dx = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
			dy = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;
			AnimateTranslate(ExtraChips, dx, dy, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1, () =>
			{
				if (ViewModel != null)
				{
					ViewModel.BetAmount += Math.Abs(deltaBetAmount.Rounded());
					ViewModel.ChipsAmount += Math.Abs(deltaChipsAmount);
				}
				if (ExtraChips != null)
				{
					ExtraChips.Opacity = 0;
				}
			}, false);
		}

		public void OnChipsToPotAnimated(System.Windows.Point potCenter)
		{
			var vm = ViewModel;
			if (vm != null)
			{
				// With FillBehavior.Stop the transform and opacity drop back to base values after
				// reaching the pot; the callback has zeroed the totals by then.
				AnimateTranslate(ChipsView, 0, 0, potCenter.X - vm.ChipsLeftBottomCorner.X, potCenter.Y - vm.ChipsLeftBottomCorner.Y, EasingMode.EaseInOut, EasingMode.EaseInOut, 0, () => SetBetAmountToZero(vm), false, 0, FillBehavior.Stop);
			}
		}

		public void OnChipsToPotBackAnimated(System.Windows.Point potCenterPoint)
		{
			// Undoes chips-to-pot: the stack starts hidden at the pot offset and fades in while
			// moving back to its spot. Totals are not restored here.
			ChipsView.Opacity = 0;
			double dx, dy;
			dx = -ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X;
			dy = -ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y;
			AnimateTranslate(ChipsView, dx, dy, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
		}


		public void OnIsActiveAnimated()
		{
			if (ViewModel.IsActive)
			{
				// The active seat's shadow grows to blur 15 and depth 5; an inactive seat's shadow
				// shrinks to 0 on both.
				SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
				SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
			}
			else
			{
				SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
				SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
			}
		}

		public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
		{
			var dx = ViewModel.ParentHandViewModel.PotChipsStartPoint.X - ViewModel.ChipsLeftBottomCorner.X;
			var dy = ViewModel.ParentHandViewModel.PotChipsStartPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;
			// An opacityTo of -1 skips the fade, so the chips keep their current opacity while
			// sliding from the pot start point.
			AnimateTranslate(ChipsView, dx, dy, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
		}

		public void OnFoldBackAnimated()
		{
			if (ViewModel != null)
			{
				if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
				{
					// Cards are made transparent and faded in. Hidden cards need a non-empty list;
					// visible cards only need a non-null list.
					HiddenCards.Opacity = 0;
					HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
				}
				if (ViewModel.VisibleCards != null)
				{
					VisibleCards.Opacity = 0;
					VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
				}
			}
		}

		public void OnFoldAnimated()
		{
			var vm = ViewModel;
			if (vm != null)
			{
				if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
				{
					// The flag keeps the cards shown during the fade. FillBehavior.Stop then
					// restores their opacity, and the callback clears the flag, so the flag, not a
					// held zero opacity, removes the cards.
					ViewModel.IsCardsHidden = true;
					HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => vm.IsCardsHidden = false);
				}
				if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
				{
					ViewModel.IsCardsVisible = true;
					VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, null, FillBehavior.Stop, () => vm.IsCardsVisible = false);
				}
			}
		}


		public void OnActionAnimated(ActionTypes actionType)
		{
			// The nickname is hidden while the action label fades in, holds for
			// LastActionShowDurationMs and fades out.
			NicknameTextBlock.Opacity = 0;

			ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();
			var animation = new DoubleAnimation
			{
				To = 1,
				Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs)
			};
			animation.Completed += (s, a) =>
			{
				var parentVM = ViewModel?.ParentHandViewModel;
				// If the view model or its parent is gone by then, the label is left at full
				// opacity.
				if (parentVM == null)
					return;

				var fadeOutAnimation = new DoubleAnimation
				{
					To = 0,
					Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
					BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs)
				};
				fadeOutAnimation.Completed += (s2, a2) =>
				{
					// The nickname returns only if the label's opacity is near zero when the
					// fade-out completes.
					if (ActionTextBlock.Opacity.IsAlmostZero())
					{
						NicknameTextBlock.Opacity = 1;
					}
				};
				ActionTextBlock.BeginAnimation(OpacityProperty, fadeOutAnimation);
			};
			ActionTextBlock.BeginAnimation(OpacityProperty, animation);
		}

		#endregion


		#region Other methods

		public void AnimateTranslate(
			FrameworkElement view,
			double fromX,
			double fromY,
			double toX,
			double toY,
			EasingMode easeX,
			EasingMode easeY,
			double opacityTo,
			Action onCompleted,
			bool keepOpacity = true,
			int delayMs = 0,
			FillBehavior fillBehavior = FillBehavior.HoldEnd
		)
		{
			// Each call installs a new transform, discarding any translation still running on this
			// element. The animations set only To, so they start from the from values given here.
			var translate = new TranslateTransform(fromX, fromY);
			view.RenderTransform = translate;

			var animX = new DoubleAnimation
			{
				To = toX,
				Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
				EasingFunction = new ExponentialEase() { EasingMode = easeX },
				BeginTime = TimeSpan.FromMilliseconds(delayMs),
				FillBehavior = fillBehavior
			};

			var animY = new DoubleAnimation
			{
				To = toY,
				Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
				EasingFunction = new ExponentialEase() { EasingMode = easeY },
				BeginTime = TimeSpan.FromMilliseconds(delayMs),
				FillBehavior = fillBehavior
			};

			// Only the X animation reports completion; X and Y share duration and delay, so they
			// finish together.
			if (onCompleted != null)
			{
				EventHandler callback = (s, e) => onCompleted();
				animX.Completed += callback;
			}
			translate.BeginAnimation(TranslateTransform.XProperty, animX);
			translate.BeginAnimation(TranslateTransform.YProperty, animY);

			// A negative opacityTo skips the fade. Fading to zero eases in, and any other target
			// eases out.
			if (opacityTo >= 0)
			{
				view.AnimateOpacity(
					opacityTo,
					ChipsAnimationDurationMs,
					new ExponentialEase() { EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut },
					keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,
					null,
					delayMs
				);
			}
		}


		public ChipsView CreateChipsView(double chipsAmount)
		{
			// The amount is split into chips by the profile's denominations, then grouped into
			// heaps within the profile's MaxChipHeapsInBet and MaxChipsInHeap limits.
			return new ChipsView
			{
				ChipWidth = ViewModel.ChipWidth,
				Chips = ChipHelper.GetChipHeaps(
					ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips),
					ViewModel.ReplayerProfile.MaxChipHeapsInBet,
					ViewModel.ReplayerProfile.MaxChipsInHeap
				)
			};
		}

		public void SetBetAmountToZero(ReplayerSeatViewModel vm)
		{
			// Both totals are cleared on the seat whose chips moved, because they have left its bet.
			vm.BetAmount = 0;
			vm.ChipsAmount = 0;
		}


		#endregion

	}
}
