/*
 * Holds the state a HUD is drawn from for one hand, such as its table window, game type option,
 * profiles and per-player display data, all as public fields that callers set. One method logs the
 * display data of unfolded players to a SmartInspect session.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Hud
{
    public class HudData
    {
        public Hand Hand;
        public TableHudManager TableHudManager;
        public bool IsInitialHandState;
        public PlayerInHand PlayerOnPrefferedSeat;
        public IntPtr TableHwnd;
        public string TableName;
        public Model.GameTypeOption GameTypeOption;
        public Model.HudProfile HudProfile;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
        public HandSources HandSource;
        public Model.PopupProxy HudPopupProxy;
        public Model.PopupProfile MainPopupProfile;
        public Dictionary<string, List<int>> PlayersHitedFilters;
        /// <summary>
        /// It takes true if the HudData will be used for editors.
        /// </summary>
        public bool IsEditorsPreview;

        public DynamicMessagesSequence DynamicMessage;

        /// <summary>
        /// Reads through GameTypeOption on every access, so it throws if that field is null.
        /// </summary>
        public GameType GameType => GameTypeOption.GameType;

        public void LogPlayerDynamicDisplayDatas(Session ses)
        {
            var context = new InspectorViewerContext();
            // If the list is null, nothing is added, but the empty context is still logged. Each
            // remaining entry writes into the one shared context, which is then sent as a single
            // text entry.
            PlayerDynamicDisplayDatas?.NotNull().Where(x => !x.IsFolded).ForEach(x => x.Log(context));
            ses.LogCustomContext("PlayerDynamicDisplayDatas", LogEntryType.Text, context);
        }
    }
}
