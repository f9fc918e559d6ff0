using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a model field that generated descriptions (AutoDescriptionHelper) leave out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DescriptionIgnoreAttribute : Attribute
    {
    }
}
