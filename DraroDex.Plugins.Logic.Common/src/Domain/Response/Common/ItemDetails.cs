/*
 * One entry in status_body.details: the server id it concerns, plus a code and a message, all as
 * strings.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Common
{
    public class ItemDetails
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string SrvId { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
