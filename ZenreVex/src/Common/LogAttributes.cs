using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that holds a hand's starting state (logged by LogObjectByAttrtibutes).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InitialAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that changes while a hand is played.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DynamicAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member known only when a hand is over.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class FinalAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a member that attribute-driven logging skips.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class LogIgnoreAttribute : Attribute
    {
    }
}
