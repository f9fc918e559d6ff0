/*
 * View model for the HUD menu. Two toggles write through to HudManager and the HUD config. It
 * holds a profile-switch dialog model and a command that opens a window of recent hands at this
 * table. IsHandWorthShowing filters the hands both for the command's enabled state and for the
 * list, which is capped at 50.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class HudMenuViewModel : ObservableObject
	{
		private bool _isPopupsDisabled;
		private bool _locked;
		private SwitchGametypeProfileDialogViewModel<HudProfile> _switchDialog;

		public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver observer, IntPtr tableHwnd)
		{
			TableHwnd = tableHwnd;
			// Both toggles are seeded from the shared settings, and the setters below write back
			// to them.
			_isPopupsDisabled = HudManager.IsPopupsDisabled;
			_locked = ConfigHudGeneral.I.IsHudLocked;
			_switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, observer);
		}

		public IntPtr TableHwnd { get; set; }

		public bool IsPopupsDisabled
		{
			get => _isPopupsDisabled;
			set
			{
				_isPopupsDisabled = value;
				HudManager.IsPopupsDisabled = value;
				RaisePropertyChanged(nameof(IsPopupsDisabled));
			}
		}

		public bool IsHudLocked
		{
			get => _locked;
			set
			{
				_locked = value;
				ConfigHudGeneral.I.IsHudLocked = value;
				// The lock state is saved at once, whereas the popups flag is only set in
				// HudManager.
				ConfigHudGeneral.I.Save();
				RaisePropertyChanged(nameof(IsHudLocked));
			}
		}

		public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
		{
			get => _switchDialog;
			set
			{
				_switchDialog = value;
				RaisePropertyChanged(nameof(SwitchDialog));
			}
		}

		public ICommand ShowLastHandsCommand
		{
			get
			{
				// Each read of the property creates a new RelayCommand.
				return new RelayCommand(ShowLastHands, CanShowLastHands);
			}
		}

		private void ShowLastHands()
		{
			// The hands are fetched again here rather than taken from the CanShowLastHands check.
			WindowPositionHelper.SetOpenInCenterMouse(
					new HandListWindow(
						Workflow
							.Get<IHandsOnTableProvider>()
							.GetLastHandsOnTable(TableHwnd)
							.Where(IsHandWorthShowing)
							.Take(50)
							.Select(x => new HandViewData(x, x.Heroname, null)),
						null)
					{
						MaxHeight = 500
					})
				.Show();
		}

		/// <summary>
		/// A hand is worth showing if it has a showdown, any action above 4 big blinds, or at least
		/// two non-call actions. For example, with a big blind of 2, an amount of 10 gives 5, which
		/// is above 4. An amount of 8 gives exactly 4, which is not above 4.
		/// </summary>
		private bool IsHandWorthShowing(Hand hand)
		{
			if (hand.HasShowDown)
			{
				return true;
			}

			bool foundAction = false;
			foreach (var action in hand.GetAllActions())
			{
				if (action.Amount / hand.BBAmount > 4)
				{
					return true;
				}

				if (action.Type == ActionTypes.Call)
				{
					continue;
				}

				// Calls are skipped, so the second non-call action reaches this point.
				if (foundAction)
				{
					return true;
				}

				foundAction = true;
			}

			return false;
		}

		private bool CanShowLastHands()
		{
			var lastHands = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
			// A null result from the provider disables the command.
			if (lastHands == null)
			{
				return false;
			}

			return lastHands.Any(IsHandWorthShowing);
		}
	}
}
