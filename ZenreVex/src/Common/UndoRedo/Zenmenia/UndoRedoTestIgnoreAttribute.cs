using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Marks a view-model member that undo/redo state checks skip.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
