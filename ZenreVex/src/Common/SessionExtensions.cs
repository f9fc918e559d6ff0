using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    public static class SessionExtensions
    {
        /// <summary>
        /// Logs, under title, every public field and property of obj that carries the given
        /// attribute, one "name: value" line each. A member with a ConverterAttribute is written by
        /// that ILogConverter; LogIgnore members are skipped.
        /// </summary>
        public static void LogObjectByAttrtibutes(this Session session, string title, object obj, Type attributeType)
        {
            var text = new StringBuilder();
            var members = obj.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => (x is FieldInfo || x is PropertyInfo) && Attribute.IsDefined(x, attributeType) && !Attribute.IsDefined(x, typeof(LogIgnoreAttribute)));

            foreach (var member in members)
            {
                var value = member is FieldInfo field ? field.GetValue(obj) : ((PropertyInfo)member).GetValue(obj);
                var converter = member.GetCustomAttribute<ConverterAttribute>();
                var valueText = converter != null
                    ? ((ILogConverter)Activator.CreateInstance(converter.ConverterType)).Convert(value)
                    : (value == null ? "null" : value.ToString());
                text.Append(member.Name).Append(": ").Append(valueText).Append('\n');
            }

            session.LogMessage(title + "\n" + text);
        }
    }
}
