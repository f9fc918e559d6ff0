/*
 * Shows a statistics cell's fixed text with its own copy of the cell's font options. It recolours
 * the text from the cell's colour ranges when filtered stat data changes. When the text block is
 * built, it fixes the line height to the font size and, if the cell has a popup assigned, opens
 * that popup on hover after a delay or on click, depending on configuration. Any popup it opens
 * gets a copy of the context with IsHud cleared, so the caller's context keeps its flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.UI;
using Popup = ZenreVex.Model.Popup;

namespace ZenreVex.DataView
{
  public class TextCellContentViewLogical : TextBlockLogical
  {
    private readonly TextCellContent _cellContent;
    private readonly StatisticsViewData _data;
    private readonly StatisticsViewContext _context;

    public TextCellContentViewLogical(TextCellContent cellContent, StatisticsViewData data, StatisticsViewContext context)
    {
      _cellContent = cellContent;
      _data = data;
      _context = context;
      Text = cellContent.Text;
      // Cloning keeps later colour changes from writing into the shared cell content or into
      // FontOptions.Default.
      FontOptions = (cellContent.FontOptions ?? FontOptions.Default).Clone();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnColoraDependancyFilterDataChanged()
    {
      // The view's own StatData comes first. Only without it is the stat looked up by the
      // colour-dependency id in the per-game-type data.
      StatData statData = _data.StatData ?? _data.GameTypeStatData?.GetStatData(_cellContent.ColorRangesDependancyId);

      if(statData == null)
        return;

      // When no range matches, the current foreground is kept, so RequiresUpdate is set only for a
      // real change of colour.
      var color = ColorRangesHelper.GetColor(_cellContent.ColorRanges, statData.StatValueDouble()) ?? FontOptions.Foreground;
      if(color != FontOptions.Foreground)
      {
        RequiresUpdate = true;
        FontOptions.Foreground = color;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FrameworkElement GetRootView()
    {
      TextBlock root = (TextBlock) base.GetRootView();
      TextBlock.SetLineStackingStrategy(root, LineStackingStrategy.BlockLineHeight);
      // With BlockLineHeight, font size 12 places lines exactly 12 units apart, whatever glyphs
      // they hold.
      TextBlock.SetLineHeight(root, FontOptions.FontSize);
      RootView = root;
      ManualTreeHelper.SetLogicalView(root, this);

      if(!_cellContent.IsPopupAssigned)
      {
        //do nothing
      }
      else if(_cellContent.AssignedPopupId != 0)
      {

        // The hover controller waits a delay that depends on whether this cell is shown in the
        // HUD.
        if(!ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
          new PopupTreeController(root, GetPopupWindow, ConfigStatsPopupGeneral.HoverDelay(_context.IsHud));
        else
        {
          StatsTableCellPopupHelper.AssignPopupOnClick(root, _cellContent.AssignedPopupId, _data, 
            _context.Clone().Do(c => c.IsHud = false));
        }
      }
      return root;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
      return Text;
    }

    private Window GetPopupWindow()
    {
      // A null window means no popup is shown for this hover.
      if(_context.IsHud && HudManager.IsPopupsDisabled)
        return null;

      // The clone has IsHud false, so the popup is not built as HUD content, while this cell's own
      // context stays unchanged.
      var context = _context.Clone().Do(c => c.IsHud = false);
      return StatsTableCellPopupHelper.GetAssignedPopupWindow(_cellContent.AssignedPopupId, _data, context);
    }
  }
}
