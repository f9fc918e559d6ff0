using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One stat page item of the HUD for one player: its content (stats table, stat, text, notes) framed by its border,
    /// placed at the player's seat plus the user's drag (HudDeltaHelper) and shown when its display options let it. A
    /// drag (unless the HUD is locked) is kept in ConfigHudDeltas and published for the other tables.
    /// </summary>
    public class StatPageItemViewLogical : FrameworkElementLogical
    {
        public readonly StatPageItem Item;
        public readonly HudDeltaParams DeltaParams;
        public StatisticsViewData Data;
        public StatisticsViewContext Context;

        /// <summary>
        /// Set from the display options for the current moment of the hand.
        /// </summary>
        public bool IsShown = true;

        public StatPageItemViewLogical(StatPageItem item, HudDeltaParams deltaParams, StatisticsViewData data, StatisticsViewContext context, Point position)
        {
            Item = item;
            DeltaParams = deltaParams;
            Data = data;
            Context = context;
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
            Width = item.Bounds.Width;
            Height = item.Bounds.Height;
            Margin = new Thickness(position.X, position.Y, 0, 0);

            var content = new PopupViewLogical(new Popup(), data, context).GetContentLogical(item.Content, 0, 0, 1, 1);
            if (content != null)
                Children.Add(content);
        }

        public override FrameworkElement GetRootView()
        {
            var border = new Border
            {
                BorderThickness = new Thickness(Item.Border != null && Item.Border.BorderType != BorderTypes.NoBoder ? Item.Border.EdgeValue : 0),
                Visibility = IsShown ? Visibility.Visible : Visibility.Collapsed
            };
            if (Item.Border?.Color != null)
                border.BorderBrush = Item.Border.Color.ToBrush();

            if (!ConfigHudGeneral.I.IsHudLocked)
            {
                MovingHelper.SetEnabled(border, true);
                MovingHelper.SetContainerType(border, MovingHelper.ContainerTypes.Grid);
                MovingHelper.SetMoveByLeftMouse(border, true);
                MovingHelper.AddMovedHandler(border, OnMoved);
            }

            return SetProperties(border);
        }

        private void OnMoved(object sender, MovingHelper.MovedEventArgs args)
        {
            var tableArea = ((FrameworkElement)sender).FindParent<Grid>();
            if (tableArea == null || tableArea.ActualWidth <= 0 || tableArea.ActualHeight <= 0)
                return;

            // Kept as a fraction of the table area, so tables of other sizes apply it too.
            var delta = new Point(args.Delta.X / tableArea.ActualWidth, args.Delta.Y / tableArea.ActualHeight);
            ConfigHudDeltas.I.ShiftDelta(DeltaParams, delta);
            ConfigHudDeltas.I.Save();
            Margin = ((FrameworkElement)sender).Margin;

            Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(new StatPageItemMovedInHudEventArgs
            {
                StatPageItemViewLogical = this,
                Delta = delta
            });
        }
    }
}
