/*
 * Bindable item for one face tile. Its image, border colour, selection and several display flags
 * raise PropertyChanged with their property names. Identifiers, base64 data and face coordinates,
 * which are held as strings, are plain auto-properties without notification. Dispose clears the
 * references once; FaceImage and BorderBackgroudColor are cleared through their setters, so
 * listeners are told those values became null.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class DetectFaceItem : INotifyPropertyChanged, IDisposable
    {
        private bool _IsSelected;
        private ImageSource _FaceImage;
        private string _BorderBackgroudColor;
        private bool _IsPlusIcon;
        private bool _IsEmptyIcon;
        private bool _IsDetectFaceItem;
        private bool _IsShowDeleteFaceMenuItem;
        public event PropertyChangedEventHandler PropertyChanged;        

        /// <summary>
        /// Copies nothing and checks only that a handler exists; the name passed must match the
        /// property's spelling exactly for bindings to refresh.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public ImageSource FaceImage
        {
            get { return _FaceImage; }
            set
            {
                _FaceImage = value;
                OnPropertyChanged("FaceImage");
            }
        }

        public string BorderBackgroudColor
        {
            get { return _BorderBackgroudColor; }
            set
            {
                _BorderBackgroudColor = value;
                OnPropertyChanged("BorderBackgroudColor");
            }
        }      
                
        public bool IsPlusIcon
        {
            get { return _IsPlusIcon; }
            set
            {
                _IsPlusIcon = value;
                OnPropertyChanged("IsPlusIcon");
            }
        }


        public bool IsEmptyIcon
        {
            get { return _IsEmptyIcon; }
            set
            {
                _IsEmptyIcon = value;
                OnPropertyChanged("IsEmptyIcon");
            }
        }

        public bool IsDetectFaceItem
        {
            get { return _IsDetectFaceItem; }
            set
            {
                _IsDetectFaceItem = value;
                OnPropertyChanged("IsDetectFaceItem");
            }
        }

        /// <summary>
        /// The notification name keeps the property's spelling "Detlete" rather than the field's
        /// "Delete", so bindings must use the property spelling.
        /// </summary>
        public bool IsShowDetleteFaceMenuItem
        {
            get { return _IsShowDeleteFaceMenuItem; }
            set
            {
                _IsShowDeleteFaceMenuItem = value;
                OnPropertyChanged("IsShowDetleteFaceMenuItem");
            }
        }

        public bool IsRepresentiveImage { get; set; }
        public bool IsRegisteredFaceItem { get; set; }

        public string ImageId { get; set; }
        public string Base64DetectFaceItem { get; set; }        
        /// <summary>
        /// Coordinates and size stay strings, so callers convert them before any arithmetic.
        /// </summary>
        public string FaceCoordinateX { get; set; }
        public string FaceCoordinateY { get; set; }
        public string FaceWidth { get; set; }
        public string FaceHeight { get; set; }

        bool _Disposed;

        /// <summary>
        /// Only Dispose() calls this, always with true, and the flag makes every later call do
        /// nothing. The selection and icon flags keep their values after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    FaceImage = null;
                    BorderBackgroudColor = null;                   
                    ImageId = null;
                    Base64DetectFaceItem = null;                    
                    FaceCoordinateX = null;
                    FaceCoordinateY = null;
                    FaceWidth = null;
                    FaceHeight = null;
                }

                _Disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
