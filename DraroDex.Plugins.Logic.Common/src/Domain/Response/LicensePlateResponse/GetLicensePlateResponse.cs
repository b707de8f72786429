/*
 * Holds the result of a license-plate lookup. The response creates its body up front. The body
 * carries a list of plate details, three CSV file values and two counts. Each of these is bound to
 * a snake_case JSON key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse
{
    public class GetLicensePlateResponse : Common.DefaultResponse<LicensePlateInforResponse>
    {


        public GetLicensePlateResponse()
        {
            // Creating ResultBody here lets callers fill or read the body without a null check.
            // LicensePlateList is not created, so it stays null unless the JSON supplies it.
            this.ResultBody = new LicensePlateInforResponse();
        }
    }

    public class LicensePlateInforResponse
    {

        [JsonProperty(PropertyName = "license_plate_list")]
        public List<LicensePlateDetailResponse> LicensePlateList { get; set; }

        [JsonProperty(PropertyName = "license_plate_csvfile")]
        public string LicensePlateCSVFile { get; set; }
        /// <summary>
        /// Both counts arrive as strings, so parse them before doing any arithmetic or comparing
        /// them with LicensePlateList.Count.
        /// </summary>
        [JsonProperty(PropertyName = "total_count")]
        public string TotalCount { get; set; }

        [JsonProperty(PropertyName = "res_count")]
        public string ResCount { get; set; }

        /// <summary>
        /// OCRCSVFile binds to the key "genesis_csvfile", so a rename must keep this attribute or
        /// the value silently stops binding.
        /// </summary>
        [JsonProperty(PropertyName = "genesis_csvfile")]
        public string OCRCSVFile { get; set; }

        [JsonProperty(PropertyName = "container_csvfile")]
        public string ContainerCSVFile { get; set; }

    }

}
