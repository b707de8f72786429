/*
 * Describes an image analysis reply: a version string, a result string and the detected objects
 * under the object key. Each object carries an integer label, a score, and an integer box given by
 * its min and max x and y. It also carries a second score and box under upshot_ keys with the same
 * shape.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class AnalyticImageResponse
    {
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
        [JsonProperty(PropertyName = "result")]
        public string Result { get; set; }
        /// <summary>
        /// Stays null when the object key is absent, since no list is created here.
        /// </summary>
        [JsonProperty(PropertyName = "object")]
        public List<AnalyticImageItemResponse> AnalyticThumbnails { get; set; }
    }


    public class AnalyticImageItemResponse
    {
        /// <summary>
        /// The C# name Lable maps to the JSON key label.
        /// </summary>
        [JsonProperty(PropertyName = "label")]
        public int Lable { get; set; }
        [JsonProperty(PropertyName = "score")]
        public double Score { get; set; }
        [JsonProperty(PropertyName = "xmax")]
        public int XMax { get; set; }
        [JsonProperty(PropertyName = "xmin")]
        public int XMin { get; set; }
        [JsonProperty(PropertyName = "ymax")]
        public int YMax { get; set; }
        [JsonProperty(PropertyName = "ymin")]
        public int YMin { get; set; }
        /// <summary>
        /// The upshot_ score and box are read independently of the first box; nothing here checks
        /// one against the other.
        /// </summary>
        [JsonProperty(PropertyName = "upshot_score")]
        public double UpshotScore { get; set; }
        [JsonProperty(PropertyName = "upshot_xmin")]
        public int UpShotXMin { get; set; }
        [JsonProperty(PropertyName = "upshot_ymin")]
        public int UpShotYMin { get; set; }
        [JsonProperty(PropertyName = "upshot_xmax")]
        public int UpShotXMax { get; set; }
        [JsonProperty(PropertyName = "upshot_ymax")]
        public int UpshotYMax { get; set; }
    }
}
