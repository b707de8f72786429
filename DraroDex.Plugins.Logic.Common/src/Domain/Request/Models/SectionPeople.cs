/*
 * Person attribute search section. Each attribute (gender, age, hair style and colour, hat, upper
 * and lower garment and colour, bag and bag colour, shoe colour, sunglasses, face mask, beard) is
 * a list of selected values paired with its own similarity string. Beyond these filters it carries
 * body boxes, a base64 search thumbnail, object and camera ids, a shot time and free-text entries,
 * and it inherits day/night and direction from SectionSearch. Every value is a string or a list of
 * strings, so no range or format is enforced here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Request.Models
{
    public class SectionPeople : SectionSearch
    {
        [JsonProperty(PropertyName = "cameras")]
        public List<CameraSectionItem> Cameras { get; set; }

        /// <summary>
        /// Attribute filters are lists so that several values can be chosen at once. Under Json.NET
        /// defaults a list left null is written as null rather than omitted.
        /// </summary>
        [JsonProperty(PropertyName = "gender")]
        public List<string> Gender { get; set; }

        [JsonProperty(PropertyName = "age")]
        public List<string> Age { get; set; }

        [JsonProperty(PropertyName = "hair_style")]
        public List<string> HairStyle { get; set; }

        [JsonProperty(PropertyName = "hair_color")]
        public List<string> HairColor { get; set; }

        /// <summary>
        /// Each exclude flag is a single string beside the colour list it applies to: hair, upper,
        /// lower, bag and shoe colours each have one.
        /// </summary>
        [JsonProperty(PropertyName = "exclude_hair_color_select")]
        public string ExcludeHairColorSelect { get; set; }

        [JsonProperty(PropertyName = "hat")]
        public List<string> HatTypes { get; set; }

        [JsonProperty(PropertyName = "upper_garment")]
        public List<string> UpperGarment { get; set; }

        [JsonProperty(PropertyName = "upper_color")]
        public List<string> UpperColor { get; set; }

        [JsonProperty(PropertyName = "exclude_upper_color_select")]
        public string ExcludeUpperColorSelect { get; set; }

        [JsonProperty(PropertyName = "lower_garment")]
        public List<string> LowerGarment { get; set; }

        [JsonProperty(PropertyName = "lower_color")]
        public List<string> LowerColor { get; set; }

        [JsonProperty(PropertyName = "exclude_lower_color_select")]
        public string ExcludeLowerColorSelect { get; set; }

        [JsonProperty(PropertyName = "bag")]
        public List<string> Bag { get; set; }

        [JsonProperty(PropertyName = "bag_color")]
        public List<string> BagColor { get; set; }

        [JsonProperty(PropertyName = "exclude_bag_color_select")]
        public string ExcludeBagColorSelect { get; set; }

        [JsonProperty(PropertyName = "shoes_color")]
        public List<string> ShoesColor { get; set; }

        [JsonProperty(PropertyName = "exclude_shoes_color_select")]
        public string ExcludeShoesColorSelect { get; set; }

        [JsonProperty(PropertyName = "sunglasses")]
        public List<string> Sunglasses { get; set; }

        [JsonProperty(PropertyName = "face_mask")]
        public List<string> FaceMask { get; set; }

        /// <summary>
        /// The property named Bread is serialized under the key beard, matching beard_similarity
        /// below.
        /// </summary>
        [JsonProperty(PropertyName = "beard")]
        public List<string> Bread { get; set; }

        /// <summary>
        /// There is one similarity string per attribute, from gender through beard, each separate
        /// from the overall Similarity further down. None of them is converted to a number here.
        /// </summary>
        [JsonProperty(PropertyName = "gender_similarity")]
        public string GenderSimilarity { get; set; }

        [JsonProperty(PropertyName = "age_similarity")]
        public string AgeSimilarity { get; set; }

        [JsonProperty(PropertyName = "hair_style_similarity")]
        public string HairStyleSimilarity { get; set; }

        [JsonProperty(PropertyName = "hair_color_similarity")]
        public string HairColorSimilarity { get; set; }

        [JsonProperty(PropertyName = "hat_similarity")]
        public string HatSimilarity { get; set; }

        [JsonProperty(PropertyName = "upper_garment_similarity")]
        public string UpperGarmentSimilarity { get; set; }

        [JsonProperty(PropertyName = "upper_color_similarity")]
        public string UpperColorSimilarity { get; set; }

        [JsonProperty(PropertyName = "lower_garment_similarity")]
        public string LowerGarmentSimilarity { get; set; }

        [JsonProperty(PropertyName = "lower_color_similarity")]
        public string LowerColorSimilarity { get; set; }

        [JsonProperty(PropertyName = "bag_similarity")]
        public string BagSimilarity { get; set; }

        [JsonProperty(PropertyName = "bag_color_similarity")]
        public string BagColorSimilarity { get; set; }

        [JsonProperty(PropertyName = "shoes_color_similarity")]
        public string ShoesColorSimilarity { get; set; }

        [JsonProperty(PropertyName = "sunglasses_similarity")]
        public string SunglassesSimilarity { get; set; }

        [JsonProperty(PropertyName = "face_mask_similarity")]
        public string FaceMaskSimilarity { get; set; }

        [JsonProperty(PropertyName = "beard_similarity")]
        public string BeardSimilarity { get; set; }

        /// <summary>
        /// Sent as a string under face_recognition, not as a boolean.
        /// </summary>
        [JsonProperty(PropertyName = "face_recognition")]
        public string FaceRecognition { get; set; }

        /// <summary>
        /// The upperbody1_ fields give the first upper-body box as x, y, width and height strings.
        /// The wholebody1_ fields that follow give a whole-body box in the same form.
        /// </summary>
        [JsonProperty(PropertyName = "upperbody1_coordinate_x")]
        public string Upperbody1CoordinateX { get; set; }

        [JsonProperty(PropertyName = "upperbody1_coordinate_y")]
        public string Upperbody1CoordinateY { get; set; }

        [JsonProperty(PropertyName = "upperbody1_width")]
        public string Upperbody1Width { get; set; }

        [JsonProperty(PropertyName = "upperbody1_height")]
        public string Upperbody1Height { get; set; }

        [JsonProperty(PropertyName = "wholebody1_coordinate_x")]
        public string Wholebody1CoordinateX { get; set; }

        [JsonProperty(PropertyName = "wholebody1_coordinate_y")]
        public string Wholebody1CoordinateY { get; set; }

        [JsonProperty(PropertyName = "wholebody1_width")]
        public string Wholebody1Width { get; set; }

        [JsonProperty(PropertyName = "wholebody1_height")]
        public string Wholebody1Height { get; set; }

        /// <summary>
        /// Overall similarity, separate from the per-attribute similarity values above.
        /// </summary>
        [JsonProperty(PropertyName = "similarity")]
        public string Similarity { get; set; }

        //Body thumbnail
        [JsonProperty(PropertyName = "search_thumbnail")]
        public string Base64SearchThumbnail { get; set; }

        /// <summary>
        /// The wholebody_ box without a number goes with search_thumbnail above and is a different
        /// set of keys from the wholebody1_ box.
        /// </summary>
        [JsonProperty(PropertyName = "wholebody_coordinate_x")]
        public string WholebodyCoordinateX { get; set; }

        [JsonProperty(PropertyName = "wholebody_coordinate_y")]
        public string WholebodyCoordinateY { get; set; }

        [JsonProperty(PropertyName = "wholebody_width")]
        public string WholebodyWidth { get; set; }

        [JsonProperty(PropertyName = "wholebody_height")]
        public string WholebodyHeight { get; set; }

        /// <summary>
        /// A single object id, followed by a shot time and one camera id, all kept apart from the
        /// Cameras list at the top.
        /// </summary>
        [JsonProperty(PropertyName = "object_id")]
        public string ObjectID { get; set; }

        /// <summary>
        /// Timestamp of shot date
        /// </summary>
        [JsonProperty(PropertyName = "shot_date_time")]
        public string ShotDateTime { get; set; }

        [JsonProperty(PropertyName = "camera_id")]
        public string CameraID { get; set; }

        /// <summary>
        /// Free-text matching entries under the key vlm, the same key SectionFreeText and
        /// SectionVehicle use.
        /// </summary>
        [JsonProperty(PropertyName = "vlm")]
        public List<FreeTextSectionItem> FreeTextMatching { get; set; }
    }
}
