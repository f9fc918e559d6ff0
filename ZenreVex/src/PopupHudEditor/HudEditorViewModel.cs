/*
 * Adds a preview action and remembering of the selected profile to the generic editor view model
 * for HudProfile. Preview takes a hand from the hand-history text saved in the editor config, or
 * from the database if that fails, and processes it. It then opens the replayer with a temporary
 * HudProfile that holds a copy of the edited popup and the current profile's Id. When the selected
 * profile changes, its Id is written to the editor config, and the config is saved only when that
 * Id differs from the stored one.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Replayer;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Telemetry;
using ZenreVex.Model;
using ZenreVex.Config;

namespace ZenreVex.PopupHudEditor
{
    public class HudEditorViewModel : EditorViewModel<HudProfile>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool PreviewCanExecute() => RootPopup != null && !isGeneratingPopup;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PreviewExecute()
        {
            LogSessions.UserActions.LogMessage("User pressed PREVIEW in hud editor");

            var hand = default(Hand);

            if (!string.IsNullOrWhiteSpace(ConfigPopupHudEditor.I.PreviewedHandHistory))
            {
                // Parse or process failures are swallowed. An unusable stored hand history then
                // either leaves hand null, which leads to the database fallback, or leaves a
                // parsed but unprocessed hand.
                try
                {
                    hand = ParseManager.ParseHand(ConfigPopupHudEditor.I.PreviewedHandHistory.GetStrokes(), ConfigPopupHudEditor.I.PreviewedHandHistory, null, false);
                    hand.Process(Workflow.Get<IRegHelper>());
                }
                catch (Exception)
                {
                }
            }

            if (hand == null)
            {
                // Prefers the first database hand with Id above 0 that reached showdown, and
                // otherwise takes the first hand of any kind. Each hand is processed with a null
                // reg helper. When no showdown hand exists, the query runs a second time.
                hand = DatabaseService.GetHandsWithIdGreaterThan(0)
                           .ForEachAndSelect(x => x.Process(null))
                           .CatchExceptions(null)
                           .FirstOrDefault(x => x.HasShowDown)
                       ?? DatabaseService.GetHandsWithIdGreaterThan(0)
                           .ForEachAndSelect(x => x.Process(null))
                           .CatchExceptions(null)
                           .FirstOrDefault();
            }

            if (hand == null)
            {
                // With no hand from config or database, preview ends silently without opening
                // anything.
                return;
            }

            try
            {
                // A hand parsed from config whose Process call threw above is still unprocessed
                // here, so processing is tried again inside the logged try block.
                if (!hand.IsProcessed)
                {
                    hand.Process(Workflow.Get<IRegHelper>());
                }

                // The replayer gets a model built from a CloneByProto copy of the root popup's
                // model, not the editor's own model instance.
                var popup = RootPopup.GetModel(RootPopup.Model.CloneByProto());

                // The one-time event fires only if some filter referenced by the previewed popup
                // resolves to a non-base filter. The Contains check first skips resolving the
                // filters once the event has already been tracked.
                if (!Telemetric.TrackedOneTimeEvents.Contains(TeleEvents.CustomFilterShownInEditorPreview) &&
                    popup.GetAllFilterContainers().Select(x => x.FilterId.GetFilter()).NotNull().Any(x => !x.IsBase))
                {
                    Telemetric.TrackEventOnce(TeleEvents.CustomFilterShownInEditorPreview);
                }

                ReplayerService.ShowReplayer(hand, false, null, null, null, true, new HudProfile
                {
                    Popup = popup,
                    Id = this.Profile.Id,
                }, true);
            }
            catch (Exception e)
            {
                LogSessions.Editor.LogExceptionUnique("in HudEditor.PreviewExecute", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnSelectedProfileChanged(HudProfile obj)
        {
            // A null selection returns early, so neither the base handler nor the config is
            // touched.
            if (obj != null)
            {
                base.OnSelectedProfileChanged(obj);
            }
            else
            {
                return;
            }

            // The config is written and saved only when the Id actually changes, which avoids a
            // save when the same profile is picked again.
            if (ConfigPopupHudEditor.I.LastSelectedHudProfileId != obj.Id)
            {
                ConfigPopupHudEditor.I.LastSelectedHudProfileId = obj.Id;
                ConfigPopupHudEditor.I.Save();
            }
        }

        bool isGeneratingPopup = false;
    }
}
