/*
 * Holds the search_session_id string that identifies a search session.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.Models
{
    public class SearchSession
    {
        [JsonProperty(PropertyName = "search_session_id")]
        public string SessionId { get; set; }
    }
}
