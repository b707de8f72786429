/*
 * Serializes derived request objects to JSON with Newtonsoft.Json, leaving out properties whose
 * value is null, as either compact or indented text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    public abstract class BaseRequest
    {
        /// <summary>
        /// Json setting
        /// </summary>
        private readonly JsonSerializerSettings jsonSetting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };

        /// <summary>
        /// 生成Json字符
        /// </summary>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, jsonSetting);
        }

        /// <summary>
        /// 生成格式化的Json字符
        /// </summary>
        public virtual string ToFormatedJson()
        {
            // Re-parses the compact output into a JToken only to write it out indented, so both
            // methods leave out the same null properties.
            return JToken.Parse(JsonConvert.SerializeObject(this, jsonSetting)).ToString(Formatting.Indented);
        }
    }
}
