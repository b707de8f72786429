/*
 * Serializable, bindable watchlist entry. Only VehicleWatchlistName, IsEdited, ModifiedTextType
 * and IsVisibled raise PropertyChanged; every other field is a plain auto-property and sends no
 * notification. Dispose clears most string fields and the camera list, and a flag makes repeated
 * calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable]
    public class VehicleWatchlistItem : INotifyPropertyChanged, IDisposable
    {
        private string _VehicleWatchlistName;
        private bool _IsEdited = false;
        private string _ModifiedTextType;
        /// <summary>
        /// New items start visible and not edited.
        /// </summary>
        private bool _IsVisibled = true;

        /// <summary>
        /// Starts as an empty list. Dispose does not clear it.
        /// </summary>
        public List<string> DirectionItems { get; set; } = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The parameter defaults to the caller's name, but every setter here passes an explicit
        /// literal, so those strings must change with any rename.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
        public string VehicleWatchlistName
        {
            get { return _VehicleWatchlistName; }
            set
            {
                _VehicleWatchlistName = value;
                OnPropertyChanged("VehicleWatchlistName");
            }
        }
        public bool IsEdited
        {
            get
            {
                return _IsEdited;
            }
            set
            {
                _IsEdited = value;
                OnPropertyChanged("IsEdited");
            }
        }
        public string ModifiedTextType
        {
            get
            {
                return _ModifiedTextType;
            }
            set
            {
                _ModifiedTextType = value;
                OnPropertyChanged("ModifiedTextType");
            }
        }
        public bool IsVisibled
        {
            get
            {
                return _IsVisibled;
            }
            set
            {
                _IsVisibled = value;
                OnPropertyChanged("IsVisibled");
            }
        }
        public bool IsExpiredDateItem { get; set; }
        public bool IsDisableMatchingItem { get; set; }
        public bool IsDeleteRegistrationItem { get; set; }
        public string Base64ItemVehicleWatchlist { get; set; }
        public List<WatchlistCameraItem> WatchlistCameras { get; set; }
        public string MatchingListId { get; set; }
        public string MatchingListName { get; set; }
        public string ExpireDate { get; set; }
        public string DeleteType { get; set; }
        public string MatchingStatus { get; set; }
        public string ThumbnailKey { get; set; }
        public string VehicleType { get; set; }
        public string VehicleColor { get; set; }
        public string ExcludeVehicleColorSelect { get; set; }
        public string Beard { get; set; }
        public string DayNight { get; set; }
        public string Similarity { get; set; }
        public string Remarks { get; set; }
        public string MultiAIServerName { get; set; }

        /// <summary>
        /// WatchlistCameras has no initializer, so the check always succeeds here and every new
        /// item gets an empty camera list.
        /// </summary>
        public VehicleWatchlistItem()
        {
            if(WatchlistCameras == null)
            {
                WatchlistCameras = new List<WatchlistCameraItem>();
            }
        }
        private bool _DisposedValue = false;

        /// <summary>
        /// Only the first call does any work. VehicleWatchlistName and ModifiedTextType are cleared
        /// through their setters and so notify bound views; the other fields are cleared silently.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    VehicleWatchlistName = null;
                    ModifiedTextType = null;
                    Base64ItemVehicleWatchlist = null;
                    if (WatchlistCameras != null)
                    {
                        // After disposal WatchlistCameras is null, so code that reads it later
                        // must check for null.
                        WatchlistCameras.Clear();
                        WatchlistCameras = null;
                    }
                    MatchingListId = null;
                    MatchingListName = null;
                    ExpireDate = null;
                    DeleteType = null;
                    MatchingStatus = null;
                    ThumbnailKey = null;
                    VehicleType = null;
                    VehicleColor = null;
                    ExcludeVehicleColorSelect = null;
                    DayNight = null;
                    Similarity = null;
                    // Beard, MultiAIServerName, DirectionItems and the boolean flags keep their
                    // values after disposal.
                    Remarks = null;
                }
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
