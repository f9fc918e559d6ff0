using System;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// An item placed on a stat page: its bounds, border and content (a table, a diagram, a
    /// nested popup...). IsDisplayOptionsHidden is the pack lock on its display conditions.
    /// </summary>
    [ProtoContract]
    public class StatPageItem : ProtoObject
    {
        [ProtoMember(1)]
        public IntRect Bounds;

        [ProtoMember(2)]
        public BorderOptions Border;

        [ProtoMember(3)]
        public ProtoObject Content;

        [ProtoMember(4)]
        public bool IsDisplayOptionsHidden;

        /// <summary>
        /// Identifies the item within its page; the HUD keeps the user's shifts by it.
        /// </summary>
        [ProtoMember(5)]
        public Guid IdInPage = Guid.NewGuid();

        /// <summary>When the item is shown; null for always.</summary>
        [ProtoMember(6)]
        public DisplayOptions DisplayOptions;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }
    }
}
