/*
 * Holds one person's appearance attributes as read from JSON by Newtonsoft.Json, with each
 * property bound to a snake_case key through JsonProperty. Almost every attribute is plain text.
 * Hair, upper, lower, bag and shoe colors also come as a list under a matching "_multi" key beside
 * the single value. A key missing from the JSON leaves its property null, since no defaults are
 * set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    public class PeopleAttributeResponseItem
    {
        /// <summary>
        /// The thumbnail arrives as a Base64 string and is not decoded here.
        /// </summary>
        [JsonProperty(PropertyName = "thumbnail_image")]
        public string Base64ThumbnailImage { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "age")]
        public string Age { get; set; }

        [JsonProperty(PropertyName = "hair_style")]
        public string HairStyle { get; set; }

        [JsonProperty(PropertyName = "hair_color")]
        public string HairColor { get; set; }

        [JsonProperty(PropertyName = "hair_color_multi")]
        public List<string> HairColors { get; set; }

        /// <summary>
        /// The JSON key is "hat" while the property is HatType; the value stays the raw string.
        /// </summary>
        [JsonProperty(PropertyName = "hat")]
        public string HatType { get; set; }

        [JsonProperty(PropertyName = "upper_garment")]
        public string UpperGarment { get; set; }

        [JsonProperty(PropertyName = "upper_color")]
        public string UpperColor { get; set; }

        [JsonProperty(PropertyName = "upper_color_multi")]
        public List<string> UpperColors { get; set; }

        [JsonProperty(PropertyName = "lower_garment")]
        public string LowerGarment { get; set; }

        [JsonProperty(PropertyName = "lower_color")]
        public string LowerColor { get; set; }

        [JsonProperty(PropertyName = "lower_color_multi")]
        public List<string> LowerColors { get; set; }

        [JsonProperty(PropertyName = "bag")]
        public string Bag { get; set; }

        [JsonProperty(PropertyName = "bag_color")]
        public string BagColor { get; set; }

        [JsonProperty(PropertyName = "bag_color_multi")]
        public List<string> BagColors { get; set; }
        /// <summary>
        /// Shoes carry colors only: no shoe type key sits beside shoes_color and shoes_color_multi.
        /// </summary>
        [JsonProperty(PropertyName = "shoes_color")]
        public string ShoesColor { get; set; }
        [JsonProperty(PropertyName = "shoes_color_multi")]
        public List<string> ShoesColors { get; set; }

        [JsonProperty(PropertyName = "sunglasses")]
        public string Sunglasses { get; set; }

        [JsonProperty(PropertyName = "face_mask")]
        public string FaceMask { get; set; }

        [JsonProperty(PropertyName = "beard")]
        public string Beard { get; set; }
    }
}
