using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest
{
    //Mark this class is IDisposable to be able to Unload GC
    public class InterestImage : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Every setter in this class raises change notification so bound WPF views redraw.
        /// </summary>
        private Canvas _CanvasImage;
        /// <summary>
        /// (Setter/Getter) Canvas contains image and interest area(Rectangle, ellipse) to be drawn on
        /// </summary>
        public Canvas CanvasImage
        {
            get => _CanvasImage;
            set
            {
                _CanvasImage = value;
                OnPropertyChanged("CanvasImage");
            }
        }

        private string _CameraID;
        /// <summary>
        /// (Setter/Getter) Camera ID String
        /// </summary>
        public string CameraID
        {
            get => _CameraID;
            set
            {
                _CameraID = value;
                OnPropertyChanged("CameraID");
            }
        }

        private BitmapSource _Snapshot;
        /// <summary>
        /// (Setter/Getter) Bitmap image
        /// </summary>
        public BitmapSource Snapshot
        {
            get => _Snapshot;
            set
            {
                _Snapshot = value;
                OnPropertyChanged("Snapshot");
            }
        }
        
        /// <summary>
        /// Starts as an empty list; replacing it notifies, but adding to it in place raises no
        /// notification.
        /// </summary>
        private List<DrawArea> _Areas = new List<DrawArea>();
        /// <summary>
        /// (Setter/Getter) List of Interest Area
        /// </summary>
        public List<DrawArea> Areas
        {
            get => _Areas;
            set
            {
                _Areas = value;
                OnPropertyChanged("Areas");
            }
        }

        /// <summary>
        /// (Setter/Getter) The grid default value and aspect ratio value
        /// </summary>
        private ImageCaptureMode _RatiosType;
        /// <summary>
        /// The backing field's summary sits above the field, not above this property.
        /// </summary>
        public ImageCaptureMode RatiosType
        {
            get => _RatiosType;
            set
            {
                _RatiosType = value;
                OnPropertyChanged("RatiosType");
            }
        }

        /// <summary>
        /// (Setter/Getter) String code of active cell
        /// </summary>
        public string DragAreaActiveCell { get; set; }
    }
}
