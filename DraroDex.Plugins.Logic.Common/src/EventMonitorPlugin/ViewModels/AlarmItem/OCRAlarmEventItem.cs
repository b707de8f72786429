/*
 * Describes an OCR alarm entry for the event monitor. It extends AlarmEventItem with a bindable
 * collection of DetailOCRMatchingItem tooltip rows and a tooltip visibility flag. It also carries
 * the cameras, matching list name, thumbnail key, direction and other text, and the detected image
 * data in OCRDetectThumbnail. Only the tooltip collection and the flag raise PropertyChanged; the
 * rest are plain auto-properties. Both Dispose methods here only set their disposed flag.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class OCRAlarmEventItem : AlarmEventItem
    {

        #region variable/properties
        private ObservableCollection<DetailOCRMatchingItem> _ItemContentTooltips;
        /// <summary>
        /// Contains Content for displaying matching details which has lable content on underneath Mugshot Thumbnail
        /// </summary>
        public ObservableCollection<DetailOCRMatchingItem> ItemContentTooltips
        {
            get
            {
                return _ItemContentTooltips;
            }
            set
            {
                _ItemContentTooltips = value;
                OnPropertyChanged("ItemContentTooltips");
            }
        }

        /// <summary>
        /// Raises a notification on change, so a view can show or hide the tooltip independently of
        /// its rows.
        /// </summary>
        private bool _IsShowTooltip;
        public bool IsShowTooltip
        {
            get
            {
                return _IsShowTooltip;
            }
            set
            {
                _IsShowTooltip = value;
                OnPropertyChanged("IsShowTooltip");
            }
        }

        public List<CameraSectionItem> Cameras { get; set; }

        public string MatchingListName { get; set; }

        public string Thumbnailkey { get; set; }
        public string Diretion { get; set; }
        public string Other { get; set; }
        /// <summary>
        /// The box position and size are strings here and are not parsed, so consumers convert
        /// them.
        /// </summary>
        public OCRDetectThumbnail VehicleImage { get; set; }

        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Only sets the flag. The tooltip rows, cameras and image data are left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {

                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }

    /// <summary>
    /// Carries the image id, the thumbnail key, and the detected box position and size, all as
    /// unparsed strings.
    /// </summary>
    public class OCRDetectThumbnail : IDisposable
    {
        public string ImageId { get; set; }
        public string ThumbnailKey { get; set; }
        public string VehicleCoordinateX { get; set; }
        public string VehicleCoordinateY { get; set; }
        public string VehicleWidth { get; set; }
        public string VehicleHeight { get; set; }

        #region Constructor/Destructor
        private bool _DisposedValue = false;
        /// <summary>
        /// Nothing is released. The flag only records that Dispose ran.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {

                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }
}
