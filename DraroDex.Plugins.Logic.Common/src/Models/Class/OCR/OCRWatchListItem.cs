/*
 * View model for one OCR watch list entry. Only GroupRuleCameras, MatchingListName,
 * TriggerLicensePlate, ModifiedTextType and IsVisibled raise PropertyChanged. The rest are plain
 * properties, so bound views do not refresh when code changes them. No length limit is enforced on
 * the name or the remarks here.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.ViewModels;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.OCR
{
    public class OCRWatchListItem : ViewModelBase
    {
        private List<WatchlistCameraItem> _GroupRuleCameras;
        public List<WatchlistCameraItem> GroupRuleCameras
        {
            get => this._GroupRuleCameras;
            set
            {
                this._GroupRuleCameras = value;
                base.OnPropertyChanged("GroupRuleCameras");
            }
        }
        public string MatchingListID { get; set; }

        private string _MatchingListName;
        public string MatchingListName
        {
            get => _MatchingListName;
            set
            {
                // Only leading whitespace is removed, so "  Trucks " is stored as "Trucks ". Null
                // and empty values are stored as given.
                _MatchingListName = value;
                if(!string.IsNullOrEmpty(value))
                    _MatchingListName = value.TrimStart();
                base.OnPropertyChanged("MatchingListName");
            }
        }
        public string ExpireDate { get; set; }
        public string DeleteType { get; set; }
        public string Remarks { get; set; }
        public string MatchingStatus { get; set; }
        public string MatchingType { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Starts true, as do TriggerLicensePlate and IsVisibled; the other bools start false.
        /// </summary>
        public bool IsDetectVehicleAppearance { get; set; } = true;
        private bool _TriggerLicensePlate = true;
        public bool TriggerLicensePlate
        {
            get => this._TriggerLicensePlate;
            set
            {
                _TriggerLicensePlate = value;
                OnPropertyChanged("TriggerLicensePlate");
            }
        }
        public string CountryCode { get; set; }
        public string IssuingEntity { get; set; }

        public string VehicleType { get; set; }
        public string VehicleColor { get; set; }
        public string VehicleBrand { get; set; }
        public string VehicleModel { get; set; }

        public string Direction { get; set; }

        /// <summary>
        /// This is a public field, not a property, so WPF bindings cannot target it and changing it
        /// raises no notification.
        /// </summary>
        public bool IsEdited = false;

        private string _ModifiedTextType;
        public string ModifiedTextType
        {
            get => _ModifiedTextType;
            set
            {
                _ModifiedTextType = value;
                base.OnPropertyChanged("ModifiedTextType");
            }
        }

        public bool IsExpiredDateItem { get; set; }
        public bool IsDeleteRegistrationItem { get; set; }
        public bool IsDisableMatchingItem { get; set; }
        public bool IsEnableNotification { get; set; }

        private bool _IsVisibled = true;

        public bool IsVisibled
        {
            get { return _IsVisibled; }
            set
            {
                _IsVisibled = value;
                OnPropertyChanged("IsVisibled");
            }
        }

        /// <summary>
        /// Option:Get Exclude Vehicle color selected
        /// </summary>
        public string ExcludeVehicleColorSelect { get; set; }

        /// <summary>
        /// Option:Selected Multiple AI server has Watchlist saved.
        /// </summary>
        public string MultiAIServerName { get; set; }


        /// <summary>
        /// GroupRuleCameras starts as an empty list, so callers can add cameras without a null
        /// check.
        /// </summary>
        public OCRWatchListItem()
        {
            this.GroupRuleCameras = new List<WatchlistCameraItem>();
        }
    }
}
