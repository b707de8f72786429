/*
 * Carries one AI server connection's settings as a JSON object whose keys match the property names
 * exactly. It holds the server name, address, HTTP and HTTPS ports, credentials, status and
 * version texts, and two booleans.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Common
{
    public class AIConnectionSetting
    {
        [JsonProperty(PropertyName = "ServerName")]
        public string ServerName { get; set; }
        [JsonProperty(PropertyName = "IPAddress")]
        public string IPAddress { get; set; }
        /// <summary>
        /// Ports are kept as strings, so a caller that needs a number must parse them. An empty or
        /// non-numeric value is not rejected here.
        /// </summary>
        [JsonProperty(PropertyName = "HttpPort")]
        public string HttpPort { get; set; }
        [JsonProperty(PropertyName = "HttpsPort")]
        public string HttpsPort { get; set; }
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        /// <summary>
        /// Salt and Password are separate strings; this class neither derives nor checks either
        /// one.
        /// </summary>
        [JsonProperty(PropertyName = "Salt")]
        public string Salt { get; set; }
        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }
        [JsonProperty(PropertyName = "StatusConnection")]
        public string StatusConnection  { get; set; }
        [JsonProperty(PropertyName = "WebAccess")]
        public string WebAccess { get; set; }
        [JsonProperty(PropertyName = "Version")]
        public string Version { get; set; }
        [JsonProperty(PropertyName = "MultiAISoftVersion")]
        public string MultiAISoftVersion { get; set; }
        /// <summary>
        /// These are the only non-string members. When absent from the JSON, they deserialize to
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "HttpCheck")]
        public bool HttpCheck { get; set; }
        [JsonProperty(PropertyName = "HttpsCheck")]
        public bool HttpsCheck { get; set; }
    }
}
