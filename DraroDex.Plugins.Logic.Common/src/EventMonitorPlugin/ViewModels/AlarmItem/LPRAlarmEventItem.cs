/*
 * Describes an LPR alarm entry for the event monitor. It extends AlarmEventItem with a bindable
 * collection of DetailLPRMatchingItem tooltip rows and a tooltip visibility flag. It also carries
 * the cameras, matching list name, thumbnail key, direction and other text, and the detected
 * vehicle's image data in LPRDetectThumbnail. Only the tooltip collection and the flag raise
 * PropertyChanged; the rest are plain auto-properties that views read as they are. Both Dispose
 * methods here only set their disposed flag.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class LPRAlarmEventItem : AlarmEventItem
    {

        #region variable/properties
        private ObservableCollection<DetailLPRMatchingItem> _ItemContentTooltips;
        /// <summary>
        /// Contains Content for displaying matching details which has lable content on underneath Mugshot Thumbnail
        /// </summary>
        public ObservableCollection<DetailLPRMatchingItem> ItemContentTooltips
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
        /// Toggling this raises a notification, so a view can show or hide the tooltip without
        /// replacing the collection.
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
        /// The detection box is held as strings and is not parsed here, so consumers convert the
        /// values themselves.
        /// </summary>
        public LPRDetectThumbnail VehicleImage { get; set; }

        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Only sets the flag. ItemContentTooltips, Cameras and VehicleImage are left as they are.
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
    /// Carries the image id, the thumbnail key, and the position and size of the detected vehicle's
    /// box, all as strings exactly as they were assigned.
    /// </summary>
    public class LPRDetectThumbnail : IDisposable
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
        /// No members are released. A repeat call only sets the flag again.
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
