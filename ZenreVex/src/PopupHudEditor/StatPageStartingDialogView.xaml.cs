/*
 * Plays a staged opening animation for a popup of create options: the popup grid first widens from
 * half width, then slides up from near the bottom of the root border, and only then do the header,
 * close button and five option buttons fade and slide in one after another. A flag set when the
 * sequence starts, and cleared when it ends or finds the popup closed, makes the toggle button
 * ignore clicks meanwhile. Each completion handler re-checks Popup.IsOpen, so closing the popup
 * mid-sequence stops the later stages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialGglDesign;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageStartingDialogView : UserControl
    {
        #region Fields

        private const int nBasicDuration = 150;
        private const int nLineDuration = 100;

        /// <summary>
        /// True from the start of the opening sequence until the last button finishes fading in or
        /// a stage finds the popup closed; while true, toggle clicks are ignored.
        /// </summary>
        private bool isPopupOpenedFirst;

        private CreateTableCommandParameter createTableCommandParameter;

        #endregion

        #region Properties and indexes

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get => this.createTableCommandParameter;
            set => this.createTableCommandParameter = value;
        }

        #endregion

        public StatPageStartingDialogView()
        {
            InitializeComponent();
        }

        #region Methods

        private void Popup_Opened(object sender, EventArgs e)
        {
            this.SetOpacity(0);
        }
        
        private void Popup_Openeding(object sender, EventArgs e)
        {
            this.isPopupOpenedFirst = true;

            // Starts the grid 20 px short of the border's full height below its resting place;
            // with a 220 px border it begins 200 px down and later animates to 0.
            var tMove = new TranslateTransform(0, this.RootBorder.ActualHeight - 20);

            var tg = new TransformGroup();
            tg.Children.Add(tMove);

            // Half width scaled about the horizontal centre, so the grid grows outward to both
            // sides over 75 ms.
            var st = new ScaleTransform(0.5, 1)
            {
                CenterX = this.RootGrid.ActualWidth / 2
            };

            tg.Children.Add(st);
            this.RootGrid.RenderTransform = tg;

            var da = new DoubleAnimation(1, TimeSpan.FromMilliseconds(75))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };

            da.Completed += (s2, e2) =>
            {
                // If the popup closed during the widen step, the slide-up is skipped, so the flag
                // must be cleared here because SlideUp_Completed will not run.
                if (!this.Popup.IsOpen)
                {
                    this.isPopupOpenedFirst = false;
                    return;
                }

                var daMove = new DoubleAnimation(0, TimeSpan.FromMilliseconds(nBasicDuration))
                {
                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                };

                // When the slide-up finishes, the header and option buttons fade in.
                daMove.Completed += this.SlideUp_Completed;

                tMove.BeginAnimation(TranslateTransform.YProperty, daMove);
            };

            st.BeginAnimation(ScaleTransform.ScaleXProperty, da);

            //For animation button appereance
            //Init opacity for all elements
            this.SetOpacity(0);
            // Elements start hidden so the staged fade-ins can reveal them, while the popup itself
            // is made visible for the transforms.
            this.Popup.Opacity = 1;
        }

        /// <summary>
        /// Slides an element in from 60 px to the left and fades it from 0 to 1 over duration ms
        /// after a beginTime ms delay, returning the fade so callers can hook its end.
        /// </summary>
        private DoubleAnimation SetAnimationForUIElement(UIElement el, int duration, int beginTime)
        {
            var tmt = new TranslateTransform();
            el.RenderTransform = tmt;

            var da2 = new DoubleAnimation(-60, 0, TimeSpan.FromMilliseconds(duration))
            {
                BeginTime = TimeSpan.FromMilliseconds(beginTime)
            };

            da2.EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut};

            tmt.BeginAnimation(TranslateTransform.XProperty, da2);

            // FillBehavior.Stop drops the animated value on completion, so the handler sets the
            // local opacity: 1 if the popup is still open, otherwise 0 so the element stays hidden
            // for the next opening.
            var da = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(duration), FillBehavior.Stop);

            da.Completed += (s, e) => { el.Opacity = this.Popup.IsOpen ? 1 : 0; };
            da.BeginTime = TimeSpan.FromMilliseconds(beginTime);

            el.BeginAnimation(UIElement.OpacityProperty, da);
            return da;
        }

        private void Popup_AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Ignores toggling while the opening sequence runs.
            if (isPopupOpenedFirst)
                return;

            this.Popup.IsOpen = !this.Popup.IsOpen;
        }

        private void AddTableButton_OnClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void ClosePopup_OnClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
        
        private void SlideUp_Completed(object sender, EventArgs e)
        {
            if (this.Popup.IsOpen)
            {
                this.CloseButton.AnimateOpacity(1, 75, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { this.CloseButton.Opacity = this.Popup.IsOpen ? 1 : 0; }, 0);
                this.CreateTextBlock.AnimateOpacity(1, 75, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.Stop, () => { this.CreateTextBlock.Opacity = this.Popup.IsOpen ? 1 : 0; }, 0);

                // Buttons start 100 ms apart and each takes 150 ms, so the last finishes 625 ms
                // after the slide-up ends and only then clears the flag.
                this.SetAnimationForUIElement(this.ButtonAddTable, 150, 75);
                this.SetAnimationForUIElement(this.ButtonAddTabs, 150, 175);
                this.SetAnimationForUIElement(this.ButtonAddPreflopDiagram, 150, 275);
                this.SetAnimationForUIElement(this.ButtonAddHands, 150, 375);
                this.SetAnimationForUIElement(this.ButtonAddNotes, 150, 475).Completed += (s, e) => { isPopupOpenedFirst = false; };

                return;
            }

            // The popup closed before the slide-up finished, so there are no fade-ins and the flag
            // is cleared here.
            this.isPopupOpenedFirst = false;
        }
        
        private void SetOpacity(int val)
        {
            this.CreateTextBlock.Opacity = val;
            this.CloseButton.Opacity = val;
            this.ButtonAddTable.Opacity = val;
            this.ButtonAddHands.Opacity = val;
            this.ButtonAddTabs.Opacity = val;
            this.ButtonAddPreflopDiagram.Opacity = val;
            this.ButtonAddNotes.Opacity = val;

            this.Popup.Opacity = val;
        }

        #endregion
    }
}
