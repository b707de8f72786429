/*
 * Detector reply parsed from pipe JSON; the object array becomes ListThumbnail, which callers
 * treat as no detections when it is null or empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common
{
    public class ResponseBase
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "result")]
        public string Result { get; set; }

        [JsonProperty(PropertyName = "object")]
        public List<ResponseItemBase> ListThumbnail { get; set; }
    }
}
