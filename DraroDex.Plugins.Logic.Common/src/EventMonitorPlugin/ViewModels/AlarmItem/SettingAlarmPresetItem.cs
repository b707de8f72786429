/*
 * Holds one preset entry for display. It has a HasContent flag, a title, content text and a WPF
 * ImageSource thumbnail, and each raises PropertyChanged under its own name when set.
 * Dispose(true) resets only the title and content text, and does so once.
 */
using System;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class SettingAlarmPresetItem : ViewModelBase, IDisposable
    {

        #region variable/properties

        private bool _HasContent;
        public bool HasContent
        {
            get
            {
                return _HasContent;
            }
            set
            {
                _HasContent = value;
                OnPropertyChanged("HasContent");
            }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _ContentText;
        public string ContentText
        {
            get { return _ContentText; }
            set
            {
                _ContentText = value;
                OnPropertyChanged("ContentText");
            }
        }

        /// <summary>
        /// Stored as given. Freezing or loading the image is left to whoever assigns it.
        /// </summary>
        private ImageSource _ImageThumbnail;
        public ImageSource ImageThumbnail
        {
            get
            {
                return _ImageThumbnail;
            }
            set
            {
                _ImageThumbnail = value;
                OnPropertyChanged("ImageThumbnail");
            }
        }



        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Resets through the setters, so bound text goes empty on screen. HasContent and
        /// ImageThumbnail keep their values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    Title = null;
                    ContentText = null;
                }
            }
            // The flag is set outside the disposing branch, so any later call does nothing.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }
}
