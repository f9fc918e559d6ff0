/*
 * Carries what a statistics view needs to know about where it is shown (HUD, popups, replayer,
 * editor preview), the profiles it draws on and the event aggregators it shares. NoteGroups is
 * built from the popups of the HUD and popup profiles on first read and then cached.
 * IsPackPurchased caches the active pack ids from the license on its first successful lookup.
 * Clone copies the listed fields by reference, so a view can change its own copy's flags without
 * touching the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Common;
using ZenreVex.Hud;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
  public class StatisticsViewContext : ICloneable<StatisticsViewContext>
  {
    public TableHudManager TableHudManager;
    public bool IsHud;
    public bool IsRangeResearchReport { get; set; } = false;
    public bool IsAttachedRangeReseachReport { get; set; } = false;
    public bool IsMainPopup;
    public bool IsStatsPopup;
    public bool IsOpenedFromPlayersList;
    public HudProfile HudProfile;
    public PopupProfile PopupProfile;
    public bool IsEditorsPreview;
    public bool IsInnerPopup;
    public bool IsReplayer;
    public ISwitchProfileDialogObserver ISwitchProfileDialogObserver;
    public bool IsHerosStatisticsMode;
    public string HeroName;
    public bool IsRestrictionsApllied;
    public FiltersDataChangedEventAggregator FilterStatDataEventAggregator;
    public DisplayDataChangedEventAggregator DisplayDataEventAggregator;
    public PlayerBadgeActivatedEventAggregator BadgeActivatedEventAggregator;
    public PlayerBadgeDeactivatedEventAggregator BadgeDeactivatedEventAggregator;    
    public ExpressionStatChangedEventAggregator ExpressionEventAggregator;
    public PlayerInHand PlayerOnPrefferedSeat;
    /// <summary>The stat whose cell opened this popup (0 for none): its notes show in the notes containers.</summary>
    public int NotesFilterId;

    /// <summary>
    /// Stays null until IsPackPurchased gets a pack list. If the license answer or its pack info is
    /// missing, it stays null, so later calls try again.
    /// </summary>
    private HashSet<string> _havePacks;
    /// <summary>
    /// Built once on the first read of NoteGroups. Profile changes made after that do not show up
    /// in it.
    /// </summary>
    private List<NoteGroup> _noteGroups;

    public List<NoteGroup> NoteGroups
    {
      get { return _noteGroups ?? (_noteGroups = GetNoteGroups().ToList()); }
    }

    public IEnumerable<Popup> GetPopupsFromProfiles()
    {
      // A missing profile, or a profile without a popup, is skipped. The HUD profile's popup comes
      // before the popup profile's.
      return new List<IHasPopup> { HudProfile, PopupProfile }.Where(x => x != null).Select(x=>x.Popup).Where(x => x != null);
    }

    private IEnumerable<NoteGroup> GetNoteGroups()
    {
      return GetPopupsFromProfiles().SelectMany(x => x.GetAllNotesContainersDistinct()).Select(x => x.NoteGroup);
    }

    /// <summary>
    /// Members left out of the initializer start at their defaults in the copy:
    /// IsAttachedRangeReseachReport, IsOpenedFromPlayersList and IsReplayer are false,
    /// NotesFilterId is 0, and both caches are null, so the copy recomputes note groups and packs.
    /// </summary>
    public StatisticsViewContext Clone()
    {
      return new StatisticsViewContext
      {
        TableHudManager = TableHudManager,
        IsHud = IsHud,
        IsRangeResearchReport = IsRangeResearchReport,
        IsMainPopup = IsMainPopup,
        IsStatsPopup = IsStatsPopup,
        HudProfile = HudProfile,
        PopupProfile = PopupProfile,
        IsEditorsPreview = IsEditorsPreview,
        FilterStatDataEventAggregator = FilterStatDataEventAggregator,
        DisplayDataEventAggregator = DisplayDataEventAggregator,
        BadgeDeactivatedEventAggregator = BadgeDeactivatedEventAggregator,
        BadgeActivatedEventAggregator = BadgeActivatedEventAggregator,
        ExpressionEventAggregator = ExpressionEventAggregator,
        PlayerOnPrefferedSeat = PlayerOnPrefferedSeat,
        IsRestrictionsApllied = IsRestrictionsApllied,
        IsInnerPopup = IsInnerPopup,
        IsHerosStatisticsMode = IsHerosStatisticsMode,
        HeroName = HeroName,
        ISwitchProfileDialogObserver = ISwitchProfileDialogObserver
      };
    }

    public bool IsPackPurchased(string packId)
    {
      if (_havePacks == null)
        _havePacks = LicenseProvider.LicenseInfoAnswer?.PurchasedPacksInfo(LicenseProvider.Decryptor)?.GetActivePacksIds()
          .ToHashSet();
      // With no pack list, every pack reads as not purchased.
      return _havePacks != null && _havePacks.Contains(packId);
    }
  }
}
