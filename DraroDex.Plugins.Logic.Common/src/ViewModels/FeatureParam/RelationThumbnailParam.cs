/*
 * Holds the thumbnail data for a relation-search feature parameter. There is a people item with a
 * bitmap, its Base64 text and upper- and whole-body box values kept as strings, plus a vehicle
 * item type. RelationThumbnailParam creates one item based on the system type it is built with. It
 * disposes whatever items it holds before running its base disposal. In the people item, JSON
 * serialization covers only the Base64 text and IsSearchByImage, so the image survives a round
 * trip only as text.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows.Media.Imaging;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Only RelationThumbnaiItem and IsSearchByImage raise PropertyChanged on set, so bindings to
    /// the box strings or the Base64 text are not told when they change.
    /// </summary>
    public class PeopleRelationThumbnailItem : IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        private System.Windows.Media.Imaging.BitmapImage _RelationThumbnaiItem;
        private bool _IsSearchByImage;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached; CallerMemberName would supply the
        /// name, though the setters here pass it explicitly.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName()] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([System.Runtime.CompilerServices.CallerMemberName()] string propertyName = null)
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Kept out of JSON; Base64RelationThumbnaiItem is the serialized form of the image.
        /// </summary>
        [JsonIgnore]
        public System.Windows.Media.Imaging.BitmapImage RelationThumbnaiItem
        {
            get
            {
                return this._RelationThumbnaiItem;
            }
            set
            {
                this._RelationThumbnaiItem = value;
                this.OnPropertyChanged("RelationThumbnaiItem");
            }
        }
        /// <summary>
        /// Serialized; null means no image has been stored.
        /// </summary>
        public string Base64RelationThumbnaiItem { get; set; }

        /// <summary>
        /// The box values are strings and are ignored by JSON, so they come back empty or null
        /// after deserialization.
        /// </summary>
        [JsonIgnore]
        public string Upperbody1CoordinateX { get; set; }

        [JsonIgnore]
        public string Upperbody1CoordinateY { get; set; }

        [JsonIgnore]
        public string Upperbody1Width { get; set; }

        [JsonIgnore]
        public string Upperbody1Height { get; set; }

        [JsonIgnore]
        public string Wholebody1CoordinateX { get; set; }

        [JsonIgnore]
        public string Wholebody1CoordinateY { get; set; }

        [JsonIgnore]
        public string Wholebody1Width { get; set; }

        [JsonIgnore]
        public string Wholebody1Height { get; set; }

        public bool IsSearchByImage
        {
            get { return _IsSearchByImage; }
            set
            {
                this._IsSearchByImage = value;
                this.OnPropertyChanged("IsSearchByImage");
            }
        }

        /// <summary>
        /// Starts with no Base64 image and empty upper-body strings; the whole-body strings and the
        /// bitmap stay null.
        /// </summary>
        public PeopleRelationThumbnailItem()
        {
            Base64RelationThumbnaiItem = null;
            Upperbody1CoordinateX = string.Empty;
            Upperbody1CoordinateY = string.Empty;
            Upperbody1Height = string.Empty;
            Upperbody1Width = string.Empty;
        }

        /// <summary>
        /// Clears the same fields as the constructor; the bitmap, the whole-body values and
        /// IsSearchByImage keep their current values.
        /// </summary>
        public void Resetconfig()
        {
            Base64RelationThumbnaiItem = null;
            Upperbody1CoordinateX = string.Empty;
            Upperbody1CoordinateY = string.Empty;
            Upperbody1Height = string.Empty;
            Upperbody1Width = string.Empty;
        }

        #region IDisposable Support
        /// <summary>
        /// Set after the first Dispose(bool) call, so later calls clear nothing.
        /// </summary>
        private bool _DisposedValue = false;

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Clears only on the first call and only when disposing is true, as Dispose() passes;
            // nulling the bitmap through its property raises PropertyChanged to bound listeners.
            if (!_DisposedValue && disposing)
            {
                Base64RelationThumbnaiItem = null;
                RelationThumbnaiItem = null;
                Upperbody1CoordinateX = null;
                Upperbody1CoordinateY = null;
                Upperbody1Height = null;
                Upperbody1Width = null;
            }
            // Set even when disposing is false, so a later Dispose(true) skips clearing.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
    public class RelationThumbnailParam : FeatureParams
    {
        private PeopleRelationThumbnailItem _RelationThumbnailItem1;
        private VehicleRelationThumbnailItem _RelationThumbnailItem2;
        /// <summary>
        /// Replacing the item raises change notification through the inherited OnPropertyChanged
        /// but does not dispose the previous item.
        /// </summary>
        public PeopleRelationThumbnailItem RelationThumbnailItem1
        {
            get
            {
                return this._RelationThumbnailItem1;
            }
            set
            {
                this._RelationThumbnailItem1 = value;
                this.OnPropertyChanged("RelationThumbnailItem1");
            }
        }
        public VehicleRelationThumbnailItem RelationThumbnailItem2
        {
            get
            {
                return this._RelationThumbnailItem2;
            }
            set
            {
                this._RelationThumbnailItem2 = value;
                this.OnPropertyChanged("RelationThumbnailItem2");
            }
        }

        /// <summary>
        /// Only the item matching the type is created and the other stays null; any other
        /// SystemType leaves both null. With the default People, RelationThumbnailItem1 is set and
        /// RelationThumbnailItem2 is null.
        /// </summary>
        public RelationThumbnailParam(SystemType _systemTypeDetect = SystemType.People)
        {
            switch (_systemTypeDetect)
            {
                case SystemType.People:
                    _RelationThumbnailItem1 = new PeopleRelationThumbnailItem();
                    break;
                case SystemType.Vehicle:
                    _RelationThumbnailItem2 = new VehicleRelationThumbnailItem();
                    break;
            }
        }

        /// <summary>
        /// Disposes the held items whatever disposing is, and nulls the backing fields directly so
        /// no property-change event fires; base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this._RelationThumbnailItem1 != null)
            {
                this._RelationThumbnailItem1.Dispose();
                this._RelationThumbnailItem1 = null;
            }
            if (this._RelationThumbnailItem2 != null)
            {
                this._RelationThumbnailItem2.Dispose();
                this._RelationThumbnailItem2 = null;
            }
            base.Dispose(disposing);
        }
    }
}
