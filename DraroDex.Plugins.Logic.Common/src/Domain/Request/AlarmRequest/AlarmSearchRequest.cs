/*
 * Alarm search request made of a date range, a sort order and one optional section per kind of
 * analytics. Each section carries its own camera list and filters. Under Json.NET's default
 * settings an unset section is written as null rather than left out, so a caller fills only the
 * sections it wants searched.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.AlarmRequest
{
    public class AlarmSearchRequest : BaseRequest
    {
        /// <summary>
        /// Both bounds are strings passed through unchanged. Nothing here checks their format or
        /// that DateFrom comes before DateTo.
        /// </summary>
        [JsonProperty(PropertyName = "date_from")]
        public string DateFrom { get; set; }

        [JsonProperty(PropertyName = "date_to")]
        public string DateTo { get; set; }

        /// <summary>
        /// Sort key and direction, sent under the hyphenated keys defined in SortData.
        /// </summary>
        [JsonProperty(PropertyName = "sort")]
        public SortData Sort { get; set; }

        [JsonProperty(PropertyName = "section_face")]
        public SectionFaceAlarmRequest SectionFace { get; set;}

        [JsonProperty(PropertyName = "section_people")]
        public SectionPeopleAlarmRequest SectionPeople { get; set; }

        [JsonProperty(PropertyName = "section_vehicle")]
        public SectionVehicleAlarmRequest SectionVehicle { get; set; }

        [JsonProperty(PropertyName = "section_sound")]
        public SectionSoundAlarmRequest SectionSound { get; set; }

        [JsonProperty(PropertyName = "section_aivmd")]
        public SectionAIVmdAlarmRequest SectionAIVMD { get; set; }

        [JsonProperty(PropertyName = "section_custom")]
        public SectionCustomAlarmRequest SectionCustom { get; set; }

        [JsonProperty(PropertyName = "section_anomaly")]
        public SectionAnomalyAlarmRequest SectionAnomaly { get; set; }

        [JsonProperty(PropertyName = "section_lpr")]
        public SectionLPRAlarmRequest SectionLPR { get; set; }

        /// <summary>
        /// The wire key is section_genesis while the property and type names say OCR. Renaming the
        /// property leaves the JSON unchanged, but changing the key changes what the receiver sees.
        /// </summary>
        [JsonProperty(PropertyName = "section_genesis")]
        public SectionOCRAlarmRequest SectionOCR { get; set; }

        [JsonProperty(PropertyName = "section_container")]
        public SectionContainerAlarmRequest SectionContainer { get; set; }

        //Counting
        [JsonProperty(PropertyName = "section_peoplecount")]
        public DraroDex.Plugins.Logic.Common.Cod.Request.SectionOccupancyAlarmRequest SectionOccupancy { get; set; }

        /// <summary>
        /// Free-text alarm filters, sent under section_freetext.
        /// </summary>
        [JsonProperty(PropertyName = "section_freetext")]
        public SectionAIFreeTextAlarmRequest SectionAIFreeText { get; set; }
    }
}
