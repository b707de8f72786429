/*
 * Represents one editable watchlist entry with plate, owner, country, group, expiry and deletion
 * settings, exposed as properties that raise PropertyChanged for binding. Most data setters also
 * set IsEdited to true, so any assignment, even of the same value, marks the entry as edited.
 * Several setters read shared state: the current watchlist tab index sets message text and length
 * limits, the country list supplies CountryName, and Utilities provides the date format. Dispose
 * clears fields through the same setters, so their side effects run during teardown.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// The field: target puts NonSerialized on the event's backing field, so subscribed handlers
    /// are left out when the object is serialized.
    /// </summary>
    [Serializable()]
    public class LicensePlateItem : IDisposable, INotifyPropertyChanged
    {
        #region Property Changed

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter in this class passes the property name explicitly, so the CallerMemberName
        /// default is not relied on.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        private string _PlateListID;
        private string _Image;
        private string _LicensePlateNumber;
        private string _Country;
        private string _CountryName;
        private string _IssuingEntity;
        private string _OwnerFirstName;
        private string _OwnerLastName;
        private string _GroupName;
        private string _ExpireDate;
        private DateTime? _ExpireDateValue;
        private string _DeleteType;
        private string _Remarks;
        private string _SizeCode;
        private string _OwnerCity;
        private string _OwnerCompany;
        private string _OwnerCountry;
        private string _OwnerCompanyName;
        private string _OwnerCityName;
        private string _AppType;
        private bool _IsEdited;
        private string _ModifiedTextType;
        private bool _IsVisibled = true;
        private bool _IsChecked = false;
        /// <summary>
        /// Starts true while _IsDeleteRegistration starts false, the same pair that DeleteType sets
        /// for "stop-matching".
        /// </summary>
        private bool _IsDisableMatching = true;
        private bool _IsDeleteRegistration = false;
        private bool _IsEnableLinkDelete = false;
        private ImageSource _BitmapOwnerPhoto;
        private bool _IsExpiredDateItem;

        public string PlateListID { get => _PlateListID; set { _PlateListID = value; OnPropertyChanged("PlateListID"); } }
        public string Image { get => _Image; set { _Image = value; OnPropertyChanged("Image"); IsEdited = true; } }

        /// <summary>
        /// The shared tab index picks the text: 5 gives the container code message, 3 the plate
        /// number message, and anything else the generic invalid message. 4 gives the OCR code
        /// message, formatted with the user's OCRCodeDisplayName or, when that is empty, the
        /// OCRCodeTitle resource. The text is recomputed on each read and assignments are
        /// discarded, so a tab change raises no notification.
        /// </summary>
        public string LicensePlateInvalidMessage
        {
            get
            {
                var message = Resources.LicensePlateInvalidMessage;
                if (Utilities.CurrentWatchlistTabIndex == 5)
                {
                    message = Resources.ContainerCodeExceedMessage;
                }
                if (Utilities.CurrentWatchlistTabIndex == 4)
                {
                    var name = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
                    message = string.Format(Resources.OCRCodeNumberExceedMessage, name);
                }
                if (Utilities.CurrentWatchlistTabIndex == 3)
                {
                    message = Resources.LicensePlateNumberExceedMessage;
                }
                return message;
            }
            set { }
        }
        public string LicensePlateNumber
        {
            get => _LicensePlateNumber;
            set
            {
                if (value != null)
                {
                    string message = Resources.LicensePlateInvalidMessage;
                    // Length is checked only on tab 5: a 13-character value shows the dialog and
                    // is cut to its first 11 characters before it is stored. On other tabs, or for
                    // null, the value is stored as given.
                    if (Utilities.CurrentWatchlistTabIndex == 5 && value.Length > 11)
                    {
                        message = Resources.ContainerCodeExceedMessage;
                        MessageBoxHub.ShowDialogAsyncV2(
                           message,
                           string.Empty,
                           Constants.MessageLayoutType.OKLayout);
                        value = value.Substring(0, 11);
                    }
                }
                _LicensePlateNumber = value;

                OnPropertyChanged("LicensePlateNumber");
                IsEdited = true;
            }
        }
        public string Country
        {
            get => _Country;
            set
            {
                _Country = value;
                // The lookup compares lowercased strings, so "ab" matches an entry whose ValueText
                // is "AB", and copies that entry's DisplayText into CountryName. If nothing
                // matches, if the value is null or empty, or if the list is not loaded,
                // CountryName keeps its previous value.
                if (!string.IsNullOrEmpty(value) && AIPluginViewModel.Countries != null)
                {
                    var country = AIPluginViewModel.Countries.FirstOrDefault(x => value.ToLower().Equals(x.ValueText.ToLower()));
                    if(country != null)
                    {
                        CountryName = country.DisplayText;
                    }
                }
                OnPropertyChanged("Country");
                IsEdited = true;
            }
        }
        public string CountryName { get => _CountryName; set { _CountryName = value; OnPropertyChanged("CountryName"); IsEdited = true; } }
        public string IssuingEntity { get => _IssuingEntity; set { _IssuingEntity = value; OnPropertyChanged("IssuingEntity"); IsEdited = true; } }
        public string OwnerFirstName { get => _OwnerFirstName; set { _OwnerFirstName = value; OnPropertyChanged("OwnerFirstName"); IsEdited = true; } }
        public string OwnerLastName { get => _OwnerLastName; set { _OwnerLastName = value; OnPropertyChanged("OwnerLastName"); IsEdited = true; } }
        public string GroupName { get => _GroupName; set { _GroupName = value; OnPropertyChanged("GroupName"); IsEdited = true; } }
        public string ExpireDate
        {
            get => _ExpireDate; set
            {
                _ExpireDate = value;

                // Keeps ExpireDateValue in step by parsing exactly with the default format,
                // invariant culture and no styles, so surrounding spaces make the parse fail; any
                // failure or empty text leaves the parsed value null. The field is written
                // directly, so no ExpireDateValue notification is raised from here.
                DateTime expireDate = DateTime.MinValue;
                var dfrm = Utilities.GetDefaultDateFormat();
                if (!string.IsNullOrEmpty(_ExpireDate) && DateTime.TryParseExact(_ExpireDate, dfrm, CultureInfo.InvariantCulture, DateTimeStyles.None, out expireDate))
                {
                    _ExpireDateValue = expireDate;
                }
                else
                    _ExpireDateValue = null;

                IsEdited = true;
                OnPropertyChanged("ExpireDate");
            }
        }

        /// <summary>
        /// Does not rewrite the ExpireDate text, so the two can differ after a direct assignment.
        /// </summary>
        public DateTime? ExpireDateValue { get => _ExpireDateValue; set { _ExpireDateValue = value; IsEdited = true; OnPropertyChanged("ExpireDateValue"); } }
        public string DeleteType
        {
            get
            {
                return _DeleteType;
            }
            set
            {
                _DeleteType = value;
                // Only the exact string "stop-matching" keeps the registration and disables
                // matching; any other value, null included, switches to deleting the registration.
                // No PropertyChanged is raised for DeleteType itself, only for the flags it sets.
                switch (_DeleteType)
                {
                    case "stop-matching":
                        {
                            IsDeleteRegistration = false;
                            IsDisableMatching = true;
                            break;
                        }
                    default:
                        {
                            IsDeleteRegistration = true;
                            IsDisableMatching = false;
                            break;
                        }
                }
                IsEdited = true;
            }
        }
        public string Remarks
        {
            get
            {
                return _Remarks;
            }
            set
            {
                _Remarks = value;
                OnPropertyChanged("Remarks");
                IsEdited = true;
            }
        }
        public string SizeCode
        {
            get
            {
                return _SizeCode;
            }
            set
            {
                // The limit applies to the trimmed length: "  ABCDE " trims to five characters,
                // shows the dialog and is stored as "ABCD", while " AB " passes the check and is
                // stored untrimmed.
                if (!string.IsNullOrEmpty(value) && value.Trim().Length > 4)
                {
                    MessageBoxHub.ShowDialogAsyncV2(
                           Resources.CotnainerWatchlistSizeCodeExceedMessage,
                           string.Empty,
                           Constants.MessageLayoutType.OKLayout);
                    value = value.Trim().Substring(0, 4);
                }
                _SizeCode = value;
                OnPropertyChanged("SizeCode");
                IsEdited = true;
            }
        }
        public string OwnerCity
        {
            get
            {
                return _OwnerCity;
            }
            set
            {
                _OwnerCity = value;
                // A non-null city is copied into OwnerCityName, which raises its own change; null
                // leaves OwnerCityName as it was.
                if (value != null)
                {
                    OwnerCityName = OwnerCity;
                }
                OnPropertyChanged("OwnerCity");
                IsEdited = true;
            }
        }
        public string OwnerCompany
        {
            get
            {
                return _OwnerCompany;
            }
            set
            {
                _OwnerCompany = value;
                if (!string.IsNullOrEmpty(value))
                {
                }
                OnPropertyChanged("OwnerCompany");
                IsEdited = true;
            }
        }
        public string OwnerCountry { get => _OwnerCountry; set { _OwnerCountry = value; OnPropertyChanged("OwnerCountry"); IsEdited = true; } }
        public string OwnerCompanyName
        {
            get
            {
                return _OwnerCompanyName;
            }
            set
            {
                _OwnerCompanyName = value;
                OnPropertyChanged("OwnerCompanyName");
                IsEdited = true;
            }
        }
        public string OwnerCityName
        {
            get
            {
                return _OwnerCityName;
            }
            set
            {
                _OwnerCityName = value;
                OnPropertyChanged("OwnerCityName");
                IsEdited = true;
            }
        }
        public string AppType
        {
            get
            {
                return _AppType;
            }
            set
            {
                _AppType = value;
                OnPropertyChanged("AppType");
                IsEdited = true;
            }
        }
        /// <summary>
        /// Most data setters set this to true, even for identical values. PlateListID and
        /// view-state properties such as IsChecked, IsVisibled and BitmapOwnerPhoto leave it alone,
        /// and only an explicit false clears it.
        /// </summary>
        public bool IsEdited { get => _IsEdited; set { _IsEdited = value; OnPropertyChanged("IsEdited"); } }
        public string ModifiedTextType
        {
            get
            {
                return _ModifiedTextType;
            }
            set
            {
                _ModifiedTextType = value; OnPropertyChanged("ModifiedTextType");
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
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public ImageSource BitmapOwnerPhoto
        {
            get
            {
                return _BitmapOwnerPhoto;
            }
            set
            {
                _BitmapOwnerPhoto = value;
                OnPropertyChanged("BitmapOwnerPhoto");
            }
        }

        public bool IsExpiredDateItem
        {
            get
            {
                return _IsExpiredDateItem;
            }
            set
            {
                _IsExpiredDateItem = value;
                // Turning expiry on without a date fills in one month from now, converted by
                // ConvertLocalTimeToServerTime and assigned through the ExpireDateValue setter.
                // Turning it off keeps the existing date, and IsEdited is set either way.
                if (_IsExpiredDateItem && !ExpireDateValue.HasValue)
                {
                    ExpireDateValue = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1));
                }
                IsEdited = true;
                OnPropertyChanged("IsExpiredDateItem");
            }
        }

        /// <summary>
        /// Unlike IsDeleteRegistration, changing this flag does not mark the entry as edited.
        /// </summary>
        public bool IsDisableMatching
        {
            get
            {
                return _IsDisableMatching;
            }
            set
            {
                _IsDisableMatching = value;
                OnPropertyChanged("IsDisableMatching");
            }
        }

        public bool IsDeleteRegistration
        {
            get
            {
                return _IsDeleteRegistration;
            }
            set
            {
                _IsDeleteRegistration = value;
                IsEdited = true;
                OnPropertyChanged("IsDeleteRegistration");
            }
        }

        public bool IsEnableLinkDelete
        {
            get
            {
                return _IsEnableLinkDelete;
            }
            set
            {
                _IsEnableLinkDelete = value;
                OnPropertyChanged("IsEnableLinkDelete");
            }
        }

        /// <summary>
        /// A plain auto-property: it raises no change notification and does not update IsEdited.
        /// </summary>
        public string MultiAIServerName { get; set; }
        public delegate void NotifyLicensePlateChecked(bool isChecked);
        public event NotifyLicensePlateChecked LicensePlateItemChecked;

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// Clears values through the property setters, so each one raises PropertyChanged and runs
        /// its side effects. DeleteType = null takes the default branch and sets
        /// IsDeleteRegistration to true, and only the later resets of both flags leave them false.
        /// ExpireDate = null also clears ExpireDateValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    PlateListID = null;
                    Image = null;
                    LicensePlateNumber = null;
                    Country = null;
                    IssuingEntity = null;
                    OwnerFirstName = null;
                    OwnerLastName = null;
                    GroupName = null;
                    Remarks = null;
                    ExpireDate = null;
                    DeleteType = null;
                    ModifiedTextType = null;
                    IsEdited = false;
                    IsVisibled = false;
                    MultiAIServerName = null;
                    IsDisableMatching = false;
                    IsDeleteRegistration = false;
                    BitmapOwnerPhoto = null;
                }
            }

            // Set after the block, so a second Dispose call skips the resets.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
