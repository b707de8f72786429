/*
 * Base for selectable filter items. It holds display text, an icon, path data, a request value and
 * a three-state selection, and raises PropertyChanged on each set. Setting IsSelect also raises
 * selection events unless IsFlagNotRaiseChange is on. Subclasses add their own value fields and
 * clear them in their Dispose overrides before calling this one.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class FeatureItem : INotifyPropertyChanged, IDisposable
    {
        #region Delegate

        public delegate void OnHandleItemSelectionChangedEventHandler();
        public delegate void OnHandleOtherItemSelectionChangedEventHandler(Constants.FeatureItemType featureItemType);
        public delegate void OnHandlePeoplewatchlistItemSelectionChangedEventHandler();
        public delegate void OnHandleWatchlistItemSelectionChangedEventHandler();

        #endregion
        #region Event

        public event OnHandleItemSelectionChangedEventHandler OnHandleItemSelectionChanged;
        public event OnHandleOtherItemSelectionChangedEventHandler OnHandleOtherItemSelectionChanged;
        public event OnHandlePeoplewatchlistItemSelectionChangedEventHandler OnHandlePeoplewatchlistItemSelectionChanged;
        public event OnHandleWatchlistItemSelectionChangedEventHandler OnHandleWatchlistItemSelectionChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion
        #region Private field

        private string _DisplayStr;
        private bool? _IsSelect;
        private bool _IsEdited;
        private ImageSource _DisplayIcon;
        #endregion

        #region Public property

        public string DisplayStr
        {
            get
            {
                return _DisplayStr;
            }
            set
            {
                _DisplayStr = value;
                OnPropertyChanged("DisplayStr");
            }
        }

        /// <summary>
        /// Null, true and false are all stored as given; the setter does not compare with the old
        /// value.
        /// </summary>
        public bool? IsSelect
        {
            get
            {
                return _IsSelect;
            }
            set
            {
                #region handle other item selection changed

                // Raised before the new value is stored, so a handler that reads IsSelect sees the
                // old value; for example, while an item is being unchecked, handlers still see
                // true.
                if (!IsFlagNotRaiseChange)
                {
                    OnHandleOtherItemSelectionChanged?.Invoke(ItemType);
                }
                _IsSelect = value;
                OnPropertyChanged("IsSelect");
                // These two events are also skipped while Utilities.IsResetColor is true, whereas
                // the event above depends only on IsFlagNotRaiseChange. PropertyChanged fires in
                // every case.
                if (!IsFlagNotRaiseChange && !Utilities.IsResetColor)
                {
                    OnHandleItemSelectionChanged?.Invoke();
                    OnHandlePeoplewatchlistItemSelectionChanged?.Invoke();
                }

                #endregion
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

        /// <summary>
        /// JsonIgnore keeps the icon out of Newtonsoft JSON output; PathData is excluded the same
        /// way.
        /// </summary>
        [JsonIgnore]
        public ImageSource DisplayIcon
        {
            get
            {
                return _DisplayIcon;
            }
            set
            {
                _DisplayIcon = value;
                OnPropertyChanged("DisplayIcon");
            }
        }

        public bool IsSelectSimilarColor
        {
            get
            {
                return _IsSelectSimilarColor;
            }
            set
            {
                _IsSelectSimilarColor = value;
                OnPropertyChanged("IsSelectSimilarColor");
            }
        }

        private string _PathData { get; set; }

        [JsonIgnore]
        public string PathData
        {
            get
            {
                return _PathData;
            }
            set
            {
                _PathData = value;
                OnPropertyChanged("PathData");
            }
        }

        /// <summary>
        /// Passed to OnHandleOtherItemSelectionChanged whenever IsSelect is set.
        /// </summary>
        public Constants.FeatureItemType ItemType { get; set; }

        public string ValueRequest { get; set; }

        public string ToolTipText { get; set; }
        #endregion

        #region IDisposable Support

        public bool _DisposedValue = false;
        /// <summary>
        /// Only the first call with disposing true clears the display text, icon and request value.
        /// Each is cleared through its setter, so PropertyChanged fires for the ones that have
        /// notifying setters.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DisplayStr = null;
                    DisplayIcon = null;
                    ValueRequest = null;
                }
            }
            // Set even when disposing is false, so after that a Dispose(true) call clears nothing.
            _DisposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Constructor
        public FeatureItem()
        {
        }
        #endregion

        /// <summary>
        /// When true, setting IsSelect raises none of the three selection events, only
        /// PropertyChanged.
        /// </summary>
        public bool IsFlagNotRaiseChange { get; set; } = false;

        private bool _IsSelectSimilarColor = false;
    }
}
