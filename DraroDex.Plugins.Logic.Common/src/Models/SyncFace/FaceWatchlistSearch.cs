/*
 * Two binding models for face watchlist search filters. FaceWatchlistSearch holds a name, an age
 * range, gender flags, matching, alarm threshold, validity period, delete type and result, and
 * each setter stores its value and raises PropertyChanged. Its only logic is in AgeFromItem, which
 * keeps the upper age bound consistent with the lower one. ItemFilter is a name plus a selection
 * flag. Dispose on both types only sets a flag.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.Models.SyncFace
{
    public class FaceWatchlistSearch: INotifyPropertyChanged, IDisposable
    {
        #region Fields
        string _Name;
        bool _IsActiveAgeFromItem;
        bool _IsFilterByBlankAge;
        bool _IsActiveAgeToItem;
        /// <summary>
        /// Ages are held as strings, because "100+" and "-" are valid values next to plain numbers.
        /// </summary>
        string _AgeFromItem;
        string _AgeToItem;
        bool _IsGenderMale;
        bool _IsGenderFemale;
        bool _IsGenderArbitrary;
        int _Matching;
        string _AlarmThreshold;
        string _Validityperiod;
        int _DeleteType;
        string _Result;

        bool _Disposed;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Properties
        public string Name
        {
            get => _Name;
            set 
            { 
                _Name = value; 
                OnPropertyChanged(nameof(Name));
            }
        }
        /// <summary>
        /// Only this setter changes IsActiveAgeFromItem; nothing in this class ties it to the age
        /// values.
        /// </summary>
        public bool IsActiveAgeFromItem
        {
            get => _IsActiveAgeFromItem; 
            set
            {
                _IsActiveAgeFromItem = value;
                OnPropertyChanged(nameof(IsActiveAgeFromItem));
            }
        }

        /// <summary>
        /// An independent flag; no code here links it to the age fields or their active flags.
        /// </summary>
        public bool IsFilterByBlankAge
        {
            get => _IsFilterByBlankAge; 
            set
            {
                _IsFilterByBlankAge = value;
                OnPropertyChanged(nameof(IsFilterByBlankAge));
            }
        }

        /// <summary>
        /// Besides direct assignment, this flag is driven by the AgeFromItem setter.
        /// </summary>
        public bool IsActiveAgeToItem
        {
            get => _IsActiveAgeToItem; 
            set
            {
                _IsActiveAgeToItem = value;
                OnPropertyChanged(nameof(IsActiveAgeToItem));
            }
        }

        /// <summary>
        /// Every assignment notifies, even an unchanged one. Example: setting "100+" makes
        /// AgeToItem "-" and IsActiveAgeToItem false. Then setting "30" only turns
        /// IsActiveAgeToItem back to true, and AgeToItem stays "-" until it is set again.
        /// </summary>
        public string AgeFromItem
        {
            get { return _AgeFromItem; }
            set
            {
                _AgeFromItem = value;
                OnPropertyChanged(nameof(AgeFromItem));

                // A null value is treated as not "100+".
                if (_AgeFromItem == "100+")
                {
                    // For "100+" the upper age bound is cleared to "-" and disabled. The
                    // properties are set, so AgeToItem and IsActiveAgeToItem notifications fire.
                    AgeToItem = "-";
                    IsActiveAgeToItem = false;
                }
                else IsActiveAgeToItem = true;
            }
        }

        /// <summary>
        /// AgeToItem is not checked against AgeFromItem and can be assigned even while
        /// IsActiveAgeToItem is false.
        /// </summary>
        public string AgeToItem
        {
            get => _AgeToItem; 
            set
            {
                _AgeToItem = value;
                OnPropertyChanged(nameof(AgeToItem));
            }
        }
        /// <summary>
        /// The three gender flags are independent; no setter clears the others, so more than one
        /// can be true at once.
        /// </summary>
        public bool IsGenderMale
        {
            get => _IsGenderMale; 
            set
            {
                _IsGenderMale = value;
                OnPropertyChanged(nameof(IsGenderMale));
            }
        }
        public bool IsGenderFemale
        {
            get => _IsGenderFemale; 
            set
            {
                _IsGenderFemale = value;
                OnPropertyChanged(nameof(IsGenderFemale));
            }
        }
        public bool IsGenderArbitrary
        {
            get => _IsGenderArbitrary; 
            set
            {
                _IsGenderArbitrary = value;
                OnPropertyChanged(nameof(IsGenderArbitrary));
            }
        }

        /// <summary>
        /// Matching is an int while AlarmThreshold is a string; neither setter checks its range.
        /// </summary>
        public int Matching
        {
            get => _Matching; 
            set
            {
                _Matching = value;
                OnPropertyChanged(nameof(Matching));
            }
        }

        public string AlarmThreshold
        {
            get { return _AlarmThreshold; }
            set
            {
                _AlarmThreshold = value;
                OnPropertyChanged(nameof(AlarmThreshold));
            }
        }

        public string Validityperiod
        {
            get { return _Validityperiod; }
            set
            {
                _Validityperiod = value;
                OnPropertyChanged(nameof(Validityperiod));
            }
        }

        /// <summary>
        /// No validation; any int is stored and notified.
        /// </summary>
        public int DeleteType
        {
            get { return _DeleteType; }
            set
            {
                _DeleteType = value;
                OnPropertyChanged(nameof(DeleteType));
            }
        }

        public string Result
        {
            get { return _Result; }
            set
            {
                _Result = value;
                OnPropertyChanged(nameof(Result));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only sets _Disposed; the disposing argument is ignored and a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// Bindable name-and-selection pair. Both setters notify on every assignment, including
    /// unchanged values.
    /// </summary>
    public class ItemFilter : INotifyPropertyChanged, IDisposable
    {
        #region Fields
        string _Name;
        bool _IsSelected;
        bool _Disposed;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Properties
        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        public bool IsSelected
        {
            get => _IsSelected; 
            set
            {
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Like FaceWatchlistSearch, this only records that disposal happened.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
