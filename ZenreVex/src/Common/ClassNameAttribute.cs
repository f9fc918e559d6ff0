/*
 * Attribute that attaches one string to a field or property and exposes it through
 * ISingleValueAttribute<string>, so AttributesCache can read it.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]

    public class ClassNameAttribute : Attribute, ISingleValueAttribute<string>
    {
        public ClassNameAttribute(string value)
        {
            Value = value;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string Value { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
