/*
 * Serializes request objects to JSON with Newtonsoft. The shared settings leave out null
 * properties and would reject unknown members if they were used for reading. ToFormatedJson
 * serializes with the same settings, parses the result again and writes it out indented.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraroDex.Plugins.Logic.Common
{
    public abstract class BaseRequest
    {
        private readonly JsonSerializerSettings jsonSetting = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Error
        };

        ///Json default
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, jsonSetting);
        }
        /// Json format
        public virtual string ToFormatedJson()
        {
            var jsonObj = JToken.Parse(JsonConvert.SerializeObject(this,
                jsonSetting)).ToString(Newtonsoft.Json.Formatting.Indented);
            return jsonObj;
        }
    }
}
