/*
 * Describes the JSON body of a request that fetches matching data for one server. Json.NET
 * attributes map each C# property to its snake_case key. GetMatchingRequests carries the server id
 * and one object per detection section, and each section type holds its own filters. Json.NET
 * walks from the top object into whichever sections are set. Every scalar, including offsets and
 * counts, is a string, so nothing here checks that a value parses as a number; that is left to
 * whoever fills or reads these objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    /// <summary>
    /// Under Json.NET's default settings, a section left null is still written, as a JSON null
    /// under its key.
    /// </summary>
    public class GetMatchingRequests : BaseRequest
    {
        [JsonProperty(PropertyName = "srv_id")]
        public string SrvId { get; set; }

        [JsonProperty(PropertyName = "section_face")]
        public SectionFaceGetRequest SectionFace { get; set; }

        [JsonProperty(PropertyName = "section_people")]
        public SectionPeopleGetRequest SectionPeople { get; set; }

        [JsonProperty(PropertyName = "section_vehicle")]
        public SectionVehicleGetRequest SectionVehicle { get; set; }

        [JsonProperty(PropertyName = "section_lpr")]
        public SectionLPRGetRequest SectionLPR { get; set; }

        /// <summary>
        /// The OCR section travels under the section_genesis key, so code reading the raw JSON must
        /// look for that name.
        /// </summary>
        [JsonProperty(PropertyName = "section_genesis")]
        public SectionOCRGetRequest SectionOCR { get; set; }

        [JsonProperty(PropertyName = "section_container")]
        public SectionContainerGetRequest SectionContainer { get; set; }
    }

    /// <summary>
    /// The container, LPR and OCR get-sections use the same three keys: a matching type, the list
    /// ids to fetch, and the CSV flag, which is also passed as a string.
    /// </summary>
    public class SectionContainerGetRequest
    {
        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }
        [JsonProperty(PropertyName = "matching_list_id")]
        public List<string> MatchingListId { get; set; }
        [JsonProperty(PropertyName = "get_csvfile")]
        public string GetCSVFile { get; set; }
    }
    
    public class SectionFaceGetRequest
    {
        [JsonProperty(PropertyName = "search_type")]
        public string SearchType { get; set; }

        /// <summary>
        /// The paging offset and page size are strings here, and they use underscore keys.
        /// </summary>
        [JsonProperty(PropertyName = "result_from")]
        public string Result_From { get; set; }

        [JsonProperty(PropertyName = "result_count")]
        public string Result_Count { get; set; }

        /// <summary>
        /// Each entry carries an op, a column, a comparison, a value and min/max strings, and
        /// Json.NET writes the entries in list order.
        /// </summary>
        [JsonProperty(PropertyName = "cond")]
        public List<SectionFaceItemGetRequest> Cond { get; set; }

        [JsonProperty(PropertyName = "image_feature")]
        public string ImageFeature { get; set; }
    }
    
    public class SectionFaceItemGetRequest
    {
        [JsonProperty(PropertyName = "op")]
        public string OptionSearch { get; set; }

        [JsonProperty(PropertyName = "column")]
        public string ColumnSearch { get; set; }

        [JsonProperty(PropertyName = "comp")]
        public string Comp { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "min")]
        public string Min { get; set; }

        [JsonProperty(PropertyName = "max")]
        public string Max { get; set; }
    }

    public class SectionLPRGetRequest
    {
        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }
        [JsonProperty(PropertyName = "matching_list_id")]
        public List<string> MatchingListId { get; set; }
        [JsonProperty(PropertyName = "get_csvfile")]
        public string GetCSVFile { get; set; }
    }
    
    public class SectionOCRGetRequest
    {
        [JsonProperty(PropertyName = "matching_type")]
        public string MatchingType { get; set; }
        [JsonProperty(PropertyName = "matching_list_id")]
        public List<string> MatchingListId { get; set; }
        [JsonProperty(PropertyName = "get_csvfile")]
        public string GetCSVFile { get; set; }
    }
    
    public class SectionPeopleGetRequest
    {
        [JsonProperty(PropertyName = "registered_date_time")]
        public string RegisteredDateTime { get; set; }

        [JsonProperty(PropertyName = "count")]
        public string Count { get; set; }
    }
    
    /// <summary>
    /// This class has no JsonProperty attributes, so Json.NET uses the property names themselves as
    /// keys. That yields the same registered_date_time and count keys as the people section.
    /// </summary>
    public class SectionVehicleGetRequest
    {
        public string registered_date_time { get; set; }

        public string count { get; set; }
    }
}
