/*
 * Holds the filter inputs for a license plate search as bindable state: a plate number, owner
 * first and last names, a group choice, country and state lists, and an optional expiry date. The
 * constructor runs InitData, which sets a default expiry one month ahead and replaces the group,
 * state and country lists with empty ones through their setters. Each setter stores its value and
 * raises PropertyChanged with the property's name. LicensePlateNumberExceedMessage and
 * IsDisableState are worked out on every read from other state and raise no notification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class FilterLicensePlateViewModel : IDisposable, INotifyPropertyChanged
    {
        private bool disposedValue = false;

        private string _LicensePlateNumber;
        private string _OwnerFirstName;
        private string _OwnerLastName;
        private ObservableCollection<DataItem> _Groups = new ObservableCollection<DataItem>();
        private DataItem _SelectedGroup;
        private ObservableCollection<DataItem> _Countries = new ObservableCollection<DataItem> ();
        private ObservableCollection<DataItem> _States = new ObservableCollection<DataItem>();
        private DataItem _SelectedCountry;
        private DateTime? _ExpireDate = null;
        private bool _SearchWithExpireDate = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Without an argument, CallerMemberName fills in the caller's name; the setters pass a
        /// literal that must match the property name. Nothing is raised when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public FilterLicensePlateViewModel()
        {
            InitData();
        }

        private void InitData()
        {
            // The default expiry is one month from now, with AddMonths clamping the day to the
            // target month's length, then converted to server time.
            ExpireDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1));
            Groups = new ObservableCollection<DataItem> { };
            States = new ObservableCollection<DataItem>();
            Countries = new ObservableCollection<DataItem>();
        }


        /// <summary>
        /// Returns the plate message from the resources, unless Utilities.CurrentWatchlistTabIndex
        /// equals the OCR tab's enum value; then the OCR message is formatted with the current
        /// user's OCRCodeDisplayName as its first argument. The tab index is read at call time, so
        /// one instance can return either message.
        /// </summary>
        public string LicensePlateNumberExceedMessage
        {
            get
            {
                string messageContent = Resources.LicensePlateNumberExceedMessage;
                if (Utilities.CurrentWatchlistTabIndex == (int)EnumWatchlistTab.OCR)
                {
                    messageContent = string.Format(Resources.OCRCodeNumberExceedMessage, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
                }

                return messageContent;
            }
            set
            {
            }
        }


        public string LicensePlateNumber
        {
            get
            {
                return _LicensePlateNumber;
            }
            set
            {
                _LicensePlateNumber = value;
                OnPropertyChanged("LicensePlateNumber");
            }
        }

        public string OwnerFirstName
        {
            get
            {
                return _OwnerFirstName;
            }
            set
            {
                _OwnerFirstName = value;
                OnPropertyChanged("OwnerFirstName");
            }
        }

        public string OwnerLastName
        {
            get
            {
                return _OwnerLastName;
            }
            set
            {
                _OwnerLastName = value;
                OnPropertyChanged("OwnerLastName");
            }
        }

        public ObservableCollection<DataItem> Groups
        {
            get { return _Groups; }
            set { _Groups = value; OnPropertyChanged("Groups"); }
        }

        public DataItem SelectedGroup
        {
            get { return _SelectedGroup; }
            set { _SelectedGroup = value; OnPropertyChanged("SelectedGroup"); }
        }

        public ObservableCollection<DataItem> Countries
        {
            get { return _Countries; }
            set { _Countries = value; OnPropertyChanged("Countries"); }
        }

        /// <summary>
        /// True when the selected country's code, lowercased, appears in
        /// AppConstant.CountryCodeSupport; the match is case-sensitive, so only lowercase entries
        /// there can match. With no country selected an empty code is looked up.
        /// </summary>
        public bool IsDisableState
        {
            get
            {
                string countryCode = string.Empty;
                if (_SelectedCountry !=null)
                {
                    countryCode = _SelectedCountry.ValueText.ToLower();
                }

                return AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode));
            }
        }

        public ObservableCollection<DataItem> States
        {
            get { return _States; }
            set { _States = value; OnPropertyChanged("States"); }
        }

        public DateTime? ExpireDate
        {
            get { return _ExpireDate; }
            set
            {
                // Null is replaced with the current local time, so the property holds no null
                // after construction; this value skips the server-time conversion used for the
                // InitData default.
                if (!value.HasValue)
                {
                    value = DateTime.Now;
                }
                _ExpireDate = value;
                OnPropertyChanged("ExpireDate");
            }
        }

        public bool SearchWithExpireDate
        {
            get { return _SearchWithExpireDate; }
            set { _SearchWithExpireDate = value; OnPropertyChanged("SearchWithExpireDate"); }
        }

        #region Dispose
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes the body run once; repeated Dispose calls return at once.
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Tells the runtime not to call a finalizer for this object, since Dispose has already
            // run.
            GC.SuppressFinalize(this);
        }        
        #endregion
    }
}
