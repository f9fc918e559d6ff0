/*
 * Drives the replayer's board-card animations and keeps the view model and saved config informed
 * of the view's size. When a view model becomes the DataContext, the view subscribes to its
 * street-dealt and street-undone events and passes it the root grid's current size. Those events
 * slide card containers horizontally inside BoardCardsItemsControl. The reverse animation trims or
 * clears the view model's BoardCards once it finishes. Resizes update the view model's
 * ReplayerSize and save the grid width to ConfigReplayer.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;
using Common;
using JetBrains.Annotations;
using EasingMode = System.Windows.Media.Animation.EasingMode;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayingHandView.xaml
    /// </summary>
    public partial class ReplayingHandView
    {
        public ReplayingHandView()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Runs each time DataContext changes to a non-null view model: it hooks both board
            // animation events and seeds ReplayerSize from the grid's current render size, since
            // OnSizeChanged only reports later changes.
            if (e.Property.Name == "DataContext" && ViewModel != null)
            {
                ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
                ViewModel.ReplayerSize = ReplayerHandViewRootGrid.RenderSize;
            }
        }

        public ReplayerHandViewModel ViewModel { [DebuggerStepThrough] get { return (ReplayerHandViewModel)DataContext; } }

        [DebuggerStepThrough]
        private void OnStreetCardsAnimated(Streets street)
        {
            // Any failure while locating or animating a container is logged instead of escaping
            // the event handler.
            try
            {
                if (street == Streets.Flop)
                {
                    // Flop card i starts 0.75·i card widths to the left and slides to its own
                    // slot; with a card width of 100, card 2 starts at −150, so the three cards
                    // spread out from the first card's position.
                    for (int i = 0; i < 3; i++)
                    {
                        var it = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i).Cast<UIElement>();
                        it.Opacity = 0;
                        it.AnimateTranslate(
                            -ViewModel.BoardCardWidth * 0.75 * i, 0,
                            0, 0,
                            EasingMode.EaseOut, EasingMode.EaseOut, 1);
                    }

                }
                else
                {
                    // Other streets animate a single container whose index is the street's numeric
                    // value minus one.
                    var it = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
                    it.Opacity = 0;
                    it.AnimateTranslate(
                        -ViewModel.BoardCardWidth * 0.75, 0,
                        0, 0,
                        EasingMode.EaseOut, EasingMode.EaseOut, 1);
                }
            }
            catch (Exception ex)
            {
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", ex);
            }
        }

        [DebuggerStepThrough]
        private void OnStreetCardsBackAnimated(Streets street)
        {
            // Runs after the reverse animation ends and cuts BoardCards to the cards before this
            // street's card; a street whose value is 4 keeps indices 0 to 2.
            void animationCompletedCallback() =>
                ViewModel.BoardCards = ViewModel.BoardCards.Take((int)street - 1).ToList();

            if (street == Streets.Flop)
            {
                // Mirror of the flop deal: each card slides back toward the first card's position,
                // and on completion BoardCards is set to null.
                for (int i = 0; i < 3; i++)
                {
                    var container = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(i).Cast<UIElement>();
                    container.AnimateTranslate(
                        0, 0,
                        -ViewModel.BoardCardWidth * 0.75 * i, 0,
                        EasingMode.EaseOut, EasingMode.EaseOut, 0,
                        () => ViewModel.BoardCards = null, 200, true, 0, 50);
                }

            }
            else
            {
                var container = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
                container.AnimateTranslate(
                    0, 0,
                    -ViewModel.BoardCardWidth * 0.75, 0,
                    EasingMode.EaseOut, EasingMode.EaseOut, 0,
                    animationCompletedCallback, 200, true, 0, 50);
            }
        }

        [DebuggerStepThrough]
        private void OnSizeChanged([CanBeNull] object sender, SizeChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.ReplayerSize = e.NewSize;
            }

            // Width is saved only once the grid has a positive ActualWidth, so a layout pass
            // before measuring never stores zero; the config is written on every qualifying
            // resize.
            if (ReplayerHandViewRootGrid != null &&
                ReplayerHandViewRootGrid.ActualWidth > 0)
            {
                ConfigReplayer.I.ReplayerWidth = ReplayerHandViewRootGrid.ActualWidth;
                ConfigReplayer.I.Save();
            }
        }
    }
}
