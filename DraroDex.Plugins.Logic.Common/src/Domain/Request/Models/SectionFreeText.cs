/*
 * Free-text search section: cameras plus a list of matching entries sent under the key vlm, along
 * with inherited day/night and direction.
 */
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionFreeText : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "vlm")]
        public List<FreeTextSectionItem> FreeTextMatching { get; set; }
    }
}
