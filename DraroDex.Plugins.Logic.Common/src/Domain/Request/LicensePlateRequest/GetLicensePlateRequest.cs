/*
 * Carries the filters for fetching license plate entries as snake_case JSON keys, added to
 * whatever BaseRequest contributes. Every field is a string, including the paging values and the
 * expire date, so no number or date format is checked here.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest
{
    public class GetLicensePlateRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "result_from ")]
        public string ResultFrom { get; set; }

        [JsonProperty(PropertyName = "result_count ")]
        public string ResultCount { get; set; }

        [JsonProperty(PropertyName = "license_plate_number")]
        public string LicensePlateNumber { get; set; }

        /// <summary>
        /// The C# casing differs from the key. Renaming the property leaves the wire name alone,
        /// but editing the attribute changes it.
        /// </summary>
        [JsonProperty(PropertyName = "plate_list_id")]
        public string PlateListID { get; set; }

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "issuing_entity")]
        public string IssuingEntity { get; set; }

        [JsonProperty(PropertyName = "owner_first_name")]
        public string OwnerFirstName { get; set; }

        [JsonProperty(PropertyName = "owner_last_name")]
        public string OwnerLastName { get; set; }

        [JsonProperty(PropertyName = "group_name")]
        public string GroupName { get; set; }

        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }

        [JsonProperty(PropertyName = "owner_city")]
        public string OwnerCity { get; set; }

        [JsonProperty(PropertyName = "owner_company")]
        public string OwnerCompany { get; set; }

        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }

        /// <summary>
        /// This flag is a string rather than a boolean, and its accepted values are not constrained
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "get_csvfile")]
        public string GetCSVFile { get; set; }
    }
}
