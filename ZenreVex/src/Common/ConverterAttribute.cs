/*
 * Marks a field or property with the Type of a converter that applies to it; the attribute itself
 * only stores that type.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ConverterAttribute : Attribute
    {
        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        public Type ConverterType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
    }
}
