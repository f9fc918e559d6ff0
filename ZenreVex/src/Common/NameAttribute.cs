using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A display name of an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class NameAttribute : Attribute, ISingleValueAttribute<string>
    {
        public NameAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
