/*
 * Plain JSON model of one license-plate list entry: its image, plate number, expiry and delete
 * type, country, issuing entity, owner, group and size fields, all strings mapped to snake_case
 * keys. It does not derive from BaseResponse, so serializing it yields only these keys, with no
 * status_body and no ToJson helper. The country goes under country, not country_code as in the LPR
 * set request. PlateListID uses the same plate_list_id key as the LPR alarm item and the plate
 * result body.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse
{
    public class LicensePlateDetailResponse
    {
        [JsonProperty(PropertyName = "plate_list_id")]
        public string PlateListID { get; set; }
        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }
        [JsonProperty(PropertyName = "license_plate_number")]
        public string LicensePlateNumber { get; set; }
        [JsonProperty(PropertyName = "expire_date")]
        public string ExpireDate { get; set; }
        [JsonProperty(PropertyName = "delete_type")]
        public string DeleteType { get; set; }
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
        [JsonProperty(PropertyName = "remarks")]
        public string Remarks { get; set; }
        [JsonProperty(PropertyName = "size_code")]
        public string SizeCode { get; set; }
        [JsonProperty(PropertyName = "owner_city")]
        public string OwnerCity { get; set; }
        [JsonProperty(PropertyName = "owner_company")]
        public string OwnerCompany { get; set; }
    }
}
