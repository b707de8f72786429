/*
 * Describes a people matching list as JSON, adding cameras, a name, an image and appearance
 * filters to the shared fields of SectionSetRequest. Most appearance traits come as a single value
 * plus an exclude_*_select string. Hair, upper, lower and shoe colours also have *_multi lists,
 * while the bag colour has only the single value.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest
{
    public class SectionPeopleSetRequest : SectionSetRequest
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingListName { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string Image { get; set; }

        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "age")]
        public string Age { get; set; }

        [JsonProperty(PropertyName = "hair_style")]
        public string HairStyle { get; set; }

        [JsonProperty(PropertyName = "hair_color")]
        public string HairColor { get; set; }

        /// <summary>
        /// The exclude_*_select strings sit next to their colour fields. This class does not link
        /// or validate the pairs.
        /// </summary>
        [JsonProperty(PropertyName = "exclude_hair_color_select")]
        public string ExcludeHairColorSelect { get; set; }

        /// <summary>
        /// The property is HatType, but the JSON key is just "hat".
        /// </summary>
        [JsonProperty(PropertyName = "hat")]
        public string HatType { get; set; }

        [JsonProperty(PropertyName = "upper_garment")]
        public string UpperGarment { get; set; }

        [JsonProperty(PropertyName = "upper_color")]
        public string UpperColor { get; set; }

        [JsonProperty(PropertyName = "exclude_upper_color_select")]
        public string ExcludeUpperColorSelect { get; set; }

        [JsonProperty(PropertyName = "lower_garment")]
        public string LowerGarment { get; set; }

        [JsonProperty(PropertyName = "lower_color")]
        public string LowerColor { get; set; }

        [JsonProperty(PropertyName = "exclude_lower_color_select")]
        public string ExcludeLowerColorSelect { get; set; }

        [JsonProperty(PropertyName = "bag")]
        public string Bag { get; set; }

        [JsonProperty(PropertyName = "bag_color")]
        public string BagColor { get; set; }

        [JsonProperty(PropertyName = "exclude_bag_color_select")]
        public string ExcludeBagColorSelect { get; set; }

        [JsonProperty(PropertyName = "shoes_color")]
        public string ShoesColor { get; set; }

        [JsonProperty(PropertyName = "exclude_shoes_color_select")]
        public string ExcludeShoesColorSelect { get; set; }


        [JsonProperty(PropertyName = "sunglasses")]
        public string Sunglasses { get; set; }

        [JsonProperty(PropertyName = "face_mask")]
        public string FaceMask { get; set; }

        [JsonProperty(PropertyName = "beard")]
        public string Beard { get; set; }

        [JsonProperty(PropertyName = "day_night")]
        public string DayNight { get; set; }

        /// <summary>
        /// These lists go out alongside the single-colour strings above. Under Json.NET's default
        /// settings, a list left null is written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "hair_color_multi")]
        public List<string> HairColors { get; set; }

        [JsonProperty(PropertyName = "upper_color_multi")]
        public List<string> UpperColors { get; set; }

        [JsonProperty(PropertyName = "lower_color_multi")]
        public List<string> LowerColors { get; set; }

        [JsonProperty(PropertyName = "shoes_color_multi")]
        public List<string> ShoesColors { get; set; }

        /// <summary>
        /// Direction is a list rather than a single value, so several directions can be sent at
        /// once.
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public List<string> DirectionItems { get; set; }
        
    }
}
