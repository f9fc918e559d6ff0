using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;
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

        private readonly HudProfile hudProfile;

        private readonly bool isEditorsPreview;

        public ReplayerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window over viewModel; with showHud the HUD (hudProfile, or the game type's profile
        /// when null) is drawn over it once it is loaded.
        /// </summary>
        public ReplayerWindow(bool showHud, ReplayerViewModel viewModel, HudProfile hudProfile = null, bool isEditorsPreview = false) : this()
        {
            this.showHud = showHud;
            this.viewModel = viewModel;
            this.hudProfile = hudProfile;
            this.isEditorsPreview = isEditorsPreview;
            base.DataContext = viewModel;
            base.Width = ConfigReplayer.I.ReplayerWidth + 2.0 * MaterialGglDesign.MaterialWindow.ShadowMarginShift;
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

        public IReplayerHudController HudController;

        #endregion
        #region Private methods

        /// <summary>
        /// Stops playback before the HUD controller is disposed; viewModel must already be set or
        /// this throws.
        /// </summary>
        private void ShutDown()
        {
            this.viewModel.OnReplayerClosed();
            IReplayerHudController hudController = this.HudController;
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
            // The HUD part provides the controller (ReplayerHudController); without it no HUD is drawn.
            this.HudController = ReplayerService.CreateHudController?.Invoke(new WindowInteropHelper(this).Handle, this.viewModel, this.hudProfile, this.isEditorsPreview);
            this.HudController?.OnHandStarted(this.viewModel.CurrentHand.Hand, this.viewModel.CurrentHand.NicknameOnPrefferedSeat);
        }

        /// <summary>
        /// Keeps the content ratio fixed: a width change recomputes height from the new width,
        /// anything else recomputes width from height. With ratio 1.5, header 40 and border 5, a
        /// height of 440 gives width 400*1.5+10=610.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // The first layout comes before Loaded has measured the ratio; a zero ratio would
            // shrink the window to nothing.
            if (this.aspectRatio == 0)
            {
                return;
            }
            if (!sizeInfo.WidthChanged)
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
