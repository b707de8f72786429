/*
 * A list entry whose display text and model names are read from the JSON keys "brand" and "model";
 * ValueText and ServerName keep their own names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class DataItem
    {
        //DisplayText
        [JsonProperty(PropertyName = "brand")]
        public string DisplayText { get; set; }

        [JsonProperty(PropertyName = "model")]
        public List<string> Models { get; set; }

        public string ValueText { get; set; }

        public string ServerName { get; set; } = null;
    }
}
