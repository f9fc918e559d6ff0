using System.Text.Json;
using System.Text.Json.Serialization;

namespace Common
{
    public static class JsonHelper
    {
        // Settings classes keep their values in public fields; computed (get-only) properties are left out.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyProperties = true,
            ReferenceHandler = ReferenceHandler.IgnoreCycles
        };

        /// <summary>The object's public fields and properties as JSON text, for the log.</summary>
        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Options);
        }
    }
}
