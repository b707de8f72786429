/*
 * Bindable view model for one container watch list entry. Most setters store the value and then
 * raise PropertyChanged with the property's name, so bound views refresh. MatchingListID,
 * MultiAIServerName and AppType are plain properties and raise nothing. The name and remarks
 * setters show a dialog and cut over-long input. Dispose(bool) resets most properties to null
 * through those same setters.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace DraroDex.Plugins.Logic.Common.Models.Class.Container
{
    public class ContainerWatchListItem : ViewModelBase
    {
        /// <summary>
        /// Replacing the whole list raises a notification. Adding to or removing from the existing
        /// list does not, because List&lt;T&gt; has no change events.
        /// </summary>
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
                // Over-long input shows a dialog and is cut to its first 64 characters. This
                // happens on every such set, including sets made from code.
                const int matchingListNameMaxLength = 64;
                if (!string.IsNullOrEmpty(value) && value.Length > matchingListNameMaxLength)
                {
                    MessageBoxHub.ShowBasicDialog(Resources.PeopleWatchlistNameExceedMessage, Resources.MenuPluginSetup);
                    value = value.Substring(0, matchingListNameMaxLength);
                }
                // Leading whitespace is trimmed after the cut, so the stored name can end up
                // shorter than 64. For example, a 70-character value starting with 3 spaces is cut
                // to 64 and then trimmed to 61. Trailing whitespace is kept, and null or empty
                // values are stored as given.
                _MatchingListName = value;
                if (!string.IsNullOrEmpty(value))
                    _MatchingListName = value.TrimStart();
                base.OnPropertyChanged("MatchingListName");
            }
        }

        private string _ExpireDate;
        public string ExpireDate
        {
            get => _ExpireDate;
            set
            {
                _ExpireDate = value;
                base.OnPropertyChanged("ExpireDate");
            }
        }

        private string _DeleteType;
        public string DeleteType
        {
            get => _DeleteType;
            set
            {
                _DeleteType = value;
                base.OnPropertyChanged("DeleteType");
            }
        }
        /// <summary>
        /// Limit for Remarks. A 251-character value brings up the dialog and is stored as its first
        /// 250 characters.
        /// </summary>
        private const int RemarkMaxLength = 250;
        private string _Remarks;
        public string Remarks
        {
            get => _Remarks;
            set
            {
                // Unlike MatchingListName, remarks are not trimmed, and the dialog goes through
                // ShowDialog with the vehicle watch list title.
                if (!string.IsNullOrEmpty(value) && value.Length > RemarkMaxLength)
                {
                    MessageBoxHub.ShowDialog(Resources.PeopleWatchlistRemarkExceedMessage, Resources.VehicleWatchlistSetupTitle);
                    value = value.Substring(0, RemarkMaxLength);
                }
                _Remarks = value;
                OnPropertyChanged("Remarks");
            }
        }

        private string _MatchingStatus;
        public string MatchingStatus
        {
            get => _MatchingStatus;
            set
            {
                _MatchingStatus = value;
                base.OnPropertyChanged("MatchingStatus");
            }
        }

        private string _MatchingType;
        public string MatchingType
        {
            get => _MatchingType;
            set { _MatchingType = value; base.OnPropertyChanged("MatchingType"); }
        }
        private string _GroupName;
        public string GroupName
        {
            get => _GroupName;
            set { _GroupName = value; base.OnPropertyChanged("GroupName"); }
        }

        private string _SizeCode;
        public string SizeCode
        {
            get => _SizeCode;
            set
            {
                _SizeCode = value;
                base.OnPropertyChanged("SizeCode");
            }
        }

        private Country _OwnerCountry;
        public Country OwnerCountry
        {
            get => _OwnerCountry;
            set
            {
                _OwnerCountry = value;
                base.OnPropertyChanged("OwnerCountry");
            }
        }

        private City _OwnerCity;
        public City OwnerCity
        {
            get => _OwnerCity;
            set
            {
                _OwnerCity = value;
                base.OnPropertyChanged("OwnerCity");
            }
        }

        private Company _OwnerCompany;
        public Company OwnerCompany
        {
            get => _OwnerCompany;
            set
            {
                _OwnerCompany = value;
                base.OnPropertyChanged("OwnerCompany");
            }
        }

        private string _Direction;
        public string Direction
        {
            get => _Direction;
            set
            {
                _Direction = value;
                base.OnPropertyChanged("Direction");
            }
        }

        /// <summary>
        /// Starts true, as do IsVisibled and TriggerLicensePlate; the other flags start false.
        /// </summary>
        private bool _IsDetectContainerDetail = true;
        public bool IsDetectContainerDetail
        {
            get => _IsDetectContainerDetail;
            set
            {
                _IsDetectContainerDetail = value;
                base.OnPropertyChanged("IsDetectContainerDetail");
            }
        }

        private bool _IsEdited;
        public bool IsEdited
        {
            get => _IsEdited;
            set
            {
                _IsEdited = value;
                base.OnPropertyChanged("IsEdited");
            }
        }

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

        private bool _IsExpiredDateItem;
        public bool IsExpiredDateItem
        {
            get => _IsExpiredDateItem;
            set
            {
                _IsExpiredDateItem = value;
                base.OnPropertyChanged("IsExpiredDateItem");
            }
        }

        private bool _IsDeleteRegistrationItem;
        public bool IsDeleteRegistrationItem
        {
            get => _IsDeleteRegistrationItem;
            set
            {
                _IsDeleteRegistrationItem = value;
                base.OnPropertyChanged("IsDeleteRegistrationItem");
            }
        }

        private bool _IsDisableMatchingItem;
        public bool IsDisableMatchingItem
        {
            get => _IsDisableMatchingItem;
            set
            {
                _IsDisableMatchingItem = value;
                base.OnPropertyChanged("IsDisableMatchingItem");
            }
        }

        private bool _IsEnableNotification;
        public bool IsEnableNotification
        {
            get => _IsEnableNotification;
            set
            {
                _IsEnableNotification = value;
                base.OnPropertyChanged("IsEnableNotification");
            }
        }

        private bool _IsVisibled = true;

        public bool IsVisibled
        {
            get => _IsVisibled;
            set
            {
                _IsVisibled = value;
                OnPropertyChanged("IsVisibled");
            }
        }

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

        /// <summary>
        /// Option:Selected Multiple AI server has Watchlist saved.
        /// </summary>
        public string MultiAIServerName { get; set; }

        /// <summary>
        /// Option: App types(standard, invader: Main Export - Import;sub Export - Import) to display on watchlist
        /// </summary>
        public string AppType { get; set; }

        /// <summary>
        /// GroupRuleCameras starts as an empty list so callers can add cameras without a null
        /// check. Setting it here also raises one notification.
        /// </summary>
        public ContainerWatchListItem()
        {
            this.GroupRuleCameras = new List<WatchlistCameraItem>();
        }

        #region IDisposable Support
        /// <summary>
        /// Guard that lets the reset in Dispose(bool) run at most once.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Properties are reset only when disposing is true. MatchingStatus, MatchingType,
        /// Direction, OwnerCountry, MultiAIServerName and all the bool flags keep their values.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Null passes the length and trim checks without a dialog, but each reset
                    // still raises PropertyChanged to any bound view.
                    MatchingListName = null;
                    ModifiedTextType = null;
                    ExpireDate = null;
                    MatchingListID = null;
                    Remarks = null;
                    OwnerCity = null;
                    SizeCode = null;
                    OwnerCompany = null;
                    GroupName = null;
                    DeleteType = null;
                    GroupRuleCameras = null;
                    AppType = null;
                }
            }
            // This is set even when disposing is false, so a later Dispose(true) clears nothing.
            disposedValue = true;
        }
        public void Dispose()
        {
            // Always passes true, so the first call clears the properties and later calls do
            // nothing.
            Dispose(true);
        }
        #endregion
    }
}
