using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A saved, named value (border, font, background) that cells can refer to.
    /// </summary>
    [ProtoContract]
    public class Template<T> : MultiEntity where T : class
    {
        [ProtoMember(1)]
        public T Value;

        public Template()
        {
        }

        public Template(T entity)
        {
            Value = entity;
        }
    }
}
