/*
 * Camera info query filtered by a list of server ids and a status string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class CameraInfoRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "srv_id")]
        public List<string> SrvId { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
    }
}
