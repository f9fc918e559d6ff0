using System;
using System.Collections.Generic;
using System.Reflection;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public static class ModelModule
    {
        private static bool isLoaded;

        /// <summary>
        /// Registers with protobuf what the attributes leave out: the closed StatCellContent&lt;T&gt;
        /// subtypes and IntRect. Call it before any model object is loaded or saved; later calls do
        /// nothing.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (RuntimeTypeModel.Default)
            {
                if (isLoaded)
                    return;

                var model = RuntimeTypeModel.Default;
                model.Add(typeof(StatCellContent), true)
                    .AddSubType(100, typeof(StatCellContent<Filter>))
                    .AddSubType(101, typeof(StatCellContent<ExpressionStat>));
                model.Add(typeof(IntRect), false).Add("X", "Y", "Width", "Height");
                AddFieldByField(model, typeof(DisplayOptions));

                isLoaded = true;
            }
        }

        /// <summary>
        /// Registers the type's [ProtoMember] fields one by one. protobuf-net's own scan of a type
        /// reads all its members, nested types included; DisplayOptions' description iterator is a
        /// nested type built on WPF's Inline, so that scan would load WPF.
        /// </summary>
        private static void AddFieldByField(RuntimeTypeModel model, Type type)
        {
            var metaType = model.Add(type, false);
            // MetaType's public Add takes member names and looks them up with GetMember, which
            // scans the nested types too; its Add(ValueMember) is not public.
            var addMember = typeof(MetaType).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(ValueMember) }, null);
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var attribute = field.GetCustomAttribute<ProtoMemberAttribute>();
                if (attribute == null)
                    continue;
                var isList = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                var itemType = isList ? field.FieldType.GetGenericArguments()[0] : null;
                addMember.Invoke(metaType, new object[]
                {
                    new ValueMember(model, type, attribute.Tag, field, field.FieldType, itemType, isList ? field.FieldType : null, attribute.DataFormat, null)
                    {
                        IsRequired = attribute.IsRequired
                    }
                });
            }
        }
    }
}
