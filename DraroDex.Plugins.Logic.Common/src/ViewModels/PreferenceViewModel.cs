/*
 * Backs a preferences window for the logged-on user in DraroDexFactory.CurrentUser. The
 * constructor fills the playback option list, runs LoadConfig to copy the user's stored settings
 * into bindable properties, and captures the current OCR filter display name so Save can pass it
 * on later. The window's buttons, text boxes and mouse events edit those properties through relay
 * commands. Most setters raise change notification and set IsDataChanged. Paired booleans store
 * opposite values, so two bound radio buttons always show a single choice. SaveConfig checks the
 * OCR names, copies every value back to the user object, then persists it and broadcasts it
 * through two callbacks.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class PreferenceViewModel : ViewModelBase
    {
        /// <summary>
        /// Length limits enforced by the OCRFilterName and OCRCodeName setters, which show a dialog
        /// and cut longer input down to this many characters.
        /// </summary>
        private const int OCRFilterNameMaxLength = 25;
        private const int OCRCodeNameMaxLength = 15;
        /// <summary>
        /// Fallbacks used by LoadConfig when there is no current user or the stored value is
        /// missing or not positive; DefaultMaxResultSearch is also the largest entry of
        /// RangeSearchResult.
        /// </summary>
        private const int DefaultStartPlaybackTime = 5;
        private const int DefaultMaxResultSearch = 5000;
        private const int DefaultSearchTimeOut = 60;
        private const bool DefaultSaveSearchTerms = true;
        /// <summary>
        /// After a setter call on either member, pairs such as _IsMPH/_IsKMH, _IsDisplay/_IsHidden
        /// or _IsTop/_IsBottom hold opposite values, because each setter writes its partner field
        /// as well.
        /// </summary>
        private bool _IsDisableDuration;
        private bool _IsDataChanged;
        private int _StartPlaybackTime;
        private int _EndPlaybackTime;
        private bool _ShowLatestAlarm;
        private ObservableCollection<string> _PlaybackModeOptions;
        private int _SelectedOption;
        private bool _EventMonitorVisibility;
        private bool _IsMPH;
        private bool _IsKMH;
        private bool _IsWholeImage;
        private bool _IsPlateImage;
        private int _RangeSearchResultSelected;
        private List<int> _RangeSearchResult;
        private string _OCRCodeName;
        private string _OCRFilterName;
        private bool _IsWholeImage_OCR;
        private bool _IsPlateImage_OCR;
        private bool _IsWholeImage_Container;
        private bool _IsPlateImage_Container;
        private bool _IsDisplay;
        private bool _IsHidden;
        private bool _IsTop;
        private bool _IsBottom;
        private int _thumbnailSearchTimeout;
        private bool _IsSaveTerms;

        #region Properties

        /// <summary>
        /// Set once in the constructor from DraroDexFactory.UseSharedSave with no change
        /// notification, so later changes to that flag do not reach the view.
        /// </summary>
        public Visibility VisiblePlaybackModeToolTip { get; set; }

        public bool IsDisplayPlaybackMode { get; set; } = true;

        public ICommand ArrowDownCommand { get; set; }

        public ICommand ArrowUpCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand PreviewTextInputCommand { get; set; }

        public ICommand MouseLeftButtonDownCommand { get; set; }

        public ICommand LostFocusTimeoutCommand { get; set; }

        /// <summary>
        /// Raised by Save only after a successful save, with true and the success text, so
        /// listeners can confirm the save and refresh.
        /// </summary>
        public event OnHandleShowAlertEventHandler OnHandleShowAlert;

        public bool IsDisableDuration
        {
            get { return _IsDisableDuration; }
            set
            {
                _IsDisableDuration = value;
                OnPropertyChanged("IsDisableDuration");
            }
        }

        /// <summary>
        /// The setters of the user-editable settings set this to true; nothing in this class resets
        /// it to false.
        /// </summary>
        public bool IsDataChanged
        {
            get { return _IsDataChanged; }
            set
            {
                _IsDataChanged = value;
                OnPropertyChanged("IsDataChanged");
            }
        }

        public int StartPlaybackTime
        {
            get { return _StartPlaybackTime; }
            set
            {
                // Values outside 0–59 are dropped silently, leaving the field, the notification
                // and IsDataChanged untouched; so 59 is the effective ceiling even when a caller
                // asks for 60.
                if (value >= 0 && value <= 59)
                {
                    _StartPlaybackTime = value;
                    OnPropertyChanged("StartPlaybackTime");
                    IsDataChanged = true;
                }
            }
        }

        public int EndPlaybackTime
        {
            get { return _EndPlaybackTime; }
            set
            {
                if (value >= 0 && value <= 59)
                {
                    _EndPlaybackTime = value;
                    OnPropertyChanged("EndPlaybackTime");
                    IsDataChanged = true;
                }
            }
        }

        public bool ShowLatestAlarm
        {
            get { return _ShowLatestAlarm; }
            set
            {
                _ShowLatestAlarm = value;
                OnPropertyChanged("ShowLatestAlarm");
                IsDataChanged = true;
            }
        }

        public ObservableCollection<string> PlaybackModeOptions
        {
            get { return _PlaybackModeOptions; }
            set
            {
                _PlaybackModeOptions = value;
                OnPropertyChanged("PlaybackModeOptions");
            }
        }

        /// <summary>
        /// Holds the index of the chosen PlaybackModeOptions entry.
        /// </summary>
        public int SelectedOption
        {
            get { return _SelectedOption; }
            set
            {
                // Only 0 and 1, the two entries added by InitOptions, change IsDisableDuration: 0
                // enables the duration inputs and 1 disables them. Any other value is stored but
                // leaves IsDisableDuration as it was.
                switch (value)
                {
                    case 0:
                        IsDisableDuration = false;
                        break;
                    case 1:
                        IsDisableDuration = true;
                        break;
                }
                _SelectedOption = value;
                OnPropertyChanged("SelectedOption");
                IsDataChanged = true;
            }
        }

        public bool EventMonitorVisibility
        {
            get { return _EventMonitorVisibility; }
            set
            {
                _EventMonitorVisibility = value;
                OnPropertyChanged("EventMonitorVisibility");
            }
        }

        /// <summary>
        /// Writes the partner field directly instead of calling IsKMH's setter, which stops the two
        /// setters from calling each other without end; both names are then notified, so setting
        /// IsMPH to false selects KMH.
        /// </summary>
        public bool IsMPH
        {
            get { return _IsMPH; }
            set
            {
                _IsMPH = value;
                _IsKMH = !value;
                OnPropertyChanged("IsMPH");
                OnPropertyChanged("IsKMH");
                IsDataChanged = true;
            }
        }

        public bool IsKMH
        {
            get { return _IsKMH; }
            set
            {
                _IsKMH = value;
                _IsMPH = !value;
                OnPropertyChanged("IsKMH");
                OnPropertyChanged("IsMPH");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// Same pairing as IsMPH/IsKMH; when LoadConfig assigns both members of such a pair, the
        /// later assignment decides the result.
        /// </summary>
        public bool IsWholeImage
        {
            get { return _IsWholeImage; }
            set
            {
                _IsWholeImage = value;
                _IsPlateImage = !value;
                OnPropertyChanged("IsWholeImage");
                OnPropertyChanged("IsPlateImage");
                IsDataChanged = true;
            }
        }

        public bool IsPlateImage
        {
            get { return _IsPlateImage; }
            set
            {
                _IsPlateImage = value;
                _IsWholeImage = !value;
                OnPropertyChanged("IsPlateImage");
                OnPropertyChanged("IsWholeImage");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// An index into RangeSearchResult, not a result count; SaveConfig maps it back through the
        /// list. Unlike the other editable settings it does not set IsDataChanged.
        /// </summary>
        public int RangeSearchResultSelected
        {
            get { return _RangeSearchResultSelected; }
            set
            {
                _RangeSearchResultSelected = value;
                OnPropertyChanged("RangeSearchResultSelected");
            }
        }

        /// <summary>
        /// Choices offered for the maximum number of search results; filled by LoadConfig with
        /// 1000, 2500 and DefaultMaxResultSearch if it is still null.
        /// </summary>
        public List<int> RangeSearchResult
        {
            get { return _RangeSearchResult; }
            set
            {
                _RangeSearchResult = value;
                OnPropertyChanged("RangeSearchResult");
            }
        }

        public string OCRCodeName
        {
            get { return _OCRCodeName; }
            set
            {
                if (value == null) { _OCRCodeName = Resources.OCRCodeTitle; }
                _OCRCodeName = value;
                // A name longer than the limit triggers a dialog and is cut to its first
                // OCRCodeNameMaxLength characters; for example a 20-character entry keeps its
                // first 15.
                if (!string.IsNullOrEmpty(_OCRCodeName) && (_OCRCodeName.Length > OCRCodeNameMaxLength))
                {
                    MessageBoxHub.ShowDialogAsyncV2(string.Format(Resources.ValidateExceedLengthMessage, Resources.OCRCodeName, OCRCodeNameMaxLength.ToString()),
                        Resources.OCRCodeName,
                        Constants.MessageLayoutType.OKLayout);
                    _OCRCodeName = _OCRCodeName.Substring(0, OCRCodeNameMaxLength);
                }
                // Notifying after the cut pushes the shortened text back to the bound box; this
                // setter does not set IsDataChanged.
                OnPropertyChanged("OCRCodeName");
            }
        }

        public string OCRFilterName
        {
            get { return _OCRFilterName; }
            set
            {
                if (value == null) { _OCRFilterName = Resources.OCRTitle; }
                _OCRFilterName = value;
                // Same rule as OCRCodeName, with a 25-character limit; a 30-character entry keeps
                // its first 25.
                if (!string.IsNullOrEmpty(_OCRFilterName) && (_OCRFilterName.Length > OCRFilterNameMaxLength))
                {
                    MessageBoxHub.ShowDialogAsyncV2(string.Format(Resources.ValidateExceedLengthMessage, Resources.OCRFilterName, OCRFilterNameMaxLength.ToString()),
                        Resources.OCRFilterName,
                        Constants.MessageLayoutType.OKLayout);
                    _OCRFilterName = _OCRFilterName.Substring(0, OCRFilterNameMaxLength);
                }
                OnPropertyChanged("OCRFilterName");
            }
        }

        /// <summary>
        /// Pairing for the OCR thumbnail mode; SaveConfig reads only the whole-image flag and
        /// writes "WholeImage" or "PlateImage".
        /// </summary>
        public bool IsWholeImage_OCR
        {
            get { return _IsWholeImage_OCR; }
            set
            {
                _IsWholeImage_OCR = value;
                _IsPlateImage_OCR = !value;
                OnPropertyChanged("IsWholeImage_OCR");
                OnPropertyChanged("IsPlateImage_OCR");
                IsDataChanged = true;
            }
        }

        public bool IsPlateImage_OCR
        {
            get { return _IsPlateImage_OCR; }
            set
            {
                _IsPlateImage_OCR = value;
                _IsWholeImage_OCR = !value;
                OnPropertyChanged("IsPlateImage_OCR");
                OnPropertyChanged("IsWholeImage_OCR");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// Pairing for the container thumbnail mode, saved in the same way as the OCR pair.
        /// </summary>
        public bool IsWholeImage_Container
        {
            get { return _IsWholeImage_Container; }
            set
            {
                _IsWholeImage_Container = value;
                _IsPlateImage_Container = !value;
                OnPropertyChanged("IsWholeImage_Container");
                OnPropertyChanged("IsPlateImage_Container");
                IsDataChanged = true;
            }
        }

        public bool IsPlateImage_Container
        {
            get { return _IsPlateImage_Container; }
            set
            {
                _IsPlateImage_Container = value;
                _IsWholeImage_Container = !value;
                OnPropertyChanged("IsPlateImage_Container");
                OnPropertyChanged("IsWholeImage_Container");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// Pairing that controls whether OCR information is shown; SaveConfig stores only
        /// IsDisplay.
        /// </summary>
        public bool IsDisplay
        {
            get { return _IsDisplay; }
            set
            {
                _IsDisplay = value;
                _IsHidden = !value;
                OnPropertyChanged("IsDisplay");
                OnPropertyChanged("IsHidden");
                IsDataChanged = true;
            }
        }

        public bool IsHidden
        {
            get { return _IsHidden; }
            set
            {
                _IsHidden = value;
                _IsDisplay = !value;
                OnPropertyChanged("IsHidden");
                OnPropertyChanged("IsDisplay");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// Pairing for where OCR information is placed; SaveConfig stores "Top" when IsTop is set
        /// and "Bottom" otherwise.
        /// </summary>
        public bool IsTop
        {
            get { return _IsTop; }
            set
            {
                _IsTop = value;
                _IsBottom = !value;
                OnPropertyChanged("IsTop");
                OnPropertyChanged("IsBottom");
                IsDataChanged = true;
            }
        }

        public bool IsBottom
        {
            get { return _IsBottom; }
            set
            {
                _IsBottom = value;
                _IsTop = !value;
                OnPropertyChanged("IsBottom");
                OnPropertyChanged("IsTop");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// No range check here; the 20–3600 bounds come only from LostFocusTimeout and the up/down
        /// arrow handlers.
        /// </summary>
        public int ThumbnailSearchTimeout
        {
            get { return _thumbnailSearchTimeout; }
            set
            {
                _thumbnailSearchTimeout = value;
                OnPropertyChanged("ThumbnailSearchTimeout");
                IsDataChanged = true;
            }
        }

        /// <summary>
        /// SaveConfig writes this both to the user object and to SearchHistoryService.SaveTerms,
        /// the flag that LoadConfig reads back.
        /// </summary>
        public bool IsSaveTerms
        {
            get { return _IsSaveTerms; }
            set
            {
                _IsSaveTerms = value;
                OnPropertyChanged("IsSaveTerms");
                IsDataChanged = true;
            }
        }

        #endregion Properties

        /// <summary>
        /// InitOptions runs before LoadConfig so the option list already exists when SelectedOption
        /// is set. The OCR filter name is captured before any save, so Save can hand the name that
        /// was in force when the window opened to ChangeOCRDisplayFilterNameCB. Each command's
        /// can-execute check returns true.
        /// </summary>
        public PreferenceViewModel()
        {
            this.InitOptions();
            this.LoadConfig();

            Utilities.OCRDisplayNameOld = DraroDexFactory.CurrentUser?.OCRFilterDisplayName;
            VisiblePlaybackModeToolTip = DraroDexFactory.UseSharedSave
                ? Visibility.Visible
                : Visibility.Collapsed;

            ArrowDownCommand = new RelayCommand<object>((param) => true, (param) => ArrowDown(param));
            ArrowUpCommand = new RelayCommand<object>((param) => true, (param) => ArrowUp(param));
            CancelCommand = new RelayCommand<object>((param) => true, (param) => Cancel(param));
            SaveCommand = new RelayCommand<object>((param) => true, (param) => Save(param));
            PreviewTextInputCommand = new RelayCommand<object>((param) => true, (param) => PreviewTextInput(param));
            MouseLeftButtonDownCommand = new RelayCommand<object>((param) => true, (param) => MouseLeftButtonDown(param));
            LostFocusTimeoutCommand = new RelayCommand<object>((param) => true, (param) => LostFocusTimeout(param));
        }

        /// <summary>
        /// Entries 0 and 1 of this list are the two SelectedOption values that change
        /// IsDisableDuration. It is private and called only from the constructor; a second call
        /// would append duplicate entries.
        /// </summary>
        private void InitOptions()
        {
            if (this.PlaybackModeOptions == null)
            {
                this.PlaybackModeOptions = new ObservableCollection<string>();
            }
            this.PlaybackModeOptions.Add(Resources.PlaybackSelectedCamera);
            this.PlaybackModeOptions.Add(Resources.RepeatPlayback);
        }

        /// <summary>
        /// Each value falls back to a default when CurrentUser is null. The start time and the
        /// selected range index are written to their fields directly, so they raise no change
        /// notification. The timeout uses the stored value only when it is positive and otherwise
        /// uses 60.
        /// </summary>
        public void LoadConfig()
        {
            //Playback one camera duration			
            this._StartPlaybackTime = (DraroDexFactory.CurrentUser != null) ? DraroDexFactory.CurrentUser.StartPlaybackTime : DefaultStartPlaybackTime;
            // Goes through the setter, so a stored value outside 0–59 is ignored and the field
            // keeps its current value.
            this.EndPlaybackTime = (DraroDexFactory.CurrentUser != null) ? DraroDexFactory.CurrentUser.EndPlaybackTime : 0;

            //Playback Mode
            this.SelectedOption = (DraroDexFactory.CurrentUser != null) ? DraroDexFactory.CurrentUser.PlaybackMode : 0;
            // GetValueOrDefault turns a missing stored flag into false.
            this.ShowLatestAlarm = (DraroDexFactory.CurrentUser != null) ? DraroDexFactory.CurrentUser.ShowLastestAlarmItem.GetValueOrDefault() : false;

            //Search Timeout 
            this.ThumbnailSearchTimeout = DraroDexFactory.CurrentUser != null ? DraroDexFactory.CurrentUser.ThumbnailSearchTimeout > 0 ? DraroDexFactory.CurrentUser.ThumbnailSearchTimeout : DefaultSearchTimeOut : DefaultSearchTimeOut;

            //list search options
            if (this.RangeSearchResult == null) this.RangeSearchResult = new List<int>() { 1000, 2500, DefaultMaxResultSearch };
            // Worked cases: stored 2500 gives index 1. Stored 3000 is not in the list, so IndexOf
            // returns -1 and index 0 (1000) is chosen. No user or no stored value gives 5000 and
            // index 2.
            var maxSearchResult = (DraroDexFactory.CurrentUser != null && DraroDexFactory.CurrentUser.MaxSearchResult.HasValue) ? DraroDexFactory.CurrentUser.MaxSearchResult.Value : DefaultMaxResultSearch;
            var index = this.RangeSearchResult.IndexOf(maxSearchResult);
            this._RangeSearchResultSelected = (index == -1) ? 0 : index;

            // Display Static Normal Thumbnail
            var displayMode = DraroDexFactory.CurrentUser != null ? DraroDexFactory.CurrentUser.ThumbnailDisplayOptions : "WholeImage";
            // The next line decides the result, because IsPlateImage's setter writes the opposite
            // into IsWholeImage. "PlateImage" selects plate; "WholeImage" or any other string ends
            // with the whole image selected.
            this.IsWholeImage = "WholeImage".Equals(displayMode);
            this.IsPlateImage = "PlateImage".Equals(displayMode);

            // Name of OCR's functions:
            this.OCRCodeName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser?.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
            this.OCRFilterName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser?.OCRFilterDisplayName) ? Resources.OCRTitle : DraroDexFactory.CurrentUser.OCRFilterDisplayName;

            // Display OCR Thumbnail
            this.IsPlateImage_OCR = DraroDexFactory.CurrentUser?.OCR_ThumbnailDisplayOptions.ToLower() == "plateimage";
            // Again the later line wins. "wholeimage" in any letter case selects the whole image;
            // anything else, including no user, leaves IsWholeImage_OCR false and so selects
            // plate.
            this.IsWholeImage_OCR = DraroDexFactory.CurrentUser?.OCR_ThumbnailDisplayOptions.ToLower() == "wholeimage";

            // Display Container Thumbnail
            this.IsPlateImage_Container = DraroDexFactory.CurrentUser?.Container_ThumbnailDisplayOptions.ToLower() == "plateimage";
            // Same rule as the OCR pair: only a case-insensitive "wholeimage" selects the whole
            // image, and everything else selects plate.
            this.IsWholeImage_Container = DraroDexFactory.CurrentUser?.Container_ThumbnailDisplayOptions.ToLower() == "wholeimage";

            // Display OCR Information
            this.IsDisplay = DraroDexFactory.CurrentUser?.HasDisplayInformation == true;

            // Display Positon OCR Information
            this.IsTop = DraroDexFactory.CurrentUser?.InformationPosition != null && DraroDexFactory.CurrentUser.InformationPosition.Equals("Top");
            // IsBottom's setter rewrites IsTop, so after this line the pair is already opposite.
            // Anything other than exactly "Bottom" (case-sensitive) ends as Top, which the
            // following check also enforces.
            this.IsBottom = DraroDexFactory.CurrentUser?.InformationPosition != null && DraroDexFactory.CurrentUser.InformationPosition.Equals("Bottom");
            if (this.IsTop == false && this.IsBottom == false)
            {
                this.IsTop = true;
            }

            //save searching terms
            this.IsSaveTerms = SearchHistoryService.SaveTerms;
        } // LoadConfig

        /// <summary>
        /// Returns false when an OCR name is blank or when an exception is caught and logged.
        /// Returns true with nothing changed when CurrentUser is null.
        /// </summary>
        public bool SaveConfig()
        {
            try
            {
                if (DraroDexFactory.CurrentUser != null)
                {
                    // This value and MaxSearchResult are written before the name checks, so they
                    // stay on the user object even when validation then returns false.
                    DraroDexFactory.CurrentUser.StartPlaybackTime = this._StartPlaybackTime;

                    // A negative index, meaning nothing is selected, leaves the stored maximum
                    // unchanged.
                    if (this._RangeSearchResultSelected >= 0)
                    {
                        DraroDexFactory.CurrentUser.MaxSearchResult = this.RangeSearchResult[this._RangeSearchResultSelected];
                    }

                    string message = string.Empty;
                    // Each check shows a modal message and stops the save; when both names are
                    // blank a single message names both fields. Names made only of spaces are not
                    // empty and pass these checks.
                    if (string.IsNullOrEmpty(this.OCRFilterName) && string.IsNullOrEmpty(this.OCRCodeName))
                    {
                        string displayName = Resources.OCRTitle + " " + Resources.OCRFilterName + ", " + Resources.OCRCodeName;
                        message = string.Format(Resources.OCRNumberBlankMessage, displayName);
                        MessageBoxHub.Show(message, string.Empty, Constants.MessageLayoutType.OKLayout);

                        return false;
                    }
                    else if (string.IsNullOrEmpty(this.OCRFilterName))
                    {
                        string displayName = Resources.OCRTitle + " " + Resources.OCRFilterName;
                        message = string.Format(Resources.OCRNumberBlankMessage, displayName);
                        MessageBoxHub.Show(message, string.Empty, Constants.MessageLayoutType.OKLayout);

                        return false;
                    }
                    else if (string.IsNullOrEmpty(this.OCRCodeName))
                    {
                        string displayName = Resources.OCRTitle + " " + Resources.OCRCodeName;
                        message = string.Format(Resources.OCRNumberBlankMessage, displayName);
                        MessageBoxHub.Show(message, string.Empty, Constants.MessageLayoutType.OKLayout);

                        return false;
                    }

                    var oldDisplayMode = DraroDexFactory.CurrentUser.ThumbnailDisplayOptions;
                    var currentDisplayMode = this.IsWholeImage ? "WholeImage" : "PlateImage";

                    // isChanged is only written to debug output.
                    bool isChanged = !(currentDisplayMode.Equals(oldDisplayMode));
                    Debug.WriteLine("CONFIG:" + isChanged);

                    // Trimming happens only after validation, so a name made only of spaces is
                    // replaced here by the default title; for example "   " becomes
                    // Resources.OCRCodeTitle.
                    var ocrCodeName = string.IsNullOrEmpty(this.OCRCodeName.Trim()) ? Resources.OCRCodeTitle : this.OCRCodeName.Trim();
                    var ocrFilterName = string.IsNullOrEmpty(this.OCRFilterName.Trim()) ? Resources.OCRTitle : this.OCRFilterName.Trim();

                    // Only the whole-image flags are read, because the plate flags are always set
                    // to their opposites.
                    var ocrDisplayMode = this.IsWholeImage_OCR ? "WholeImage" : "PlateImage";
                    var containerDisplayMode = this.IsWholeImage_Container ? "WholeImage" : "PlateImage";

                    // Set config for user logon
                    DraroDexFactory.CurrentUser.PlaybackMode = this.SelectedOption;
                    DraroDexFactory.CurrentUser.ShowLastestAlarmItem = this.ShowLatestAlarm;
                    DraroDexFactory.CurrentUser.EndPlaybackTime = this.EndPlaybackTime;
                    DraroDexFactory.CurrentUser.ThumbnailSearchTimeout = this.ThumbnailSearchTimeout;
                    DraroDexFactory.CurrentUser.ThumbnailDisplayOptions = currentDisplayMode;
                    DraroDexFactory.CurrentUser.OCR_ThumbnailDisplayOptions = ocrDisplayMode;
                    DraroDexFactory.CurrentUser.Container_ThumbnailDisplayOptions = containerDisplayMode;
                    DraroDexFactory.CurrentUser.OCRCodeDisplayName = ocrCodeName;
                    DraroDexFactory.CurrentUser.OCRFilterDisplayName = ocrFilterName;
                    DraroDexFactory.CurrentUser.HasDisplayInformation = this.IsDisplay;
                    DraroDexFactory.CurrentUser.InformationPosition = this.IsTop ? "Top" : "Bottom";
                    DraroDexFactory.CurrentUser.SaveSearchHistory = IsSaveTerms;
                    // Kept in step with the value stored on the user, because LoadConfig reads the
                    // saved-terms flag from this service.
                    SearchHistoryService.SaveTerms = IsSaveTerms;

                    // Save config
                    DraroDexFactory.SaveCurrentUserCB();

                    // Update config
                    CallBack.UpdateConfigurationCB();
                }
                // Also reached when there is no current user, with nothing saved.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reduced to a log entry with its message and this method's name,
                // and the caller sees false.
                Utilities.WriteLogException(ex.Message, MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// The &lt; 60 test lets a call at 59 reach the setter, which rejects 60, so the value
        /// stops at 59. Any other mode does nothing.
        /// </summary>
        public void IncreasePlaybackTime(Constants.PlaybackTimeMode mode)
        {
            switch (mode)
            {
                case Constants.PlaybackTimeMode.StartTime:
                    if (this.StartPlaybackTime < 60)
                    {
                        this.StartPlaybackTime = this.StartPlaybackTime + 1;
                    }
                    break;
                case Constants.PlaybackTimeMode.EndTime:
                    if (this.EndPlaybackTime < 60)
                    {
                        this.EndPlaybackTime = this.EndPlaybackTime + 1;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Stops at 0: from 1 a call gives 0, and later calls do nothing. Any other mode is
        /// ignored.
        /// </summary>
        public void DecreasePlaybackTime(Constants.PlaybackTimeMode mode)
        {
            switch (mode)
            {
                case Constants.PlaybackTimeMode.StartTime:
                    if (this.StartPlaybackTime >= 1)
                    {
                        this.StartPlaybackTime = this.StartPlaybackTime - 1;
                    }
                    break;
                case Constants.PlaybackTimeMode.EndTime:
                    if (this.EndPlaybackTime >= 1)
                    {
                        this.EndPlaybackTime = this.EndPlaybackTime - 1;
                    }
                    break;
            }
        }

        /// <summary>
        /// The parameter must be a Button, or the cast throws. Its Tag string selects which value
        /// to lower; a null or unknown Tag does nothing.
        /// </summary>
        private void ArrowDown(object param)
        {
            Button button = (Button)param;
            if (button.Tag == null)
            {
                return;
            }
            switch (button.Tag.ToString())
            {
                case "DownButtonStartPlaybackTime":
                    this.DecreasePlaybackTime(Constants.PlaybackTimeMode.StartTime);
                    break;
                case "DownButtonEndPlaybackTime":
                    this.DecreasePlaybackTime(Constants.PlaybackTimeMode.EndTime);
                    break;
                case "DownButtonTimeout":
                    this.DecreaseSearchTimeout();
                    break;
            }
        }

        /// <summary>
        /// Mirror of ArrowDown; the Tag strings name the up buttons and route to the increase
        /// methods.
        /// </summary>
        private void ArrowUp(object param)
        {
            Button button = (Button)param;
            if (button.Tag == null)
            {
                return;
            }
            switch (button.Tag.ToString())
            {
                case "UpButtonStartPlaybackTime":
                    this.IncreasePlaybackTime(Constants.PlaybackTimeMode.StartTime);
                    break;
                case "UpButtonEndPlaybackTime":
                    this.IncreasePlaybackTime(Constants.PlaybackTimeMode.EndTime);
                    break;
                case "UpButtonTimeout":
                    this.IncreaseSearchTimeout();
                    break;
            }
        }

        /// <summary>
        /// Closes the window without calling SaveConfig, so edits stay in this view model and are
        /// never written to CurrentUser.
        /// </summary>
        private void Cancel(object param)
        {
            Window wd = (Window)param;
            wd.Close();
        }

        /// <summary>
        /// On success the window closes first, then the alert event fires and the callback receives
        /// the OCR filter name captured at construction, that is, the name before this save. On
        /// failure the window stays open showing whatever message SaveConfig displayed.
        /// </summary>
        private void Save(object param)
        {
            Window wd = (Window)param;
            var isSuccessfully = this.SaveConfig();
            var message = Resources.DisplayTextSaveSuccess;
            if (isSuccessfully)
            {
                wd.Close();
                // refresh associated viewmodels
                OnHandleShowAlert?.Invoke(isSuccessfully, message);
                CallBack.ChangeOCRDisplayFilterNameCB(Utilities.OCRDisplayNameOld);
            }
            else if (!isSuccessfully)
            {
                message = Resources.DisplayTextSaveFailure;
            }
        }

        private void PreviewTextInput(object param)
        {
            TextCompositionEventArgs e = (TextCompositionEventArgs)param;
            // Marking the event handled blocks the typed text, so any input that contains a
            // non-digit is rejected; "7" passes, while "7a" or "-" is blocked.
            e.Handled = Regex.IsMatch(e.Text, "[^0-9]+");
        }

        private void MouseLeftButtonDown(object param)
        {
            // Expects an ObjectEventParameter carrying the mouse arguments and the window to move;
            // a different type makes the casts throw.
            var objectEventParameter = (ObjectEventParameter)param;
            MouseButtonEventArgs e = (MouseButtonEventArgs)objectEventParameter.EventArgs;
            Window window = (Window)objectEventParameter.Param;
            // A drag starts only on a single click, so double clicks do not move the window.
            if (e.ClickCount == 1)
            {
                window.DragMove();
            }
        }

        /// <summary>
        /// Tidies a value when its text box loses focus, chosen by the box's Tag string; any
        /// parameter that is not a TextBox is ignored.
        /// </summary>
        private void LostFocusTimeout(object param)
        {
            if (!(param is TextBox textBox)) return;

            switch (textBox.Tag.ToString())
            {
                case "LostFocusStartPlaybackTime":
                {
                    // An empty or whitespace box resets the start time to 0 and skips the range
                    // check.
                    if (string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        this.StartPlaybackTime = 0;
                        return;
                    }

                    if (this.StartPlaybackTime > 59)
                    {
                        this.StartPlaybackTime = 59;
                    }
                    break;
                }
                case "LostFocusEndPlaybackTime":
                {
                    // The end time follows the same rule: an empty box resets it to 0.
                    if (string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        this.EndPlaybackTime = 0;
                        return;
                    }

                    if (this.EndPlaybackTime > 59)
                    {
                        this.EndPlaybackTime = 59;
                    }
                    break;
                }
                case "LostFocusTimeOutConfig":
                {
                    // Forces the timeout into 20–3600: an empty box or 5 becomes 20, 5000 becomes
                    // 3600, and 300 is kept.
                    if ((string.IsNullOrEmpty(textBox.Text)) || (this.ThumbnailSearchTimeout < 20))
                    {
                        this.ThumbnailSearchTimeout = 20;
                        return;
                    }

                    if (this.ThumbnailSearchTimeout > 3600)
                    {
                        this.ThumbnailSearchTimeout = 3600;
                    }

                    break;
                }
            }
        }

        // PreferenceWindow
        public void IncreaseSearchTimeout()
        {
            // Steps up by one, stopping at 3600, the same ceiling LostFocusTimeout applies.
            if (this.ThumbnailSearchTimeout < 3600)
                this.ThumbnailSearchTimeout = this.ThumbnailSearchTimeout + 1;

        }

        public void DecreaseSearchTimeout()
        {
            // Steps down by one, stopping at 20, the floor LostFocusTimeout applies.
            if (this.ThumbnailSearchTimeout > 20)
                this.ThumbnailSearchTimeout = this.ThumbnailSearchTimeout - 1;

        }

        #region Delegate Define Declare

        /// <summary>
        /// Signature of OnHandleShowAlert; Save passes true and the success text.
        /// </summary>
        public delegate void OnHandleShowAlertEventHandler(bool isSuccessfully, string message);

        #endregion
    }
}
