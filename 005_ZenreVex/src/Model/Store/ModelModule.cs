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

                isLoaded = true;
            }
        }
    }
}
