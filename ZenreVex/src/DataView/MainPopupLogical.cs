/*
 * Builds the main statistics popup and rebuilds it when auto-import brings in a hand that involves
 * the popup's player. The constructor subscribes UpdateViewIfPlayerStatsOrTotal to the
 * HandAutoImported event. That handler checks that auto-import is running and that some player's
 * nickname matches the shown one, then hands UpdateVisualState to the dispatcher, which updates
 * the visual tree from this logical node. GetRootView makes a fresh view and view model over the
 * same data and context each time it is called.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.UI;

namespace ZenreVex.DataView
{
  public class MainPopupLogical : PopupViewLogical
  {
    StatisticsViewData _data;
    StatisticsViewContext _context;

    public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile popupProfile)
      : base(popupProfile.Popup, data, context)
    {
      _data = data;
      _context = context;
      // While auto-import runs, a hand of this player renews the popup's stats.
      Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(UpdateViewIfPlayerStatsOrTotal);
    }

    public StatisticsViewData Data
    {
      get { return _data; }
      set { _data = value; }
    }

    public StatisticsViewContext Context
    {
      get { return _context; }
      set { _context = value; }
    }
   

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FrameworkElement GetRootView()
    { 
      return new MainPopupView
      {
        DataContext = new MainPopupViewModel(_data, _context),
        // A popup profile made without a background colour has none.
        Background = Popup.Background?.ToBrush(),
        TabsPlacement = Popup.TabsPlacement,
        TabStripPlacement = Popup.TabsPlacement == PopupTabsPlacement.None ? Dock.Top :
                            Popup.TabsPlacement == PopupTabsPlacement.LeftTop ? Dock.Left : Dock.Bottom,
        IsContentSwitchAnimated = false
      };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateViewIfPlayerStatsOrTotal(Hand hand)
    {
      // Any stops at the first player whose nickname matches, so a hand with many seats costs at
      // most one pass.
      if(AutoImportWorker.IsStarted && hand.Players.Any(IsPlayerRelatedToStats))
        {
        // The refresh goes through DispatcherHelper rather than running here, since WPF elements
        // may only be touched from their dispatcher thread.
        DispatcherHelper.Invoke(UpdateVisualState);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    bool IsPlayerRelatedToStats(PlayerInHand player)
    {
      // String == is an ordinal, case-sensitive match, so "Bob" and "bob" count as different
      // players.
      return player.Nickname == _data.Nickname;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateVisualState()
    {
      ManualTreeHelper.UpdateVisualTree(this, null);
    }
  }
}
