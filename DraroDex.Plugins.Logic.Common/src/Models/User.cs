/*
 * User holds one user's permissions and display settings as plain auto-properties with no change
 * notifications. HasDisplayInformation, the three free-text search flags and SaveSearchHistory
 * default to true. The vehicle, LPR, OCR and container watchlist flags are nullable. UserMng is a
 * bindable subset built on ViewModelBase's OnPropertyChanged, and its four nullable watchlist
 * setters turn null into true. In both types Dispose only sets the flag when disposing is true.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class User : IDisposable
    {
        #region Fields
        private bool _DisposedValue;
        #endregion

        #region Properties
        public string UserName { get; set; }

        /// <summary>
        /// These true defaults apply when an instance is created without those values being set.
        /// </summary>
        public bool HasDisplayInformation { get; set; } = true;

        public bool AllowFaceWatchlist { get; set; }

        public bool AllowPeopleWatchlist { get; set; }

        public bool AllowPeopleFreeTextSearch { get; set; } = true;

        public bool AllowVehicleFreeTextSearch { get; set; } = true;

        public bool AllowOtherFreeTextSearch { get; set; } = true;

        public bool SaveSearchHistory { get; set; } = true;

        /// <summary>
        /// Nullable here, so null stays distinct from false; unlike UserMng, nothing in User maps
        /// null to true.
        /// </summary>
        public bool? AllowVehicleWatchlist { get; set; }

        public bool? AllowLPRWatchlist { get; set; }

        public bool? AllowOCRWatchlist { get; set; }

        public bool? AllowContainerWatchlist { get; set; }

        public int StartPlaybackTime { get; set; }

        /// <summary>
        /// Nullable, so an unset limit is kept as null rather than zero.
        /// </summary>
        public int? MaxSearchResult { get; set; }

        public string ThumbnailDisplayOptions { get; set; }

        public string OCR_ThumbnailDisplayOptions { get; set; }

        public string Container_ThumbnailDisplayOptions { get; set; }

        public bool AllowPlugin { get; set; }

        public bool IsAdmin { get; set; }

        /// <summary>
        /// The lists are not initialized and stay null until assigned.
        /// </summary>
        public List<string> AccessCameras { get; set; }

        public int Language { get; set; }

        public List<string> AvailableFaceAttributes { get; set; }

        public List<string> AvailablePeopleAttributes { get; set; }

        public List<string> AvailableVehicleAttributes { get; set; }

        public List<string> AvailableLPRAttributes { get; set; }

        public List<string> AvailableContainerAttributes { get; set; }

        public string OCRCodeDisplayName { get; set; }
        public string OCRFilterDisplayName { get; set; }
        public string InformationPosition { get; set; }
        public bool? AllowFreeTextSearch { get; set; } 
        public int PlaybackMode { get; set; }
        public int EndPlaybackTime { get; set; }
        public bool? ShowLastestAlarmItem { get; set; }
        public int ThumbnailSearchTimeout { get; set; }
        #endregion

        #region Methods
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false the flag is left unset, so a later Dispose() can still mark the
            // object.
            if (!_DisposedValue && disposing)
            {
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }

    /// <summary>
    /// Notifications come from the inherited OnPropertyChanged.
    /// </summary>
    public class UserMng : ViewModelBase, IDisposable
    {
        #region Fields
        private string _UserName;
        private bool _AllowFaceWatchlist;
        private bool _AllowPeopleWatchlist;
        private bool? _AllowVehicleWatchlist;
        private bool? _AllowLPRWatchlist;
        private bool? _AllowOCRWatchlist;
        private bool? _AllowContainerWatchlist;
        private bool _DisposedValue;
        #endregion

        #region Properties
        public string UserName
        {
            get => _UserName;
            set 
            { 
                _UserName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public bool AllowFaceWatchlist
        {
            get => _AllowFaceWatchlist; 
            set 
            {
                _AllowFaceWatchlist = value;
                OnPropertyChanged(nameof(AllowFaceWatchlist));
            }
        }

        public bool AllowPeopleWatchlist
        {
            get => _AllowPeopleWatchlist;
            set
            {
                _AllowPeopleWatchlist = value;
                OnPropertyChanged(nameof(AllowPeopleWatchlist));
            }
        }

        public bool? AllowVehicleWatchlist
        {
            get => _AllowVehicleWatchlist;
            set
            {
                // The chained assignment first rewrites the value parameter and then stores it:
                // null becomes true, while true and false are kept. Example: assigning null stores
                // true and notifies. The backing field starts null, so the getter can return null
                // until the first assignment.
                _AllowVehicleWatchlist = value = !value.HasValue ? true : value;
                OnPropertyChanged(nameof(AllowVehicleWatchlist));
            }
        }

        public bool? AllowLPRWatchlist
        {
            get => _AllowLPRWatchlist;
            set
            {
                // Same coercion as AllowVehicleWatchlist: an assigned null is stored as true.
                _AllowLPRWatchlist = value = !value.HasValue ? true : value;
                OnPropertyChanged(nameof(AllowLPRWatchlist));
            }
        }

        public bool? AllowOCRWatchlist
        {
            get => _AllowOCRWatchlist; 
            set
            {
                // Same coercion: an assigned null is stored as true.
                _AllowOCRWatchlist = value = !value.HasValue ? true : value;
                OnPropertyChanged(nameof(AllowOCRWatchlist));
            }
        }

        public bool? AllowContainerWatchlist
        {
            get => _AllowContainerWatchlist; 
            set
            {
                // Same coercion: an assigned null is stored as true.
                _AllowContainerWatchlist = value = !value.HasValue ? true : value;
                OnPropertyChanged(nameof(AllowContainerWatchlist));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only sets the flag, and only when disposing is true; a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue && disposing)
            {
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }
}
