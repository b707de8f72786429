/*
 * OCR search section: cameras and one plate string under license_plate, plus inherited day/night
 * and direction.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionOCR : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "license_plate")]
        public string LicensePlate { get; set; }
    }
}
