using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public partial class ReplayerWindow
    {
        #region Constructors
        private readonly bool showHud;

        private ReplayerViewModel viewModel;

        private double aspectRatio;

        private double _headerAndBorderHeight;

        private double _horizontalBorderWidth;

        public ReplayerWindow()
        {
            InitializeComponent();
        }

        private void ReplayerWindow_OnClosed(object sender, EventArgs e)
        {
            ReplayerViewModel replayerViewModel = this.viewModel;
            if (replayerViewModel != null)
            {
                replayerViewModel.OnReplayerClosed();
            }
        }

        private void ReplayerWindow_OnClosing(object sender, EventArgs e)
        {
            this.ShutDown();
        }

        #endregion
        #region Fields

        public ReplayerHudController HudController;

        #endregion
        #region Private methods

        /// <summary>
        /// Stops playback before the HUD controller is disposed; viewModel must already be set or
        /// this throws.
        /// </summary>
        private void ShutDown()
        {
            this.viewModel.OnReplayerClosed();
            ReplayerHudController hudController = this.HudController;
            if (hudController != null)
            {
                hudController.Dispose();
            }
        }

        private void Replayer_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Measured once after first layout; these values drive every later resize.
            this.aspectRatio = this.ReplayingHandViewRoot.ActualWidth / this.ReplayingHandViewRoot.ActualHeight;
            this._headerAndBorderHeight = base.ActualHeight - this.ReplayingHandViewRoot.ActualHeight;
            // Half the width difference, on the assumption that the left and right borders are
            // equal.
            this._horizontalBorderWidth = (base.ActualWidth - this.ReplayingHandViewRoot.ActualWidth) / 2.0;
            if (!this.showHud)
            {
                return;
            }
            // The HUD needs the native window handle, which exists only once the window is loaded.
            this.HudController = new ReplayerHudController(new WindowInteropHelper(this).Handle, this.viewModel, null);
            this.HudController.OnHandStarted(this.viewModel.CurrentHand.Hand, this.viewModel.CurrentHand.NicknameOnPrefferedSeat);
        }

        /// <summary>
        /// Keeps the content ratio fixed: a width change recomputes width from the new height,
        /// anything else recomputes height from width. With ratio 1.5, header 40 and border 5, a
        /// height of 440 gives width 400*1.5+10=610.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            if (sizeInfo.WidthChanged)
            {
                base.Width = (sizeInfo.NewSize.Height - this._headerAndBorderHeight) * this.aspectRatio + 2.0 * this._horizontalBorderWidth;
            }
            else
            {
                base.Height = this._headerAndBorderHeight + (sizeInfo.NewSize.Width - 2.0 * this._horizontalBorderWidth) / this.aspectRatio;
            }
        }

        #endregion
    }
}
