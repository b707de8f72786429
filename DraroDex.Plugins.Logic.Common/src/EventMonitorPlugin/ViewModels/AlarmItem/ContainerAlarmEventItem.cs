/*
 * Extends the alarm row with data for container matches: tooltip detail lines and their
 * visibility, a size code, cameras, list name, thumbnail key and a vehicle image whose position
 * and size are held as strings. ContainerDetectThumbnail describes that image and its bounding
 * box. Both types have a dispose pattern that only records that disposal ran.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class ContainerAlarmEventItem: AlarmEventItem
    {
        private ObservableCollection<DetailContainerMatchingItem> _ItemContentTooltips;
        public ObservableCollection<DetailContainerMatchingItem> ItemContentTooltips
        {
            get { return _ItemContentTooltips; }
            set
            {
                _ItemContentTooltips = value;
                OnPropertyChanged("ItemContentTooltips");
            }
        }
        private bool _IsShowTooltip;
        public bool IsShowTooltip
        {
            get { return _IsShowTooltip; }
            set
            {
                _IsShowTooltip = value;
                OnPropertyChanged("IsShowTooltip");
            }
        }
        private string _SizeCode;
        public string SizeCode
        {
            get { return _SizeCode; }
            set
            {
                _SizeCode = value;
                OnPropertyChanged("SizeCode");
            }
        }
        public List<CameraSectionItem> Cameras { get; set; }
        public string MatchingListName { get; set; }
        public string Thumbnailkey { get; set; }
        public string Diretion { get; set; }
        public string Other { get; set; }

        public ContainerDetectThumbnail VehicleImage { get; set; }

        #region Dispose
        /// <summary>
        /// This flag is separate from the base class flag, so disposing this type does not mark the
        /// AlarmEventItem part as disposed.
        /// </summary>
        private bool _DisposedValue = false;
        /// <summary>
        /// Declared virtual without override, so it hides AlarmEventItem.Dispose(bool) instead of
        /// replacing it. When called through this type, the empty disposing branch means no
        /// inherited property is nulled.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                }
                _DisposedValue = true;
            }
        }
        /// <summary>
        /// Because of new, the Dispose that runs depends on the reference type. A
        /// ContainerAlarmEventItem reference reaches only this version. An AlarmEventItem or
        /// IDisposable reference runs the base version, which nulls the base properties.
        /// </summary>
        new public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
    /// <summary>
    /// Plain holder for a detected vehicle image: its identifiers plus X, Y, width and height kept
    /// as text. Any arithmetic on the box has to parse them first.
    /// </summary>
    public class ContainerDetectThumbnail: IDisposable
    {
        public string ImageId { get; set; }
        public string ThumbnailKey { get; set; }

        public string VehicleCoordinateX { get; set; }

        public string VehicleCoordinateY { get; set; }
        public string VehicleWidth { get; set; }
        public string VehicleHeight { get; set; }
        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// The disposing branch is empty, so Dispose only sets the flag and no property is cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                }
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
