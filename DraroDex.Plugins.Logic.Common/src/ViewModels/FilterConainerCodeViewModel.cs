/*
 * Holds the filter inputs for a container code search as bindable state: a code number, a size
 * code, a group choice, owner country, city and company lists, and an optional expiry date. The
 * constructor runs InitData, which sets a default expiry one month ahead and replaces each list
 * with an empty one through its setter. Each setter stores its value and then raises
 * PropertyChanged with the property's name, so a bound view reads the new value.
 * IsDisableOwnerCity is worked out on each read from the selected owner country and raises no
 * notification of its own.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class FilterConainerCodeViewModel : IDisposable, INotifyPropertyChanged
    {
        private bool disposedValue = false;

        private string _ContainerCodeNumber;
        private ObservableCollection<DataItem> _Groups = new ObservableCollection<DataItem>();
        private DataItem _SelectedGroup;
        private string _SizeCodeNumber;
        private ObservableCollection<Country> _OwnerCountries = new ObservableCollection<Country>();
        private ObservableCollection<City> _OwnerCities = new ObservableCollection<City>();
        private ObservableCollection<Company> _OwnerCompanies = new ObservableCollection<Company>();

        private DataItem _SelectedOwnerCountry;
        private DataItem _SelectedOwnerCity;

        private DateTime? _ExpireDate = null;
        private bool _SearchWithExpireDate = false;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Without an argument, CallerMemberName supplies the caller's name; the setters here pass
        /// a literal instead, which must match the property name or bindings will not refresh. The
        /// null-conditional call skips raising when nobody has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public FilterConainerCodeViewModel()
        {
            InitData();
        }

        private void InitData()
        {
            // AddMonths clamps to the target month's length, so the 31st becomes the 30th when
            // next month has 30 days; the result then goes through the server-time conversion.
            ExpireDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1));
            // Replacing a list through its setter raises PropertyChanged so bindings follow the
            // new instance, while adding to a list in place relies on ObservableCollection's own
            // change events.
            Groups = new ObservableCollection<DataItem> { };
            OwnerCities = new ObservableCollection<City>();
            OwnerCountries = new ObservableCollection<Country>();
            OwnerCompanies = new ObservableCollection<Company>();
        }

        public string ContainerCodeNumber
        {
            get
            {
                return _ContainerCodeNumber;
            }
            set
            {
                _ContainerCodeNumber = value;
                OnPropertyChanged("ContainerCodeNumber");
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

        

        public string SizeCodeNumber
        {
            get
            {
                return _SizeCodeNumber;
            }
            set
            {
                _SizeCodeNumber = value;
                OnPropertyChanged("SizeCodeNumber");
            }
        }

        public ObservableCollection<Country> OwnerCountries
        {
            get { return _OwnerCountries; }
            set { _OwnerCountries = value; OnPropertyChanged("OwnerCountries"); }
        }

        /// <summary>
        /// True when the selected owner country's code, lowercased, appears in
        /// AppConstant.CountryCodeSupport; the comparison is case-sensitive, so only lowercase
        /// entries can match, and with no country selected an empty code is looked up.
        /// </summary>
        public bool IsDisableOwnerCity
        {
            get
            {
                string countryCode = string.Empty;
                if (_SelectedOwnerCountry != null)
                {
                    countryCode = _SelectedOwnerCountry.ValueText.ToLower();
                }

                return AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode));
            }
        }

        public ObservableCollection<City> OwnerCities
        {
            get { return _OwnerCities; }
            set { _OwnerCities = value; OnPropertyChanged("OwnerCities"); }
        }

        public bool IsDisableOwnerCompany
        {
            get
            {
                string countryCode = string.Empty;
                if (_SelectedOwnerCity != null)
                {
                    countryCode = _SelectedOwnerCity.ValueText.ToLower();
                }

                return false;
            }
        }

        public ObservableCollection<Company> OwnerCompanies
        {
            get { return _OwnerCompanies; }
            set { _OwnerCompanies = value; OnPropertyChanged("OwnerCompanies"); }
        }

        public DateTime? ExpireDate
        {
            get { return _ExpireDate; }
            set
            {
                // Null becomes the current local time, so the property holds no null once set;
                // unlike the InitData default, this value is not passed through the server-time
                // conversion.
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
            // The flag lets the body run once; any later call returns without doing anything.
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
        }
           
        #endregion
    }
}
