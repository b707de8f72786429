using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace VMSManagedDevices.Serialization
{
    /// <summary>
    /// Reads and writes the configuration the server keeps for a device: one JSON object whose
    /// members are keyed by feature name (DeviceModelFeature), e.g. {"ChannelRtsp": {...}}.
    /// </summary>
    public class ConfigSerializer
    {
        public static readonly ConfigSerializer Default = new ConfigSerializer();

        private readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        /// <summary>
        /// The member stored under key, or default when the data is empty or has no such member.
        /// </summary>
        public T GetElement<T>(string data, string key)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return default(T);
            }

            var element = JObject.Parse(data)[key];
            if (element == null || element.Type == JTokenType.Null)
            {
                return default(T);
            }

            return element.ToObject<T>(JsonSerializer.Create(_settings));
        }

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }
    }
}
