/*
 * View model for a filter control. It holds selection, threshold, appearance and search-history
 * state for data binding, and it raises events so an owner can react to item changes, border
 * refreshes and applying one threshold across filters. Construction first restores default
 * settings, then copies history settings from the search history service and the factory's
 * logged-in user, then wires save and delete commands. Those commands read UserID and Text from
 * their parameter by reflection and pass them to the history service. Of the setters, only
 * IsOnFilterItem and IsDisplayFilterItemSelected compare the old and new values before notifying.
 */
#region Using Directives

using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
#endregion

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class ParentFilterControlViewModel : ViewModelBase, IDisposable
    {
        #region Events
        public delegate void OnHandleRefreshBorderBrushEventHandler();

        public event OnHandleRefreshBorderBrushEventHandler OnHandleRefreshBorderBrush;

        public delegate void OnHandleFilterItemChangedEventHandler();

        public event OnHandleFilterItemChangedEventHandler OnHandleFilterItemChanged;

        /// <summary>
        /// Listeners get the new threshold together with the FilterType of the raising control, so
        /// one handler can tell which filter system the value belongs to.
        /// </summary>
        public delegate void OnHandleApplyToAllThresholdEventHandler(double value, Constants.SystemType filterType);

        public event OnHandleApplyToAllThresholdEventHandler OnHandleApplyToAllThreshold;
        #endregion

        #region Fields
        private bool _IsOnFilterItem;
        private bool _IsDisplayFilterItemSelected;
        /// <summary>
        /// Starts at 1, the same value ResetDefaultConfig restores.
        /// </summary>
        private double _ThreasholdAllValue = 1;
        private bool _IsCheckedThresholdAll;
        private bool _IsMouseEnter;
        private Constants.FilterBorderThicknessStyle _FilterBorderThickness = Constants.FilterBorderThicknessStyle.Bottom;
        private bool _IsDisplayAdvanceMode;
        private ObservableCollection<UserSearchHistory> _SharedHistorySource;
        private bool _SaveTerms;
        private string _CurrentLoggedUID;
        private bool _IsLoadSearchHistoryDefaultMode;
        private ObservableCollection<UserSearchHistory> _GlobalHistorySource;
        #endregion

        #region Properties

        public bool IsOnFilterItem
        {
            get => _IsOnFilterItem;
            set
            {
                if (!Equals(_IsOnFilterItem, value))
                {
                    _IsOnFilterItem = value;
                    OnPropertyChanged(nameof(IsOnFilterItem));
                    // The event and the search-button callback fire only when the value actually
                    // changes, because of the Equals guard above.
                    OnHandleFilterItemChanged?.Invoke();
                    CallBack.ChangeButtonSearchBackgroundCB();
                }
            }
        }

        /// <summary>
        /// Source items is filtered or not
        /// </summary>
        public bool IsDisplayFilterItemSelected
        {
            get => _IsDisplayFilterItemSelected;
            set
            {
                if (!Equals(_IsDisplayFilterItemSelected, value))
                {
                    _IsDisplayFilterItemSelected = value;
                    OnPropertyChanged(nameof(IsDisplayFilterItemSelected));
                }
                // Raised on every set, even when the value is unchanged, so ResetDefaultConfig
                // always asks listeners to refresh the border brush.
                OnHandleRefreshBorderBrush?.Invoke();
            }
        }

        public bool IsDisplayAdvanceMode
        {
            get => _IsDisplayAdvanceMode;
            set
            {
                _IsDisplayAdvanceMode = value;
                OnPropertyChanged(nameof(IsDisplayAdvanceMode));
            }
        }

        public double ThresholdAllValue
        {
            get => _ThreasholdAllValue;
            set
            {
                _ThreasholdAllValue = value;
                OnPropertyChanged(nameof(ThresholdAllValue));
                // While apply-to-all is checked, each new value is pushed to listeners at once.
                // While it is unchecked, the value is only stored.
                if (IsCheckedThreasholdAll)
                {
                    OnHandleApplyToAllThreshold?.Invoke(_ThreasholdAllValue, this.FilterType);
                }
            }
        }
        public bool IsCheckedThreasholdAll
        {
            get => _IsCheckedThresholdAll;
            set
            {
                _IsCheckedThresholdAll = value;
                OnPropertyChanged(nameof(IsCheckedThreasholdAll));

                // Checking the box pushes the current threshold straight away. Unchecking raises
                // nothing, so listeners keep whatever value they last received.
                if (value)
                {
                    OnHandleApplyToAllThreshold?.Invoke(ThresholdAllValue, this.FilterType);
                }
            }
        }

        #region Appearance
        public Constants.FilterBorderThicknessStyle FilterBorderThickness
        {
            get => _FilterBorderThickness;
            set
            {
                _FilterBorderThickness = value;
                OnPropertyChanged(nameof(FilterBorderThickness));
            }
        }
        /// <summary>
        /// Get mouse info if mouse is entering or leaving the control
        /// </summary>
        public bool IsMouseEnter
        {
            get => _IsMouseEnter;
            set
            {
                _IsMouseEnter = value;
                OnPropertyChanged(nameof(IsMouseEnter));
            }
        }
        #endregion

        #region SearchHistory
        public ObservableCollection<UserSearchHistory> SharedHistorySource
        {
            get => _SharedHistorySource;
            set
            {
                _SharedHistorySource = value;
                OnPropertyChanged(nameof(SharedHistorySource));
            }
        }

        public bool SaveTerms
        {
            get => _SaveTerms;
            set
            {
                _SaveTerms = value;
                OnPropertyChanged(nameof(SaveTerms));
            }
        }

        public string CurrentLoggedUID
        {
            get => _CurrentLoggedUID;
            set
            {
                _CurrentLoggedUID = value;
                OnPropertyChanged(nameof(CurrentLoggedUID));
            }
        }

        public bool IsLoadSearchHistoryDefaultMode
        {
            get => _IsLoadSearchHistoryDefaultMode;
            set
            {
                _IsLoadSearchHistoryDefaultMode = value;
                OnPropertyChanged(nameof(IsLoadSearchHistoryDefaultMode));
            }
        }

        public ObservableCollection<UserSearchHistory> GlobalHistorySource
        {
            get => _GlobalHistorySource;
            set
            {
                _GlobalHistorySource = value;
                OnPropertyChanged(nameof(GlobalHistorySource));
            }
        }
        #endregion

        /// <summary>
        /// Plain auto-property with no change notification. Its value at the moment of raising is
        /// what OnHandleApplyToAllThreshold carries.
        /// </summary>
        public Constants.SystemType FilterType { get; set; }

        public ICommand DeleteCommand { get; }
        public ICommand ReloadCommand { get; }

        public ICommand SaveCommand { get; }

        #endregion

        #region Constructor
        public ParentFilterControlViewModel()
        {
            // Runs before any handler can be attached, so the events raised here reach no
            // subscribers. IsOnFilterItem is already false, so its callback is not called either.
            // Because the method is virtual, a derived override runs here before the derived
            // constructor body.
            ResetDefaultConfig();

            LoadHistoryData();

            DeleteCommand = new RelayCommand<object>((param) => true,
                (param) => OnDeleteFromDb(param));
            SaveCommand = new RelayCommand<object>((param) => true,
                (param) => OnSaveToDb(param));
        }
        #endregion

        #region Method
        /// <summary>
        /// With isDeselectAll true, the filter-item flag and advance mode are kept. The threshold,
        /// apply-to-all and selection flags are always reset. The threshold is set before
        /// apply-to-all is unchecked. So if apply-to-all was checked with a value of 5, listeners
        /// first receive (1, FilterType), and only then is the box cleared.
        /// </summary>
        public virtual void ResetDefaultConfig(bool isDeselectAll = false)
        {
            if (!isDeselectAll)
            {
                IsOnFilterItem = false;
                IsDisplayAdvanceMode = false;
            }

            ThresholdAllValue = 1;
            IsCheckedThreasholdAll = false;
            IsDisplayFilterItemSelected = false;
        }

        /// <summary>
        /// Compares the count captured earlier with the number of items selected now. For example,
        /// 3 before and 2 now raises the change event, while 3 and 3 raises nothing, even if
        /// different items are selected.
        /// </summary>
        public virtual void IsCheckChangeStatusButton(int selectedCurrentCount, ObservableCollection<FilterDataItem> filterItemList)
        {
            if (selectedCurrentCount != filterItemList.Count(a => a.Selected))
            {
                OnHandleFilterItemChanged?.Invoke();
            }
        }

        /// <summary>
        /// Lets outside code raise the filter-item change event without changing any state.
        /// </summary>
        public void OnHandleFilterItemSelectionChanged()
        {
            OnHandleFilterItemChanged?.Invoke();
        }

        /// <summary>
        /// Called with ($UserID, $Text) to add a term to the search history
        /// </summary>
        /// <param name="param"></param>
        private void OnSaveToDb(object param)
        {
            if (param == null) return;

            try
            {
                // A parameter without a UserID property, or with a null value, yields a null
                // string instead of an exception.
                string strUID = param.GetType().GetProperty("UserID")?.GetValue(param)?.ToString();
                string strText = param.GetType().GetProperty("Text")?.GetValue(param)?.ToString();
                if (string.IsNullOrWhiteSpace(strText))
                    return;

                // The returned task is not awaited, so this catch only sees exceptions thrown
                // before the call returns.
                SearchHistoryService.Instance.UpdateAndSaveHistoryAsync(strUID, strText, "ADD");
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Called with ($UserID, $Text) to remove a term from the search history. Unlike saving, the
        /// text is not checked for blanks before the call.
        /// </summary>
        private void OnDeleteFromDb(object param)
        {
            if (param == null) return;
            try
            {
                string strUID = param.GetType().GetProperty("UserID")?.GetValue(param)?.ToString();
                // Missing or null properties give null strings, and these are passed on to the
                // service unchanged.
                string strText = param.GetType().GetProperty("Text")?.GetValue(param)?.ToString();

                // Uses the same service call as saving, with "DELETE" as the action in place of
                // "ADD".
                SearchHistoryService.Instance.UpdateAndSaveHistoryAsync(strUID, strText, "DELETE");
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private async void LoadHistoryData()
        {
            try
            {
                SaveTerms = SearchHistoryService.SaveTerms;
                // Falls back to the current user's UserName when the factory's logged UID is null
                // or empty. If CurrentUser is also null, the exception is logged and
                // GlobalHistorySource is left unset.
                CurrentLoggedUID = !string.IsNullOrEmpty(DraroDexFactory.CurrentLoggedUID) ? DraroDexFactory.CurrentLoggedUID : DraroDexFactory.CurrentUser.UserName;
                // Assigned false every time history loads, so a new control starts outside the
                // default history mode.
                IsLoadSearchHistoryDefaultMode = false;
                // The service's shared source is placed in GlobalHistorySource. The
                // SharedHistorySource property is not assigned here.
                GlobalHistorySource = SearchHistoryService.SharedHistorySource;
            }
            catch (Exception ex) { Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name); }
        }
        #endregion

        #region Destructor
        private bool _DisposedValue = false;

        /// <summary>
        /// Only sets the flag. After the first call, repeated calls do nothing, and the disposing
        /// argument is not used.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
