using System.Collections.Generic;
using ZenreVex.Import;

namespace ZenreVex.Model
{
    /// <summary>
    /// What a HUD profile needs checked in a live hand: its display filters (the filters that the display options
    /// of its stat page items and cells show or hide by), one check proxy each.
    /// </summary>
    public class PopupProxy
    {
        public int ProfileId;

        public List<FilterCheckProxy> DisplayFiltersProxies = new List<FilterCheckProxy>();
    }
}
