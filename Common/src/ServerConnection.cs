using System;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// A PostgreSQL server to connect to. Its text is a connection string prefix that ends with a
    /// separator, so that "Database=..." can be appended to it (ConnectionExtensions.Open).
    /// </summary>
    [ProtoContract]
    public class ServerConnection
    {
        [ProtoMember(1)]
        public string Host { get; set; } = "127.0.0.1";

        [ProtoMember(2)]
        public int Port { get; set; } = 5432;

        [ProtoMember(3)]
        public string User { get; set; } = "postgres";

        [ProtoMember(4)]
        public string Password { get; set; } = string.Empty;

        public override string ToString()
        {
            var text = $"Host={Host};Port={Port};Username={User};";
            return string.IsNullOrEmpty(Password) ? text : text + $"Password={Password};";
        }

        public override bool Equals(object obj)
        {
            var other = obj as ServerConnection;
            return other != null && string.Equals(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ToString().ToLowerInvariant().GetHashCode();
        }
    }
}
