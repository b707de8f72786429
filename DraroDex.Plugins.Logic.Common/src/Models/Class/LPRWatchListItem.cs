/*
 * Bindable, serializable model of one LPR watch-list entry: matching-list identity and state,
 * vehicle attributes, expiry and deletion options, and the cameras the rule applies to. Only some
 * members notify bindings: the camera list, the list name, the license-plate trigger, the edit
 * marker and visibility raise PropertyChanged, while the rest are plain auto-properties. Dispose
 * sets most reference members to null.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable()]

    public class LPRWatchListItem : INotifyPropertyChanged, IDisposable
    {

        // Implement Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Implement Property Changing
        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private List<WatchlistCameraItem> _GroupRuleCameras;

        /// <summary>
        /// New entries trigger on license plates by default. IsDetectVehicleAppearance and
        /// IsVisibled also default to true.
        /// </summary>
        private bool _TriggerLicensePlate = true;

        /// <summary>
        /// Starts with an empty camera list so callers can add cameras without a null check. The
        /// setter's notification goes out before any handler can be attached.
        /// </summary>
        public LPRWatchListItem()
        {
            GroupRuleCameras = new List<WatchlistCameraItem>();
        }

        public List<WatchlistCameraItem> GroupRuleCameras
        {
            get
            {
                return _GroupRuleCameras;
            }

            set
            {
                _GroupRuleCameras = value;
                OnPropertyChanged("GroupRuleCameras");
            }
        }

        public string MatchingListID { get; set; }

        private string _MatchingListName;

        public string MatchingListName
        {
            get
            {
                return _MatchingListName;
            }

            // Removes leading whitespace only, so "  Fleet A " is stored as "Fleet A ". Null and
            // empty values are stored unchanged.
            set
            {
                string newTitle = value;
                if (!string.IsNullOrEmpty(value))
                    newTitle = value.TrimStart() ?? "";
                _MatchingListName = newTitle;
                OnPropertyChanged("MatchingListName");
            }
        }

        public string ExpireDate { get; set; }

        public string DeleteType { get; set; }

        public string Remarks { get; set; }

        public string MatchingStatus { get; set; }

        public string MatchingType { get; set; }

        public string GroupName { get; set; }

        public bool TriggerLicensePlate
        {
            get
            {
                return _TriggerLicensePlate;
            }

            set
            {
                _TriggerLicensePlate = value;
                OnPropertyChanged("TriggerLicensePlate");
            }
        }
        public bool IsDetectVehicleAppearance { get; set; } = true;

        public string CountryCode { get; set; }

        public string IssuingEntity { get; set; }

        public string VehicleType { get; set; }

        public string VehicleColor { get; set; }

        public string VehicleBrand { get; set; }

        public string VehicleModel { get; set; }

        public string Direction { get; set; }

        /// <summary>
        /// Unlike the group model, the edit marker here is a free string, not a ModifiedType value.
        /// </summary>
        private string _ModifiedTextType;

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

        public bool IsExpiredDateItem { get; set; }

        public bool IsDeleteRegistrationItem { get; set; }

        public bool IsDisableMatchingItem { get; set; }

        public bool IsEnableNotification { get; set; }

        private bool _IsVisibled = true;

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

        public string ExcludeVehicleColorSelect { get; set; }

        /// <summary>
        /// This is a public field, so changes to it raise no notification and WPF bindings cannot
        /// target it.
        /// </summary>
        public bool IsEdited = false;

        public string MultiAIServerName { get; set; }

        private bool _DisposedValue = false;

        /// <summary>
        /// Clears members only on the first call; later calls only set the flag again. Members with
        /// notifying setters, such as MatchingListName, ModifiedTextType and GroupRuleCameras,
        /// raise PropertyChanged as they are set to null. Members not listed here, like the flags
        /// and VehicleBrand, keep their values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_DisposedValue == false)
            {
                if (disposing)
                {
                    MatchingListName = null;
                    ModifiedTextType = null;
                    ExpireDate = null;
                    MatchingListID = null;
                    Remarks = null;
                    VehicleType = null;
                    VehicleModel = null;
                    CountryCode = null;
                    VehicleColor = null;
                    Direction = null;
                    IssuingEntity = null;
                    GroupName = null;
                    DeleteType = null;
                    // After disposal the camera list is null, so any code that still enumerates
                    // GroupRuleCameras must check for null.
                    GroupRuleCameras = null;
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
