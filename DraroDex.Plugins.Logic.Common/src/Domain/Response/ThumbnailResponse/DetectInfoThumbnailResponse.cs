/*
 * Defines the JSON shapes of a detection thumbnail result, and converts the vehicle-flavoured
 * response into the general ThumbnailResponse. VehicleThumbnailResponse creates its
 * DetectInfoVehicleThumbnailResponse result body when it is constructed.
 * ConvertToDetectInfoThumbnailResponse then copies the status and the result members one at a time
 * into a new ThumbnailResponse. DetectInfoVehicleThumbnailResponse and DetectInfoThumbnailResponse
 * declare the same members under the same Newtonsoft.Json key names. The small classes below map
 * each attribute key, such as a colour or an age range, to a string value. Vehicle type and colour
 * reach JSON only through untyped object members, because the typed vehicle members are marked
 * JsonIgnore.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse
{
    /// <summary>
    /// Response envelope whose result body is typed as DetectInfoVehicleThumbnailResponse;
    /// StatusBody and ResultBody come from the DefaultResponse base.
    /// </summary>
    public class VehicleThumbnailResponse : DefaultResponse<DetectInfoVehicleThumbnailResponse>
    {
        /// <summary>
        /// Creates the result body at once, so ConvertToDetectInfoThumbnailResponse and any caller
        /// can read ResultBody members without a null check first. If a deserializer or caller
        /// later replaces ResultBody with null, the conversion fails on its first ResultBody
        /// access.
        /// </summary>
        public VehicleThumbnailResponse()
        {
            ResultBody = new DetectInfoVehicleThumbnailResponse();
        }
        /// <summary>
        /// Builds a new ThumbnailResponse and assigns this instance's status and result members to
        /// it one by one. Reference-type members such as the lists and nested objects are assigned,
        /// not cloned, so both responses share those instances afterwards. HatTypes, VehicleTypes
        /// and VehicleColors are not assigned here, so the result keeps whatever the new object
        /// holds for them.
        /// </summary>
        public ThumbnailResponse ConvertToDetectInfoThumbnailResponse()
        {

            // Every assignment below dereferences t.ResultBody, so it must be non-null as soon as
            // ThumbnailResponse is constructed, or the method throws NullReferenceException.
            var t = new ThumbnailResponse();
            // The status object is shared by reference, so a later change to it through either
            // response is seen by both.
            t.StatusBody = this.StatusBody;
            // Only the thumbnail image is guarded. A null image leaves the target's existing value
            // in place, while every later member is copied even when it is null.
            if (this.ResultBody.ThumbnailImage != null)
            {
                t.ResultBody.ThumbnailImage = this.ResultBody.ThumbnailImage;
            }
            // The attribute lists from here to Beards are copied as list references, so adding or
            // removing entries through either response changes the same list.
            t.ResultBody.Genders = this.ResultBody.Genders;
            t.ResultBody.Ages = this.ResultBody.Ages;
            t.ResultBody.HairStyles = this.ResultBody.HairStyles;
            t.ResultBody.HairColors = this.ResultBody.HairColors;
            t.ResultBody.UpperGarments = this.ResultBody.UpperGarments;
            t.ResultBody.UpperColors = this.ResultBody.UpperColors;
            t.ResultBody.LowerGarments = this.ResultBody.LowerGarments;
            t.ResultBody.LowerColors = this.ResultBody.LowerColors;
            t.ResultBody.Bags = this.ResultBody.Bags;
            t.ResultBody.BagColors = this.ResultBody.BagColors;
            t.ResultBody.ShoesColors = this.ResultBody.ShoesColors;
            t.ResultBody.Sunglasses = this.ResultBody.Sunglasses;
            t.ResultBody.FaceMasks = this.ResultBody.FaceMasks;
            t.ResultBody.Beards = this.ResultBody.Beards;
            // The whole-body, upper-body and face values are plain strings, so copying them needs
            // no further handling.
            t.ResultBody.WholeBody = this.ResultBody.WholeBody;
            t.ResultBody.UpperBody = this.ResultBody.UpperBody;
            t.ResultBody.Face = this.ResultBody.Face;
            // The recommended-size list is shared by reference, like the attribute lists above.
            t.ResultBody.RecommendedSize = this.ResultBody.RecommendedSize;
            t.ResultBody.Daynight = this.ResultBody.Daynight;
            t.ResultBody.Direction = this.ResultBody.Direction;
            // Object id and likelihood are copied as they are; a null Likelihood stays null in the
            // target.
            t.ResultBody.GraphicsObjectID = this.ResultBody.GraphicsObjectID;
            t.ResultBody.Likelihood = this.ResultBody.Likelihood;
            // The licence plate number, country and issuing-entity objects are shared by reference
            // rather than duplicated.
            t.ResultBody.LicensePlateNumber = this.ResultBody.LicensePlateNumber;
            t.ResultBody.LicensePlateCountry = this.ResultBody.LicensePlateCountry;
            t.ResultBody.LicensePlateState = this.ResultBody.LicensePlateState;
            t.ResultBody.PlateState = this.ResultBody.PlateState;
            // Brand and model objects are shared by reference, like the licence plate objects.
            t.ResultBody.VehicleBrand = this.ResultBody.VehicleBrand;
            t.ResultBody.VehicleModel = this.ResultBody.VehicleModel;
            // Both the JsonIgnore typed vehicle members and the untyped object members are copied,
            // so the target keeps whichever form was filled in.
            t.ResultBody.VehicleColor = this.ResultBody.VehicleColor;
            t.ResultBody.VehicleType = this.ResultBody.VehicleType;
            t.ResultBody.VehicleColorObject = this.ResultBody.VehicleColorObject;
            t.ResultBody.VehicleTypeObject = this.ResultBody.VehicleTypeObject;
            // The size, country and owner strings close the copy; their null values carry across
            // unchanged.
            t.ResultBody.SizeCode = this.ResultBody.SizeCode;
            t.ResultBody.CountryCode = this.ResultBody.CountryCode;
            t.ResultBody.OwnerCity = this.ResultBody.OwnerCity;
            t.ResultBody.OwnerCompany = this.ResultBody.OwnerCompany;
            // The returned object is new, but it holds references to this response's status and
            // nested result objects.
            return t;
        }
    }

    /// <summary>
    /// Result body of a vehicle thumbnail response. Newtonsoft.Json fills each member from the
    /// snake_case key in its attribute, and a key that is absent from the input leaves the member
    /// null.
    /// </summary>
    public class DetectInfoVehicleThumbnailResponse
    {
        /// <summary>
        /// Thumbnail image string, copied by the conversion only when it is non-null.
        /// </summary>
        [JsonProperty(PropertyName = "thumbnail_image")]
        public string ThumbnailImage { get; set; }


        /// <summary>
        /// Each attribute list holds objects whose members are keyed by category name, such as male
        /// and female for gender.
        /// </summary>
        [JsonProperty(PropertyName = "gender")]
        public List<GenderThumbnailResponse> Genders { get; set; }
        [JsonProperty(PropertyName = "age")]
        public List<AgeThumbnailResponse> Ages { get; set; }
        [JsonProperty(PropertyName = "hair_style")]
        public List<HairStyleThumbnailResponse> HairStyles { get; set; }
        [JsonProperty(PropertyName = "hair_color")]
        public List<HairColorThumbnailResponse> HairColors { get; set; }
        /// <summary>
        /// The hat list is declared here but is not copied by ConvertToDetectInfoThumbnailResponse.
        /// </summary>
        [JsonProperty(PropertyName = "hat")]
        public List<HatTypeThumbnailResponse> HatTypes { get; set; }
        [JsonProperty(PropertyName = "upper_garment")]
        public List<UpperGarmentThumbnailResponse> UpperGarments { get; set; }
        [JsonProperty(PropertyName = "upper_color")]
        public List<UpperColorThumbnailResponse> UpperColors { get; set; }
        [JsonProperty(PropertyName = "lower_garment")]
        public List<LowerGarmentThumbnailResponse> LowerGarments { get; set; }
        [JsonProperty(PropertyName = "lower_color")]
        public List<LowerColorThumbnailResponse> LowerColors { get; set; }
        [JsonProperty(PropertyName = "bag")]
        public List<BagThumbnailResponse> Bags { get; set; }
        [JsonProperty(PropertyName = "bag_color")]
        public List<BagColorThumbnailResponse> BagColors { get; set; }
        [JsonProperty(PropertyName = "shoes_color")]
        public List<ShoesColorThumbnailResponse> ShoesColors { get; set; }
        [JsonProperty(PropertyName = "sunglasses")]
        public List<SunglassesThumbnailResponse> Sunglasses { get; set; }
        [JsonProperty(PropertyName = "face_mask")]
        public List<FaceMasksThumbnailResponse> FaceMasks { get; set; }
        [JsonProperty(PropertyName = "beard")]
        public List<BeardThumbnailResponse> Beards { get; set; }
        /// <summary>
        /// Whole body, upper body and face are single strings rather than lists.
        /// </summary>
        [JsonProperty(PropertyName = "whole_body")]
        public string WholeBody { get; set; }
        [JsonProperty(PropertyName = "upper_body")]
        public string UpperBody { get; set; }
        [JsonProperty(PropertyName = "face")]
        public string Face { get; set; }
        /// <summary>
        /// The typed vehicle type and colour lists are marked JsonIgnore, so they are neither read
        /// from nor written to JSON and can only be filled in code.
        /// </summary>
        [JsonIgnore]
        public List<VehicleTypeThumbnailResponse> VehicleTypes { get; set; }
        [JsonIgnore]
        public List<VehicleColorThumbnailResponse> VehicleColors { get; set; }

        [JsonProperty(PropertyName = "recommended_size")]
        public List<RecommendedSizeThumbnailResponse> RecommendedSize { get; set; }
        /// <summary>
        /// Day or night value, kept as a raw string under the day_night key.
        /// </summary>
        [JsonProperty(PropertyName = "day_night")]
        public string Daynight { get; set; }

        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }

        /// <summary>
        /// Object id, read from and written to the object_id key.
        /// </summary>
        [JsonProperty(PropertyName = "object_id")]
        public string GraphicsObjectID { get; set; }

        /// <summary>
        /// Nullable, so a missing likelihood key stays null instead of becoming 0.
        /// </summary>
        [JsonProperty(PropertyName = "likelihood")]
        public double? Likelihood { get; set; }

        [JsonProperty(PropertyName = "license_plate_number")]
        public LicensePlateNumberThumbnailResponse LicensePlateNumber { get; set; }
        [JsonProperty(PropertyName = "license_plate_country")]
        public LicensePlateCountryThumbnailResponse LicensePlateCountry { get; set; }
        /// <summary>
        /// Mapped to the key license_Issuing_entity with that exact capitalisation. Newtonsoft.Json
        /// writes the key as spelled and matches it case-insensitively when reading.
        /// </summary>
        [JsonProperty(PropertyName = "license_Issuing_entity")]
        public StateThumbnailResponse LicensePlateState { get; set; }

        /// <summary>
        /// Plate state arrives as a plain string, separate from the structured LicensePlateState
        /// object.
        /// </summary>
        [JsonProperty(PropertyName = "plate_state")]
        public string PlateState { get; set; }
        [JsonProperty(PropertyName = "vehicle_brand")]
        public VehicleBrandThumbnailResponse VehicleBrand { get; set; }
        [JsonProperty(PropertyName = "vehicle_model")]
        public VehicleModelThumbnailResponse VehicleModel { get; set; }
        /// <summary>
        /// The typed single vehicle type and colour are excluded from JSON; the vehicle_type and
        /// vehicle_color keys go to the object members below instead.
        /// </summary>
        [JsonIgnore]
        public VehicleTypeThumbnailResponse VehicleType { get; set; }
        [JsonIgnore]
        public VehicleColorThumbnailResponse VehicleColor { get; set; }

        /// <summary>
        /// Declared as Object, so Newtonsoft.Json stores whatever the key holds: a JObject for a
        /// JSON object, a JArray for an array, or a primitive. Callers must inspect the runtime
        /// type before using it.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle_type")]
        public Object VehicleTypeObject { get; set; }
        [JsonProperty(PropertyName = "vehicle_color")]
        public Object VehicleColorObject { get; set; }
        /// <summary>
        /// Size code, country code and owner details are kept as raw strings with no parsing.
        /// </summary>
        [JsonProperty(PropertyName = "size_code")]
        public String SizeCode { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public String CountryCode { get; set; }
        [JsonProperty(PropertyName = "owner_city")]
        public String OwnerCity { get; set; }
        [JsonProperty(PropertyName = "owner_company")]
        public String OwnerCompany { get; set; }
    }
    /// <summary>
    /// Declares the same members and JSON keys as DetectInfoVehicleThumbnailResponse, so a change
    /// to one should be mirrored in the other to keep the conversion and JSON output aligned.
    /// </summary>
    public class DetectInfoThumbnailResponse
    {
        [JsonProperty(PropertyName = "thumbnail_image")]
        public string ThumbnailImage { get; set; }

  
        [JsonProperty(PropertyName = "gender")]
        public List<GenderThumbnailResponse> Genders { get; set; }
        [JsonProperty(PropertyName = "age")]
        public List<AgeThumbnailResponse> Ages { get; set; }
        [JsonProperty(PropertyName = "hair_style")]
        public List<HairStyleThumbnailResponse> HairStyles { get; set; }
        [JsonProperty(PropertyName = "hair_color")]
        public List<HairColorThumbnailResponse> HairColors { get; set; }
        [JsonProperty(PropertyName = "hat")]
        public List<HatTypeThumbnailResponse> HatTypes { get; set; }
        [JsonProperty(PropertyName = "upper_garment")]
        public List<UpperGarmentThumbnailResponse> UpperGarments { get; set; }
        [JsonProperty(PropertyName = "upper_color")]
        public List<UpperColorThumbnailResponse> UpperColors { get; set; }
        [JsonProperty(PropertyName = "lower_garment")]
        public List<LowerGarmentThumbnailResponse> LowerGarments { get; set; }
        [JsonProperty(PropertyName = "lower_color")]
        public List<LowerColorThumbnailResponse> LowerColors { get; set; }
        [JsonProperty(PropertyName = "bag")]
        public List<BagThumbnailResponse> Bags { get; set; }
        [JsonProperty(PropertyName = "bag_color")]
        public List<BagColorThumbnailResponse> BagColors { get; set; }
        [JsonProperty(PropertyName = "shoes_color")]
        public List<ShoesColorThumbnailResponse> ShoesColors { get; set; }
        [JsonProperty(PropertyName = "sunglasses")]
        public List<SunglassesThumbnailResponse> Sunglasses { get; set; }
        [JsonProperty(PropertyName = "face_mask")]
        public List<FaceMasksThumbnailResponse> FaceMasks { get; set; }
        [JsonProperty(PropertyName = "beard")]
        public List<BeardThumbnailResponse> Beards { get; set; }
        [JsonProperty(PropertyName = "whole_body")]
        public string WholeBody { get; set; }
        [JsonProperty(PropertyName = "upper_body")]
        public string UpperBody { get; set; }
        [JsonProperty(PropertyName = "face")]
        public string Face { get; set; }
        /// <summary>
        /// Typed vehicle lists excluded from serialization, as in the vehicle body.
        /// </summary>
        [JsonIgnore]
        public List<VehicleTypeThumbnailResponse> VehicleTypes { get; set; }
        [JsonIgnore]
        public List<VehicleColorThumbnailResponse> VehicleColors { get; set; }

        [JsonProperty(PropertyName = "recommended_size")]
        public List<RecommendedSizeThumbnailResponse> RecommendedSize { get; set; }
        [JsonProperty(PropertyName = "day_night")]
        public string Daynight { get; set; }

        [JsonProperty(PropertyName = "direction")]
        public string Direction { get; set; }

        [JsonProperty(PropertyName = "object_id")]
        public string GraphicsObjectID { get; set; }

        /// <summary>
        /// Nullable likelihood, so an absent key stays null.
        /// </summary>
        [JsonProperty(PropertyName = "likelihood")]
        public double? Likelihood { get; set; }

        [JsonProperty(PropertyName = "license_plate_number")]
        public LicensePlateNumberThumbnailResponse LicensePlateNumber { get; set; }
        [JsonProperty(PropertyName = "license_plate_country")]
        public LicensePlateCountryThumbnailResponse LicensePlateCountry { get; set; }
        /// <summary>
        /// Same exactly-cased license_Issuing_entity key as the vehicle body.
        /// </summary>
        [JsonProperty(PropertyName = "license_Issuing_entity")]
        public StateThumbnailResponse LicensePlateState { get; set; }

        [JsonProperty(PropertyName = "plate_state")]
        public string PlateState { get; set; }
        [JsonProperty(PropertyName = "vehicle_brand")]
        public VehicleBrandThumbnailResponse VehicleBrand { get; set; }
        [JsonProperty(PropertyName = "vehicle_model")]
        public VehicleModelThumbnailResponse VehicleModel { get; set; }
        /// <summary>
        /// JsonIgnore excludes this member, so its vehicle_type attribute has no effect. The
        /// vehicle_type key is handled only by VehicleTypeObject below, which avoids two members
        /// claiming one key.
        /// </summary>
        [JsonIgnore]
        [JsonProperty(PropertyName = "vehicle_type")]
        public VehicleTypeThumbnailResponse VehicleType { get; set; }
        [JsonIgnore]
        public VehicleColorThumbnailResponse VehicleColor { get; set; }

        /// <summary>
        /// Untyped holder for the vehicle_type and vehicle_color JSON values; callers must inspect
        /// the runtime type before use.
        /// </summary>
        [JsonProperty(PropertyName = "vehicle_type")]
        public Object VehicleTypeObject { get; set; }
        [JsonProperty(PropertyName = "vehicle_color")]
        public Object VehicleColorObject { get; set; }
        [JsonProperty(PropertyName = "size_code")]
        public String SizeCode { get; set; }

        [JsonProperty(PropertyName = "country_code")]
        public String CountryCode { get; set; }

        [JsonProperty(PropertyName = "owner_city")]
        public String OwnerCity { get; set; }
        [JsonProperty(PropertyName = "owner_company")]
        public String OwnerCompany { get; set; }
    }

    /// <summary>
    /// One gender entry with a string value for each of the male and female keys.
    /// </summary>
    public class GenderThumbnailResponse
    {
        [JsonProperty(PropertyName = "male")]
        public string Male { get; set; }
        [JsonProperty(PropertyName = "female")]
        public string Female { get; set; }
    }

    /// <summary>
    /// Age-range entry. The attribute names are needed because keys such as 0-10 and 61+ are not
    /// valid C# identifiers.
    /// </summary>
    public class AgeThumbnailResponse
    {
        [JsonProperty(PropertyName = "0-10")]
        public string Age010 { get; set; }
        [JsonProperty(PropertyName = "11-20")]
        public string Age1120 { get; set; }
        [JsonProperty(PropertyName = "21-60")]
        public string Age2160 { get; set; }
        /// <summary>
        /// The top range uses the literal key 61+.
        /// </summary>
        [JsonProperty(PropertyName = "61+")]
        public string Age61Plus { get; set; }
    }

    /// <summary>
    /// Hair style keys contain hyphens, so the attributes map them onto LongHair and ShortHair.
    /// </summary>
    public class HairStyleThumbnailResponse
    {
        [JsonProperty(PropertyName = "long-hair")]
        public string LongHair { get; set; }
        [JsonProperty(PropertyName = "short-hair")]
        public string ShortHair { get; set; }
    }

    /// <summary>
    /// Presence entry with none and yes keys. The same two-key shape is repeated for bag,
    /// sunglasses, face mask and beard.
    /// </summary>
    public class HatTypeThumbnailResponse
    {
        [JsonProperty(PropertyName = "none")]
        public string None { get; set; }
        [JsonProperty(PropertyName = "yes")]
        public string Yes { get; set; }
    }

    /// <summary>
    /// Hair colour entry with five colour keys.
    /// </summary>
    public class HairColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "gold")]
        public string Gold { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
    }

    /// <summary>
    /// Upper garment entry keyed by sleeve length; the hyphenated keys are mapped by the
    /// attributes.
    /// </summary>
    public class UpperGarmentThumbnailResponse
    {
        [JsonProperty(PropertyName = "long-sleeves")]
        public string LongSleeves { get; set; }
        [JsonProperty(PropertyName = "short-sleeves")]
        public string ShortSleeves { get; set; }
    }

    /// <summary>
    /// Upper colour entry with eleven colour keys. The lower, bag and shoes colour classes list the
    /// same keys in the same order.
    /// </summary>
    public class UpperColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "green")]
        public string Green { get; set; }
        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }
        [JsonProperty(PropertyName = "blue")]
        public string Blue { get; set; }
        [JsonProperty(PropertyName = "yellow")]
        public string Yellow { get; set; }
        [JsonProperty(PropertyName = "orange")]
        public string Orange { get; set; }
        [JsonProperty(PropertyName = "purple")]
        public string Purple { get; set; }
        [JsonProperty(PropertyName = "pink")]
        public string Pink { get; set; }
    }

    /// <summary>
    /// Lower garment entry. The keys long and short map to LongGarment and ShortGarment.
    /// </summary>
    public class LowerGarmentThumbnailResponse
    {
        [JsonProperty(PropertyName = "long")]
        public string LongGarment { get; set; }
        [JsonProperty(PropertyName = "short")]
        public string ShortGarment { get; set; }
    }

    /// <summary>
    /// Lower colour entry with the same eleven keys as upper colour.
    /// </summary>
    public class LowerColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "green")]
        public string Green { get; set; }
        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }
        [JsonProperty(PropertyName = "blue")]
        public string Blue { get; set; }
        [JsonProperty(PropertyName = "yellow")]
        public string Yellow { get; set; }
        [JsonProperty(PropertyName = "orange")]
        public string Orange { get; set; }
        [JsonProperty(PropertyName = "purple")]
        public string Purple { get; set; }
        [JsonProperty(PropertyName = "pink")]
        public string Pink { get; set; }
    }

    /// <summary>
    /// Bag presence entry with none and yes keys.
    /// </summary>
    public class BagThumbnailResponse
    {
        [JsonProperty(PropertyName = "none")]
        public string None { get; set; }
        [JsonProperty(PropertyName = "yes")]
        public string Yes { get; set; }
    }

    /// <summary>
    /// Bag colour entry with the shared eleven colour keys.
    /// </summary>
    public class BagColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "green")]
        public string Green { get; set; }
        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }
        [JsonProperty(PropertyName = "blue")]
        public string Blue { get; set; }
        [JsonProperty(PropertyName = "yellow")]
        public string Yellow { get; set; }
        [JsonProperty(PropertyName = "orange")]
        public string Orange { get; set; }
        [JsonProperty(PropertyName = "purple")]
        public string Purple { get; set; }
        [JsonProperty(PropertyName = "pink")]
        public string Pink { get; set; }
    }

    /// <summary>
    /// Shoes colour entry with the shared eleven colour keys.
    /// </summary>
    public class ShoesColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "green")]
        public string Green { get; set; }
        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }
        [JsonProperty(PropertyName = "blue")]
        public string Blue { get; set; }
        [JsonProperty(PropertyName = "yellow")]
        public string Yellow { get; set; }
        [JsonProperty(PropertyName = "orange")]
        public string Orange { get; set; }
        [JsonProperty(PropertyName = "purple")]
        public string Purple { get; set; }
        [JsonProperty(PropertyName = "pink")]
        public string Pink { get; set; }
    }

    /// <summary>
    /// Sunglasses presence entry with none and yes keys.
    /// </summary>
    public class SunglassesThumbnailResponse
    {
        [JsonProperty(PropertyName = "none")]
        public string None { get; set; }
        [JsonProperty(PropertyName = "yes")]
        public string Yes { get; set; }
    }

    /// <summary>
    /// Face mask presence entry with none and yes keys.
    /// </summary>
    public class FaceMasksThumbnailResponse
    {
        [JsonProperty(PropertyName = "none")]
        public string None { get; set; }
        [JsonProperty(PropertyName = "yes")]
        public string Yes { get; set; }
    }

    /// <summary>
    /// Beard presence entry with none and yes keys.
    /// </summary>
    public class BeardThumbnailResponse
    {
        [JsonProperty(PropertyName = "none")]
        public string None { get; set; }
        [JsonProperty(PropertyName = "yes")]
        public string Yes { get; set; }
    }
    /// <summary>
    /// Can hold either one string per vehicle category, or a single type name with its likelihood.
    /// Keys missing from the input leave the strings null and Likelihood at 0.
    /// </summary>
    public class VehicleTypeThumbnailResponse
    {
        [JsonProperty(PropertyName = "truck")]
        public string Truck { get; set; }
        [JsonProperty(PropertyName = "bus")]
        public string Bus { get; set; }
        [JsonProperty(PropertyName = "suv")]
        public string Suv { get; set; }
        [JsonProperty(PropertyName = "van")]
        public string Van { get; set; }
        [JsonProperty(PropertyName = "sedan")]
        public string Sedan { get; set; }
        [JsonProperty(PropertyName = "pickup")]
        public string Pickup { get; set; }
        /// <summary>
        /// The hyphenated two-wheels key is mapped by the attribute.
        /// </summary>
        [JsonProperty(PropertyName = "two-wheels")]
        public string TwoWheels { get; set; }
        /// <summary>
        /// Category name read from the type key, as an alternative to the per-category strings
        /// above.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string TypeName { get; set; }
        /// <summary>
        /// A plain double rather than nullable, so an absent likelihood deserializes as 0 and
        /// cannot be told apart from an explicit 0.
        /// </summary>
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
    /// <summary>
    /// Vehicle colour entry. Like the vehicle type entry, it can hold per-colour strings or a
    /// single colour name with a likelihood.
    /// </summary>
    public class VehicleColorThumbnailResponse
    {
        [JsonProperty(PropertyName = "black")]
        public string Black { get; set; }
        [JsonProperty(PropertyName = "brown")]
        public string Brown { get; set; }
        [JsonProperty(PropertyName = "white")]
        public string White { get; set; }
        [JsonProperty(PropertyName = "gray")]
        public string Gray { get; set; }
        [JsonProperty(PropertyName = "red")]
        public string Red { get; set; }
        [JsonProperty(PropertyName = "blue")]
        public string Blue { get; set; }
        [JsonProperty(PropertyName = "yellow")]
        public string Yellow { get; set; }
        [JsonProperty(PropertyName = "orange")]
        public string Orange { get; set; }
        [JsonProperty(PropertyName = "green")]
        public string Green { get; set; }
        [JsonProperty(PropertyName = "purple")]
        public string Purple { get; set; }
        [JsonProperty(PropertyName = "pink")]
        public string Pink { get; set; }
        /// <summary>
        /// Colour name read from the color key, as an alternative to the per-colour strings.
        /// </summary>
        [JsonProperty(PropertyName = "color")]
        public string ColorName { get; set; }
        /// <summary>
        /// A plain double, so a missing likelihood reads as 0.
        /// </summary>
        [JsonProperty(PropertyName = "likelihood")]
        public double Likelihood { get; set; }
    }
}
