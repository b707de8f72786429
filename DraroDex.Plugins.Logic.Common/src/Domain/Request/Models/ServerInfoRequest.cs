/*
 * Server info query with a status string and a date-time string, neither of which is parsed or
 * checked here.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class ServerInfoRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "datetime")]
        public string Datetime { get; set; }
    }
}
