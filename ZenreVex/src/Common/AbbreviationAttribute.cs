using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A short name of an enum member (Rooms: "PS", "FTP", ...).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AbbreviationAttribute : Attribute, ISingleValueAttribute<string>
    {
        public AbbreviationAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
