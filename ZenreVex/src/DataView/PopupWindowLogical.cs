/*
 * Wraps one logical content node in a borderless, transparent window that sizes to its content.
 * The window can be dragged with either mouse button, is kept within the monitor, and closes on a
 * left or right click. AddChild sets the content's alignment, a drop shadow and a margin. The
 * constructor adds the content as this node's only child.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
  public class PopupWindowLogical : FrameworkElementLogical
  {
    public bool PinOnMoved;

    public PopupWindowLogical(FrameworkElementLogical content)
    {
      Children.Add(content);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FrameworkElement GetRootView()
    {
      // SizeToContent makes the window as large as the child plus its 20-unit margin, so the
      // transparent edge holds the shadow.
      Window wnd = new Window()
      {
        AllowsTransparency = true,
        WindowStyle = WindowStyle.None,
        Background = Brushes.Transparent,
        SizeToContent = SizeToContent.WidthAndHeight,
        SnapsToDevicePixels = true
      };

      MovingHelper.SetEnabled(wnd, true);
      MovingHelper.SetMoveByLeftMouse(wnd, true);
      MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Resizable);
      WindowPositionHelper.SetAdjustPositionToFitMonitor(wnd, true);

      // With PinOnMoved set, the first drag marks the window pinned. Later drags set the same flag
      // again.
      if(PinOnMoved)
        MovingHelper.AddMovedHandler(wnd, (_, __) => PinableWindowHelper.SetIsPinned(wnd, true));

      wnd.ToMoveByRightMouse(true);
      wnd.ToCloseOnRightClick(true);

      wnd.ToCloseOnLeftClick(true);
      return wnd;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AddChild(FrameworkElement rootView, FrameworkElement child)
    {
      (rootView as Window).Content = child;

        child.HorizontalAlignment = HorizontalAlignment.Left;
        child.VerticalAlignment = VerticalAlignment.Top;
        // Direction 270 casts the shadow straight down, offset 4 units and blurred over 15.
        child.Effect = new System.Windows.Media.Effects.DropShadowEffect { Color = (Color)ColorConverter.ConvertFromString("#7F000000"), Direction = 270, BlurRadius = 15, ShadowDepth = 4 };
      // 4 of depth plus 15 of blur is 19, which fits inside this 20-unit margin. Without the
      // margin, the shadow would fall outside the content-sized window and be cut off.
      child.Margin = new Thickness(20);
    }
  }
}
