/*
 * Shows the edited popup as a live preview for the most active player, and tracks a one-time
 * telemetry event when that preview uses a non-base filter. Selecting a profile also saves its id
 * to the config.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Telemetry;
using Common;

namespace ZenreVex.PopupHudEditor
{
	public class PopupEditorViewModel : EditorViewModel<PopupProfile>
	{
		public override void PreviewExecute()
		{
			if (PlayersRepository.GetMostActivePlayer() is PlayerHandsData player)
			{
				Popup popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());
				// Checking the tracked set first skips the filter scan once the event has been
				// recorded.
				if (Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) == false)
				{
					if (popup.GetAllFilterContainers().Select(x => x.FilterId.GetFilter()).NotNull()
						.Any(x => x.IsBase == false))
						Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
				}
				NicknameRoom nicknameRoom = player.Player;
				string nickname = nicknameRoom.Nickname;
				nicknameRoom = player.Player;
				// The preview profile pairs the cloned popup with the edited profile's Id.
				StatisticsPopupService.ShowMainPopup(nickname, nicknameRoom.Room, 
					statisticsViewContext: new StatisticsViewContext {
						IsEditorsPreview = true,
						PopupProfile = new PopupProfile { Popup = popup, Id = Profile.Id }
					});
			}
		}

		/// <summary>
		/// Requires at least one player, since PreviewExecute does nothing without a most active
		/// player.
		/// </summary>
		public override bool PreviewCanExecute()
		{
			return RootPopup != null && PlayersRepository.PlayersCount > 0;
		}

		protected override void OnSelectedProfileChanged(PopupProfile obj)
		{
			base.OnSelectedProfileChanged(obj);

			// Reselecting the same profile, or a null selection, leaves the config unwritten.
			if (obj != null && ConfigPopupHudEditor.I.LastSelectedPopupProfileId != obj.Id)
			{
				ConfigPopupHudEditor.I.LastSelectedPopupProfileId = obj.Id;
				ConfigPopupHudEditor.I.Save();
			}
		}

        public PopupEditorViewModel(PopupProfile popupProfile) : base(popupProfile)
		{
		}
	}
}
