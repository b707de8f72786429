/*
 * Thin wrappers over Json.NET's JsonConvert for reading and writing JSON; the one-argument
 * Serialize emits compact output without null members, and TryDeserialize reports failure instead
 * of throwing.
 */
using Newtonsoft.Json;

namespace SystemReports
{
    public static class Serializer
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static T Deserialize<T>(string json, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static string Serialize<T>(T @object, Formatting formatting)
        {
            return JsonConvert.SerializeObject(@object, formatting);
        }

        public static string Serialize<T>(T @object, JsonSerializerSettings settings)
        {
            return JsonConvert.SerializeObject(@object, settings);
        }

        public static string Serialize<T>(T @object)
        {
            var formatting = Formatting.None;
            // Null-valued members are omitted, so they read back as their defaults.
            return Serialize(@object, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Formatting = formatting });
        }

        /// <summary>
        /// Any exception, not only malformed JSON, yields false with T's default value.
        /// </summary>
        public static bool TryDeserialize<T>(string json, out T @object)
        {
            try
            {
                @object = Deserialize<T>(json);
                return true;
            }
            catch
            {
                @object = default;
                return false;
            }
        }
    }
}
