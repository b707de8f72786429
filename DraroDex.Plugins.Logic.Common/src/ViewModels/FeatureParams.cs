/*
 * Base view model for one feature filter: it holds shared state (similarity, exclusion,
 * similar-color options, icon, color values), raises PropertyChanged for bindings, and forwards
 * selection changes to listeners through three events. Derived classes override the virtual
 * selection methods. Setting IsExcluded or IsIncludedSimilar calls ItemSummarySelectionChanged, so
 * a derived override runs from inside those setters. Two color tables map a lower-case color name
 * to the names of colors treated as similar, one for people and one for vehicles. Dispose(bool)
 * clears references once and records that in _DisposedValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.Models;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class FeatureParams : INotifyPropertyChanged, IDisposable
    {
        #region Declare Variable

        /// <summary>
        /// Backing fields; their setters raise PropertyChanged even when the new value equals the
        /// old one.
        /// </summary>
        private double _Similarity;
        private bool _IsExcluded;
        private System.Windows.Media.ImageSource _DisplayIcon;
        private bool _IsIncludedSimilar;
        private bool _IsEnabledSimilar = false;
        private bool _IsEnabledExcluded = false;

        /// <summary>
        /// Keys are System.Drawing color names in lower case, while values keep the library's
        /// capitalisation. For example, "black" maps to ["Gray"], so lookups must lower-case the
        /// key, while comparisons against values must match "Gray". The relation is not symmetric:
        /// "white" lists "Orange", but "orange" does not list "White".
        /// </summary>
        public Dictionary<string, List<string>> similarColor { get; set; } = new()
        {
            { Color.Black.Name.ToLower(), new List<string> { Color.Gray.Name } },
            { Color.Gray.Name.ToLower(), new List<string> { Color.Black.Name, Color.White.Name, Color.Blue.Name } },
            { Color.White.Name.ToLower(), new List<string> { Color.Gray.Name, Color.Blue.Name, Color.Brown.Name, Color.Yellow.Name,Color.Orange.Name } },
            { Color.Brown.Name.ToLower(), new List<string> { Color.Orange.Name,Color.White.Name,Color.Yellow.Name } },
            { Color.Green.Name.ToLower(), new List<string> { Color.Blue.Name,Color.Black.Name,Color.Yellow.Name } },
            { Color.Red.Name.ToLower(), new List<string> { Color.Orange.Name,Color.Pink.Name } },
            { Color.OrangeRed.Name.ToLower(), new List<string> { Color.Orange.Name,Color.Pink.Name } },
            { Color.Blue.Name.ToLower(), new List<string> { Color.Green.Name,Color.Black.Name,Color.Purple.Name } },
            { Color.Yellow.Name.ToLower(), new List<string> { Color.Green.Name,Color.White.Name,Color.Brown.Name,Color.Orange.Name } },
            { Color.Orange.Name.ToLower(), new List<string> { Color.Red.Name,Color.Brown.Name,Color.Yellow.Name } },
            { Color.Purple.Name.ToLower(), new List<string> { Color.Pink.Name,Color.Blue.Name,Color.Black.Name } },
            { Color.Pink.Name.ToLower(), new List<string> { Color.Red.Name,Color.Purple.Name } },
            { Color.SaddleBrown.Name.ToLower(), new List<string> { Color.Orange.Name,Color.White.Name,Color.Yellow.Name } },
            { Color.DarkViolet.Name.ToLower(), new List<string> { Color.Pink.Name,Color.Blue.Name,Color.Black.Name } },
            { Color.HotPink.Name.ToLower(), new List<string> { Color.Red.Name,Color.Purple.Name } },
        };

        /// <summary>
        /// Vehicle counterpart with narrower matches; for example, "brown" gives ["White", "Gray"]
        /// instead of orange, white and yellow. There is no "orange" key, so the indexer throws
        /// KeyNotFoundException for it, while TryGetValue returns false.
        /// </summary>
        public Dictionary<string, List<string>> similarColorVehicle { get; set; } = new()
        {
            { Color.Black.Name.ToLower(), new List<string> { Color.Gray.Name } },
            { Color.Gray.Name.ToLower(), new List<string> { Color.Black.Name, Color.White.Name, Color.Blue.Name } },
            { Color.White.Name.ToLower(), new List<string> { Color.Gray.Name, Color.Blue.Name, Color.Brown.Name, Color.Yellow.Name } },
            { Color.Brown.Name.ToLower(), new List<string> { Color.White.Name,Color.Gray.Name } },
            { Color.Green.Name.ToLower(), new List<string> { Color.Blue.Name,Color.Black.Name,Color.Yellow.Name } },
            { Color.Red.Name.ToLower(), new List<string> { Color.Pink.Name } },
            { Color.Blue.Name.ToLower(), new List<string> { Color.Green.Name,Color.Black.Name,Color.Purple.Name } },
            { Color.Yellow.Name.ToLower(), new List<string> { Color.Green.Name,Color.White.Name,Color.Brown.Name } },
            { Color.Purple.Name.ToLower(), new List<string> { Color.Pink.Name,Color.Blue.Name,Color.Black.Name } },
            { Color.Pink.Name.ToLower(), new List<string> { Color.Red.Name,Color.Purple.Name } },
            { Color.DarkViolet.Name.ToLower(), new List<string> { Color.Pink.Name,Color.Blue.Name,Color.Black.Name } },
            { Color.SaddleBrown.Name.ToLower(), new List<string> { Color.Gray.Name,Color.White.Name } },
            { Color.HotPink.Name.ToLower(), new List<string> { Color.Red.Name,Color.Purple.Name } },
            { Color.OrangeRed.Name.ToLower(), new List<string> { Color.Pink.Name } },
        };

        /// <summary>
        /// Flag nor change data
        /// </summary>
        public bool IsFlagNotChangeData { get; set; } = false;

        /// <summary>
        /// Flag not chagne value for Excluded
        /// </summary>
        public bool IsFlagNotChangeExcluded { get; set; } = false;

        #endregion Declare Variable

        #region Define Delegate

        /// <summary>
        /// Parameterless delegate for OnHandleItemChanged, which both watchlist methods below
        /// raise.
        /// </summary>
        public delegate void OnHandleItemChangedEventHandler();

        public event OnHandleItemChangedEventHandler OnHandleItemChanged;

        /// <summary>
        /// Raised only by the base ItemSummarySelectionChanged; an override that skips the base
        /// call never raises it.
        /// </summary>
        public delegate void OnHandleItemSelectionChangedEventHandler();

        public event OnHandleItemSelectionChangedEventHandler OnHandleItemSelectionChanged;

        /// <summary>
        /// Handlers receive the list object itself, not a copy. A handler that keeps it will see it
        /// cleared and refilled on the next summary.
        /// </summary>
        public delegate void OnHandleDataItemChangedEventHandler(List<FilterDataItem> listDataItemChanged);
        public event OnHandleDataItemChangedEventHandler OnHandleDataItemChanged;

        #endregion Define Delegate

        #region Set/Get Data

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers nothing happens. CallerMemberName fills in the name when this is
            // called from a setter without an argument.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Similarity
        /// </summary>
        public double Similarity
        {
            get => _Similarity;
            set
            {
                // Stored as given with no range check; the derived constructors set 1.0.
                _Similarity = value;
                OnPropertyChanged(nameof(Similarity));
            }
        }

        /// <summary>
        /// IsExcluded
        /// </summary>
        public bool IsExcluded
        {
            get => _IsExcluded;
            set
            {
                // Order matters: the value is stored and announced first. Then the summary is
                // rebuilt so that overrides read the new IsExcluded, and then the watchlist value
                // is updated unless IsFlagNotChangeData is set. In BeardParam, setting true
                // rebuilds FilterDataItemList and raises OnHandleDataItemChanged, then sets
                // ItemChanged and raises OnHandleItemChanged.
                _IsExcluded = value;
                OnPropertyChanged(nameof(IsExcluded));
                ItemSummarySelectionChanged();

                // Setting IsFlagNotChangeData to true lets callers change IsExcluded without the
                // watchlist update and its OnHandleItemChanged event.
                if (!IsFlagNotChangeData)
                {
                    PeopleWatchlistItemSelectionChanged();
                }
            }
        }

        /// <summary>
        /// DisplayIcon
        /// </summary>
        [JsonIgnore]
        public System.Windows.Media.ImageSource DisplayIcon
        {
            get => _DisplayIcon;
            set
            {
                _DisplayIcon = value;
                OnPropertyChanged(nameof(DisplayIcon));
            }
        }

        /// <summary>
        /// IsIncludedSimilar
        /// </summary>
        public bool IsIncludedSimilar
        {
            get => _IsIncludedSimilar;
            set
            {
                _IsIncludedSimilar = value;
                // Turning the option off also clears ColorIncludedValue before listeners are
                // notified; turning it on leaves any existing value in place.
                if (!value)
                {
                    ColorIncludedValue = null;
                }
                OnPropertyChanged(nameof(IsIncludedSimilar));
                // Runs the virtual summary so that the filter data is rebuilt whenever this option
                // changes.
                ItemSummarySelectionChanged();
            }
        }

        /// <summary>
        /// IsEnableSimilar
        /// </summary>
        public bool IsEnabledSimilar
        {
            get => _IsEnabledSimilar;
            set
            {
                _IsEnabledSimilar = value;
                OnPropertyChanged(nameof(IsEnabledSimilar));
            }
        }
        public bool IsEnabledExcluded
        {
            get => _IsEnabledExcluded;
            set
            {
                _IsEnabledExcluded = value;
                OnPropertyChanged(nameof(IsEnabledExcluded));
            }
        }

        /// <summary>
        /// ItemChanged
        /// </summary>
        public string ItemChanged { get; set; }

        /// <summary>
        /// ItemColorChanged
        /// </summary>
        public string ItemColorChanged { get; set; }

        /// <summary>
        /// ItemControlType
        /// </summary>
        public Constants.ControlParmeterType ItemControlType { get; set; }

        /// <summary>
        /// Color Exlcuded value
        /// </summary>
        public string ColorExcludedValue { get; set; }

        /// <summary>
        /// Color Include value
        /// </summary>
        public string ColorIncludedValue { get; set; }

        #endregion Set/Get Data

        #region SummarySelectionChanged

        /// <summary>
        /// Item Summary Selection Changed
        /// </summary>
        public virtual void ItemSummarySelectionChanged()
        {
            OnHandleItemSelectionChanged?.Invoke();
        }

        /// <summary>
        /// Raises the same OnHandleItemChanged event as PeopleWatchlistItemSelectionChanged;
        /// overriding one does not affect the other.
        /// </summary>
        public virtual void WatchlistItemSelectionChanged()
        {
            OnHandleItemChanged?.Invoke();

        }

        /// <summary>
        /// People Watchlist Item Selection Changed
        /// </summary>
        public virtual void PeopleWatchlistItemSelectionChanged()
        {
            // Derived overrides set ItemChanged first and then call this, so handlers read the
            // updated value.
            OnHandleItemChanged?.Invoke();
        }

        /// <summary>
        /// DataItem Selection Changed
        /// </summary>
        public virtual void DataItemSelectionChanged(List<FilterDataItem> listDataItemChanged)
        {
            // Passes the list through unchanged; a null argument is forwarded as it is.
            OnHandleDataItemChanged?.Invoke(listDataItemChanged);
        }

        #endregion SummarySelectionChanged

        #region Disposed

        /// <summary>
        /// Disposed value
        /// </summary>
        public bool _DisposedValue { get; set; }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Clearing runs only on the first call made with disposing true. The flag is set
            // either way, so a Dispose(true) that follows a Dispose(false) clears nothing. Setting
            // DisplayIcon to null raises PropertyChanged.
            if (!_DisposedValue && disposing)
            {
                DisplayIcon = null;
                ItemChanged = null;
                ItemColorChanged = null;
                ColorExcludedValue = null;
            }

            _DisposedValue = true;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Virtual dispatch reaches the derived override, which releases its items before
            // calling back into the base Dispose(bool).
            Dispose(true);
        }

        #endregion Disposed
    }
}
