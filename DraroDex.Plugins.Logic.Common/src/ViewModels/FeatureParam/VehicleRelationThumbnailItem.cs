/*
 * Holds one vehicle search image: a displayable bitmap, its base64 text, a box given as four
 * strings, and a flag for searching by image. The constructor and Resetconfig put it in the same
 * default state, with the car_sedan resource bitmap, no base64 data and empty box strings. Only
 * the bitmap and the flag raise PropertyChanged.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam
{
    public class VehicleRelationThumbnailItem : IDisposable, INotifyPropertyChanged
    {
        #region PrivateField
        private BitmapImage _RelationThumbnaiItem;
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;


        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
        #region Public Property

        /// <summary>
        /// JsonIgnore keeps the bitmap and the four box strings out of Newtonsoft JSON, so a
        /// serialized item carries only Base64RelationThumbnaiItem and IsSearchByImage.
        /// </summary>
        [JsonIgnore]
        public BitmapImage RelationThumbnaiItem
        {
            get
            {
                return _RelationThumbnaiItem;
            }
            set
            {
                _RelationThumbnaiItem = value;
                OnPropertyChanged("RelationThumbnaiItem");
            }
        }
        /// <summary>
        /// Plain auto-property with no change notification, so bindings are not told when the
        /// base64 text is replaced.
        /// </summary>
        public string Base64RelationThumbnaiItem { get; set; }
        [JsonIgnore]
        public string Vehicle1CoordinateX { get; set; }
        [JsonIgnore]
        public string Vehicle1CoordinateY { get; set; }
        [JsonIgnore]
        public string Vehicle1Width { get; set; }
        [JsonIgnore]
        public string Vehicle1Height { get; set; }
        #endregion
        #region PrivateField
        private bool _IsSearchByImage;
        #endregion


        public bool IsSearchByImage
        {
            get { return _IsSearchByImage; }
            set
            {
                _IsSearchByImage = value;
                OnPropertyChanged("IsSearchByImage");
            }
        }

        #region Constructor
        /// <summary>
        /// Setting the bitmap here goes through its setter and raises PropertyChanged, although no
        /// handler can be attached yet.
        /// </summary>
        public VehicleRelationThumbnailItem()
        {
            RelationThumbnaiItem = BaseViewModel.BitmapToImageSource(Resources.car_sedan);
            Base64RelationThumbnaiItem = null;
            Vehicle1CoordinateX = string.Empty;
            Vehicle1CoordinateY = string.Empty;
            Vehicle1Width = string.Empty;
            Vehicle1Height = string.Empty;

        }
        #endregion

        /// <summary>
        /// Restores the constructor's values; IsSearchByImage is not touched and keeps its current
        /// value.
        /// </summary>
        public void Resetconfig()
        {
            RelationThumbnaiItem = BaseViewModel.BitmapToImageSource(Resources.car_sedan);
            Base64RelationThumbnaiItem = null;
            Vehicle1CoordinateX = string.Empty;
            Vehicle1CoordinateY = string.Empty;
            Vehicle1Width = string.Empty;
            Vehicle1Height = string.Empty;
        }

        #region  IDisposable Support

        private bool _DisposedValue = false;
        /// <summary>
        /// On the first call with disposing true, the box strings become null rather than empty as
        /// in Resetconfig, and clearing the bitmap raises PropertyChanged. The flag is set on every
        /// call, so only the first call can clear anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    Base64RelationThumbnaiItem = null;
                    RelationThumbnaiItem = null;
                    Vehicle1CoordinateX = null;
                    Vehicle1CoordinateY = null;
                    Vehicle1Width = null;
                    Vehicle1Height = null;
                }
            }
            _DisposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
