using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A value that is either the user's own (Custom) or taken from a saved template
    /// (TemplateId, 0 when none).
    /// </summary>
    [ProtoContract]
    public class Templatable<T> where T : class
    {
        [ProtoMember(1)]
        public T Custom;

        [ProtoMember(2)]
        public int TemplateId;

        public Templatable()
        {
        }

        public Templatable(T custom)
        {
            Custom = custom;
        }
    }
}
