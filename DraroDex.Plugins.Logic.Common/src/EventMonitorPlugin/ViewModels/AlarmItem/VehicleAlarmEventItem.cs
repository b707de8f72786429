/*
 * Describes a vehicle alarm entry. It extends AlarmEventItem with bindable
 * DetailVehicleMatchingItem tooltip rows and a tooltip visibility flag. It also carries the
 * cameras, matching list name, thumbnail key, vehicle type and color, direction items, other text,
 * day or night, and the detected vehicle image data in VehicleDetectThumbnail. Only the tooltip
 * collection and the flag raise PropertyChanged. Dispose(true) only drops DirectionItems, and
 * VehicleDetectThumbnail's Dispose only sets its flag.
 */
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class VehicleAlarmEventItem : AlarmEventItem
    {
        #region variable/properties
        private ObservableCollection<DetailVehicleMatchingItem> _ItemContentTooltips;
        /// <summary>
        /// Contains Content for displaying matching details which has lable content on underneath Mugshot Thumbnail
        /// </summary>
        public ObservableCollection<DetailVehicleMatchingItem> ItemContentTooltips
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
        /// Raises a notification on change, so a view can show or hide the tooltip without touching
        /// the rows.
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
        public string VehicleType { get; set; }
        public string VehicleColor { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until a caller assigns it.
        /// </summary>
        public List<string> DirectionItems{ get; set; }
        public string Other { get; set; }
        public string DayNight { get; set; } 

        /// <summary>
        /// The box values inside are strings and are not parsed here.
        /// </summary>
        public VehicleDetectThumbnail VehicleImage { get; set; }
        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Only DirectionItems is released. The tooltip rows, cameras and image data stay as they
        /// are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    // The list is dropped without Clear, so any other holder of the same list
                    // keeps its contents.
                    this.DirectionItems = null;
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
    /// Carries the image id, the thumbnail key, and the vehicle box position and size, all as
    /// strings exactly as assigned.
    /// </summary>
    public class VehicleDetectThumbnail : IDisposable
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
