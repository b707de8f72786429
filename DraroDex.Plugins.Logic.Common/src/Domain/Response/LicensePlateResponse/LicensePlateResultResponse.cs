/*
 * Reply to a license-plate request: the usual status_body plus a result_body that holds only
 * plate_list_id. The constructor creates that body, so it is non-null right after construction.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse
{
    public class LicensePlateResultResponse : DefaultResponse<LicensePlateResultBody>
    {
        public LicensePlateResultResponse()
        {
            ResultBody = new LicensePlateResultBody();
        }
    }

    public class LicensePlateResultBody
    {
        [JsonProperty(PropertyName = "plate_list_id")]
        public string PlateListID { get; set; }
    }
}
