/*
 * Bindable holder for one detected image. Only DetectedImageSource raises PropertyChanged; the
 * type, base64 text and the three sets of region values are plain properties. Dispose clears the
 * two image references once and leaves the numeric values as they are.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class DetectedImage : INotifyPropertyChanged, IDisposable
    {
        private ImageSource _DetectedImageSource;
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public ImageSource DetectedImageSource
        {
            get { return _DetectedImageSource; }
            set
            {
                _DetectedImageSource = value;
                OnPropertyChanged("DetectedImageSource");
            }
        }

        public Constants.SystemType ImageType { get; set; }

        public string Base64Image { get; set; }

        public double XMin { get; set; }

        public double YMin { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double CoordinateX { get; set; }
        public double CoordinateY { get; set; }
        public double CoordinateWidth { get; set; }
        public double CoordinateHeight { get; set; }

        /// <summary>
        /// Unlike the double width/height sets above, this integer set stores min and max corners.
        /// </summary>
        public int UpShotXMin { get; set; }
        public int UpShotYMin { get; set; }
        public int UpShotXMax { get; set; }
        public int UpshotYMax { get; set; }

        private bool _Disposed;

        /// <summary>
        /// Only Dispose() calls this, with true; the flag makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    DetectedImageSource = null;
                    Base64Image = null;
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
