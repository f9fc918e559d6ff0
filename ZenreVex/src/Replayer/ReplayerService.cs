using System;
using System.Collections.Generic;
using System.Windows;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Opens the replayer window on a hand.
    /// </summary>
    public static class ReplayerService
    {
        /// <summary>
        /// Makes the HUD over a replayer window (its handle, its view model, the HUD profile to
        /// show or null for the profile of the hand's game type, whether it is the HUD editor's
        /// preview). The HUD part sets it; while it is null the replayer shows no HUD.
        /// </summary>
        public static Func<IntPtr, ReplayerViewModel, HudProfile, bool, IReplayerHudController> CreateHudController;

        /// <summary>
        /// Shows the hand in a new replayer window. With hands, next/previous step through them,
        /// starting at hand (or the first when hand is null). nickname is the player shown on the
        /// preferred seat, the hand's hero when null. isModal waits until the window closes.
        /// </summary>
        public static void ShowReplayer(Hand hand, bool isModal, List<Hand> hands, string nickname, Window owner, bool showHud, HudProfile hudProfile, bool isEditorsPreview)
        {
            LogSessions.Replayer.LogMessage("ShowReplayer, gameNumber = " + hand?.GameNumber);
            hands = hands ?? new List<Hand> { hand };
            var index = hand == null ? 0 : Math.Max(0, hands.IndexOf(hand));
            var viewModel = new ReplayerViewModel(hands, index, nickname);
            var window = new ReplayerWindow(showHud, viewModel, hudProfile, isEditorsPreview)
            {
                Owner = owner
            };
            if (isModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
