/*
 * Defines the XML shape of locally stored detection results for reading and writing with
 * XmlSerializer. The root object holds four lists, for people, vehicles, license plates and faces,
 * and each list is written as a wrapper element with one child element per entry. Every entry
 * carries a GeneralInfo that holds the shot time, camera, coordinates and file names as text.
 * People and vehicles also carry an Attribute of appearance values. Plate entries instead hold
 * separate recognized values, each paired with its own likelihood score.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// XmlRoot sets the document element name to ArrayOfThumbnail, so a file must use that root
    /// name to deserialize into this type.
    /// </summary>
    [XmlRoot("ArrayOfThumbnail")]
    public class LocalModeThumbnail : IDisposable
    {
        /// <summary>
        /// XmlArray names the wrapper element and XmlArrayItem names the element for each entry;
        /// for example, two people become one LocalModePeople element that holds two
        /// LocalModePerson elements.
        /// </summary>
        [XmlArray("LocalModePeople")]
        [XmlArrayItem("LocalModePerson")]
        public List<LocalModePerson> LocalModePeople { get; set; }

        [XmlArray("LocalModeVehicles")]
        [XmlArrayItem("LocalModeVehicle")]
        public List<LocalModeVehicle> LocalModeVehicles { get; set; }

        [XmlArray("LocalModeLPRs")]
        [XmlArrayItem("LocalModeLPR")]
        public List<LocalModeLPR> LocalModeLPRs { get; set; }

        [XmlArray("LocalModeFaces")]
        [XmlArrayItem("LocalModeFace")]
        public List<LocalModeFace> LocalModeFaces { get; set; }

        /// <summary>
        /// Starts every list empty, so a newly built instance can be filled or serialized without
        /// null checks; XmlSerializer also requires this public parameterless constructor.
        /// </summary>
        public LocalModeThumbnail()
        {
            LocalModePeople = new List<LocalModePerson>();
            LocalModeVehicles = new List<LocalModeVehicle>();
            LocalModeLPRs = new List<LocalModeLPR>();
            LocalModeFaces = new List<LocalModeFace>();
        }

        #region Dispose.
        private bool _DisposedValue;
        /// <summary>
        /// Only marks the instance as disposed; the lists and their entries are neither cleared nor
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }

    public class LocalModePerson : IDisposable
    {
        public GeneralInfo GeneralInfo { get; set; }
        /// <summary>
        /// Inside this namespace the name Attribute resolves to the class defined below rather than
        /// System.Attribute, because the enclosing namespace is searched before using directives.
        /// </summary>
        public Attribute Attribute { get; set; }
        public string WholeBody { get; set; }
        public string UpperBody { get; set; }
        public string Face { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }

    public class LocalModeVehicle : IDisposable
    {
        /// <summary>
        /// Vehicles use the same Attribute class as people, so both kinds of entry share one
        /// element layout for their attributes.
        /// </summary>
        public GeneralInfo GeneralInfo { get; set; }
        public Attribute Attribute { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }

    public class LocalModeFace : IDisposable
    {
        /// <summary>
        /// Face entries carry only GeneralInfo and have no Attribute element.
        /// </summary>
        public GeneralInfo GeneralInfo { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }

    public class LocalModeLPR : IDisposable
    {
        public GeneralInfo GeneralInfo { get; set; }
        /// <summary>
        /// Each plate field is a separate object that pairs a recognized value with a likelihood,
        /// so every value can carry its own score.
        /// </summary>
        public LMLicensePlateNumber LicensePlateNumber { get; set; }
        public LMLicensePlateCountry LicensePlateCountry { get; set; }
        public LMIssuingEntity LicenseIssuingEntity { get; set; }
        public LMVehicleType LPRVehicleType { get; set; }
        public LMVehicleBrand LPRVehicleBrand { get; set; }
        public LMVehicleModel LPRVehicleModel { get; set; }
        public LMVehicleColor LPRVehicleColor { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }

    /// <summary>
    /// Every field is a string, including coordinates, sizes, similarity and likelihood, so callers
    /// must parse any numbers themselves; an absent element leaves its field null.
    /// </summary>
    public class GeneralInfo
    {
        public string ShotDateTime { get; set; }
        public string CameraID { get; set; }
        public string DegreeOfSimilarity { get; set; }
        public string UpperBodyCoordinateX { get; set; }
        public string UpperBodyCoordinateY { get; set; }
        public string UpperBodyWidth { get; set; }
        public string UpperBodyHeight { get; set; }
        public string FaceCoordinateX { get; set; }
        public string FaceCoordinateY { get; set; }
        public string FaceWidth { get; set; }
        public string FaceHeight { get; set; }
        public string DayNight { get; set; }
        public string Direction { get; set; }
        public string Likelihood { get; set; }
        public string StartFrom { get; set; }
        public string ObjectID { get; set; }
        public string VideoFileName { get; set; }
        /// <summary>
        /// XmlIgnore keeps ThumbnailFileName out of the XML, so after loading it stays null until
        /// code sets it.
        /// </summary>
        [XmlIgnore]
        public string ThumbnailFileName { get; set; }
    }

    public class Attribute
    {
        public string Gender { get; set; }
        public string Age { get; set; }
        public string HairStyle { get; set; }
        public string HatStyle { get; set; }
        public string HairColor { get; set; }
        public string UpperGarment { get; set; }
        public string UpperColor { get; set; }
        public string LowerGarment { get; set; }
        public string LowerColor { get; set; }
        public string Sunglasses { get; set; }
        public string FaceMask { get; set; }
        public string Beard { get; set; }
        public string Bag { get; set; }
        public string BagColor { get; set; }
        public string ShoesColor { get; set; }
        public string VehicleType { get; set; }
        public string VehicleColor { get; set; }
    }

    /// <summary>
    /// Likelihood here is a double, unlike the string Likelihood in GeneralInfo; if the element is
    /// absent, the value stays 0.
    /// </summary>
    public class LMLicensePlateNumber
    {
        public string PlateNumber { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMLicensePlateCountry
    {
        public string CountryCode { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMIssuingEntity
    {
        public string IssuingEntity { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMVehicleType
    {
        public string VehicleType { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMVehicleBrand
    {
        public string VehicleBrand { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMVehicleModel
    {
        public string VehicleModel { get; set; }
        public double Likelihood { get; set; }
    }

    public class LMVehicleColor
    {
        public string VehicleColor { get; set; }
        public double Likelihood { get; set; }
    }
}
