/*
 * Base for the wrapped responses. It holds a status_body with a status string and a list of
 * per-server detail entries, plus helpers that serialize the runtime object, derived fields
 * included, to JSON. Body's constructor creates the detail list, so details serializes as [] when
 * empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Common
{
    public class BaseResponse
    {
        [JsonProperty(PropertyName = "status_body")]
        public Body StatusBody { get; set; }

        public BaseResponse()
        {
            StatusBody = new Body();
        }

        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public virtual string ToFormattedJson()
        {
            // This method serializes directly instead of calling ToJson, so an override of ToJson
            // does not change its output. The round trip through JToken only re-indents the text.
            return JToken.Parse(JsonConvert.SerializeObject(this)).ToString(formatting: Formatting.Indented);
        }
    }

    public class Body
    {
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "details")]
        public List<ItemDetails> Details { get; set; }

        public Body()
        {
            Details = new List<ItemDetails>();
        }
    }
}
