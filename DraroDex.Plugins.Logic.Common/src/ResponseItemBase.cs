/*
 * One detection from the reply: a class label, a confidence score and a pixel box, whose width and
 * height callers take as max minus min. It also holds an upper-body box that only the person items
 * use.
 */
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common
{
    public class ResponseItemBase
    {
        /// <summary>
        /// Compared with ClassificationDetect values to pick out people, faces, or cars and trucks.
        /// </summary>
        [JsonProperty(PropertyName = "label")]
        public int Lable { get; set; }

        [JsonProperty(PropertyName = "score")]
        public double Score { get; set; }

        [JsonProperty(PropertyName = "xmin")]
        public int XMin { get; set; }

        [JsonProperty(PropertyName = "ymin")]
        public int YMin { get; set; }

        [JsonProperty(PropertyName = "xmax")]
        public int XMax { get; set; }

        [JsonProperty(PropertyName = "ymax")]
        public int YMax { get; set; }

        /// <summary>
        /// Điểm tương quan lệch só hình dáng
        /// </summary>
        public double UpshotScore { get; set; }

        /// <summary>
        /// Tọa độ của khung người
        /// </summary>
        [JsonProperty(PropertyName = "upshot_xmin")]
        public int UpShotXMin { get; set; }

        [JsonProperty(PropertyName = "upshot_ymin")]
        public int UpShotYMin { get; set; }

        [JsonProperty(PropertyName = "upshot_xmax")]
        public int UpShotXMax { get; set; }

        /// <summary>
        /// Read by CreatePeopleDetectItem together with UpShotYMin to get the upper-body height.
        /// </summary>
        [JsonProperty(PropertyName = "upshot_ymax")]
        public int UpshotYMax { get; set; }
    }
}
