using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Marks a view-model member that comparisons of editor states skip.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CompareIgnoreAttribute : Attribute
    {
    }
}
