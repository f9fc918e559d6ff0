using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour a player can be marked with, as "#AARRGGBB" text; IsReg marks the default colour of
    /// regulars (the others are defaults for fish).
    /// </summary>
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string Color;

        [ProtoMember(3)]
        public string Name;

        [ProtoMember(4)]
        public bool IsReg;

        /// <summary>The name, as a list of markers shows it (empty for range research's "no marker").</summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
