/*
 * Backs the vehicle filter of a thumbnail search. It offers two tabs: one for vehicle type, color,
 * moving direction and a color-image-only switch, and one for free text with matching text,
 * excluded text and a 1–100 similarity. Type and color choices live in VehicleParam and direction
 * choices in DirectionSearchModel. Their change events are mirrored into the flat
 * VehicleFeatureItemList shown as chips, and closing a chip writes the deselection back to those
 * sources. The current state is written into a ThumbnailSearchRequest or a saved preset, and a
 * preset can be read back. A sample thumbnail can be sent to each server in turn until one returns
 * attributes, which then preselect type and color.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using Newtonsoft.Json;
using Constants = DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch
{
    public class VehicleSearchViewModel : ParentFilterControlViewModel
    {
        #region FreeText Matching

        /// <summary>
        /// Longest free-text matching input the FreeTextMatching setter keeps; longer input shows a
        /// length dialog and is cut to this many characters, so 200 typed characters become the
        /// first 128.
        /// </summary>
        private const int _FreeTextMatchingMaxLength = 128;
        /// <summary>
        /// Same limit for the excluded-text box, enforced the same way by the FreeTextWithout
        /// setter.
        /// </summary>
        private const int _FreeTextWithoutMaxLength = 128;

        #endregion FreeText Matching

        /// <summary>
        /// Count of chips in VehicleFeatureItemList whose Selected flag is set, refreshed by the
        /// two selection handlers; it raises no change notification of its own.
        /// </summary>
        public int SelectedFilterItemCount { get; set; } = 0;
        /// <summary>
        /// Mirrors SelectedTabIndex (0 is VehicleAttribute, 1 is FreeText), and decides which
        /// branch AddNewPresetVehicleSearch writes into the preset.
        /// </summary>
        public SelectedTabVehicleSearch SelectedTab { get; set; } = SelectedTabVehicleSearch.VehicleAttribute;
        /// <summary>
        /// Holds the type and color item lists, their similarity values and the color-image-only
        /// flag. AddHandlerVehicleSearch assigns this field directly, so that first assignment
        /// raises no PropertyChanged.
        /// </summary>
        private VehicleParam _VehicleParam;

        public ICommand OpenVehicleSearchPopupCommand { get; set; }
        public ICommand ClearAllCommand { get; set; }
        public ICommand OpenAdvanceFilterCommand { get; set; }
        public ICommand CloseItemSelectCommand { get; set; }
        public ICommand ClosePopupCommand { get; set; }
        public ICommand PopupKeyDownCommand { get; set; }
        public ICommand FreeTextSimilarityLostFocusCommand { get; set; }

        public VehicleParam VehicleParam
        {
            get => _VehicleParam;
            set
            {
                _VehicleParam = value;
                OnPropertyChanged("VehicleParam");
            }
        }

        private DirectionSearchViewModel _DirectionSearchModel;
        public DirectionSearchViewModel DirectionSearchModel
        {
            get => _DirectionSearchModel;
            set
            {
                _DirectionSearchModel = value;
                OnPropertyChanged("DirectionSearchModel");
            }
        }
        /// <summary>
        /// Flat chip list shown in the popup, built once in this order: type items, color items,
        /// the direction items added by DirectionSearchModel, then a single color-image-only entry.
        /// The handlers swap in a new collection after editing it so bound views re-read every
        /// item.
        /// </summary>
        private ObservableCollection<FilterDataItem> _VehicleFeatureItemList;
        public ObservableCollection<FilterDataItem> VehicleFeatureItemList
        {
            get => _VehicleFeatureItemList;
            set
            {
                _VehicleFeatureItemList = value;
                OnPropertyChanged("VehicleFeatureItemList");
            }
        }

        private bool _IsVehicleSearchPopupOpen;
        public bool IsVehicleSearchPopupOpen
        {
            get => _IsVehicleSearchPopupOpen;
            set
            {
                _IsVehicleSearchPopupOpen = value;
                OnPropertyChanged("IsVehicleSearchPopupOpen");
            }
        }

        private double _PopupHeight;
        public double PopupHeight
        {
            get => _PopupHeight;
            set
            {
                _PopupHeight = value;
                OnPropertyChanged("PopupHeight");
            }
        }

        private Thickness _ClearAllButtonMargin;
        public Thickness ClearAllButtonMargin
        {
            get => _ClearAllButtonMargin;
            set
            {
                _ClearAllButtonMargin = value;
                OnPropertyChanged("ClearAllButtonMargin");
            }
        }

        /// <summary>
        /// True while a sample thumbnail is restored from a preset; ResetVehicleValue sets it back
        /// to false.
        /// </summary>
        private bool _IsHasImageThumbnail = false;
        public bool IsHasImageThumbnail
        {
            get => _IsHasImageThumbnail;
            set
            {
                _IsHasImageThumbnail = value;
                OnPropertyChanged("IsHasImageThumbnail");
            }
        }

        private NewRegistrationViewModel _RegistrationViewModel;
        public NewRegistrationViewModel RegistrationViewModel
        {
            get => _RegistrationViewModel;
            set
            {
                _RegistrationViewModel = value;
                OnPropertyChanged("RegistrationViewModel");
            }
        }

        private RelationThumbnailParam _RelationThumbnailParam;
        public RelationThumbnailParam RelationThumbnailParam
        {
            get => _RelationThumbnailParam;
            set
            {
                _RelationThumbnailParam = value;
                OnPropertyChanged("RelationThumbnailParam");
            }
        }

        /// <summary>
        /// Attribute rows read from a sample thumbnail. It stays null until
        /// ParseAttributeThumbnailItem creates it, and reset and dispose clear it and set it back
        /// to null.
        /// </summary>
        private ObservableCollection<AttributeItem> _VehicleAttributes;
        public ObservableCollection<AttributeItem> VehicleAttributes
        {
            get => _VehicleAttributes;
            set
            {
                _VehicleAttributes = value;
                OnPropertyChanged("VehicleAttributes");
            }
        }

        private bool _IsHasVehicleAttribute = false;
        public bool IsHasVehicleAttribute
        {
            get => _IsHasVehicleAttribute;
            set
            {
                _IsHasVehicleAttribute = value;
                OnPropertyChanged("IsHasVehicleAttribute");
            }
        }
        private int _SelectedTabIndex;

        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            // Index 0 selects the attribute tab. Index 1 selects free text, marks the filter as
            // active and raises OnHandleSelectedTab. Any other index is stored and notified but
            // leaves SelectedTab as it was.
            set
            {
                _SelectedTabIndex = value;
                if (_SelectedTabIndex == 0)
                    SelectedTab = SelectedTabVehicleSearch.VehicleAttribute;
                else if (_SelectedTabIndex == 1)
                {
                    IsOnFilterItem = true;
                    SelectedTab = SelectedTabVehicleSearch.FreeText;
                    OnHandleSelectedTab?.Invoke();
                }

                OnPropertyChanged("SelectedTabIndex");
            }
        }

        private string _FreeTextMatching;

        public string FreeTextMatching
        {
            get { return _FreeTextMatching; }
            set
            {
                // Null and empty input skip the length check. For longer input the dialog is shown
                // and the value is truncated before it is stored.
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextMatchingMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(
                   string.Format(Resources.ValidateExceedLengthMessage, Resources.FreeTextMatching, _FreeTextMatchingMaxLength.ToString()),
                    Resources.DisplayTextFreeTextSearch, Constants.MessageLayoutType.OKLayout, null, true, null, false, null);
                    value = value.Substring(0, _FreeTextMatchingMaxLength);
                }

                _FreeTextMatching = value;
                OnPropertyChanged("FreeTextMatching");
                // The tooltip shows the typed text, or the placeholder resource when the box is
                // empty or null, as it is after a reset.
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    FreeTextMatchingTooltip = value;
                }
                else
                {
                    FreeTextMatchingTooltip = Resources.FreeTextMatchingInput;
                }
            }
        }

        private string _FreeTextMatchingTooltip = Resources.FreeTextMatchingInput;

        public string FreeTextMatchingTooltip
        {
            get { return _FreeTextMatchingTooltip; }
            set
            {
                _FreeTextMatchingTooltip = value;
                OnPropertyChanged("FreeTextMatchingTooltip");
            }
        }

        private string _FreeTextWithout;

        public string FreeTextWithout
        {
            get { return _FreeTextWithout; }
            set
            {
                // Same truncation rule as FreeTextMatching, with this box's own resource names in
                // the dialog.
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextWithoutMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(
                   string.Format(Resources.ValidateExceedLengthMessage, Resources.FreeTextWithout, _FreeTextWithoutMaxLength.ToString()),
                    Resources.DisplayTextFreeTextSearch, Constants.MessageLayoutType.OKLayout, null, true, null, false, null);
                    value = value.Substring(0, _FreeTextWithoutMaxLength);
                }

                _FreeTextWithout = value;
                OnPropertyChanged("FreeTextWithout");
                if (value != null && !string.IsNullOrEmpty(value))
                {
                    FreeTextWithoutTooltip = value;
                }
                else
                {
                    FreeTextWithoutTooltip = Resources.FreeTextWithoutInput;
                }
            }
        }

        private string _FreeTextWithoutTooltip = Resources.FreeTextWithoutInput;

        public string FreeTextWithoutTooltip
        {
            get { return _FreeTextWithoutTooltip; }
            set
            {
                _FreeTextWithoutTooltip = value;
                OnPropertyChanged("FreeTextWithoutTooltip");
            }
        }

        private int _SliderFreeTextValue;

        public int SliderFreeTextValue
        {
            get { return _SliderFreeTextValue; }
            set
            {
                // Values outside 1–100 are dropped silently, with no notification. An accepted
                // value also rewrites the similarity text through FreeTextSimilarityValueChanged,
                // which sets the backing field directly so this setter is not entered again.
                if (value >= 1 && value <= 100)
                {
                    _SliderFreeTextValue = value;
                    OnPropertyChanged("SliderFreeTextValue");
                    FreeTextSimilarityValueChanged(_SliderFreeTextValue);
                }
            }
        }

        private string _FreeTextSimilarity;

        public string FreeTextSimilarity
        {
            get
            {
                return _FreeTextSimilarity;
            }
            set
            {
                _FreeTextSimilarity = value;
                // The raw text is stored first, even when it is invalid, so the box keeps what the
                // user typed while the slider is clamped below.
                int _freeTextSimilarity = -1;
                // Only an integer from 1 to 100 is valid; it moves the slider through
                // SliderFreeTextValueChanged, which skips the slider setter and so does not write
                // the text back.
                if (int.TryParse(value, out _freeTextSimilarity) && _freeTextSimilarity >= 1 && _freeTextSimilarity <= 100)
                {
                    SliderFreeTextValueChanged(_freeTextSimilarity);
                    IsInvalidFreeTextSimilarity = false;
                }
                else
                {
                    // On failure int.TryParse sets the out value to 0. So "abc" moves the slider
                    // to 1, "150" moves it to 100 and "0" moves it to 1, and each marks the text
                    // invalid.
                    if (_freeTextSimilarity > 100)
                        SliderFreeTextValueChanged(100);
                    if (_freeTextSimilarity < 1)
                        SliderFreeTextValueChanged(1);
                    IsInvalidFreeTextSimilarity = true;
                }
                OnPropertyChanged("FreeTextSimilarity");
            }
        }

        private bool _IsInvalidFreeTextSimilarity = false;

        public bool IsInvalidFreeTextSimilarity
        {
            get { return _IsInvalidFreeTextSimilarity; }
            set
            {
                _IsInvalidFreeTextSimilarity = value;
                OnPropertyChanged("IsInvalidFreeTextSimilarity");
                int _freeTextSimilarity = -1;
                // Clearing the flag brings the stored text back in line with the slider, without a
                // notification here. For example "060" parses to 60, but "060" is not "60", so the
                // field becomes "60"; the FreeTextSimilarity setter then notifies right after.
                if (!value)
                    if (!int.TryParse(_FreeTextSimilarity, out _freeTextSimilarity) || _FreeTextSimilarity != _SliderFreeTextValue.ToString())
                        _FreeTextSimilarity = _SliderFreeTextValue.ToString();
            }
        }

        private bool _IsInvalidFreeTextMatching = false;

        public bool IsInvalidFreeTextMatching
        {
            get { return _IsInvalidFreeTextMatching; }
            set
            {
                _IsInvalidFreeTextMatching = value;
                OnPropertyChanged("IsInvalidFreeTextMatching");
            }
        }

        private string _InvalidFreeTextMatchingMessage = Resources.FreeTextMatchingInvalidMessages;

        public string InvalidFreeTextMatchingMessage
        {
            get { return _InvalidFreeTextMatchingMessage; }
            set
            {
                _InvalidFreeTextMatchingMessage = value;
                OnPropertyChanged("InvalidFreeTextMatchingMessage");
            }
        }

        private bool _IsValidFreeTextExclude = false;

        public bool IsValidFreeTextExclude
        {
            get { return _IsValidFreeTextExclude; }
            set
            {
                _IsValidFreeTextExclude = value;
                OnPropertyChanged("IsValidFreeTextExclude");
            }
        }

        private bool _HasUserAgreeSearchFreeText = false;

        public bool HasUserAgreeSearchFreeText
        {
            get { return _HasUserAgreeSearchFreeText; }
            set
            {
                _HasUserAgreeSearchFreeText = value;
                OnPropertyChanged("HasUserAgreeSearchFreeText");
            }
        }

        private bool _IsValidSearchFreeText;

        public bool IsValidSearchFreeText
        {
            get
            {
                // Recomputed on every read and ignoring whatever the setter stored: valid when at
                // least one of the two texts is non-empty, matching is not flagged invalid, and
                // the exclude flag is false.
                _IsValidSearchFreeText = (!string.IsNullOrEmpty(FreeTextMatching) || !string.IsNullOrEmpty(FreeTextWithout))
                                 && !IsInvalidFreeTextMatching && !_IsValidFreeTextExclude;
                return _IsValidSearchFreeText;
            }
            set
            {
                _IsValidSearchFreeText = value;
            }
        }

        #region IsVisibleTabControlFreeText

        private bool _IsVisibleTabControlFreeText;

        public bool IsVisibleTabControlFreeText
        {
            get { return _IsVisibleTabControlFreeText; }
            set
            {
                _IsVisibleTabControlFreeText = value;
                OnPropertyChanged("IsVisibleTabControlFreeText");
            }
        }

        #endregion IsVisibleTabControlFreeText

        #region IsVisibleTabControl

        private bool _IsVisibleTabControl;

        public bool IsVisibleTabControl
        {
            get { return _IsVisibleTabControl; }
            set
            {
                _IsVisibleTabControl = value;
                OnPropertyChanged("IsVisibleTabControl");
            }
        }

        #endregion IsVisibleTabControl

        #region WidthTabItemControl

        /// <summary>
        /// Starting width of a tab header.
        /// </summary>
        private int _WidthTabItemControl = 145;

        public int WidthTabItemControl
        {
            get { return _WidthTabItemControl; }
            set
            {
                _WidthTabItemControl = value;
                OnPropertyChanged("WidthTabItemControl");
            }
        }

        #endregion WidthTabItemControl

        #region AllowVehicleFreeTextSearch

        private bool _AllowVehicleFreeTextSearch;

        public bool AllowVehicleFreeTextSearch
        {
            get { return _AllowVehicleFreeTextSearch; }
            set
            {
                _AllowVehicleFreeTextSearch = value;
                OnPropertyChanged("AllowVehicleFreeTextSearch");
            }
        }

        #endregion AllowVehicleFreeTextSearch

        #region IsEnableUploadphoto

        public bool IsEnableUploadphoto
        {
            get
            {
                // Read from Utilities on every access; no change notification is raised, so
                // bindings only see a new value when they read again.
                return Utilities.GetEnableUploadphoto();
            }
        }

        #endregion IsEnableUploadphoto

        #region IsVisibleVehicleType

        private bool _IsVisibleVehicleType = true;

        public bool IsVisibleVehicleType
        {
            get => _IsVisibleVehicleType;
            set
            {
                _IsVisibleVehicleType = value;
                // Hiding the vehicle type section clears the required-field marker, which starts
                // as "*".
                if (!value)
                    NoteRequired = string.Empty;
                OnPropertyChanged("IsVisibleVehicleType");
            }
        }

        #endregion IsVisibleVehicleType

        #region IsVisibleVehicleColor

        private bool _IsVisibleVehicleColor = true;

        public bool IsVisibleVehicleColor
        {
            get => _IsVisibleVehicleColor;
            set
            {
                _IsVisibleVehicleColor = value;
                OnPropertyChanged("IsVisibleVehicleColor");
            }
        }

        #endregion IsVisibleVehicleColor

        #region IsVisibleDirection

        private bool _IsVisibleDirection = true;

        public bool IsVisibleDirection
        {
            get => _IsVisibleDirection;
            set
            {
                _IsVisibleDirection = value;
                OnPropertyChanged("IsVisibleDirection");
            }
        }

        #endregion IsVisibleDirection

        public string NoteRequired
        {
            get
            {
                return _NoteRequired;
            }

            set
            {
                _NoteRequired = value;
                OnPropertyChanged("NoteRequired");
            }
        }

        #region Delegate

        /// <summary>
        /// Handlers receive whether the popup is open and which filter raised the call;
        /// LoadBorderBrush, the only caller here, passes true and VehicleSearch.
        /// </summary>
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPopup, Constants.FilterSearchItemType filterControl);
        public delegate void OnHandleSelectedTabEventHandler();

        #endregion Delegate

        #region event

        /// <summary>
        /// Raised from the SelectedTabIndex setter when the free-text tab (index 1) is chosen.
        /// </summary>
        public event OnHandleSelectedTabEventHandler OnHandleSelectedTab;
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;

        /// <summary>
        /// Backing value for NoteRequired; "*" until IsVisibleVehicleType is set to false.
        /// </summary>
        private string _NoteRequired = "*";

        #endregion event

        public VehicleSearchViewModel()
        {
            // Runs first so the visibility flags are set before the chip list and commands are
            // built.
            GetVehicleAttributeSetting();

            // The list must exist before AddHandlerVehicleSearch, which appends to it.
            if (VehicleFeatureItemList == null)
            {
                VehicleFeatureItemList = new ObservableCollection<FilterDataItem>();
            }
            AddHandlerVehicleSearch();
            FilterType = Constants.SystemType.Vehicle;
            // Lets an apply-to-all threshold from the base class overwrite both vehicle similarity
            // values.
            OnHandleApplyToAllThreshold += ApplyToAllThresholdFilters;
            ClearAllButtonMargin = new Thickness(-3, 40, -3, 20);
            // Assigned to the field, so no PropertyChanged is raised during construction.
            _RelationThumbnailParam = new RelationThumbnailParam(Constants.SystemType.Vehicle);
            OpenVehicleSearchPopupCommand = new RelayCommand<object>((param) => true, (param) => OpenVehicleSearchPopup());
            ClearAllCommand = new RelayCommand<object>((param) => true, (param) => ResetVehicleValue(true));
            OpenAdvanceFilterCommand = new RelayCommand<object>((param) => true, (param) => OpenAdvanceFilter());
            CloseItemSelectCommand = new RelayCommand<object>((param) => true, (param) => CloseItemSelect(param));
            ClosePopupCommand = new RelayCommand<object>((param) => true, (param) => ClosePopup(param));
            PopupKeyDownCommand = new RelayCommand<object>((param) => true, (param) => VehiclePopup_KeyDown(param));
            FreeTextSimilarityLostFocusCommand = new RelayCommand<object>((param) => true, (param) => FreeTextSimilarityLostFocus());
            // Goes through the setter, so the slider also starts at 60 and the tooltip state is
            // set up.
            FreeTextSimilarity = "60";
            AllowVehicleFreeTextSearch = DraroDexFactory.CurrentUser.AllowVehicleFreeTextSearch;
        }

        /// <summary>
        /// Creates the vehicle and direction sources, subscribes to their change events, and fills
        /// the chip list from them. The constructor calls it after creating the empty list.
        /// </summary>
        public void AddHandlerVehicleSearch()
        {
            _VehicleParam = new VehicleParam();
            _VehicleParam.OnHandleDataItemChanged += VehicleDataItemChanged;
            //Direction
            DirectionSearchModel = new DirectionSearchViewModel();
            DirectionSearchModel.OnHandleSetDirectionItem += DirectionItemSelectionChanged;
            // Each chip copies the item's ValueRequest into ValueText, which the selection
            // handlers and chip removal later match on; type chips show DisplayStr and color chips
            // show ToolTipText.
            foreach (var item in _VehicleParam.VehicleTypeList)
            {
                VehicleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false
                });
            }
            foreach (var item in _VehicleParam.VehicleColorList)
            {
                VehicleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.ToolTipText,
                    ValueText = item.ValueRequest,
                    Selected = false
                });
            }

            // DirectionSearchModel adds its items through a reference to a local, then the result
            // is assigned back through the property so a change notification is raised. The
            // color-image-only chip is added last and matched elsewhere by its display text.
            ObservableCollection<FilterDataItem> _DataItemList = VehicleFeatureItemList;
            DirectionSearchModel.InitializeFilterDataItem(ref _DataItemList);
            VehicleFeatureItemList = _DataItemList;
            //end direction
            VehicleFeatureItemList.Add(new FilterDataItem()
            {
                DisplayText = Resources.DisplayTextWithColorImageOnly,
                ValueText = Resources.DisplayTextWithColorImageOnly,
                Selected = false
            });

            // Counts whatever InitializeFilterDataItem left selected, since all type and color
            // chips start unselected.
            SelectedFilterItemCount = VehicleFeatureItemList.Count(a => a.Selected);
        }

        /// <summary>
        /// Handles selection changes from VehicleParam. listItemChanged holds the currently
        /// selected type and color items; direction chips are left untouched.
        /// </summary>
        private void VehicleDataItemChanged(List<FilterDataItem> listItemChanged)
        {
            // Counted before the loop below changes any flag.
            SelectedFilterItemCount = VehicleFeatureItemList.Count(a => a.Selected);
            // Clears the similar-color mark on every chip, direction chips included, so only the
            // items in listItemChanged carry it afterward.
            foreach (FilterDataItem item in VehicleFeatureItemList)
            {
                item.IncludeSimilarColor = false;
            }
            foreach (var item in VehicleFeatureItemList)
            {
                if (!item.IsDirectionItem)
                {
                    // A chip is selected exactly when its ValueText appears in listItemChanged.
                    // For example, if the list holds "car" and "red", only those two non-direction
                    // chips stay selected and the rest are cleared.
                    var hasSelected = listItemChanged.FirstOrDefault(a => a.ValueText.Equals(item.ValueText));
                    if (hasSelected != null)
                    {
                        item.Selected = true;
                        item.IncludeSimilarColor = hasSelected.IncludeSimilarColor;
                    }
                    else
                    {
                        item.Selected = false;
                    }
                }
            }
            IsDisplayFilterItemSelected = VehicleFeatureItemList.Any(a => a.Selected);
            // Replaces the collection with a copy so a view bound to the property re-reads every
            // item's changed flags.
            VehicleFeatureItemList = new ObservableCollection<FilterDataItem>(VehicleFeatureItemList.ToList());
        }
        /// <summary>
        /// Handles selection changes from DirectionSearchModel; only chips flagged IsDirectionItem
        /// are matched against listItemChanged by ValueText.
        /// </summary>
        private void DirectionItemSelectionChanged(List<FilterDataItem> listItemChanged)
        {
            SelectedFilterItemCount = VehicleFeatureItemList.Count(a => a.Selected);
            foreach (var item in VehicleFeatureItemList)
            {
                if (item.IsDirectionItem)
                {
                    var hasSelected = listItemChanged.FirstOrDefault(a => a.ValueText.Equals(item.ValueText));
                    if (hasSelected != null)
                    {
                        item.Selected = true;
                    }
                    else
                    {
                        item.Selected = false;
                    }
                }
            }
            IsDisplayFilterItemSelected = VehicleFeatureItemList.Any(a => a.Selected);
            // Receives the count taken before this update, together with the updated list.
            IsCheckChangeStatusButton(SelectedFilterItemCount, VehicleFeatureItemList);
            VehicleFeatureItemList = new ObservableCollection<FilterDataItem>(VehicleFeatureItemList.ToList());
        }
        /// <summary>
        /// Does nothing when VehicleParam is null, which is the case after disposal. Any exception
        /// is logged and not rethrown, so a failing step leaves the remaining fields as they were.
        /// </summary>
        public void ResetVehicleValue(bool isDeselectAll = false)
        {
            try
            {
                if (VehicleParam != null)
                {
                    ResetDefaultConfig(isDeselectAll);
                    IsHasImageThumbnail = false;
                    if (VehicleParam.VehicleTypeList != null)
                    {
                        foreach (var item in VehicleParam.VehicleTypeList)
                        {
                            item.IsSelect = false;
                        }
                    }
                    if (VehicleParam.VehicleColorList != null)
                    {
                        foreach (var item in VehicleParam.VehicleColorList)
                        {
                            item.IsSelect = false;
                        }
                    }
                    VehicleParam.IsColorImageOnly = false;

                    // Both similarity values go back to 1.
                    VehicleParam.VehicleTypeSimilarity = 1;
                    VehicleParam.VehicleColorSimilarity = 1;

                    if (DirectionSearchModel != null)
                    {
                        DirectionSearchModel.ResetDirectionValue();
                    }

                    if (RelationThumbnailParam != null && RelationThumbnailParam.RelationThumbnailItem2 != null)
                    {
                        RelationThumbnailParam.RelationThumbnailItem2.Resetconfig();
                    }
                    // The collection is emptied and then dropped, so ParseAttributeThumbnailItem
                    // must create a new one next time.
                    if (VehicleAttributes != null)
                    {
                        VehicleAttributes.Clear();
                        VehicleAttributes = null;
                    }
                    IsHasVehicleAttribute = false;
                    VehicleParam.IsIncludedSimilar = false;
                    FreeTextMatching = string.Empty;
                    FreeTextWithout = string.Empty;
                    // Resetting the text through the setter also moves the slider back to 60; the
                    // two flags below then clear the validation state.
                    FreeTextSimilarity = "60";
                    IsInvalidFreeTextMatching = false;
                    IsValidFreeTextExclude = false;
                    // Switches back to the attribute tab through the index setter.
                    SelectedTabIndex = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        public void ClearFeatureItemSelected(FilterDataItem itemSelected)
        {
            // Chips are linked to items by ValueRequest equal to the chip's ValueText. Deselecting
            // the source item is enough here; VehicleParam's change event then refreshes the chip
            // list.
            foreach (var item in VehicleParam.VehicleTypeList.Cast<VehicleTypeItem>().Where(item => item.ValueRequest.Equals(itemSelected.ValueText)))
            {
                item.IsSelect = false;
            }
            foreach (var item in VehicleParam.VehicleColorList.Where(item => item.ValueRequest.Equals(itemSelected.ValueText)))
            {
                // When similar colors were included, removing a color also deselects each color
                // whose DisplayStr is listed in that color's VehicleSimilarColors, and turns
                // inclusion off.
                if (VehicleParam.IsIncludedSimilar)
                {
                    VehicleParam.IsIncludedSimilar = false;
                    foreach (var itemSimilarColor in item.VehicleSimilarColors)
                    {
                        foreach (var similarItem in VehicleParam.VehicleColorList.Where(similarItem => itemSimilarColor.Equals(similarItem.DisplayStr)))
                        {
                            similarItem.IsSelect = false;
                        }
                    }
                }
                item.IsSelect = false;
            }
            // The color-image-only chip has no source item, so it is recognised by its display
            // text.
            if (Resources.DisplayTextWithColorImageOnly.Equals(itemSelected.DisplayText))
            {
                VehicleParam.IsColorImageOnly = false;
            }
        }
        public void ClearDirectionItemSelected(FilterDataItem itemSelected)
        {
            if (DirectionSearchModel != null)
            {
                DirectionSearchModel.UncheckedDirectionItem(itemSelected);
            }
        }

        /// <summary>
        /// Undoes AddHandlerVehicleSearch and releases the chip list, registration view model,
        /// attributes, thumbnail parameter and commands. Dispose calls it before
        /// ReleaseMemoryObject, while the event sources still exist to unsubscribe from.
        /// </summary>
        private void RemoveHandleVehicleSearch()
        {
            if (_VehicleParam != null)
            {
                _VehicleParam.OnHandleDataItemChanged -= VehicleDataItemChanged;
            }
            if (_DirectionSearchModel != null)
            {
                _DirectionSearchModel.OnHandleSetDirectionItem -= DirectionItemSelectionChanged;
            }
            if (VehicleFeatureItemList != null)
            {
                foreach (FilterDataItem item in VehicleFeatureItemList)
                    item.Dispose();
                VehicleFeatureItemList.Clear();
                VehicleFeatureItemList = null;
            }
            if (RegistrationViewModel != null)
            {
                RegistrationViewModel.Dispose();
                RegistrationViewModel = null;
            }
            if (VehicleAttributes != null)
            {
                VehicleAttributes.Clear();
                VehicleAttributes = null;
            }
            if (RelationThumbnailParam != null)
            {
                RelationThumbnailParam.Dispose();
                RelationThumbnailParam = null;
            }
            // Goes through the setters, so the tooltips fall back to their placeholder text.
            FreeTextMatching = null;
            FreeTextWithout = null;
            OpenVehicleSearchPopupCommand = null;
            ClearAllCommand = null;
            OpenAdvanceFilterCommand = null;
            CloseItemSelectCommand = null;
            ClosePopupCommand = null;
            PopupKeyDownCommand = null;
            FreeTextSimilarityLostFocusCommand = null;
        }

        public void RestorePresetVehicleSearch(VehicleItemPreset vehiclePreset)
        {
            // Only enabled vehicle_detection settings named "type", "color" or "movingdirection"
            // allow the matching part of the preset to be restored.
            List<AttributeSettingItem> attributes = AIPluginViewModel.AttributeSettings.Where(x => x.Type == Constants.SettingTypeObjectDetect.vehicle_detection).ToList();

            if (vehiclePreset != null)
            {
                #region filtercontrol is off

                // A preset saved with the filter control off restores nothing.
                if (!vehiclePreset.IsFilterControlTurnOn)
                {
                    return;
                }

                #endregion filtercontrol is off

                #region default vehicleattribute

                if (vehiclePreset.SearchType == SelectedTabVehicleSearch.VehicleAttribute)
                {
                    // The thumbnail and its crop rectangle are restored only when the preset holds
                    // Base64 image text.
                    if (!string.IsNullOrEmpty(vehiclePreset.SearchThumbnail))
                    {
                        RelationThumbnailParam.RelationThumbnailItem2.Base64RelationThumbnaiItem = vehiclePreset.SearchThumbnail;
                        RelationThumbnailParam.RelationThumbnailItem2.RelationThumbnaiItem = (BitmapImage)BaseViewModel.Base64ToImage(vehiclePreset.SearchThumbnail);
                        RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateX = vehiclePreset.CoordinateX;
                        RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateY = vehiclePreset.CoordinateY;
                        RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Width = vehiclePreset.Width;
                        RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Height = vehiclePreset.Height;
                        IsHasImageThumbnail = true;
                    }
                    if (attributes.Any(x => "type".Equals(x.Name) && x.IsChecked))
                    {
                        if (vehiclePreset.SelectedItems != null)
                        {
                            RestoreVehicleFeature(vehiclePreset.SelectedItems, VehicleParam.VehicleTypeList);
                            // Similarity is stored as invariant-culture text, such as "2", by
                            // AddNewPresetVehicleSearch; double.Parse throws on null or malformed
                            // text, and this method does not catch it.
                            VehicleParam.VehicleTypeSimilarity = double.Parse(vehiclePreset.ItemSimilarity, CultureInfo.InvariantCulture);
                        }
                    }

                    if (attributes != null && attributes.Any(x => "color".Equals(x.Name) && x.IsChecked)
                        && vehiclePreset.ItemColorSelectList != null)
                    {
                        // The explicit included value wins; otherwise CurrentTag is set only when
                        // exactly one color was saved.
                        if (!string.IsNullOrEmpty(vehiclePreset.ColorIncludedValue))
                        {
                            Utilities.CurrentTag = vehiclePreset.ColorIncludedValue;
                        }
                        else
                        {
                            if (vehiclePreset.ItemColorSelectList.Count == 1)
                            {
                                Utilities.CurrentTag = vehiclePreset.ItemColorSelectList[0];
                            }
                        }

                        // Saved as "yes" or "no"; any other text counts as not included.
                        VehicleParam.IsIncludedSimilar = "yes".Equals(vehiclePreset.IncludeSimilarSelect);
                        RestoreVehicleFeature(vehiclePreset.ItemColorSelectList, VehicleParam.VehicleColorList);
                        VehicleParam.VehicleColorSimilarity = double.Parse(vehiclePreset.ItemColorSimilarity, CultureInfo.InvariantCulture);
                    }

                    if (attributes.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked)
                    && DirectionSearchModel != null)
                    {
                        DirectionSearchModel?.RestoreDirectionItemFromPreset(vehiclePreset.SelectedDirections);
                    }

                    // Set for every attribute-type preset, whether or not the color setting is
                    // enabled.
                    VehicleParam.IsColorImageOnly = "yes".Equals(vehiclePreset.ColorOnlyImage);
                }
                else if (vehiclePreset.SearchType == SelectedTabVehicleSearch.FreeText)
                {
                    SelectedTab = SelectedTabVehicleSearch.FreeText;
                    // Setting the index also raises OnHandleSelectedTab and marks the filter
                    // active.
                    SelectedTabIndex = 1;
                    // Similarity is restored before the texts, so the slider is clamped first and
                    // the text boxes then get their tooltips from their own setters.
                    FreeTextSimilarity = vehiclePreset.FreeTextSimilarity;
                    FreeTextMatching = vehiclePreset.FreeTextMatching;
                    FreeTextWithout = vehiclePreset.FreeTextWithout;
                }

                #endregion default vehicleattribute
            }
        }

        /// <summary>
        /// Clears every item's selection and similar-color mark, then selects from the saved list.
        /// Entries containing '+' split into more than one part and are skipped, so
        /// "red+similarColor" does not select anything here; only single-part entries reach the
        /// matching step, which compares them with each item's ValueRequest.
        /// </summary>
        private void RestoreVehicleFeature(List<string> presetList, IEnumerable<FeatureItem.FeatureItem> featureParamList)
        {
            foreach (var item in featureParamList)
            {
                item.IsSelect = false;
                item.IsSelectSimilarColor = false;
            }
            if (presetList != null)
            {
                foreach (var itemColor in presetList)
                {
                    var arrayItemColor = itemColor.Split('+');
                    if (arrayItemColor.Count() == 1)
                    {
                        foreach (var featureItem in featureParamList)
                        {
                            var appliedItem = presetList.FirstOrDefault(a => arrayItemColor[0].Equals(featureItem.ValueRequest));
                            if (!string.IsNullOrEmpty(appliedItem))
                            {
                                featureItem.IsSelect = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current tab's state into userPresetData.VehiclePreset. The attribute branch
        /// leaves SearchType as the caller set it, while the free-text branch sets it explicitly.
        /// </summary>
        public void AddNewPresetVehicleSearch(ref UserPresetData userPresetData)
        {
            if (SelectedTab == SelectedTabVehicleSearch.VehicleAttribute)
            {
                // Type items are read through IsSelect.Value, so every type item needs a non-null
                // IsSelect here.
                userPresetData.VehiclePreset.SelectedItems = VehicleParam.VehicleTypeList
                                                .Where(a => a.IsSelect.Value)
                                                .Select(a => a.ValueRequest)
                                                .ToList();
                // An existing color list is appended to, not replaced.
                if (userPresetData.VehiclePreset.ItemColorSelectList == null)
                {
                    userPresetData.VehiclePreset.ItemColorSelectList = new List<string>();
                }
                // Colors are tri-state: true saves the plain ValueRequest, null saves it with a
                // "+similarColor" suffix, such as "red+similarColor", and false saves nothing.
                foreach (VehicleColorItem item in VehicleParam.VehicleColorList)
                {
                    if (item.IsSelect != null && item.IsSelect == true)
                    {
                        userPresetData.VehiclePreset.ItemColorSelectList.Add(item.ValueRequest);
                    }
                    else if (item.IsSelect == null)
                    {
                        userPresetData.VehiclePreset.ItemColorSelectList.Add(string.Format("{0}{1}{2}", item.ValueRequest, "+", "similarColor"));
                    }
                }
                userPresetData.VehiclePreset.ColorIncludedValue = VehicleParam.ColorIncludedValue;
                userPresetData.VehiclePreset.IncludeSimilarSelect = VehicleParam.IsIncludedSimilar ? "yes" : "no";
                // ToString uses the invariant culture, matching RestorePresetVehicleSearch, which
                // parses with the invariant culture.
                userPresetData.VehiclePreset.ItemSimilarity = VehicleParam.VehicleTypeSimilarity.ToString(CultureInfo.InvariantCulture);
                userPresetData.VehiclePreset.ItemColorSimilarity = VehicleParam.VehicleColorSimilarity.ToString(CultureInfo.InvariantCulture);
                userPresetData.VehiclePreset.ColorOnlyImage = VehicleParam.IsColorImageOnly ? "yes" : "no";

                // Directions are saved in the same form SetParameterSearchRequest sends them.
                if (DirectionSearchModel != null)
                {
                    userPresetData.VehiclePreset.SelectedDirections = DirectionSearchModel.SetDirectionParameter();
                }

                if (RelationThumbnailParam != null && RelationThumbnailParam.RelationThumbnailItem2 != null)
                {
                    userPresetData.VehiclePreset.SearchThumbnail = RelationThumbnailParam.RelationThumbnailItem2.Base64RelationThumbnaiItem;
                    userPresetData.VehiclePreset.CoordinateX = RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateX;
                    userPresetData.VehiclePreset.CoordinateY = RelationThumbnailParam.RelationThumbnailItem2.Vehicle1CoordinateY;
                    userPresetData.VehiclePreset.Width = RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Width;
                    userPresetData.VehiclePreset.Height = RelationThumbnailParam.RelationThumbnailItem2.Vehicle1Height;
                }
            }
            else if (SelectedTab == SelectedTabVehicleSearch.FreeText)
            {
                // Only the three text values are kept for a free-text preset; no attribute
                // selections are written.
                userPresetData.VehiclePreset.SearchType = SelectedTabVehicleSearch.FreeText;
                userPresetData.VehiclePreset.FreeTextSimilarity = FreeTextSimilarity;
                userPresetData.VehiclePreset.FreeTextMatching = FreeTextMatching;
                userPresetData.VehiclePreset.FreeTextWithout = FreeTextWithout;
            }
        }

        /// <summary>
        /// Fills request.SectionVehicle from the attribute tab only. A section is written only when
        /// its visibility flag is set, and type and color are written only when at least one item
        /// is chosen, so unchosen sections keep whatever the request already held.
        /// </summary>
        public void SetParameterSearchRequest(ref ThumbnailSearchRequest request)
        {
            List<string> lstConvert = new List<string>();
            if (IsVisibleVehicleType)
            {
                // Values are sent in lower case, and type items need a non-null IsSelect.
                lstConvert = VehicleParam.VehicleTypeList
                    .Where(a => a.IsSelect.Value)
                    .Select(a => a.ValueRequest.ToLower())
                    .ToList();
                if (lstConvert != null && lstConvert.Count > 0)
                {
                    request.SectionVehicle.VehicleType = lstConvert;
                    // The stored similarity is truncated to an int before conversion, so 2.7
                    // becomes 2.
                    request.SectionVehicle.VehicleTypeSimilarity = Utilities.Get3StepSimilarityText((int)VehicleParam.VehicleTypeSimilarity);
                }
            }

            if (IsVisibleVehicleColor)
            {
                // A color counts when it is fully selected or in the null (similar) state, so
                // "red+similarColor" in a preset corresponds to "red" in the request.
                lstConvert = VehicleParam.VehicleColorList
                    .Where(a => a.IsSelect == null || (a.IsSelect != null && a.IsSelect.Value))
                    .Select(a => a.ValueRequest.ToLower())
                    .ToList();
                if (lstConvert != null && lstConvert.Count > 0)
                {
                    request.SectionVehicle.VehicleColor = lstConvert;
                    request.SectionVehicle.VehicleColorSimilarity = Utilities.Get3StepSimilarityText((int)VehicleParam.VehicleColorSimilarity);
                }
            }

            if (IsVisibleDirection && DirectionSearchModel != null)
            {
                // Written whenever directions are visible, even if none are chosen.
                request.SectionVehicle.Direction = DirectionSearchModel.SetDirectionParameter();
            }

            if (VehicleParam.IsColorImageOnly)
            {
                // The enum name "color" marks the request as limited to color images.
                request.SectionVehicle.DayNight = Constants.ColorImageOnlyParameter.color.ToString();
            }
        }

        /// <summary>
        /// filterType is not read; any apply-to-all value sets both type and color similarity.
        /// </summary>
        public void ApplyToAllThresholdFilters(double value, Constants.SystemType filterType)
        {
            VehicleParam.VehicleTypeSimilarity = value;
            VehicleParam.VehicleColorSimilarity = value;
        }

        /// <summary>
        /// Disposes and drops the parameter objects. Run from Dispose after
        /// RemoveHandleVehicleSearch, which has already cleared and nulled the chip list, so the
        /// list block finds nothing there.
        /// </summary>
        private void ReleaseMemoryObject()
        {
            if (VehicleParam != null)
            {
                VehicleParam.Dispose();
                VehicleParam = null;
            }
            if (DirectionSearchModel != null)
            {
                DirectionSearchModel.Dispose();
                DirectionSearchModel = null;
            }
            if (VehicleFeatureItemList != null)
            {
                foreach (var item in VehicleFeatureItemList)
                {
                    item.Dispose();
                }
                VehicleFeatureItemList.Clear();
                VehicleFeatureItemList = null;
            }
        }

        /// <summary>
        /// Opens the popup in basic mode at height 732, marks the filter as active, and tells
        /// listeners to draw the open-state border.
        /// </summary>
        private void OpenVehicleSearchPopup()
        {
            IsVehicleSearchPopupOpen = true;
            if (!IsOnFilterItem)
            {
                IsOnFilterItem = true;
            }
            IsDisplayAdvanceMode = false;
            PopupHeight = 732;
            LoadBorderBrush();
        }

        public void LoadBorderBrush()
        {
            // Listeners get true and the vehicle search type; nothing happens when no handler is
            // attached.
            OnHandleLoadBorderBrush?.Invoke(true, Constants.FilterSearchItemType.VehicleSearch);
        }

        private void OpenAdvanceFilter()
        {
            IsDisplayAdvanceMode = !IsDisplayAdvanceMode;
            // Toggles advanced mode; the popup grows to 838 when it is shown and shrinks back to
            // 732 when it is hidden.
            PopupHeight = IsDisplayAdvanceMode ? 838 : 732;
        }

        private void CloseItemSelect(object sender)
        {
            // The command parameter must be a ControlsParameter whose first control is the chip's
            // Button, with the FilterDataItem as its DataContext, and whose second is the button
            // that takes focus; other types make the casts throw.
            ControlsParameter ctpr = (ControlsParameter)sender;

            Button featureItem = (Button)ctpr.ListControls[0];
            Button vehicleType = (Button)ctpr.ListControls[1];
            if (featureItem != null)
            {
                var itemSelected = (FilterDataItem)featureItem.DataContext;
                if (itemSelected != null)
                {
                    if (itemSelected.IsDirectionItem)
                    {
                        ClearDirectionItemSelected(itemSelected);
                    }
                    else
                    {
                        ClearFeatureItemSelected(itemSelected);
                    }
                    // Focus moves to the second button only when no chips remain, so keyboard
                    // focus does not stay on a removed chip.
                    if (VehicleFeatureItemList == null || VehicleFeatureItemList.Count == 0)
                    {
                        vehicleType.Focus();
                    }
                }
            }
        }

        private void ClosePopup(object param)
        {
            IsVehicleSearchPopupOpen = false;
            // The parameter must be the Button that should get focus back after the popup closes.
            var button = (Button)param;
            button.Focus();
        }

        private void VehiclePopup_KeyDown(object param)
        {
            ObjectEventParameter objectEvent = (ObjectEventParameter)param;
            var buttonPrent = (Button)objectEvent.Param;
            var e = (KeyEventArgs)objectEvent.EventArgs;

            // Only Escape is handled; it closes the popup and returns focus to the owning button,
            // and other keys pass through.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                IsVehicleSearchPopupOpen = false;
                buttonPrent.Focus();
            }
        }

        /// <summary>
        /// Asks servers one at a time for the attributes of a sample vehicle image and applies the
        /// first result. Nothing runs when no server clients exist, and any exception is logged
        /// rather than rethrown.
        /// </summary>
        public void SetAttributeThumbnailItem(VehicleRelationThumbnailItem relationThumbnailItem)
        {
            try
            {
                // The image is already cropped, so its origin is sent as "0","0" with the stored
                // crop width and height.
                if (RequestApi.GetInstance().ClientAPIByServer != null && RequestApi.GetInstance().ClientAPIByServer.Any())
                {
                    var request = new ThumbnailAttributeRequest
                    {
                        RequestType = "vehicle",
                        Base64Image = relationThumbnailItem.Base64RelationThumbnaiItem,
                        CoordinateX = "0",
                        CoordinateY = "0",
                        Width = relationThumbnailItem.Vehicle1Width,
                        Height = relationThumbnailItem.Vehicle1Height
                    };

                    // Collects results, although the loop stops after the first one, so it holds
                    // at most one item.
                    ConcurrentBag<VehicleAttributeResponseItem> lstVehicleattribute = new ConcurrentBag<VehicleAttributeResponseItem>();
                    var response = new VehicleAttributeFromResponse();

                    foreach (var server in RequestApi.GetInstance().ClientAPIByServer)
                    {
                        Guid guid = Guid.NewGuid();
                        // In two-way mode the request travels as a message with a fresh id: it is
                        // registered in DraroDexMessage, sent, and waited on, then looked up by
                        // that id. Otherwise the server is called directly.
                        if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.TwoWay)
                        {
                            var iIiAGMessage = new iAGMessage()
                            {
                                MessageId = guid,
                                ApiName = "GetVehicleAttributeThumbnail",
                                Request = request,
                                ServerName = server.Key,
                            };
                            DraroDexFactory.DraroDexMessage.Add(iIiAGMessage);
                            DraroDexFactory.SendRequestTo3rdServerCB(iIiAGMessage);

                            Utilities.WaitForReceiveRespone(iIiAGMessage, 1800);

                            iAGMessage iAGMessage = Utilities.GetProgressingMessage(guid);
                            // The message is removed from DraroDexMessage only when a response
                            // arrived; the JSON reply is then deserialised into the shared
                            // response variable.
                            if (iAGMessage != null && iAGMessage.Response != null)
                            {
                                response = JsonConvert.DeserializeObject<VehicleAttributeFromResponse>(iAGMessage.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(iIiAGMessage);
                            }
                        }
                        else
                        {
                            response = RequestApi.GetInstance().GetVehicleAttributeThumbnail(request, server.Key);
                        }

                        // A reply counts only when its status text is exactly "true" and it has a
                        // result; the loop then stops, so later servers are not asked.
                        if (response != null && response.StatusBody != null && "true".Equals(response.StatusBody.Status)
                            && response.ResultBody != null && response.ResultBody != null)
                        {
                            lstVehicleattribute.Add(response.ResultBody);
                            break;
                        }
                    }

                    // Selections are applied only on success; on failure the current selections
                    // are kept.
                    if (lstVehicleattribute.Any())
                    {
                        ParseAttributeThumbnailItem(lstVehicleattribute.FirstOrDefault());
                    }

                    // response holds whichever reply was assigned last, so this checks the final
                    // server tried. Only the first detail's message and code are shown.
                    if (response != null
                        && response.StatusBody != null
                        && "false".Equals(response.StatusBody.Status)
                        && response.StatusBody.Details != null
                        && response.StatusBody.Details.Any())
                    {
                        ItemDetails details = response.StatusBody.Details.FirstOrDefault();
                        if (details != null)
                        {
                            MessageBoxHub.ShowDialog(string.Format(Resources.ResponseAttributeMessage, Environment.NewLine, details.Message + " " + details.Code),
                                string.Empty, Constants.MessageLayoutType.OKLayout, null, true, null, false, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds VehicleAttributes from a server reply and selects the matching type and color
        /// items. IsHasVehicleAttribute becomes true even if the reply adds no rows.
        /// </summary>
        public void ParseAttributeThumbnailItem(VehicleAttributeResponseItem vehicleAttributeResponseItem)
        {
            if (VehicleAttributes != null)
            {
                VehicleAttributes.Clear();
            }
            else
            {
                VehicleAttributes = new ObservableCollection<AttributeItem>();
            }
            IsHasVehicleAttribute = true;
            if (IsVisibleVehicleType && !string.IsNullOrEmpty(vehicleAttributeResponseItem.VehicleType))
            {
                foreach (VehicleTypeItem item in VehicleParam.VehicleTypeList)
                {
                    item.IsSelect = false;
                }
                // The type field is a comma list, and each trimmed part selects the type items
                // whose ValueRequest is exactly equal. For example, "car, truck" selects "car" and
                // "truck"; empty parts from ",," are skipped.
                string[] arrTypeValue = vehicleAttributeResponseItem.VehicleType.Split(',');
                if (arrTypeValue.Length > 0)
                {
                    foreach (var item in arrTypeValue)
                    {
                        if (!string.IsNullOrEmpty(item))
                            foreach (VehicleTypeItem itemType in VehicleParam.VehicleTypeList.Where(itemType => itemType.ValueRequest.Equals(item.Trim())))
                            {
                                itemType.IsSelect = true;
                            }
                    }
                }

                VehicleAttributes.Add(new AttributeItem()
                {
                    FeatureItemTitle = string.Format("{0}:", Resources.VehicleType),
                    FeatureItemText = vehicleAttributeResponseItem.VehicleType
                });
            }
            if (IsVisibleVehicleColor)
            {
                foreach (VehicleColorItem item in VehicleParam.VehicleColorList)
                    item.IsSelect = false;

                // A color list in the reply is preferred over the single color field. Each color
                // is matched without regard to case and shown as a swatch; BrushConverter accepts
                // color names or hex text and throws on anything else.
                if (vehicleAttributeResponseItem.VehicleColors != null && vehicleAttributeResponseItem.VehicleColors.Any())
                {
                    foreach (var itemColorValue in vehicleAttributeResponseItem.VehicleColors)
                    {
                        UpdateFilterItemSearch(
                        VehicleParam.VehicleColorList.Cast<FeatureItem.FeatureItem>().ToList(),
                        itemColorValue);

                        WrapPanel wp = ServiceHub.CreateWrapPanel((Brush)new BrushConverter().ConvertFrom(itemColorValue));
                        var attributeItem = new AttributeItem()
                        {
                            FeatureItemTitle = string.Format("{0}:", Resources.VehicleColor),
                            FeatureItemText = itemColorValue,
                            FeatureItemColor = new ContentControl() { Content = wp }
                        };
                        VehicleAttributes.Add(attributeItem);
                        // After the loop CurrentTag holds the last color in the list.
                        Utilities.CurrentTag = itemColorValue;
                    }
                }
                else if (!string.IsNullOrEmpty(vehicleAttributeResponseItem.VehicleColor))
                {
                    // The single color is matched untrimmed but stored in CurrentTag trimmed.
                    UpdateFilterItemSearch(
                        VehicleParam.VehicleColorList.Cast<FeatureItem.FeatureItem>().ToList(), vehicleAttributeResponseItem.VehicleColor);
                    Utilities.CurrentTag = vehicleAttributeResponseItem.VehicleColor.Trim();
                    WrapPanel wp = ServiceHub.CreateWrapPanel((Brush)new BrushConverter().ConvertFrom(vehicleAttributeResponseItem.VehicleColor));
                    var attributeItem = new AttributeItem()
                    {
                        FeatureItemTitle = string.Format("{0}:", Resources.VehicleColor),
                        FeatureItemText = vehicleAttributeResponseItem.VehicleColor,
                        FeatureItemColor = new ContentControl() { Content = wp }
                    };
                    VehicleAttributes.Add(attributeItem);
                }
            }
        }

        /// <summary>
        /// Selects the first item whose ValueRequest equals attributeValue ignoring case, so "RED"
        /// selects "red"; with no match nothing changes.
        /// </summary>
        private void UpdateFilterItemSearch(List<FeatureItem.FeatureItem> lstFeatureItem, string attributeValue)
        {
            var featureItem = lstFeatureItem.FirstOrDefault(a => a.ValueRequest.ToLower().Equals(attributeValue.ToLower()));
            if (featureItem != null)
                featureItem.IsSelect = true;
        }

        private void GetVehicleAttributeSetting()
        {
            try
            {
                // With no settings loaded, the three visibility flags keep their default of true.
                if (AIPluginViewModel.AttributeSettings == null ||
                    (AIPluginViewModel.AttributeSettings != null && AIPluginViewModel.AttributeSettings.Count == 0))
                {
                    return;
                }
                List<AttributeSettingItem> lstAttributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == Constants.SettingTypeObjectDetect.vehicle_detection).ToList();
                // Each section is shown only when an enabled vehicle_detection setting with that
                // exact name exists; hiding the type section also clears NoteRequired.
                IsVisibleVehicleType = lstAttributeSettings.Any(x => x.IsChecked && "type".Equals(x.Name));
                IsVisibleVehicleColor = lstAttributeSettings.Any(x => x.IsChecked && "color".Equals(x.Name));
                IsVisibleDirection = lstAttributeSettings.Any(x => x.IsChecked && "movingdirection".Equals(x.Name));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Tidies the similarity box when it loses focus. Non-numeric text reverts to the slider
        /// value; numbers are clamped to 1–100; valid numbers are rewritten in plain form, so "007"
        /// becomes "7" and " 42 " becomes "42", since int.TryParse accepts surrounding spaces.
        /// </summary>
        private void FreeTextSimilarityLostFocus()
        {
            int similarityValue = 1;
            if (!int.TryParse(FreeTextSimilarity, out similarityValue))
            {
                FreeTextSimilarity = SliderFreeTextValue.ToString();
                return;
            }
            else if (similarityValue < 1)
                FreeTextSimilarity = "1";
            else if (similarityValue > 100)
                FreeTextSimilarity = "100";
            else
                FreeTextSimilarity = similarityValue.ToString();
        }

        private void FreeTextSimilarityValueChanged(int value)
        {
            // Writes the backing field directly instead of using the setter, which would move the
            // slider again and loop back here.
            _FreeTextSimilarity = value.ToString();
            OnPropertyChanged("FreeTextSimilarity");
        }

        private void SliderFreeTextValueChanged(int value)
        {
            // Counterpart to FreeTextSimilarityValueChanged: it updates the slider without going
            // back through the text setter.
            _SliderFreeTextValue = value;
            OnPropertyChanged("SliderFreeTextValue");
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed while the objects they are attached to still exist;
            // ReleaseMemoryObject then disposes those objects.
            RemoveHandleVehicleSearch();
            ReleaseMemoryObject();
            base.Dispose(disposing);
        }
    }
}
