/*
 * Holds the reply for people matching entries. The response creates its body, but the body has no
 * constructor, so MatchingList is null until the JSON supplies "matching_list". Each entry extends
 * SectionGetResponse. It adds cameras, a thumbnail key, gender and age, and hair, upper, lower,
 * bag and shoe attributes, each with an exclude flag. It also has accessory flags, day or night,
 * and multi-colour lists. Entries carry per-image boxes in PeopleImageResponseItem, and direction
 * arrives as a list of strings.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse
{
    public class SectionPeopleGetResponse : DefaultResponse<SectionPeopleGetResponseBody>
    {
        public SectionPeopleGetResponse()
        {
            // Only the body is created here. MatchingList inside it is not, so check it for null
            // before enumerating.
            ResultBody = new SectionPeopleGetResponseBody();
        }
    }

    public class SectionPeopleGetResponseBody
    {
        /// <summary>
        /// result_count is an int, so a non-numeric value in the reply makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "result_count")]
        public int ResultCount { get; set; }
        [JsonProperty(PropertyName = "system_type")]
        public string SystemType { get; set; }

        /// <summary>
        /// No initialiser exists for this list, unlike the other section bodies. It stays null when
        /// "matching_list" is missing.
        /// </summary>
        [JsonProperty(PropertyName = "matching_list")]
        public List<SectionPeopleGetResponseItem> MatchingList { get; set; }
    }

    [System.Serializable]
    public class SectionPeopleGetResponseItem : SectionGetResponse
    {       

        /// <summary>
        /// Cameras and the other list properties below are not initialised, so any of them can be
        /// null when their key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }


        [JsonProperty(PropertyName = "matching_list_name")]
        public string MatchingListName { get; set; }

        /// <summary>
        /// The entry has its own thumbnail key, and each item in ImageIdList carries another one.
        /// </summary>
        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }


        [JsonProperty(PropertyName = "gender")]
        public string Gender { get; set; }

        [JsonProperty(PropertyName = "age")]
        public string Age { get; set; }

        [JsonProperty(PropertyName = "hair_style")]
        public string HairStyle { get; set; }

        [JsonProperty(PropertyName = "hair_color")]
        public string HairColor { get; set; }

        /// <summary>
        /// The exclude flags are strings, not bools. Compare them by their text value.
        /// </summary>
        [JsonProperty(PropertyName = "exclude_hair_color_select")]
        public string ExcludeHairColorSelect { get; set; }

        /// <summary>
        /// HatType binds to the key "hat". Keep the attribute when renaming, or the value stops
        /// binding.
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
        /// The multi lists sit beside the single-value colour strings such as HairColor and
        /// UpperColor. Both forms can be present in one reply, so read the one the caller needs.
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
        /// Each image here is a PeopleImageResponseItem with its own id, thumbnail key and bounding
        /// box.
        /// </summary>
        [JsonProperty(PropertyName = "image_id_list")]
        public List<PeopleImageResponseItem> ImageIdList { get; set; }


        /// <summary>
        /// Here "direction" is a list of strings, while the LPR and OCR entries read the same key
        /// as a single string.
        /// </summary>
        [JsonProperty(PropertyName = "direction")]
        public List<string> DirectionItems { get; set; }

    }

    /// <summary>
    /// Holds one image reference for a people entry. Its box position and size are kept as strings.
    /// </summary>
    public class PeopleImageResponseItem
    {
        [JsonProperty(PropertyName = "image_id")]
        public string ImageID { get; set; }

        [JsonProperty(PropertyName = "thumbnail_key")]
        public string ThumbnailKey { get; set; }

        /// <summary>
        /// Coordinates, width and height are text. Parse them before drawing or doing arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "people_coordinate_x")]
        public string PeopleCoordinateX { get; set; }

        [JsonProperty(PropertyName = "people_coordinate_y")]
        public string PeopleCoordinateY { get; set; }

        [JsonProperty(PropertyName = "people_width")]
        public string PeopleWidth { get; set; }

        [JsonProperty(PropertyName = "people_height")]
        public string PeopleHeight { get; set; }
    }

}
