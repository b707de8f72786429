/*
 * Carries the fields for adding, changing or deleting license plate entries: the plate number,
 * owner details, group, expiry, remarks and an image. It also holds three CSV file fields. All
 * values are strings serialized under snake_case keys on top of BaseRequest.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest
{
    public class SetLicensePlateRequest : BaseRequest
    {
        [JsonProperty(PropertyName = "license_plate_number")]
        public string LicensePlateNumber { get; set; }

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

        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }

        /// <summary>
        /// This string is passed through as given; no values are enforced here.
        /// </summary>
        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }

        [JsonProperty(PropertyName = "license_plate_csvfile")]
        public string LicensePlateCSVFile { get; set; }

        /// <summary>
        /// The property name differs from its JSON key. Only the attribute decides what the server
        /// receives, so keep it when renaming the property.
        /// </summary>
        [JsonProperty(PropertyName = "genesis_code_csvfile")]
        public string OCRCodeCSVFile { get; set; }

        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }

        [JsonProperty(PropertyName = "owner_city")]
        public string OwnerCity { get; set; }

        [JsonProperty(PropertyName = "owner_company")]
        public string OwnerCompany { get; set; }

        [JsonProperty(PropertyName = "app_type")]
        public string AppType { get; set; }

        [JsonProperty(PropertyName = "container_code_csvfile")]
        public string ContainerCodeCSVFile { get; set; }
    }
}
