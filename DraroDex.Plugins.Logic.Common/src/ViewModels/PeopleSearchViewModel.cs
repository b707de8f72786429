/*
 * Backs a people-search panel with three modes picked by SelectedTabIndex: per-category attribute
 * filters, photo similarity, and free text. The constructor builds the category param objects,
 * hooks their change events to PeopleDataItemChanged and DirectionItemSelectionChanged, and
 * flattens their items into PeopleFeatureItemList, whose chips write back through
 * ClearFeatureItemSelected. Preset methods copy the active mode to and from UserPresetData, and
 * the SetParameterSearchRequest methods copy it into a ThumbnailSearchRequest.
 * SetAttributeThumbnailItem queries servers, and ParseAttributeThumbnailItem preselects items from
 * the answer. Category visibility comes from AIPluginViewModel.AttributeSettings, color tags live
 * in static Utilities fields, and Dispose unhooks events before releasing objects.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using Newtonsoft.Json.Linq;
using BitmapImage = System.Windows.Media.Imaging.BitmapImage;
using DraroDex.Plugins.Logic.Common.ViewModels.FeatureParam;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Several members used below are not declared in this class and come from the base class
    /// chain: FilterType, IsOnFilterItem, IsDisplayFilterItemSelected, IsDisplayAdvanceMode,
    /// OnHandleApplyToAllThreshold, ResetDefaultConfig, IsCheckChangeStatusButton,
    /// OnPropertyChanged and Dispose(bool). State moves in two directions. Param objects raise
    /// item-changed events that update the flat chip list. Chip removal, preset restore, reset and
    /// thumbnail parsing write back into the param objects' items.
    /// </summary>
    public class PeopleSearchViewModel : ParentFilterControlViewModel
    {
        #region Event
        /// <summary>
        /// Raised with no arguments, and only from the SelectedTabIndex setter when the free-text
        /// tab index is assigned. Because the call is null-conditional, nothing happens when there
        /// are no subscribers.
        /// </summary>
        public delegate void OnHandleSelectedTabEventHandler();
        public event OnHandleSelectedTabEventHandler OnHandleSelectedTab;
        #endregion
        #region ICommand
        /// <summary>
        /// All seven commands are built in the constructor as RelayCommand&lt;object&gt; instances
        /// whose can-execute predicate returns true, so the UI never disables them.
        /// ReleaseMemoryObject sets each one to null during Dispose, so they must not be invoked
        /// after disposal.
        /// </summary>
        public ICommand OpenAdvanceCommand { get; set; }
        public ICommand ClearAllFilterCommand { get; set; }
        public ICommand CloseItemSelectCommand { get; set; }
        public ICommand PopupKeyDownCommand { get; set; }
        public ICommand PhotoSimilarityLostFocusCommand { get; set; }
        public ICommand ClearPhotoUploadCommand { get; set; }
        public ICommand FreeTextSimilarityLostFocusCommand { get; set; }
        #endregion 

        #region Properties

        /// <summary>
        /// Upper bound on the free-text match phrase. The FreeTextMatching setter shows a warning
        /// dialog and keeps only the first 128 characters. For example, a 130-character paste is
        /// stored as its first 128 characters, and the dropped 2 are not kept anywhere.
        /// </summary>
        private const int _FreeTextMatchingMaxLength = 128;
        /// <summary>
        /// The same limit and truncation rule, applied by the FreeTextWithout setter to the
        /// exclusion phrase.
        /// </summary>
        private const int _FreeTextWithoutMaxLength = 128;

        /// <summary>
        /// Holds the recognizable-face and color-image-only toggles and an overall similarity that
        /// presets save and restore. AddHandlerPeopleSearch subscribes through the backing field
        /// during construction. A new instance assigned through this setter therefore gets no
        /// PeopleDataItemChanged subscription unless that method runs again.
        /// </summary>
        private PeopleFeatureParam _PeopleFeatureParam;
        public PeopleFeatureParam PeopleFeatureParam
        {
            get => _PeopleFeatureParam;
            set
            {
                _PeopleFeatureParam = value;
                OnPropertyChanged(nameof(PeopleFeatureParam));
            }
        }

        /// <summary>
        /// The param properties from here through ShoesParam share one pattern. Each owns one
        /// category's selectable items and its similarity thresholds. Its OnHandleDataItemChanged
        /// event is wired to PeopleDataItemChanged in the constructor through the backing field, so
        /// replacing the instance through the setter leaves the handler attached to the old object.
        /// </summary>
        private GenderParam _GenderParam;
        public GenderParam GenderParam
        {
            get => _GenderParam;
            set
            {
                _GenderParam = value;
                OnPropertyChanged(nameof(GenderParam));
            }
        }

        private AgeParam _AgeParam;
        public AgeParam AgeParam
        {
            get => _AgeParam;
            set
            {
                _AgeParam = value;
                OnPropertyChanged(nameof(AgeParam));
            }
        }

        private HairParam _HairParam;
        public HairParam HairParam
        {
            get => _HairParam;
            set
            {
                _HairParam = value;
                OnPropertyChanged(nameof(HairParam));
            }
        }

        /// <summary>
        /// The qualified name pins the type to the FeatureParam namespace; HatItem is qualified the
        /// same way wherever its items are iterated.
        /// </summary>
        private ViewModels.FeatureParam.HatParam _HatParam;
        public ViewModels.FeatureParam.HatParam HatParam
        {
            get => _HatParam;
            set
            {
                _HatParam = value;
                OnPropertyChanged(nameof(HatParam));
            }
        }

        private UpperParam _UpperParam;
        public UpperParam UpperParam
        {
            get => _UpperParam;
            set
            {
                _UpperParam = value;
                OnPropertyChanged(nameof(UpperParam));
            }
        }

        private LowerParam _LowerParam;
        public LowerParam LowerParam
        {
            get => _LowerParam;
            set
            {
                _LowerParam = value;
                OnPropertyChanged(nameof(LowerParam));
            }
        }

        private GlassesParam _GlassesParam;
        public GlassesParam GlassesParam
        {
            get => _GlassesParam;
            set
            {
                _GlassesParam = value;
                OnPropertyChanged(nameof(GlassesParam));
            }
        }

        private BeardParam _BeardParam;
        public BeardParam BeardParam
        {
            get => _BeardParam;
            set
            {
                _BeardParam = value;
                OnPropertyChanged(nameof(BeardParam));
            }
        }
        private MaskParam _MaskParam;
        public MaskParam MaskParam
        {
            get => _MaskParam;
            set
            {
                _MaskParam = value;
                OnPropertyChanged(nameof(MaskParam));
            }
        }

        private BagParam _BagParam;
        public BagParam BagParam
        {
            get => _BagParam;
            set
            {
                _BagParam = value;
                OnPropertyChanged(nameof(BagParam));
            }
        }

        /// <summary>
        /// Only ShoesColorList is turned into chips and request values. Preset saving also reads
        /// ShoesParam.Similarity besides ShoesColorSimilarity, and ApplyToAllThresholdFilters and
        /// the reset write only ShoesColorSimilarity.
        /// </summary>
        private ShoesParam _ShoesParam;
        public ShoesParam ShoesParam
        {
            get => _ShoesParam;
            set
            {
                _ShoesParam = value;
                OnPropertyChanged(nameof(ShoesParam));
            }
        }

        /// <summary>
        /// Copied from PeopleFeatureParam.IsWithRecognizableFace each time
        /// SetParameterSearchRequest runs. It raises no change notification, so it reflects the
        /// toggle as of the last request built, not its current value.
        /// </summary>
        public bool IsRecognizableFace { get; set; }

        /// <summary>
        /// Set true at the start of ResetPeopleFeatureValue and false near its end. While it is
        /// true, param changes come from the reset rather than from the user. If the reset throws
        /// midway, the catch logs the error and the flag stays true.
        /// </summary>
        public bool IsResetPeopleFeature { get; set; }

        /// <summary>
        /// Number of chips in PeopleFeatureItemList whose Selected is true. AddPeopleFeatureItems
        /// and both change handlers recompute it and pass it to IsCheckChangeStatusButton.
        /// Assigning it raises no notification of its own.
        /// </summary>
        public int SelectedFilterItemCount { get; set; } = 0;

        /// <summary>
        /// Owns the moving-direction items. During AddPeopleFeatureItems it inserts its own chips
        /// into the list passed by ref. It raises OnHandleSetDirectionItem when its selection
        /// changes, and SetDirectionParameter supplies the direction list for both requests and
        /// presets.
        /// </summary>
        private DirectionSearchViewModel _DirectionSearchModel;
        public DirectionSearchViewModel DirectionSearchModel
        {
            get => _DirectionSearchModel;
            set
            {
                _DirectionSearchModel = value;
                OnPropertyChanged(nameof(DirectionSearchModel));
            }
        }

        /// <summary>
        /// Flat list of every selectable value across all categories, shown as chips. Items are
        /// created once, unselected, by AddPeopleFeatureItems. After that, only their Selected,
        /// IncludeSimilarColor and ExcludeColorItem flags change. DirectionItemSelectionChanged
        /// swaps in a new collection that holds the same item instances.
        /// </summary>
        private ObservableCollection<FilterDataItem> _PeopleFeatureItemList;
        public ObservableCollection<FilterDataItem> PeopleFeatureItemList
        {
            get => _PeopleFeatureItemList;
            set
            {
                _PeopleFeatureItemList = value;
                OnPropertyChanged(nameof(PeopleFeatureItemList));
            }
        }

        /// <summary>
        /// Assignments are ignored while the free-text tab is selected, so the popup's open state
        /// is frozen on that tab. The check reads the backing field _SelectedTabIndex, not
        /// SelectedTab, so it follows the index even before SelectedTab is updated.
        /// </summary>
        private bool _IsPopupOpen;
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set
            {
                if (_SelectedTabIndex == (int)SelectedTabPeopleSearch.FreeText)
                    return;
                _IsPopupOpen = value;
                OnPropertyChanged(nameof(IsPopupOpen));
            }
        }

        private NewRegistrationViewModel _RegistrationViewModel;
        public NewRegistrationViewModel RegistrationViewModel
        {
            get => _RegistrationViewModel;
            set
            {
                _RegistrationViewModel = value;
                OnPropertyChanged(nameof(RegistrationViewModel));
            }
        }

        /// <summary>
        /// Set true when RestorePresetPeopleSearch loads a saved thumbnail into
        /// RelationThumbnailParam, and set false at the start of ResetPeopleFeatureValue.
        /// </summary>
        private bool _IsHasImageThumbnail = false;
        public bool IsHasImageThumbnail
        {
            get => _IsHasImageThumbnail;
            set
            {
                _IsHasImageThumbnail = value;
                OnPropertyChanged(nameof(IsHasImageThumbnail));
            }
        }

        /// <summary>
        /// Created with the People system type in the constructor. Its RelationThumbnailItem1
        /// carries the base64 thumbnail and the whole-body and upper-body box values. Preset saving
        /// and restoring read and write these values, and SetAttributeThumbnailItem reads them.
        /// </summary>
        private RelationThumbnailParam _RelationThumbnailParam;
        public RelationThumbnailParam RelationThumbnailParam
        {
            get => _RelationThumbnailParam;
            set
            {
                _RelationThumbnailParam = value;
                OnPropertyChanged(nameof(RelationThumbnailParam));
            }
        }

        /// <summary>
        /// Set true by ParseFeatureItemAttribute even when that method receives null and
        /// PeopleAttributes ends up empty. ResetPeopleFeatureValue sets it back to false.
        /// </summary>
        private bool _IsHasPeopleAttribute = false;
        public bool IsHasPeopleAttribute
        {
            get => _IsHasPeopleAttribute;
            set
            {
                _IsHasPeopleAttribute = value;
                OnPropertyChanged(nameof(IsHasPeopleAttribute));
            }
        }

        /// <summary>
        /// Holds at most one entry per feature title. ParseFeatureItemAttribute rebuilds it from
        /// scratch and creates it lazily when it is null.
        /// </summary>
        private ObservableCollection<AttributeItem> _PeopleAttributes;
        public ObservableCollection<AttributeItem> PeopleAttributes
        {
            get => _PeopleAttributes;
            set
            {
                _PeopleAttributes = value;
                OnPropertyChanged(nameof(PeopleAttributes));
            }
        }

        /// <summary>
        /// Read from Utilities on every get and never notified, so a binding sees a changed setting
        /// only when it re-reads the property.
        /// </summary>
        public bool IsEnableUploadPhoto
        {
            get
            {
                return Utilities.GetEnableUploadphoto();
            }
        }


        /// <summary>
        /// Every category visibility flag starts true and stays true when no attribute settings are
        /// loaded. GetPeopleAttributeSetting overwrites them. SetParameterSearchRequest and
        /// ParseAttributeThumbnailItem skip hidden categories entirely, so a hidden category never
        /// reaches a request even if some of its items are selected.
        /// </summary>
        private bool _isVisibleGender = true;
        public bool IsVisibleGender
        {
            get
            {
                return _isVisibleGender;
            }
            set
            {
                _isVisibleGender = value;
                OnPropertyChanged(nameof(IsVisibleGender));
            }
        }

        private bool _isVisibleAge = true;
        public bool IsVisibleAge
        {
            get
            {
                return _isVisibleAge;
            }
            set
            {
                _isVisibleAge = value;
                OnPropertyChanged(nameof(IsVisibleAge));
            }
        }

        private bool _isVisibleHair = true;
        public bool IsVisibleHair
        {
            get
            {
                return _isVisibleHair;
            }
            set
            {
                _isVisibleHair = value;
                OnPropertyChanged(nameof(IsVisibleHair));
            }
        }

        /// <summary>
        /// Unlike the other flags, GetPeopleAttributeSetting copies IsVisibleHair into this one
        /// when the settings contain no hat entry at all.
        /// </summary>
        private bool _isVisibleHat = true;
        public bool IsVisibleHat
        {
            get
            {
                return _isVisibleHat;
            }
            set
            {
                _isVisibleHat = value;
                OnPropertyChanged(nameof(IsVisibleHat));
            }
        }

        private bool _isVisibleTop = true;
        public bool IsVisibleTop
        {
            get
            {
                return _isVisibleTop;
            }
            set
            {
                _isVisibleTop = value;
                OnPropertyChanged(nameof(IsVisibleTop));
            }
        }

        private bool _isVisibleBottom = true;
        public bool IsVisibleBottom
        {
            get
            {
                return _isVisibleBottom;
            }
            set
            {
                _isVisibleBottom = value;
                OnPropertyChanged(nameof(IsVisibleBottom));
            }
        }

        private bool _isVisibleSunglasses = true;
        public bool IsVisibleSunglasses
        {
            get
            {
                return _isVisibleSunglasses;
            }
            set
            {
                _isVisibleSunglasses = value;
                OnPropertyChanged(nameof(IsVisibleSunglasses));
            }
        }

        private bool _isVisibleBeard = true;
        public bool IsVisibleBeard
        {
            get
            {
                return _isVisibleBeard;
            }
            set
            {
                _isVisibleBeard = value;
                OnPropertyChanged(nameof(IsVisibleBeard));
            }
        }

        private bool _isVisibleMask = true;
        public bool IsVisibleMask
        {
            get
            {
                return _isVisibleMask;
            }
            set
            {
                _isVisibleMask = value;
                OnPropertyChanged(nameof(IsVisibleMask));
            }
        }

        private bool _isVisibleBag = true;
        public bool IsVisibleBag
        {
            get
            {
                return _isVisibleBag;
            }
            set
            {
                _isVisibleBag = value;
                OnPropertyChanged(nameof(IsVisibleBag));
            }
        }

        private bool _isVisibleShoes = true;
        public bool IsVisibleShoes
        {
            get
            {
                return _isVisibleShoes;
            }
            set
            {
                _isVisibleShoes = value;
                OnPropertyChanged(nameof(IsVisibleShoes));
            }
        }

        /// <summary>
        /// Gates whether SetParameterSearchRequest sends directions and whether
        /// RestorePeopleFeaturePreset restores them; GetPeopleAttributeSetting drives it from the
        /// "movingdirection" setting.
        /// </summary>
        private bool _isVisibleDirection = true;
        public bool IsVisibleDirection
        {
            get
            {
                return _isVisibleDirection;
            }
            set
            {
                _isVisibleDirection = value;
                OnPropertyChanged(nameof(IsVisibleDirection));
            }
        }

        /// <summary>
        /// The slider side of the photo similarity pair. Values outside 1–100 are dropped silently,
        /// and the old value stays. An accepted value is mirrored as text through
        /// PhotoUploadSimilarityValueChanged. That method writes the text backing field directly,
        /// so the PhotoSimilarity setter's parsing does not run again and the two setters cannot
        /// loop.
        /// </summary>
        private int _SliderPhotoValue;
        public int SliderPhotoValue
        {
            get
            {
                return _SliderPhotoValue;
            }
            set
            {
                if (value <= 0 || value > 100)
                    return;
                _SliderPhotoValue = value;
                OnPropertyChanged(nameof(SliderPhotoValue));
                PhotoUploadSimilarityValueChanged(_SliderPhotoValue);
            }
        }

        /// <summary>
        /// Text side of the pair. Text that parses to 1–100 moves the slider and clears the invalid
        /// flag. Anything else is kept as typed but flagged invalid, and the slider is clamped. For
        /// example, "150" moves the slider to 100. "abc" fails to parse, int.TryParse leaves result
        /// at 0, and the slider moves to 1. "-5" parses but is below 1, so the slider also moves to
        /// 1.
        /// </summary>
        private string _PhotoSimilarity;
        public string PhotoSimilarity
        {
            get
            {
                return _PhotoSimilarity;
            }
            set
            {
                _PhotoSimilarity = value;
                var result = -1;
                if (int.TryParse(value, out result) && result >= 1 && result <= 100)
                {
                    SliderPhotoUploadValueChanged(result);
                    IsInvalidPhotoSimilarity = false;
                }
                else
                {
                    if (result > 100)
                        SliderPhotoUploadValueChanged(100);
                    if (result < 1)
                        SliderPhotoUploadValueChanged(1);
                    IsInvalidPhotoSimilarity = true;
                }
                OnPropertyChanged(nameof(PhotoSimilarity));
            }
        }

        /// <summary>
        /// Setting this to false re-syncs the text when it does not parse or does not equal the
        /// slider. The rewrite goes through the PhotoSimilarity setter, which sets this flag to
        /// false again. By then the text equals the slider, so the recursion stops after one round.
        /// For example, with text "abc" and slider 1, clearing the flag rewrites the text to "1".
        /// </summary>
        private bool _IsInvalidPhotoSimilarity = false;
        public bool IsInvalidPhotoSimilarity
        {
            get
            {
                return _IsInvalidPhotoSimilarity;
            }
            set
            {
                _IsInvalidPhotoSimilarity = value;
                OnPropertyChanged(nameof(IsInvalidPhotoSimilarity));
                var result = -1;
                if (!value && (!int.TryParse(_PhotoSimilarity, out result) || result != _SliderPhotoValue))
                    PhotoSimilarity = _SliderPhotoValue.ToString();
            }
        }
        /// <summary>
        /// Maps the tab index to the filter flags and SelectedTab. An index matching none of the
        /// three enum cases is only stored and notified. Only the free-text case sets the inherited
        /// IsOnFilterItem and raises OnHandleSelectedTab. The attribute and photo cases leave
        /// IsOnFilterItem as it was.
        /// </summary>
        private int _SelectedTabIndex;
        public int SelectedTabIndex
        {
            get
            {
                return _SelectedTabIndex;
            }
            set
            {
                _SelectedTabIndex = value;
                if (_SelectedTabIndex == (int)SelectedTabPeopleSearch.PeopleAttribute)
                {
                    IsFilterByPeopleAttribute = true;
                    IsFilterByPeoplePhoto = false;
                    SelectedTab = SelectedTabPeopleSearch.PeopleAttribute;
                }
                else if (_SelectedTabIndex == (int)SelectedTabPeopleSearch.PeoplePhoto)
                {
                    IsFilterByPeopleAttribute = false;
                    IsFilterByPeoplePhoto = true;
                    SelectedTab = SelectedTabPeopleSearch.PeoplePhoto;
                }
                else if (_SelectedTabIndex == (int)SelectedTabPeopleSearch.FreeText)
                {
                    IsOnFilterItem = true;
                    IsFilterByPeopleAttribute = false;
                    IsFilterByPeoplePhoto = false;
                    SelectedTab = SelectedTabPeopleSearch.FreeText;
                    OnHandleSelectedTab?.Invoke();
                }
                OnPropertyChanged(nameof(SelectedTabIndex));
            }
        }

        /// <summary>
        /// Decides which branch AddNewPresetPeopleSearch serializes. It is set alongside
        /// SelectedTabIndex but raises no notification.
        /// </summary>
        public SelectedTabPeopleSearch SelectedTab { get; set; } = SelectedTabPeopleSearch.PeopleAttribute;

        /// <summary>
        /// After the attribute or photo tab is chosen, exactly one of this flag and
        /// IsFilterByPeoplePhoto is true. On the free-text tab, both are false.
        /// </summary>
        private bool _IsFilterByPeopleAttribute = false;
        public bool IsFilterByPeopleAttribute
        {
            get
            {
                return _IsFilterByPeopleAttribute;
            }
            set
            {
                _IsFilterByPeopleAttribute = value;
                OnPropertyChanged(nameof(IsFilterByPeopleAttribute));
            }
        }

        private bool _IsFilterByPeoplePhoto = false;
        public bool IsFilterByPeoplePhoto
        {
            get
            {
                return _IsFilterByPeoplePhoto;
            }
            set
            {
                _IsFilterByPeoplePhoto = value;
                OnPropertyChanged(nameof(IsFilterByPeoplePhoto));
            }
        }

        private NewRegistrationViewModel _RegistrationFilterPhotoViewModel;
        public NewRegistrationViewModel RegistrationFilterPhotoViewModel
        {
            get
            {
                return _RegistrationFilterPhotoViewModel;
            }
            set
            {
                _RegistrationFilterPhotoViewModel = value;
                OnPropertyChanged(nameof(RegistrationFilterPhotoViewModel));
            }
        }

        /// <summary>
        /// Notifies only when the value actually changes, so assigning the same value repeatedly
        /// raises no PropertyChanged.
        /// </summary>
        private bool _HasDetectCOD;
        public bool HasDetectCOD
        {
            get
            {
                return _HasDetectCOD;
            }
            set
            {
                if (_HasDetectCOD != value)
                {
                    _HasDetectCOD = value;
                    OnPropertyChanged(nameof(HasDetectCOD));
                }
            }
        }

        /// <summary>
        /// Preview bitmap for the photo tab. RestorePresetPeopleSearch decodes it from
        /// Base64Thumbnal, and reset and ClearPhotoUpload clear it. Requests use Base64Thumbnal,
        /// not this bitmap.
        /// </summary>
        private BitmapImage _PhotoUpload;
        public BitmapImage PhotoUpload
        {
            get
            {
                return _PhotoUpload;
            }
            set
            {
                _PhotoUpload = value;
                OnPropertyChanged(nameof(PhotoUpload));
            }
        }

        /// <summary>
        /// True while no photo is loaded. RestorePresetPeopleSearch sets it true first and sets it
        /// false only after a non-empty thumbnail has been decoded into PhotoUpload.
        /// </summary>
        private bool _IsPhotoUploadEmpty = true;
        public bool IsPhotoUploadEmpty
        {
            get
            {
                return _IsPhotoUploadEmpty;
            }
            set
            {
                _IsPhotoUploadEmpty = value;
                OnPropertyChanged(nameof(IsPhotoUploadEmpty));
            }
        }

        /// <summary>
        /// The dialog is shown before truncation, and the truncated value is what gets stored and
        /// notified. The tooltip mirrors the stored text, or falls back to the placeholder resource
        /// when the text is null or empty. Reset assigns string.Empty, so the placeholder returns.
        /// </summary>
        private string _FreeTextMatching;
        public string FreeTextMatching
        {
            get
            {
                return _FreeTextMatching;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextMatchingMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(
                            string.Format(Resources.ValidateExceedLengthMessage,
                                            Resources.FreeTextMatching,
                                            _FreeTextMatchingMaxLength.ToString()),
                            Resources.DisplayTextFreeTextSearch,
                            Constants.MessageLayoutType.OKLayout, null,
                            true, null, false, null);
                    value = value.Substring(0, _FreeTextMatchingMaxLength);
                }
                _FreeTextMatching = value;
                OnPropertyChanged(nameof(FreeTextMatching));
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
        /// <summary>
        /// Starts as the placeholder resource and is replaced by the typed text whenever
        /// FreeTextMatching is non-empty.
        /// </summary>
        private string _FreeTextMatchingTooltip = Resources.FreeTextMatchingInput;
        public string FreeTextMatchingTooltip
        {
            get
            {
                return _FreeTextMatchingTooltip;
            }
            set
            {
                _FreeTextMatchingTooltip = value;
                OnPropertyChanged(nameof(FreeTextMatchingTooltip));
            }
        }

        /// <summary>
        /// Same flow as FreeTextMatching: warn, truncate to _FreeTextWithoutMaxLength, store, then
        /// point the tooltip at the text or the FreeTextWithoutInput placeholder.
        /// </summary>
        private string _FreeTextWithout;
        public string FreeTextWithout
        {
            get
            {
                return _FreeTextWithout;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length > _FreeTextWithoutMaxLength)
                {
                    MessageBoxHub.ShowDialogAsyncV2(
                            string.Format(Resources.ValidateExceedLengthMessage,
                                            Resources.FreeTextWithout,
                                            _FreeTextWithoutMaxLength.ToString()),
                            Resources.DisplayTextFreeTextSearch,
                            Constants.MessageLayoutType.OKLayout, null,
                            true, null, false, null);
                    value = value.Substring(0, _FreeTextWithoutMaxLength);
                }
                _FreeTextWithout = value;
                OnPropertyChanged(nameof(FreeTextWithout));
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
            get
            {
                return _FreeTextWithoutTooltip;
            }
            set
            {
                _FreeTextWithoutTooltip = value;
                OnPropertyChanged(nameof(FreeTextWithoutTooltip));
            }
        }

        /// <summary>
        /// Slider side of the free-text similarity pair, accepting 1–100. An accepted value is
        /// echoed into the text field through FreeTextSimilarityValueChanged, which writes the
        /// backing field directly, so this setter and FreeTextSimilarity do not call each other in
        /// a loop.
        /// </summary>
        private int _SliderFreeTextValue;
        public int SliderFreeTextValue
        {
            get
            {
                return _SliderFreeTextValue;
            }
            set
            {
                if (value < 1 || value > 100)
                    return;
                _SliderFreeTextValue = value;
                OnPropertyChanged(nameof(SliderFreeTextValue));
                FreeTextSimilarityValueChanged(_SliderFreeTextValue);
            }
        }

        /// <summary>
        /// Same parse-and-clamp rules as PhotoSimilarity. Text in 1–100 moves the slider and clears
        /// the flag. Text out of range or unparseable is kept but flagged, with the slider clamped
        /// to 1 or 100. The constructor and reset pass "60", which puts the slider at 60.
        /// </summary>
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
                var result = -1;
                if (int.TryParse(value, out result) && result >= 1 && result <= 100)
                {
                    SliderFreeTextValueChanged(result);
                    IsInvalidFreeTextSimilarity = false;
                }
                else
                {
                    if (result > 100)
                        SliderFreeTextValueChanged(100);
                    if (result < 1)
                        SliderFreeTextValueChanged(1);
                    IsInvalidFreeTextSimilarity = true;
                }
                OnPropertyChanged(nameof(FreeTextSimilarity));
            }
        }

        /// <summary>
        /// On false, this compares the text with the slider's string form rather than its parsed
        /// number, and writes the backing field without notifying. For example, "075" parses to 75,
        /// so the slider becomes 75. "075" differs from "75", so the field becomes "75", and the
        /// enclosing FreeTextSimilarity setter's notification then shows "75".
        /// </summary>
        private bool _IsInvalidFreeTextSimilarity = false;
        public bool IsInvalidFreeTextSimilarity
        {
            get
            {
                return _IsInvalidFreeTextSimilarity;
            }
            set
            {
                _IsInvalidFreeTextSimilarity = value;
                OnPropertyChanged(nameof(IsInvalidFreeTextSimilarity));
                var result = -1;
                if (!value && (!int.TryParse(_FreeTextSimilarity, out result) || _FreeTextSimilarity != _SliderFreeTextValue.ToString()))
                    _FreeTextSimilarity = _SliderFreeTextValue.ToString();
            }
        }
        /// <summary>
        /// Read by IsValidSearchFreeText; within this class only ResetPeopleFeatureValue assigns
        /// it, setting it to false.
        /// </summary>
        private bool _IsInvalidFreeTextMatching = false;
        public bool IsInvalidFreeTextMatching
        {
            get
            {
                return _IsInvalidFreeTextMatching;
            }
            set
            {
                _IsInvalidFreeTextMatching = value;
                OnPropertyChanged(nameof(IsInvalidFreeTextMatching));
            }
        }

        /// <summary>
        /// Message text for an invalid match phrase, defaulting to the
        /// FreeTextMatchingInvalidMessages resource; it is only stored and notified here.
        /// </summary>
        private string _InvalidFreeTextMatchingMessage = Resources.FreeTextMatchingInvalidMessages;
        public string InvalidFreeTextMatchingMessage
        {
            get
            {
                return _InvalidFreeTextMatchingMessage;
            }
            set
            {
                _InvalidFreeTextMatchingMessage = value;
                OnPropertyChanged(nameof(InvalidFreeTextMatchingMessage));
            }
        }

        /// <summary>
        /// When this is true, IsValidSearchFreeText returns false. ResetPeopleFeatureValue sets it
        /// to false.
        /// </summary>
        private bool _IsValidFreeTextExclude = false;
        public bool IsValidFreeTextExclude
        {
            get
            {
                return _IsValidFreeTextExclude;
            }
            set
            {
                _IsValidFreeTextExclude = value;
                OnPropertyChanged(nameof(IsValidFreeTextExclude));
            }
        }

        /// <summary>
        /// Only stored and notified in this class; it takes no part in IsValidSearchFreeText.
        /// </summary>
        private bool _HasUserAgreeSearchFreeText = false;
        public bool HasUserAgreeSearchFreeText
        {
            get
            {
                return _HasUserAgreeSearchFreeText;
            }
            set
            {
                _HasUserAgreeSearchFreeText = value;
                OnPropertyChanged(nameof(HasUserAgreeSearchFreeText));
            }
        }

        /// <summary>
        /// The getter recomputes the value on every read, so anything passed to the setter is
        /// overwritten on the next get. It is true when at least one phrase is non-empty and
        /// neither blocking flag is set. For example, match "red" with an empty exclusion gives
        /// true. Both phrases empty gives false whatever the flags are.
        /// </summary>
        private bool _IsValidSearchFreeText = false;
        public bool IsValidSearchFreeText
        {
            get
            {
                _IsValidSearchFreeText = ((!string.IsNullOrEmpty(FreeTextMatching)) || (!string.IsNullOrEmpty(FreeTextWithout))) && !IsInvalidFreeTextMatching && !_IsValidFreeTextExclude;
                return _IsValidSearchFreeText;
            }
            set
            {
                _IsValidSearchFreeText = value;
            }
        }

        private bool _IsVisibleTabControlPhoto = false;
        public bool IsVisibleTabControlPhoto
        {
            get
            {
                return _IsVisibleTabControlPhoto;
            }
            set
            {
                _IsVisibleTabControlPhoto = value;
                OnPropertyChanged(nameof(IsVisibleTabControlPhoto));
            }
        }

        private bool _IsVisibleTabControlFreeText = false;
        public bool IsVisibleTabControlFreeText
        {
            get
            {
                return _IsVisibleTabControlFreeText;
            }
            set
            {
                _IsVisibleTabControlFreeText = value;
                OnPropertyChanged(nameof(IsVisibleTabControlFreeText));
            }
        }

        private bool _IsVisibleTabControl = false;
        public bool IsVisibleTabControl
        {
            get
            {
                return _IsVisibleTabControl;
            }
            set
            {
                _IsVisibleTabControl = value;
                OnPropertyChanged(nameof(IsVisibleTabControl));
            }
        }

        /// <summary>
        /// Tab header width, default 93; only stored and notified here.
        /// </summary>
        private int _WidthTabItemControl = 93;
        public int WidthTabItemControl
        {
            get
            {
                return _WidthTabItemControl;
            }
            set
            {
                _WidthTabItemControl = value;
                OnPropertyChanged(nameof(WidthTabItemControl));
            }
        }

        /// <summary>
        /// Initialized from the current user's permission in the constructor and otherwise only
        /// stored.
        /// </summary>
        private bool _AllowPeopleFreeTextSearch = false;
        public bool AllowPeopleFreeTextSearch
        {
            get
            {
                return _AllowPeopleFreeTextSearch;
            }
            set
            {
                _AllowPeopleFreeTextSearch = value;
                OnPropertyChanged(nameof(AllowPeopleFreeTextSearch));
            }
        }
        #endregion

        #region Before Enhance
        /// <summary>
        /// Photo-search state. Coordinates and sizes are kept as strings and passed through
        /// unchanged. SetParameterSearchRequestSearchThumbnail sends them only when Base64Thumbnal
        /// is non-empty. ClearPhotoUpload and ResetPeopleFeatureValue null them together.
        /// </summary>
        public string Base64Thumbnal { get; set; }
        public string WholebodyCoordinateX { get; set; }
        public string WholebodyCoordinateY { get; set; }
        public string WholebodyWidth { get; set; }
        public string WholebodyHeight { get; set; }

        // After Enhance
        public bool IsResearchByObjectID { get; set; }
        /// <summary>
        /// Used instead of the coordinate fields when IsResearchByObjectID is true, both in presets
        /// and in the request built by SetParameterSearchRequestSearchThumbnail.
        /// </summary>
        public string ObjectID { get; set; }
        /// <summary>
        /// Sent in the request formatted as "yyyy-MM-dd HH:mm:ss.fff"; ClearPhotoUpload resets it
        /// to DateTime.MinValue.
        /// </summary>
        public DateTime ShotDateTime { get; set; }
        public string CameraID { get; set; }
        #endregion
        /// <summary>
        /// The order matters. Backing fields are created first because AddHandlerPeopleSearch
        /// subscribes through them. AddPeopleFeatureItems reads the new params' item lists and
        /// DirectionSearchModel. The tab index and similarity texts are assigned through their
        /// setters, so the flags and sliders are derived rather than set by hand.
        /// </summary>
        public PeopleSearchViewModel()
        {
            _PeopleFeatureParam = new PeopleFeatureParam();
            _GenderParam = new GenderParam();
            _AgeParam = new AgeParam();
            _HairParam = new HairParam();
            _HatParam = new ViewModels.FeatureParam.HatParam();
            _UpperParam = new UpperParam();
            _LowerParam = new LowerParam();
            _GlassesParam = new GlassesParam();
            _BeardParam = new BeardParam();
            _MaskParam = new MaskParam();
            _BagParam = new BagParam();
            _ShoesParam = new ShoesParam();
            _DirectionSearchModel = new DirectionSearchViewModel();
            _PeopleFeatureItemList = new ObservableCollection<FilterDataItem>();
            _RelationThumbnailParam = new RelationThumbnailParam(Constants.SystemType.People);
            AddHandlerPeopleSearch();
            AddPeopleFeatureItems();
            FilterType = Constants.SystemType.People;
            // Subscribes to the inherited apply-to-all event, so one threshold chosen elsewhere is
            // copied into every category.
            OnHandleApplyToAllThreshold += ApplyToAllThresholdFilters;
            OpenAdvanceCommand = new RelayCommand<object>((param) => true, (param) => OpenAdvanceSearch());
            ClearAllFilterCommand = new RelayCommand<object>((param) => true, (param) => ResetPeopleFeatureValue(isDeselectAll: true));
            CloseItemSelectCommand = new RelayCommand<object>((param) => true, (param) => CloseItemSelect(param));
            PopupKeyDownCommand = new RelayCommand<object>((param) => true, (param) => PeoplePopupKeyDown(param));
            PhotoSimilarityLostFocusCommand = new RelayCommand<object>((param) => true, (param) => PhotoSimilarityLostFocus());
            ClearPhotoUploadCommand = new RelayCommand<object>((param) => true, (param) => ClearPhotoUpload());
            FreeTextSimilarityLostFocusCommand = new RelayCommand<object>((param) => true, (param) => FreeTextSimilarityLostFocus());
            // Index 0 goes through the setter. If 0 matches no enum case, only the index is
            // stored, and the next two lines set the attribute and photo flags explicitly either
            // way.
            SelectedTabIndex = 0;
            IsFilterByPeopleAttribute = true;
            IsFilterByPeoplePhoto = false;
            PhotoUpload = null;
            // These pass through the parsing setters: "50" sets the photo slider to 50 and "60"
            // sets the free-text slider to 60, with both invalid flags cleared.
            PhotoSimilarity = "50";
            FreeTextSimilarity = "60";
            AllowPeopleFreeTextSearch = DraroDexFactory.CurrentUser.AllowPeopleFreeTextSearch;
            // Runs last, so the visibility flags reflect the loaded settings once construction is
            // done. If no settings are loaded yet, the defaults of true remain.
            GetPeopleAttributeSetting();
        }

        /// <summary>
        /// Filters the settings to the People type. Each visibility flag becomes true only if a
        /// checked setting with exactly that lowercase name exists. Null or empty settings return
        /// early and leave the previous flags untouched. Exceptions are logged, and flags set
        /// before the failure keep their new values.
        /// </summary>
        public void GetPeopleAttributeSetting()
        {
            try
            {
                if (AIPluginViewModel.AttributeSettings == null || AIPluginViewModel.AttributeSettings.Count == 0)
                    return;
                var peopleAttributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == (int)Constants.SystemType.People).ToList();
                IsVisibleGender = peopleAttributeSettings.Any(x => x.IsChecked && "gender".Equals(x.Name));
                IsVisibleAge = peopleAttributeSettings.Any(x => x.IsChecked && "age".Equals(x.Name));
                IsVisibleHair = peopleAttributeSettings.Any(x => x.IsChecked && "hair".Equals(x.Name));
                IsVisibleTop = peopleAttributeSettings.Any(x => x.IsChecked && "top".Equals(x.Name));
                IsVisibleBottom = peopleAttributeSettings.Any(x => x.IsChecked && "bottom".Equals(x.Name));
                IsVisibleSunglasses = peopleAttributeSettings.Any(x => x.IsChecked && "sunglasses".Equals(x.Name));
                IsVisibleBeard = peopleAttributeSettings.Any(x => x.IsChecked && "beard".Equals(x.Name));
                IsVisibleMask = peopleAttributeSettings.Any(x => x.IsChecked && "mask".Equals(x.Name));
                IsVisibleBag = peopleAttributeSettings.Any(x => x.IsChecked && "bag".Equals(x.Name));
                IsVisibleShoes = peopleAttributeSettings.Any(x => x.IsChecked && "shoes".Equals(x.Name));
                IsVisibleDirection = peopleAttributeSettings.Any(x => x.IsChecked && "movingdirection".Equals(x.Name));

                // Hat visibility falls back to hair visibility only when the settings list has no
                // hat entry, checked or not. For example, with "hair" checked and no "hat" entry,
                // IsVisibleHat is true. With a "hat" entry that is unchecked, it is false.
                if (peopleAttributeSettings.Any(x => "hat".Equals(x.Name)))
                {
                    IsVisibleHat = peopleAttributeSettings.Any(x => x.IsChecked && "hat".Equals(x.Name));
                }
                else
                {
                    IsVisibleHat = IsVisibleHair;
                }
            }
            catch (Exception err)
            {
                Utilities.WriteLogException(err.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds the chip list in a fixed order: gender, age, hair types, hat, hair colors, top
        /// types and colors, bottom types and colors, glasses, beard, mask, bag and bag colors,
        /// shoes colors, then the direction items, then two PeopleFeature toggles. Every item
        /// starts unselected. Chips are later matched back to param items by Category and
        /// ValueText, so those two fields must stay equal to the param items' ValueRequest values.
        /// </summary>
        private void AddPeopleFeatureItems()
        {
            if (_PeopleFeatureItemList == null)
            {
                _PeopleFeatureItemList = new ObservableCollection<FilterDataItem>();
            }
            _PeopleFeatureItemList.Clear();
            foreach (var item in GenderParam.GenderList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Gender,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in AgeParam.AgeList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Age,
                    ExcludeColorItem = false
                }) ;
            }
            // Type names are title-cased with the current culture and suffixed with the category
            // resource. For example, a DisplayStr of "long hair" becomes "Long Hair", then "-",
            // then the Hair resource text.
            foreach (var item in HairParam.HairTypeList)
            {
                //out the first character
                string displayText = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.DisplayStr);
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", displayText, Resources.Hair),
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Hair,
                    ExcludeColorItem = false
                });
            }
            foreach (ViewModels.FeatureItem.HatItem item in HatParam.HatTypes)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    IsColorItem = false,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Hat,
                    ExcludeColorItem = false
                });
            }
            // Color chips are labeled from ToolTipText rather than DisplayStr and flagged
            // IsColorItem. PeopleDataItemChanged sets the exclude flag only for chips marked
            // IsColorItem.
            foreach (var item in HairParam.HairColorList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", item.ToolTipText, Resources.Hair),
                    IsColorItem = true,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Hair,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in UpperParam.UpperTypeList)
            {
                //out the first character
                string displayText = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.DisplayStr);
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", displayText, Resources.DisplayTopPrefix),
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Top,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in UpperParam.UpperColorList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", item.ToolTipText, Resources.DisplayTopPrefix),
                    IsColorItem = true,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Top,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in LowerParam.LowerTypeList)
            {
                //out the first character
                string displayText = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.DisplayStr);
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", displayText, Resources.Bottom),
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Bottom,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in LowerParam.LowerColorList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", item.ToolTipText, Resources.Bottom),
                    IsColorItem = true,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Bottom,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in GlassesParam.GlassesList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Sunglasses,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in BeardParam.BeardList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Beard,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in MaskParam.Masklist)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.FaceMask,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in BagParam.BagList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = item.DisplayStr,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Bag,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in BagParam.BagColorList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", item.ToolTipText, Resources.Bag),
                    IsColorItem = true,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Bag,
                    ExcludeColorItem = false
                });
            }
            foreach (var item in ShoesParam.ShoesColorList)
            {
                _PeopleFeatureItemList.Add(new FilterDataItem()
                {
                    DisplayText = string.Format("{0}-{1}", item.ToolTipText, Resources.Shoes),
                    IsColorItem = true,
                    ValueText = item.ValueRequest,
                    Selected = false,
                    IsDirectionItem = false,
                    Category = Constants.FeatureCategory.Shoes,
                    ExcludeColorItem = false
                });
            }
            // A property cannot be passed by ref, so the list goes through a local. The
            // reassignment then raises the PeopleFeatureItemList notification after the direction
            // model has added its chips.
            var peopleFeatureItems = PeopleFeatureItemList;
            DirectionSearchModel.InitializeFilterDataItem(ref peopleFeatureItems);
            PeopleFeatureItemList = peopleFeatureItems;
            // ValueText equals DisplayText for the two toggle chips. ClearFeatureItemSelected
            // recognizes them by DisplayText under the PeopleFeature category.
            _PeopleFeatureItemList.Add(new FilterDataItem()
            {
                DisplayText = Resources.DisplayTextRecognizableFaceOnly,
                ValueText = Resources.DisplayTextRecognizableFaceOnly,
                Selected = false,
                IsDirectionItem = false,
                Category = Constants.FeatureCategory.PeopleFeature,
                ExcludeColorItem = false
            });
            _PeopleFeatureItemList.Add(new FilterDataItem()
            {
                DisplayText = Resources.DisplayTextWithColorImageOnly,
                ValueText = Resources.DisplayTextWithColorImageOnly,
                Selected = false,
                IsDirectionItem = false,
                Category = Constants.FeatureCategory.PeopleFeature,
                ExcludeColorItem = false
            });
            // Counted from the items as just built, so the status button starts from the freshly
            // created list.
            SelectedFilterItemCount = _PeopleFeatureItemList.Count(a => a.Selected);
        }

        /// <summary>
        /// Each category param's OnHandleDataItemChanged event goes to PeopleDataItemChanged, and
        /// direction changes go to DirectionItemSelectionChanged. Calling this twice adds a second
        /// subscription to each event, so each change would then be handled twice. A failure
        /// partway is logged, and handlers added before it stay attached.
        /// </summary>
        public void AddHandlerPeopleSearch()
        {
            try
            {
                _PeopleFeatureParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _GenderParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _AgeParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _HairParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _UpperParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _LowerParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _GlassesParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _BeardParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _MaskParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _BagParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _ShoesParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _HatParam.OnHandleDataItemChanged += PeopleDataItemChanged;
                _DirectionSearchModel.OnHandleSetDirectionItem += DirectionItemSelectionChanged;
            }
            catch (Exception err)
            {
                Utilities.WriteLogException(err.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Receives the items a param reports as selected. For every non-direction chip whose
        /// category appears in that list, Selected is recomputed. Chips of categories absent from
        /// the list keep their state. A param must therefore report its whole current selection for
        /// its category, because any reported category's chip that is not in the list is
        /// deselected.
        /// </summary>
        private void PeopleDataItemChanged(List<FilterDataItem> listItemChanged)
        {
            SelectedFilterItemCount = PeopleFeatureItemList.Count(a => a.Selected);

            foreach (var item in PeopleFeatureItemList)
            {
                //Direction
                if (item.IsDirectionItem)
                {
                    continue;
                }
                if (!listItemChanged.Any(a => a.Category.Equals(item.Category)))
                {
                    continue;
                }
                // A chip matches when ValueText is equal and either the changed item has no
                // DisplayText or the chip's DisplayText contains it, ignoring case. For example, a
                // changed Top item with ValueText "red" and DisplayText null selects the "Red-Top"
                // color chip. Other Top chips become unselected, and Gender chips are untouched.
                FilterDataItem dataItemChanged = listItemChanged.FirstOrDefault(a => a.ValueText.Equals(item.ValueText) && (a.DisplayText == null || item.DisplayText.ToLower().Contains(a.DisplayText.ToLower())));
                if (dataItemChanged != null)
                {
                    item.Selected = true;
                    item.IncludeSimilarColor = dataItemChanged.IncludeSimilarColor;
                    // A color chip is marked excluded when the list holds an item of the same
                    // category whose DisplayText is the ExcludeSelectedColor resource and whose
                    // ValueText is "yes".
                    if (item.IsColorItem)
                    {
                        item.ExcludeColorItem = listItemChanged.FirstOrDefault(a => a.Category.Equals(dataItemChanged.Category)
                                                                                && Resources.ExcludeSelectedColor.Equals(a.DisplayText)
                                                                                && "yes".Equals(a.ValueText)) != null;
                    }
                }
                else
                {
                    item.Selected = false;
                }
            }
            // The inherited flags are refreshed after the loop, so they see the updated Selected
            // values.
            IsDisplayFilterItemSelected = PeopleFeatureItemList.Any(a => a.Selected);
            IsCheckChangeStatusButton(SelectedFilterItemCount, PeopleFeatureItemList);
        }

        /// <summary>
        /// Only direction chips are updated, each matched by DisplayText against the changed list
        /// and selected if present. Feature chips are left alone. The final step wraps the same
        /// items in a new collection and assigns it, which raises the PeopleFeatureItemList
        /// notification with a new instance.
        /// </summary>
        private void DirectionItemSelectionChanged(List<FilterDataItem> listItemChanged)
        {
            SelectedFilterItemCount = PeopleFeatureItemList.Count(a => a.Selected);
            foreach (var item in PeopleFeatureItemList)
            {
                //Direction
                if (item.IsDirectionItem)
                {
                    var dataItemChanged = listItemChanged.FirstOrDefault(a => a.DisplayText.Equals(item.DisplayText));
                    item.Selected = (dataItemChanged != null);
                }
            }
            IsDisplayFilterItemSelected = PeopleFeatureItemList.Any(a => a.Selected);
            IsCheckChangeStatusButton(SelectedFilterItemCount, PeopleFeatureItemList);
            PeopleFeatureItemList = new ObservableCollection<FilterDataItem>(PeopleFeatureItemList);;
        }

        /// <summary>
        /// Each unsubscription is null-checked because ReleaseMemoryObject nulls these fields.
        /// Dispose calls this method before ReleaseMemoryObject so the fields are still set when
        /// the handlers are removed.
        /// </summary>
        private void RemoveHandlerPeopleSearch()
        {
            try
            {
                if (_PeopleFeatureParam != null)
                {
                    _PeopleFeatureParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_GenderParam != null)
                {
                    _GenderParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_AgeParam != null)
                {
                    _AgeParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_HairParam != null)
                {
                    _HairParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_UpperParam != null)
                {
                    _UpperParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_LowerParam != null)
                {
                    _LowerParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_GlassesParam != null)
                {
                    _GlassesParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_BeardParam != null)
                {
                    _BeardParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_MaskParam != null)
                {
                    _MaskParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_BagParam != null)
                {
                    _BagParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_ShoesParam != null)
                {
                    _ShoesParam.OnHandleDataItemChanged -= PeopleDataItemChanged;
                }
                if (_DirectionSearchModel != null)
                {
                    _DirectionSearchModel.OnHandleSetDirectionItem -= DirectionItemSelectionChanged;
                }
            }
            catch (Exception err)
            {
                Utilities.WriteLogException(err.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Copies one threshold into the type and color similarities listed, so a single
        /// apply-to-all action overrides per-category values; any exception is logged and stops the
        /// remaining assignments.
        /// </summary>
        public void ApplyToAllThresholdFilters(double value, Constants.SystemType filterType)
        {
            try
            {
                GenderParam.Similarity = value;
                AgeParam.Similarity = value;
                HairParam.HairTypeSimilarity = value;
                HairParam.HairColorSimilarity = value;
                UpperParam.UpperTypeSimilarity = value;
                UpperParam.UpperColorSimilarity = value;
                LowerParam.LowerTypeSimilarity = value;
                LowerParam.LowerColorSimilarity = value;
                GlassesParam.Similarity = value;
                BeardParam.Similarity = value;
                MaskParam.Similarity = value;
                BagParam.Similarity = value;
                BagParam.BagColorSimilarity = value;
                ShoesParam.ShoesColorSimilarity = value;
                HatParam.HatSimilarity = value;
            }
            catch (Exception err)
            {
                Utilities.WriteLogException(err.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Full return to defaults. The base config is reset first. Then the thresholds are set to
        /// 1, every item in every list is deselected, the type icons switch to their "disable"
        /// images, the exclude and similar-color flags are cleared, directions and toggles are
        /// reset, and the photo and free-text state returns to its initial values. An exception is
        /// logged and leaves the later steps undone.
        /// </summary>
        public void ResetPeopleFeatureValue(bool isDeselectAll = false)
        {

            try
            {
                // isDeselectAll is passed through to the base reset; ClearAllFilterCommand calls
                // this with true, and the parameter defaults to false.
                ResetDefaultConfig(isDeselectAll);
                IsResetPeopleFeature = true;
                IsHasImageThumbnail = false;
                if (PeopleFeatureParam != null)
                {
                    PeopleFeatureParam.Reset();
                }

                // Every threshold listed here is set to 1, the same value for all categories.
                GenderParam.Similarity = 1;
                AgeParam.Similarity = 1;
                HairParam.HairTypeSimilarity = 1;
                HairParam.HairColorSimilarity = 1;
                HatParam.HatSimilarity = 1;
                UpperParam.UpperColorSimilarity = 1;
                UpperParam.UpperTypeSimilarity = 1;
                LowerParam.LowerColorSimilarity = 1;
                LowerParam.LowerTypeSimilarity = 1;
                GlassesParam.Similarity = 1;
                BeardParam.Similarity = 1;
                MaskParam.Similarity = 1;
                BagParam.Similarity = 1;
                BagParam.BagColorSimilarity = 1;
                ShoesParam.ShoesColorSimilarity = 1;
                HatParam.Similarity = 1;
                if (GenderParam != null && GenderParam.GenderList != null)
                {
                    foreach (GenderItem item in GenderParam.GenderList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (AgeParam != null && AgeParam.AgeList != null)
                {
                    foreach (AgeItem item in AgeParam.AgeList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (HairParam != null && HairParam.HairTypeList != null)
                {
                    foreach (HairTypeItem item in HairParam.HairTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.HairType, "disable");
                    }
                }
                if (HairParam != null && HairParam.HairColorList != null)
                {
                    foreach (HairColorItem item in HairParam.HairColorList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (HatParam != null && HatParam.HatTypes != null)
                {
                    foreach (ViewModels.FeatureItem.HatItem item in HatParam.HatTypes)
                    {
                        // The icon key is derived from the value: a ValueRequest containing "yes"
                        // uses "hat", and any other uses "no-hat", both in the "disable" variant.
                        var hatAbbreviation = item.ValueRequest.Contains("yes") ? "hat" : "no-hat";
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(hatAbbreviation, "disable");
                    }
                }
                if (UpperParam != null && UpperParam.UpperTypeList != null)
                {
                    HairParam.IsExcluded = false;
                    foreach (UpperTypeItem item in UpperParam.UpperTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.UpperType, "disable");
                    }
                }
                UpperParam.IsEnabledSimilar = false;
                UpperParam.IsIncludedSimilar = false;
                if (UpperParam != null && UpperParam.UpperColorList != null)
                {
                    foreach (UpperColorItem item in UpperParam.UpperColorList)
                    {
                        item.IsSelect = false;
                    }
                }

                UpperParam.IsExcluded = false;
                if (LowerParam != null && LowerParam.LowerTypeList != null)
                {
                    foreach (LowerTypeItem item in LowerParam.LowerTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.LowerType, "disable");
                    }
                }
                LowerParam.IsEnabledSimilar = false;
                if (LowerParam != null && LowerParam.LowerColorList != null)
                {
                    foreach (LowerColorItem item in LowerParam.LowerColorList)
                    {
                        item.IsSelect = false;
                    }
                }

                LowerParam.IsExcluded = false;

                LowerParam.IsIncludedSimilar = false;
                if (GlassesParam != null && GlassesParam.GlassesList != null)
                {
                    foreach (GlassesItem item in GlassesParam.GlassesList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (BeardParam != null && BeardParam.BeardList != null)
                {
                    foreach (BeardItem item in BeardParam.BeardList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (MaskParam != null && MaskParam.Masklist != null)
                {
                    foreach (MaskItem item in MaskParam.Masklist)
                    {
                        item.IsSelect = false;
                    }
                }
                if (BagParam != null && BagParam.BagList != null)
                {
                    foreach (BagItem item in BagParam.BagList)
                    {
                        item.IsSelect = false;
                    }
                }
                if (BagParam != null && BagParam.BagColorList != null)
                {
                    foreach (BagColorItem item in BagParam.BagColorList)
                    {
                        item.IsSelect = false;
                    }
                }
                BagParam.IsExcluded = false;
                BagParam.IsEnabledSimilar = false;
                BagParam.IsIncludedSimilar = false;
                if (ShoesParam != null && ShoesParam.ShoesColorList != null)
                {
                    foreach (ShoesColorItem item in ShoesParam.ShoesColorList)
                    {
                        item.IsSelect = false;
                    }
                }
                ShoesParam.IsExcluded = false;
                ShoesParam.IsEnabledSimilar = false;
                ShoesParam.IsIncludedSimilar = false;

                // Directions are reset by their own model, which may raise
                // OnHandleSetDirectionItem and update the direction chips through
                // DirectionItemSelectionChanged.
                if (DirectionSearchModel != null)
                {
                    DirectionSearchModel.ResetDirectionValue();
                }
                PeopleFeatureParam.IsWithRecognizableFace = false;
                PeopleFeatureParam.IsColorImageOnly = false;
                IsResetPeopleFeature = false;
                IsHasPeopleAttribute = false;
                // Only RelationThumbnailItem1 is reset, and only when it exists, so a missing item
                // does not stop the rest of the reset.
                if (RelationThumbnailParam != null && RelationThumbnailParam.RelationThumbnailItem1 != null)
                {
                    RelationThumbnailParam.RelationThumbnailItem1.Resetconfig();
                }

                PhotoUpload = null;
                Base64Thumbnal = null;
                WholebodyCoordinateX = null;
                WholebodyCoordinateY = null;
                WholebodyWidth = null;
                WholebodyHeight = null;
                IsPhotoUploadEmpty = true;
                // Goes through the SelectedTabIndex setter, so the attribute and photo flags and
                // SelectedTab are recomputed rather than assigned directly.
                SelectedTabIndex = (int)SelectedTabPeopleSearch.PeopleAttribute;
                // The similarity texts pass through their parsing setters, so the sliders return
                // to 50 and 60 and both invalid flags clear. The empty free-text phrases restore
                // the placeholder tooltips.
                PhotoSimilarity = "50";
                FreeTextSimilarity = "60";
                FreeTextMatching = string.Empty;
                FreeTextWithout = string.Empty;
                IsInvalidFreeTextMatching = false;
                IsValidFreeTextExclude = false;
            }
            catch (Exception err)
            {
                Utilities.WriteLogException(err.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Applies a saved preset to the mode it was saved from. A null PeoplePreset or a preset
        /// whose filter control is off changes nothing. Otherwise SearchType picks one branch and
        /// sets both SelectedTab and SelectedTabIndex, so the flags match the restored mode. Any
        /// other SearchType value leaves everything unchanged.
        /// </summary>
        public void RestorePresetPeopleSearch(UserPresetData presetData)
        {
            if (presetData.PeoplePreset != null)
            {
                if (!presetData.PeoplePreset.IsFilterControlTurnOn)
                {
                    return;
                }
                if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.PeopleAttribute)
                {
                    SelectedTab = SelectedTabPeopleSearch.PeopleAttribute;
                    SelectedTabIndex = (int)SelectedTabPeopleSearch.PeopleAttribute;
                    // Parsed with the invariant culture to match the invariant ToString used when
                    // saving, so "0.5" round-trips the same way on any locale; an empty value
                    // gives 0.
                    PeopleFeatureParam.Similarity = string.IsNullOrEmpty(presetData.PeoplePreset.ItemSimilarity) ? 0 : double.Parse(presetData.PeoplePreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                    // Only the exact string "yes" turns a toggle on. "no", null or any other text
                    // turns it off.
                    PeopleFeatureParam.IsWithRecognizableFace = "yes".Equals(presetData.PeoplePreset.RecognizableFace);
                    PeopleFeatureParam.IsColorImageOnly = "yes".Equals(presetData.PeoplePreset.ColorOnlyImage);
                    // A saved thumbnail is copied with its whole-body and upper-body boxes and
                    // decoded for display. Without one, the current relation item is reset, so a
                    // thumbnail from an earlier search does not remain.
                    if (!string.IsNullOrEmpty(presetData.PeoplePreset.SearchThumbnail))
                    {
                        RelationThumbnailParam.RelationThumbnailItem1.Base64RelationThumbnaiItem = presetData.PeoplePreset.SearchThumbnail;
                        RelationThumbnailParam.RelationThumbnailItem1.RelationThumbnaiItem = (BitmapImage)BaseViewModel.Base64ToImage(presetData.PeoplePreset.SearchThumbnail);
                        RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX = presetData.PeoplePreset.CoordinateX;
                        RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY = presetData.PeoplePreset.CoordinateY;
                        RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width = presetData.PeoplePreset.Width;
                        RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height = presetData.PeoplePreset.Height;
                        RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX = presetData.PeoplePreset.Upperbody1CoordinateX;
                        RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY = presetData.PeoplePreset.Upperbody1CoordinateY;
                        RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width = presetData.PeoplePreset.Upperbody1Width;
                        RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height = presetData.PeoplePreset.Upperbody1Height;
                        IsHasImageThumbnail = true;
                    }
                    else if (RelationThumbnailParam.RelationThumbnailItem1 != null)
                    {
                        RelationThumbnailParam.RelationThumbnailItem1.Resetconfig();
                    }
                    RestorePeopleFeaturePreset(presetData);
                }
                else if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.PeoplePhoto)
                {
                    SelectedTab = SelectedTabPeopleSearch.PeoplePhoto;
                    SelectedTabIndex = (int)SelectedTabPeopleSearch.PeoplePhoto;
                    IsResearchByObjectID = presetData.PeoplePreset.IsResearchByObjectID;
                    Base64Thumbnal = presetData.PeoplePreset.SearchThumbnail;
                    // Goes through the parsing setter. A null or non-numeric saved value flags the
                    // text invalid and moves the slider to 1.
                    PhotoSimilarity = presetData.PeoplePreset.PhotoSimilarity;
                    // Set true first so it stays true when the preset has no thumbnail; only a
                    // successful decode below sets it false.
                    IsPhotoUploadEmpty = true;

                    // Object-ID presets restore the ID, camera and shot time and leave the
                    // coordinate fields as they were. Coordinate presets do the reverse.
                    if (IsResearchByObjectID)
                    {
                        ObjectID = presetData.PeoplePreset.ObjectID;
                        CameraID = presetData.PeoplePreset.CameraID;
                        ShotDateTime = presetData.PeoplePreset.ShotDateTime;
                    }
                    else
                    {
                        WholebodyCoordinateX = presetData.PeoplePreset.CoordinateX;
                        WholebodyCoordinateY = presetData.PeoplePreset.CoordinateY;
                        WholebodyWidth = presetData.PeoplePreset.Width;
                        WholebodyHeight = presetData.PeoplePreset.Height;
                    }

                    if (!string.IsNullOrEmpty(Base64Thumbnal))
                    {
                        PhotoUpload = (BitmapImage)BaseViewModel.Base64ToImage(Base64Thumbnal);
                        IsPhotoUploadEmpty = false;
                    }
                }
                else if (presetData.PeoplePreset.SearchType == SelectedTabPeopleSearch.FreeText)
                {
                    SelectedTab = SelectedTabPeopleSearch.FreeText;
                    SelectedTabIndex = (int)SelectedTabPeopleSearch.FreeText;
                    // The values go through the setters, so an over-length phrase triggers the
                    // warning dialog and truncation. A missing similarity flags the field invalid
                    // with the slider at 1.
                    FreeTextSimilarity = presetData.PeoplePreset.FreeTextSimilarity;
                    FreeTextMatching = presetData.PeoplePreset.FreeTextMatching;
                    FreeTextWithout = presetData.PeoplePreset.FreeTextWithout;
                }
            }
        }

        /// <summary>
        /// Restores each category only when its attribute setting exists and is checked and its
        /// sub-preset is non-null, so hidden categories keep their current selection. It requires
        /// AIPluginViewModel.AttributeSettings to be non-null, because Where throws on a null
        /// source.
        /// </summary>
        private void RestorePeopleFeaturePreset(UserPresetData presetData)
        {
            var peopleAttributeSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == (int)Constants.SystemType.People).ToList();
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "gender".Equals(x.Name) && x.IsChecked) && presetData.GenderPreset != null)
            {
                // ToList copies only the item references, so selections made through this copy
                // still reach the items in GenderList.
                RestoreFeatureItem(presetData.GenderPreset.SelectedItems, GenderParam.GenderList.ToList());
                GenderParam.Similarity = string.IsNullOrEmpty(presetData.GenderPreset.ItemSimilarity) ? 0 : double.Parse(presetData.GenderPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "age".Equals(x.Name) && x.IsChecked) && presetData.AgePreset != null)
            {
                RestoreFeatureItem(presetData.AgePreset.SelectedItems, AgeParam.AgeList);
                AgeParam.Similarity = string.IsNullOrEmpty(presetData.AgePreset.ItemSimilarity) ? 0 : double.Parse(presetData.AgePreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "hair".Equals(x.Name) && x.IsChecked) && presetData.HairPreset != null)
            {
                RestoreFeatureItem(presetData.HairPreset.SelectedItems, HairParam.HairTypeList);
                RestoreFeatureItem(presetData.HairPreset.SelectedItemColors, HairParam.HairColorList);
                HairParam.HairTypeSimilarity = string.IsNullOrEmpty(presetData.HairPreset.ItemSimilarity) ? 0 : double.Parse(presetData.HairPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                HairParam.HairColorSimilarity = string.IsNullOrEmpty(presetData.HairPreset.ItemColorSimilarity) ? 0 : double.Parse(presetData.HairPreset.ItemColorSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                HairParam.IsExcluded = "yes".Equals(presetData.HairPreset.ExcludeColorSelect);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "hat".Equals(x.Name) && x.IsChecked) && presetData.HatPreset != null)
            {
                // When the hat preset's list is empty and the hair preset's list contains "hat",
                // "yes" is added to the hat list and the hair similarity is copied over. For
                // example, hair items ["hat"] with hat items [] become hat items ["yes"]. This
                // changes presetData itself, not just this view model.
                if (presetData.HatPreset.SelectedItems != null && !presetData.HatPreset.SelectedItems.Any() && presetData.HairPreset.SelectedItems != null && presetData.HairPreset.SelectedItems.Any(x => x.Equals("hat")))
                {
                    presetData.HatPreset.SelectedItems.Add("yes");
                    presetData.HatPreset.ItemSimilarity = presetData.HairPreset.ItemSimilarity;
                }
                RestoreFeatureItem(presetData.HatPreset.SelectedItems, HatParam.HatTypes);
                HatParam.HatSimilarity = string.IsNullOrEmpty(presetData.HatPreset.ItemSimilarity) ? 0 : double.Parse(presetData.HatPreset.ItemSimilarity);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "top".Equals(x.Name) && x.IsChecked) && presetData.UpperPreset != null)
            {
                RestoreFeatureItem(presetData.UpperPreset.SelectedItems, UpperParam.UpperTypeList);

                // When a color list exists, the static Utilities.CurrentTagUpper is set from
                // ColorIncludedValue if present, otherwise from the single color when exactly one
                // is listed. With two or more colors and no included value, the tag is left as it
                // was. The same rule repeats below for the bottom, bag and shoes tags.
                if (presetData.UpperPreset.ItemColorSelectList != null)
                {
                    if (!string.IsNullOrEmpty(presetData.UpperPreset.ColorIncludedValue))
                    {
                        Utilities.CurrentTagUpper = presetData.UpperPreset.ColorIncludedValue;
                    }
                    else
                    {
                        if (presetData.UpperPreset.ItemColorSelectList.Count == 1)
                        {
                            Utilities.CurrentTagUpper = presetData.UpperPreset.ItemColorSelectList[0];
                        }
                    }
                }
                // The similar-color flag is set before the color items are restored. Entries
                // carrying "+similarColor" are skipped by RestoreFeatureItem, so those items come
                // back unselected.
                UpperParam.IsIncludedSimilar = "yes".Equals(presetData.UpperPreset.IncludeSimilarSelect);
                RestoreFeatureItem(presetData.UpperPreset.ItemColorSelectList, UpperParam.UpperColorList);
                UpperParam.UpperTypeSimilarity = string.IsNullOrEmpty(presetData.UpperPreset.ItemSimilarity) ? 0 : double.Parse(presetData.UpperPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                UpperParam.UpperColorSimilarity = string.IsNullOrEmpty(presetData.UpperPreset.ItemColorSimilarity) ? 0 : double.Parse(presetData.UpperPreset.ItemColorSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                UpperParam.IsExcluded = "yes".Equals(presetData.UpperPreset.ExcludeColorSelect);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "bottom".Equals(x.Name) && x.IsChecked) && presetData.LowerPreset != null)
            {
                RestoreFeatureItem(presetData.LowerPreset.SelectedItems, LowerParam.LowerTypeList);

                if (presetData.LowerPreset.ItemColorSelectList != null)
                {
                    if (!string.IsNullOrEmpty(presetData.LowerPreset.ColorIncludedValue))
                    {
                        Utilities.CurrentTagLower = presetData.LowerPreset.ColorIncludedValue;
                    }
                    else
                    {
                        if (presetData.LowerPreset.ItemColorSelectList.Count == 1)
                        {
                            Utilities.CurrentTagLower = presetData.LowerPreset.ItemColorSelectList[0];
                        }
                    }
                }
                LowerParam.IsIncludedSimilar = "yes".Equals(presetData.LowerPreset.IncludeSimilarSelect);
                RestoreFeatureItem(presetData.LowerPreset.ItemColorSelectList, LowerParam.LowerColorList);
                LowerParam.LowerTypeSimilarity = string.IsNullOrEmpty(presetData.LowerPreset.ItemSimilarity) ? 0 : double.Parse(presetData.LowerPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                LowerParam.LowerColorSimilarity = string.IsNullOrEmpty(presetData.LowerPreset.ItemColorSimilarity) ? 0 : double.Parse(presetData.LowerPreset.ItemColorSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                LowerParam.IsExcluded = "yes".Equals(presetData.LowerPreset.ExcludeColorSelect);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "sunglasses".Equals(x.Name) && x.IsChecked) && presetData.GlassesPreset != null)
            {
                RestoreFeatureItem(presetData.GlassesPreset.SelectedItems, GlassesParam.GlassesList);
                GlassesParam.Similarity = string.IsNullOrEmpty(presetData.GlassesPreset.ItemSimilarity) ? 0 : double.Parse(presetData.GlassesPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "beard".Equals(x.Name) && x.IsChecked) && presetData.BeardPreset != null)
            {
                RestoreFeatureItem(presetData.BeardPreset.SelectedItems, BeardParam.BeardList);
                BeardParam.Similarity = string.IsNullOrEmpty(presetData.BeardPreset.ItemSimilarity) ? 0 : double.Parse(presetData.BeardPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "mask".Equals(x.Name) && x.IsChecked) && presetData.FaceMaskPreset != null)
            {
                RestoreFeatureItem(presetData.FaceMaskPreset.SelectedItems, MaskParam.Masklist);
                MaskParam.Similarity = string.IsNullOrEmpty(presetData.FaceMaskPreset.ItemSimilarity) ? 0 : double.Parse(presetData.FaceMaskPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            // Directions are read from PeoplePreset rather than a separate sub-preset;
            // PeoplePreset is non-null here because the caller checked it.
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked) && DirectionSearchModel != null)
            {
                DirectionSearchModel.RestoreDirectionItemFromPreset(presetData.PeoplePreset.SelectedDirections);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "bag".Equals(x.Name) && x.IsChecked) && presetData.BagPreset != null)
            {
                RestoreFeatureItem(presetData.BagPreset.SelectedItems, BagParam.BagList);

                if (presetData.BagPreset.ItemColorSelectList != null)
                {
                    if (!string.IsNullOrEmpty(presetData.BagPreset.ColorIncludedValue))
                    {
                        Utilities.CurrentTagBag = presetData.BagPreset.ColorIncludedValue;
                    }
                    else
                    {
                        if (presetData.BagPreset.ItemColorSelectList.Count == 1)
                        {
                            Utilities.CurrentTagBag = presetData.BagPreset.ItemColorSelectList[0];
                        }
                    }
                }
                BagParam.IsIncludedSimilar = "yes".Equals(presetData.BagPreset.IncludeSimilarSelect);
                RestoreFeatureItem(presetData.BagPreset.ItemColorSelectList, BagParam.BagColorList);
                BagParam.BagColorSimilarity = string.IsNullOrEmpty(presetData.BagPreset.ItemColorSimilarity) ? 0 : double.Parse(presetData.BagPreset.ItemColorSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                BagParam.IsExcluded = "yes".Equals(presetData.BagPreset.ExcludeColorSelect);
                BagParam.Similarity = string.IsNullOrEmpty(presetData.BagPreset.ItemSimilarity) ? 0 : double.Parse(presetData.BagPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (peopleAttributeSettings != null && peopleAttributeSettings.Any(x => "shoes".Equals(x.Name) && x.IsChecked) && presetData.ShoesPreset != null)
            {
                RestoreFeatureItem(presetData.ShoesPreset.SelectedItemColors, ShoesParam.ShoesColorList);
                if (presetData.ShoesPreset.ItemColorSelectList != null)
                {
                    if (!string.IsNullOrEmpty(presetData.ShoesPreset.ColorIncludedValue))
                    {
                        Utilities.CurrentTagShoes = presetData.ShoesPreset.ColorIncludedValue;
                    }
                    else
                    {
                        if (presetData.ShoesPreset.ItemColorSelectList.Count == 1)
                        {
                            Utilities.CurrentTagShoes = presetData.ShoesPreset.ItemColorSelectList[0];
                        }
                    }
                }
                ShoesParam.IsIncludedSimilar = "yes".Equals(presetData.ShoesPreset.IncludeSimilarSelect);
                RestoreFeatureItem(presetData.ShoesPreset.ItemColorSelectList, ShoesParam.ShoesColorList);
                ShoesParam.ShoesColorSimilarity = string.IsNullOrEmpty(presetData.ShoesPreset.ItemColorSimilarity) ? 0 : double.Parse(presetData.ShoesPreset.ItemColorSimilarity, System.Globalization.CultureInfo.InvariantCulture);
                ShoesParam.IsExcluded = "yes".Equals(presetData.ShoesPreset.ExcludeColorSelect);
                ShoesParam.Similarity = string.IsNullOrEmpty(presetData.ShoesPreset.ItemSimilarity) ? 0 : double.Parse(presetData.ShoesPreset.ItemSimilarity, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// First clears IsSelect and IsSelectSimilarColor on every item. Preset entries containing
        /// '+', such as "red+similarColor", split into more than one part and are skipped. A
        /// single-part entry selects items whose ValueRequest equals it exactly. When the passed
        /// collection's runtime type is exactly ObservableCollection&lt;AgeItem&gt;, an item is
        /// also selected when its ValueRequest contains the entry as a substring.
        /// </summary>
        private void RestoreFeatureItem(List<string> presetList, IEnumerable<ViewModels.FeatureItem.FeatureItem> FeatureParamList)
        {
            foreach (ViewModels.FeatureItem.FeatureItem featureItem in FeatureParamList)
            {
                featureItem.IsSelect = false;
                featureItem.IsSelectSimilarColor = false;
            }
            if (presetList != null)
            {
                foreach (string item in presetList)
                {
                    string[] arrayItemColor = item.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arrayItemColor.Count() == 1)
                    {
                        foreach (ViewModels.FeatureItem.FeatureItem featureItem in FeatureParamList)
                        {
                            // The predicate ignores its argument, so FirstOrDefault returns the
                            // first preset entry whenever the condition holds for this item, and
                            // null otherwise. The item is selected when that returned entry is
                            // non-empty.
                            string isItemSelectString = presetList.FirstOrDefault(a => arrayItemColor[0].Equals(featureItem.ValueRequest)
                                                || (FeatureParamList.GetType() == typeof(ObservableCollection<AgeItem>) 
                                                    && featureItem.ValueRequest.Contains(arrayItemColor[0])));
                            if (!string.IsNullOrEmpty(isItemSelectString))
                            {
                                featureItem.IsSelect = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the active mode into the preset passed by ref. Sub-presets must already exist
        /// because their properties are set directly. Type lists read IsSelect.Value, which throws
        /// if an item's IsSelect is null. Only color lists handle the three-state IsSelect.
        /// </summary>
        public void AddNewPresetPeopleSearch(ref UserPresetData userPresetData)
        {
            if (SelectedTab == SelectedTabPeopleSearch.PeopleAttribute)
            {
                userPresetData.PeoplePreset.SearchType = SelectedTabPeopleSearch.PeopleAttribute;
                // Invariant-culture formatting here is what lets the invariant-culture parsing in
                // RestorePresetPeopleSearch read the value back on any locale.
                userPresetData.PeoplePreset.ItemSimilarity = PeopleFeatureParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.PeoplePreset.RecognizableFace = PeopleFeatureParam.IsWithRecognizableFace ? "yes" : "no";
                userPresetData.PeoplePreset.ColorOnlyImage = PeopleFeatureParam.IsColorImageOnly ? "yes" : "no";
                if (RelationThumbnailParam != null)
                {
                    userPresetData.PeoplePreset.SearchThumbnail = RelationThumbnailParam.RelationThumbnailItem1.Base64RelationThumbnaiItem;
                    userPresetData.PeoplePreset.CoordinateX = RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateX;
                    userPresetData.PeoplePreset.CoordinateY = RelationThumbnailParam.RelationThumbnailItem1.Wholebody1CoordinateY;
                    userPresetData.PeoplePreset.Width = RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Width;
                    userPresetData.PeoplePreset.Height = RelationThumbnailParam.RelationThumbnailItem1.Wholebody1Height;
                    userPresetData.PeoplePreset.Upperbody1CoordinateX = RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateX;
                    userPresetData.PeoplePreset.Upperbody1CoordinateY = RelationThumbnailParam.RelationThumbnailItem1.Upperbody1CoordinateY;
                    userPresetData.PeoplePreset.Upperbody1Width = RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Width;
                    userPresetData.PeoplePreset.Upperbody1Height = RelationThumbnailParam.RelationThumbnailItem1.Upperbody1Height;
                }

                userPresetData.GenderPreset.SelectedItems = GenderParam.GenderList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.GenderPreset.ItemSimilarity = GenderParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.AgePreset.SelectedItems = AgeParam.AgeList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.AgePreset.ItemSimilarity = AgeParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.HairPreset.SelectedItems = HairParam.HairTypeList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.HairPreset.SelectedItemColors = HairParam.HairColorList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.HairPreset.ItemSimilarity = HairParam.HairTypeSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.HairPreset.ItemColorSimilarity = HairParam.HairColorSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.HairPreset.ExcludeColorSelect = HairParam.IsExcluded ? "yes" : "no";
                userPresetData.HatPreset.SelectedItems = HatParam.HatTypes.Where(a => a.IsSelect.Value).Select(x => x.ValueRequest).ToList();
                userPresetData.HatPreset.ItemSimilarity = HatParam.HatSimilarity.ToString();
                userPresetData.UpperPreset.SelectedItems = UpperParam.UpperTypeList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                if (userPresetData.UpperPreset.ItemColorSelectList == null) { userPresetData.UpperPreset.ItemColorSelectList = new List<string>(); }
                // Color items are saved in three states: true stores the value, null stores the
                // value plus "+similarColor", and false stores nothing. For example, red true,
                // blue null and green false give ["red", "blue+similarColor"]. Entries are
                // appended to any list already on the preset, not replacing it.
                foreach (UpperColorItem item in UpperParam.UpperColorList)
                {
                    if (item.IsSelect.HasValue && item.IsSelect.GetValueOrDefault())
                    {
                        userPresetData.UpperPreset.ItemColorSelectList.Add(item.ValueRequest);//value is green 
                    }
                    else if(!item.IsSelect.HasValue)
                    {
                        userPresetData.UpperPreset.ItemColorSelectList.Add($"{item.ValueRequest}+similarColor");//value is green+similarColor
                    }
                }
                userPresetData.UpperPreset.ItemSimilarity = UpperParam.UpperTypeSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.UpperPreset.ItemColorSimilarity = UpperParam.UpperColorSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.UpperPreset.ExcludeColorSelect = UpperParam.IsExcluded ? "yes" : "no";
                userPresetData.UpperPreset.IncludeSimilarSelect = UpperParam.IsIncludedSimilar ? "yes" : "no";
                userPresetData.UpperPreset.ColorIncludedValue = UpperParam.ColorIncludedValue;
                userPresetData.LowerPreset.SelectedItems = LowerParam.LowerTypeList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                if (userPresetData.LowerPreset.ItemColorSelectList == null) { userPresetData.LowerPreset.ItemColorSelectList = new List<string>(); }
                foreach (LowerColorItem item in LowerParam.LowerColorList)
                {
                    if (item.IsSelect.HasValue && item.IsSelect.GetValueOrDefault())
                    {
                        userPresetData.LowerPreset.ItemColorSelectList.Add(item.ValueRequest);//value is green
                    }
                    else if(!item.IsSelect.HasValue)
                    {
                        userPresetData.LowerPreset.ItemColorSelectList.Add($"{item.ValueRequest}+similarColor");//value is green+similarColor
                    }
                }
                userPresetData.LowerPreset.ItemSimilarity = LowerParam.LowerTypeSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.LowerPreset.ItemColorSimilarity = LowerParam.LowerColorSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.LowerPreset.ExcludeColorSelect = LowerParam.IsExcluded ? "yes" : "no";
                userPresetData.LowerPreset.IncludeSimilarSelect = LowerParam.IsIncludedSimilar ? "yes" : "no";
                userPresetData.LowerPreset.ColorIncludedValue = LowerParam.ColorIncludedValue;
                userPresetData.GlassesPreset.SelectedItems = GlassesParam.GlassesList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.GlassesPreset.ItemSimilarity = GlassesParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.BeardPreset.SelectedItems = BeardParam.BeardList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.BeardPreset.ItemSimilarity = BeardParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.FaceMaskPreset.SelectedItems = MaskParam.Masklist.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                userPresetData.FaceMaskPreset.ItemSimilarity = MaskParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Directions come from the same SetDirectionParameter call that builds the
                // request, so the saved and requested directions share one format.
                if (DirectionSearchModel != null)
                {
                    userPresetData.PeoplePreset.SelectedDirections = DirectionSearchModel.SetDirectionParameter();
                }
                userPresetData.BagPreset.SelectedItems = BagParam.BagList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest).ToList();
                if (userPresetData.BagPreset.ItemColorSelectList == null) { userPresetData.BagPreset.ItemColorSelectList = new List<string>(); }
                foreach (BagColorItem item in BagParam.BagColorList)
                {
                    if (item.IsSelect.HasValue && item.IsSelect.GetValueOrDefault())
                    {
                        userPresetData.BagPreset.ItemColorSelectList.Add(item.ValueRequest);//value is green
                    }
                    else if (!item.IsSelect.HasValue)
                    {
                        userPresetData.BagPreset.ItemColorSelectList.Add($"{item.ValueRequest}+similarColor");//value is green+similarColor
                    }
                }
                userPresetData.BagPreset.ItemSimilarity = BagParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.BagPreset.ItemColorSimilarity = BagParam.BagColorSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.BagPreset.ExcludeColorSelect = BagParam.IsExcluded ? "yes" : "no";
                userPresetData.BagPreset.IncludeSimilarSelect = BagParam.IsIncludedSimilar ? "yes" : "no";
                userPresetData.BagPreset.ColorIncludedValue = BagParam.ColorIncludedValue;
                if (userPresetData.ShoesPreset.ItemColorSelectList == null) { userPresetData.ShoesPreset.ItemColorSelectList = new List<string>(); }
                foreach (ShoesColorItem item in ShoesParam.ShoesColorList)
                {
                    if (item.IsSelect.HasValue && item.IsSelect.GetValueOrDefault())
                        userPresetData.ShoesPreset.ItemColorSelectList.Add(item.ValueRequest);//value is green
                    else if (!item.IsSelect.HasValue)
                        userPresetData.ShoesPreset.ItemColorSelectList.Add($"{item.ValueRequest}+similarColor");//value is green+similarColor
                }
                userPresetData.ShoesPreset.ItemSimilarity = ShoesParam.Similarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.ShoesPreset.ItemColorSimilarity = ShoesParam.ShoesColorSimilarity.ToString(System.Globalization.CultureInfo.InvariantCulture);
                userPresetData.ShoesPreset.ExcludeColorSelect = ShoesParam.IsExcluded ? "yes" : "no";
                userPresetData.ShoesPreset.IncludeSimilarSelect = ShoesParam.IsIncludedSimilar ? "yes" : "no";
                userPresetData.ShoesPreset.ColorIncludedValue = ShoesParam.ColorIncludedValue;
            }
            else if (SelectedTab == SelectedTabPeopleSearch.PeoplePhoto)
            {
                // The photo branch saves the base64 thumbnail and similarity text plus either the
                // object-ID triple or the whole-body box, chosen by IsResearchByObjectID,
                // mirroring the restore branch.
                userPresetData.PeoplePreset.SearchType = SelectedTabPeopleSearch.PeoplePhoto;
                userPresetData.PeoplePreset.SearchThumbnail = Base64Thumbnal;
                userPresetData.PeoplePreset.IsResearchByObjectID = IsResearchByObjectID;
                userPresetData.PeoplePreset.PhotoSimilarity = PhotoSimilarity;

                if (IsResearchByObjectID)
                {
                    userPresetData.PeoplePreset.ObjectID = ObjectID;
                    userPresetData.PeoplePreset.CameraID = CameraID;
                    userPresetData.PeoplePreset.ShotDateTime = ShotDateTime;
                }
                else
                {
                    userPresetData.PeoplePreset.CoordinateX = WholebodyCoordinateX;
                    userPresetData.PeoplePreset.CoordinateY = WholebodyCoordinateY;
                    userPresetData.PeoplePreset.Width = WholebodyWidth;
                    userPresetData.PeoplePreset.Height = WholebodyHeight;
                }
            }
            else if (SelectedTab == SelectedTabPeopleSearch.FreeText)
            {
                // Free-text presets keep the raw similarity text and both phrases. Restoring them
                // runs the same validating setters again.
                userPresetData.PeoplePreset.SearchType = SelectedTabPeopleSearch.FreeText;
                userPresetData.PeoplePreset.FreeTextSimilarity = FreeTextSimilarity;
                userPresetData.PeoplePreset.FreeTextMatching = FreeTextMatching;
                userPresetData.PeoplePreset.FreeTextWithout = FreeTextWithout;
            }
        }

        /// <summary>
        /// Converts a numeric threshold into the text form the request expects by delegating to
        /// Utilities.Get3StepSimilarityText.
        /// </summary>
        private string SetSimilarityValueRequest(double similarityValue)
        {
            return Utilities.Get3StepSimilarityText(similarityValue);
        }

        /// <summary>
        /// Fills request.SectionPeople, which must be non-null, from the attribute tab. Each
        /// visible category with a non-null param sends its selected values lowercased, plus a
        /// similarity text. Fields are set only when at least one value is selected, so an empty
        /// category leaves the request untouched. Type lists read IsSelect.Value and expect
        /// non-null values.
        /// </summary>
        public void SetParameterSearchRequest(ref ThumbnailSearchRequest request)
        {
            //set value gender.
            List<string> optionValue = null;
            if (IsVisibleGender && GenderParam != null)
            {
                optionValue = GenderParam.GenderList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.Gender = optionValue;
                    request.SectionPeople.GenderSimilarity = SetSimilarityValueRequest(GenderParam.Similarity);
                }
            }
            //set value age.
            if (IsVisibleAge && AgeParam != null)
            {
                optionValue = AgeParam.AgeList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.Age = optionValue;
                    request.SectionPeople.AgeSimilarity = SetSimilarityValueRequest(AgeParam.Similarity);
                }
            }
            //set value hair.
            if (IsVisibleHair && HairParam != null)
            {
                // Hair, top and bottom types send the HairType, UpperType and LowerType properties
                // rather than ValueRequest, while all other lists send ValueRequest.
                optionValue = HairParam.HairTypeList.Where(a => a.IsSelect.Value).Select(a => a.HairType.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.HairStyle = optionValue;
                    request.SectionPeople.HairStyleSimilarity = SetSimilarityValueRequest(HairParam.HairTypeSimilarity);
                }
                optionValue = HairParam.HairColorList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.HairColor = optionValue;
                    request.SectionPeople.HairColorSimilarity = SetSimilarityValueRequest(HairParam.HairColorSimilarity);
                    request.SectionPeople.ExcludeHairColorSelect = Utilities.GetYesNoText(HairParam.IsExcluded);
                }
            }
            //set value hat.
            if (IsVisibleHat && HatParam != null)
            {
                optionValue = HatParam.HatTypes.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Count() > 0)
                {
                    request.SectionPeople.HatTypes = optionValue;
                    request.SectionPeople.HatSimilarity = SetSimilarityValueRequest(HatParam.HatSimilarity);
                }
            }
            //set value upper.
            if (IsVisibleTop && UpperParam != null)
            {
                optionValue = UpperParam.UpperTypeList.Where(a => a.IsSelect.Value).Select(a => a.UpperType.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.UpperGarment = optionValue;
                    request.SectionPeople.UpperGarmentSimilarity = SetSimilarityValueRequest(UpperParam.UpperTypeSimilarity);
                }
                // Color lists include items whose IsSelect is null as well as true ones, so
                // similar-color items are sent as plain colors. For example, red true and blue
                // null send ["red", "blue"]. The exclude flag is written as yes/no text only when
                // at least one color is sent.
                optionValue = UpperParam.UpperColorList.Where(a => !a.IsSelect.HasValue || a.IsSelect.GetValueOrDefault()).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.UpperColor = optionValue;
                    request.SectionPeople.UpperColorSimilarity = SetSimilarityValueRequest(UpperParam.UpperColorSimilarity);
                    request.SectionPeople.ExcludeUpperColorSelect = Utilities.GetYesNoText(UpperParam.IsExcluded);
                }
            }
            //set value lower.
            if (IsVisibleBottom && LowerParam != null)
            {
                optionValue = LowerParam.LowerTypeList.Where(a => a.IsSelect.Value).Select(a => a.LowerType.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.LowerGarment = optionValue;
                    request.SectionPeople.LowerGarmentSimilarity = SetSimilarityValueRequest(LowerParam.LowerTypeSimilarity);
                }
                optionValue = LowerParam.LowerColorList.Where(a => !a.IsSelect.HasValue || a.IsSelect.GetValueOrDefault()).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.LowerColor = optionValue;
                    request.SectionPeople.LowerColorSimilarity = SetSimilarityValueRequest(LowerParam.LowerColorSimilarity);
                    request.SectionPeople.ExcludeLowerColorSelect = Utilities.GetYesNoText(LowerParam.IsExcluded);
                }
            }
            // Set Bag 
            if (IsVisibleBag && BagParam != null)
            {
                optionValue = BagParam.BagList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.Bag = optionValue;
                    request.SectionPeople.BagSimilarity = SetSimilarityValueRequest(BagParam.Similarity);
                }
                optionValue = BagParam.BagColorList.Where(a => !a.IsSelect.HasValue || a.IsSelect.GetValueOrDefault()).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.BagColor = optionValue;
                    request.SectionPeople.BagColorSimilarity = SetSimilarityValueRequest(BagParam.BagColorSimilarity);
                    request.SectionPeople.ExcludeBagColorSelect = Utilities.GetYesNoText(BagParam.IsExcluded);
                }
            }
            // Set Shoes 
            if (IsVisibleShoes && ShoesParam != null)
            {
                // Shoes Color
                optionValue = ShoesParam.ShoesColorList.Where(a => !a.IsSelect.HasValue || a.IsSelect.GetValueOrDefault()).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.ShoesColor = optionValue;
                    request.SectionPeople.ShoesColorSimilarity = SetSimilarityValueRequest(ShoesParam.ShoesColorSimilarity);
                    request.SectionPeople.ExcludeShoesColorSelect = Utilities.GetYesNoText(ShoesParam.IsExcluded);
                }
            }

            if (IsVisibleSunglasses && GlassesParam != null)
            {
                //set value glasses.
                optionValue = GlassesParam.GlassesList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.Sunglasses = optionValue;
                    request.SectionPeople.SunglassesSimilarity = SetSimilarityValueRequest(GlassesParam.Similarity);
                }
            }

            if (IsVisibleBeard && BeardParam != null)
            {
                //set value beard.
                optionValue = BeardParam.BeardList.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.Bread = optionValue;
                    request.SectionPeople.BeardSimilarity = SetSimilarityValueRequest(BeardParam.Similarity);
                }
            }

            if (IsVisibleMask && MaskParam != null)
            {
                //set value masklist.
                optionValue = MaskParam.Masklist.Where(a => a.IsSelect.Value).Select(a => a.ValueRequest.ToLower()).ToList();
                if (optionValue != null && optionValue.Any())
                {
                    request.SectionPeople.FaceMask = optionValue;
                    request.SectionPeople.FaceMaskSimilarity = SetSimilarityValueRequest(MaskParam.Similarity);
                }
            }

            // Directions are assigned whenever the category is visible, even if none are selected,
            // so the request receives whatever SetDirectionParameter returns.
            if (IsVisibleDirection && DirectionSearchModel != null)
            {
                //set value moving direction.
                request.SectionPeople.Direction = DirectionSearchModel.SetDirectionParameter();
            }
            // FaceRecognition is set only when the toggle is on and is never set to "no".
            // IsRecognizableFace records the toggle state for this request.
            if (PeopleFeatureParam.IsWithRecognizableFace)
            {
                request.SectionPeople.FaceRecognition = "yes";
            }
            IsRecognizableFace = PeopleFeatureParam.IsWithRecognizableFace;
            // Enum ToString gives the member name, so DayNight is set to "color"; with the toggle
            // off the field is left as the caller set it.
            if (PeopleFeatureParam.IsColorImageOnly)
            {
                request.SectionPeople.DayNight = Constants.ColorImageOnlyParameter.color.ToString();
            }
        }

        /// <summary>
        /// Delegates to the direction model. Any chip update then arrives through its
        /// OnHandleSetDirectionItem event and DirectionItemSelectionChanged.
        /// </summary>
        public void ClearDirectionItemSelected(FilterDataItem itemSelected)
        {
            if (DirectionSearchModel != null)
            {
                DirectionSearchModel.UncheckedDirectionItem(itemSelected);
            }
        }

        /// <summary>
        /// Maps a removed chip back to its param items by category and deselects those whose
        /// ValueRequest equals the chip's ValueText, using case-sensitive Equals. A chip with an
        /// empty ValueText deselects nothing. The two PeopleFeature toggles are matched by
        /// DisplayText instead and turned off. Categories without a case, including direction, do
        /// nothing here.
        /// </summary>
        public void ClearFeatureItemSelected(FilterDataItem itemSelected)
        {
            switch (itemSelected.Category)
            {
                case Constants.FeatureCategory.Gender:
                    foreach (GenderItem item in GenderParam.GenderList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText) 
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
                case Constants.FeatureCategory.Age:
                    foreach (AgeItem item in AgeParam.AgeList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
                case Constants.FeatureCategory.Hair:
                    {
                        foreach (HairTypeItem item in HairParam.HairTypeList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                        foreach (HairColorItem item in HairParam.HairColorList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                    }
                    break;
                case Constants.FeatureCategory.Hat:
                    {
                        foreach (ViewModels.FeatureItem.HatItem item in HatParam.HatTypes)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                        foreach (HairColorItem item in HairParam.HairColorList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                    }
                    break;
                case Constants.FeatureCategory.Top:
                    {
                        foreach (UpperTypeItem item in UpperParam.UpperTypeList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                        foreach (UpperColorItem item in UpperParam.UpperColorList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                    }
                    break;
                case Constants.FeatureCategory.Bottom:
                    {
                        foreach (LowerTypeItem item in LowerParam.LowerTypeList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                        foreach (LowerColorItem item in LowerParam.LowerColorList)
                        {
                            if (!string.IsNullOrEmpty(itemSelected.ValueText)
                                && item.ValueRequest.Equals(itemSelected.ValueText))
                            {
                                item.IsSelect = false;
                            }
                        }
                    }
                    break;
                case Constants.FeatureCategory.Sunglasses:
                    foreach (GlassesItem item in GlassesParam.GlassesList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
                case Constants.FeatureCategory.Beard:
                    foreach (BeardItem item in BeardParam.BeardList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
                case Constants.FeatureCategory.FaceMask:
                    foreach (MaskItem item in MaskParam.Masklist)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
                case Constants.FeatureCategory.Bag:
                    foreach (BagItem item in BagParam.BagList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    foreach (BagColorItem item in BagParam.BagColorList)
                    {
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
                            item.IsSelect = false;
                        }
                    }
                    break;
				case Constants.FeatureCategory.Shoes:
					foreach (ShoesColorItem item in ShoesParam.ShoesColorList)
					{
                        if (!string.IsNullOrEmpty(itemSelected.ValueText)
                            && item.ValueRequest.Equals(itemSelected.ValueText))
                        {
							item.IsSelect = false;
						}
                    }
					break;
				// These two chips have no backing item list, so turning off the corresponding
				// PeopleFeatureParam flag is how they are cleared.
				case Constants.FeatureCategory.PeopleFeature:
                    if (itemSelected.DisplayText.Equals(Resources.DisplayTextRecognizableFaceOnly))
                    {
                        PeopleFeatureParam.IsWithRecognizableFace = false;
                    }
                    if (itemSelected.DisplayText.Equals(Resources.DisplayTextWithColorImageOnly))
                    {
                        PeopleFeatureParam.IsColorImageOnly = false;
                    }
                    break;
            }
        }

        #region Command

        /// <summary>
        /// Toggles the inherited advanced-mode flag; each invocation flips it.
        /// </summary>
        private void OpenAdvanceSearch()
        {
            IsDisplayAdvanceMode = !IsDisplayAdvanceMode;
        }

        /// <summary>
        /// Expects a ControlsParameter with at least two buttons. Index 0 is the chip button, whose
        /// DataContext is the FilterDataItem. Index 1 is the remove button, which takes focus when
        /// the chip list is empty. The direct casts throw InvalidCastException on any other shape,
        /// and the command catches nothing.
        /// </summary>
        private void CloseItemSelect(object sender)
        {
            ControlsParameter parameter = (ControlsParameter)sender;
            Button btn = (Button)parameter.ListControls[0];
            Button btnRemoveItem = (Button)parameter.ListControls[1];
            if (btn != null)
            {
                var item = (FilterDataItem)btn.DataContext;
                if (item != null)
                {
                    if (item.IsDirectionItem)
                    {
                        ClearDirectionItemSelected(item);
                    }
                    else
                    {
                        ClearFeatureItemSelected(item);
                    }
                    if (PeopleFeatureItemList == null || PeopleFeatureItemList.Count == 0)
                    {
                        btnRemoveItem.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Escape closes the popup and returns focus to the button passed in. On the free-text tab
        /// the IsPopupOpen setter ignores the close, but focus still moves. Other keys do nothing.
        /// </summary>
        private void PeoplePopupKeyDown(object param)
        {
            ObjectEventParameter parameter = (ObjectEventParameter)param;
            Button btn = (Button)parameter.Param;
            KeyEventArgs e = (KeyEventArgs)parameter.EventArgs;
            if (e.Key == Key.Escape)
            {
                IsPopupOpen = false;
                btn.Focus();
            }
        }

        /// <summary>
        /// Normalizes the text when the box loses focus. Unparseable text falls back to the slider
        /// value, out-of-range numbers clamp to "1" or "100", and a valid number is rewritten in
        /// canonical form. For example, "-3" becomes "1", "150" becomes "100" and "075" becomes
        /// "75". Each assignment runs the parsing setter, which re-syncs the slider and clears the
        /// invalid flag.
        /// </summary>
        private void PhotoSimilarityLostFocus()
        {
            var result = 1;
            if (!int.TryParse(PhotoSimilarity, out result))
            {
                PhotoSimilarity = SliderPhotoValue.ToString();
            }
            else
            {
                if (result < 1)
                    PhotoSimilarity = "1";
                else
                    if (result > 100)
                    PhotoSimilarity = "100";
                else
                    PhotoSimilarity = result.ToString();
            }
        }

        /// <summary>
        /// Same normalization as PhotoSimilarityLostFocus, applied to the free-text similarity and
        /// its slider.
        /// </summary>
        private void FreeTextSimilarityLostFocus()
        {
            var result = 1;
            if (!int.TryParse(FreeTextSimilarity, out result))
            {
                FreeTextSimilarity = SliderFreeTextValue.ToString();
            }
            else
            {
                if (result < 1)
                    FreeTextSimilarity = "1";
                else
                    if (result > 100)
                    FreeTextSimilarity = "100";
                else
                    FreeTextSimilarity = result.ToString();
            }
        }

        /// <summary>
        /// Writes the backing field directly so the FreeTextSimilarity setter's parsing, and its
        /// call back into the slider, are not triggered.
        /// </summary>
        private void FreeTextSimilarityValueChanged(int value)
        {
            _FreeTextSimilarity = value.ToString();
            OnPropertyChanged(nameof(FreeTextSimilarity));
        }

        /// <summary>
        /// Writes the slider field directly for the same reason: the SliderFreeTextValue setter
        /// would echo the value back into the text.
        /// </summary>
        private void SliderFreeTextValueChanged(int value)
        {
            _SliderFreeTextValue = value;
            OnPropertyChanged(nameof(SliderFreeTextValue));
        }
        #endregion

        /// <summary>
        /// Clears both photo-search variants, the object-ID triple and the coordinate box, so a
        /// later search cannot mix a new image with an old object ID.
        /// </summary>
        private void ClearPhotoUpload()
        {
            IsResearchByObjectID = false;
            PhotoUpload = null;
            Base64Thumbnal = null;
            WholebodyCoordinateX = null;
            WholebodyCoordinateY = null;
            WholebodyWidth = null;
            WholebodyHeight = null;
            IsPhotoUploadEmpty = true;
            ObjectID = null;
            ShotDateTime = DateTime.MinValue;
            CameraID = null;
        }

        /// <summary>
        /// Nothing is written unless Base64Thumbnal is non-empty, even in object-ID mode. Object-ID
        /// mode sends the ID, formatted shot time and camera without the image. Otherwise the image
        /// and its whole-body box are sent. Similarity is sent as the current text, which the
        /// lost-focus handler normalizes to 1–100.
        /// </summary>
        public void SetParameterSearchRequestSearchThumbnail(ref ThumbnailSearchRequest request)
        {
            if (IsResearchByObjectID)
            {
                if (!string.IsNullOrEmpty(Base64Thumbnal))
                {
                    request.SectionPeople.ObjectID = ObjectID;
                    request.SectionPeople.ShotDateTime = ShotDateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    request.SectionPeople.CameraID = CameraID;
                    request.SectionPeople.Similarity = PhotoSimilarity;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Base64Thumbnal))
                {
                    request.SectionPeople.Base64SearchThumbnail = Base64Thumbnal;
                    request.SectionPeople.WholebodyCoordinateX = WholebodyCoordinateX;
                    request.SectionPeople.WholebodyCoordinateY = WholebodyCoordinateY;
                    request.SectionPeople.WholebodyWidth = WholebodyWidth;
                    request.SectionPeople.WholebodyHeight = WholebodyHeight;
                    request.SectionPeople.Similarity = PhotoSimilarity;
                }
            }
        }

        /// <summary>
        /// Builds one attribute request from the relation item and tries the configured servers in
        /// order, over TCP messages or direct calls depending on the network mode. It stops at the
        /// first response whose status is "true" with a body and passes that body to
        /// ParseAttributeThumbnailItem. Errors are logged. With no servers configured, nothing
        /// happens.
        /// </summary>
        public void SetAttributeThumbnailItem(PeopleRelationThumbnailItem relationThumbnailItem)
        {
            try
            {
                if (RequestApi.GetInstance().ClientAPIByServer != null && RequestApi.GetInstance().ClientAPIByServer.Any())
                {
                    ThumbnailAttributeRequest thumbnailAttributeRequest = new ThumbnailAttributeRequest()
                    {
                        RequestType = "people",
                        Base64Image = relationThumbnailItem.Base64RelationThumbnaiItem,
                        CoordinateX = relationThumbnailItem.Wholebody1CoordinateX,
                        CoordinateY = relationThumbnailItem.Wholebody1CoordinateY,
                        Width = relationThumbnailItem.Wholebody1Width,
                        Height = relationThumbnailItem.Wholebody1Height,
                        Upperbody1CoordinateX = relationThumbnailItem.Upperbody1CoordinateX,
                        Upperbody1CoordinateY = relationThumbnailItem.Upperbody1CoordinateY,
                        Upperbody1Width = relationThumbnailItem.Upperbody1Width,
                        Upperbody1Height = relationThumbnailItem.Upperbody1Height,
                    };

                    PeopleAttributeFromResponse resRoot = new PeopleAttributeFromResponse();
                    ConcurrentBag<PeopleAttributeResponseItem> peopleAttributeResponses = new ConcurrentBag<PeopleAttributeResponseItem>();
                    foreach (var item in RequestApi.GetInstance().ClientAPIByServer)
                    {
                        Guid messageId = Guid.NewGuid();
                        // In TCP mode the message is registered, sent, waited on with a limit of
                        // 1800, fetched back by id and deserialized. It is removed from the
                        // message collection only when a response arrived.
                        if (Utilities.GetNetworkCommunicationMode() == Constants.NetworkCommunicationMode.ViaTCP)
                        {
                            iAGMessage tcpMessageInfo = new iAGMessage
                            {
                                MessageId = messageId,
                                ApiName = "GetPeopleAttributeThumbnail",
                                Request = thumbnailAttributeRequest,
                                ServerName = item.Key
                            };
                            DraroDexFactory.DraroDexMessage.Add(tcpMessageInfo);
                            DraroDexFactory.SendRequestTo3rdServerCB(tcpMessageInfo);
                            Utilities.WaitForReceiveRespone(tcpMessageInfo, 1800);
                            iAGMessage iAGMessageResult = Utilities.GetProgressingMessage(messageId);
                            if (iAGMessageResult != null && iAGMessageResult.Response != null)
                            {
                                resRoot = JsonConvert.DeserializeObject<PeopleAttributeFromResponse>(iAGMessageResult.Response.ToString());
                                DraroDexFactory.DraroDexMessage.Remove(tcpMessageInfo);
                            }
                        }
                        else
                        {
                            resRoot = RequestApi.GetInstance().GetPeopleAttributeThumbnail(thumbnailAttributeRequest, item.Key);
                        }
                        // A status of exactly "true" with a non-null body counts as success, and
                        // the break skips the remaining servers.
                        if (resRoot != null && resRoot.StatusBody != null && "true".Equals(resRoot.StatusBody.Status))
                        {
                            if (resRoot.ResultBody != null && resRoot.ResultBody != null)
                            {
                                peopleAttributeResponses.Add(resRoot.ResultBody);
                                break;
                            }
                        }
                    }
                    if (peopleAttributeResponses.Any())
                    {
                        ParseAttributeThumbnailItem(peopleAttributeResponses.FirstOrDefault());
                    }
                    // resRoot holds the last value assigned in the loop. When that has status
                    // "false" with details, the first detail's message and code are shown in a
                    // dialog.
                    if (resRoot != null && resRoot.StatusBody != null
                        && "false".Equals(resRoot.StatusBody.Status) && resRoot.StatusBody.Details != null && resRoot.StatusBody.Details.Any())
                    {
                        var errInfo = resRoot.StatusBody.Details.FirstOrDefault();
                        if (errInfo != null)
                        {
                            MessageBoxHub.ShowDialog (String.Format(Resources.ResponseAttributeMessage, Environment.NewLine, errInfo.Message + " " + errInfo.Code), string.Empty, Constants.MessageLayoutType.OKLayout);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// For each visible category with a non-empty value in the response, it clears the
        /// category's items, selects the item matching the response value, and records a
        /// HighScoreAttribute. Those records feed ParseFeatureItemAttribute at the end. Categories
        /// the response leaves empty keep their current selection. A null response item throws, and
        /// the catch logs it.
        /// </summary>
        public void ParseAttributeThumbnailItem(PeopleAttributeResponseItem attributeResponseItem)
        {
            try
            {
                // The AttributeItem keys written here, such as "hair_style" and "upper_color",
                // must match the case labels in ParseFeatureItemAttribute to be displayed.
                List<HighScoreAttribute> highScoreAttributes = new List<HighScoreAttribute>();
                if (IsVisibleGender && !string.IsNullOrEmpty(attributeResponseItem.Gender))
                {
                    foreach (GenderItem item in GenderParam.GenderList)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(GenderParam.GenderList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.Gender, typeof(GenderItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "gender", AttributeValue = attributeResponseItem.Gender });
                }
                if (IsVisibleAge && !string.IsNullOrEmpty(attributeResponseItem.Age))
                {
                    foreach (AgeItem item in AgeParam.AgeList)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(AgeParam.AgeList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.Age, typeof(AgeItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "age", AttributeValue = attributeResponseItem.Age });

                }
                // Type lists also get their icons switched to the "disable" variant before the new
                // selection is applied, as the reset does.
                if (IsVisibleHair && !string.IsNullOrEmpty(attributeResponseItem.HairStyle))
                {
                    foreach (HairTypeItem item in HairParam.HairTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.HairType, "disable");
                    }
                    UpdateFilterItemSearch(HairParam.HairTypeList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.HairStyle, typeof(HairTypeItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "hair_style", AttributeValue = attributeResponseItem.HairStyle });
                }
                if (IsVisibleHair && !string.IsNullOrEmpty(attributeResponseItem.HairColor))
                {
                    foreach (HairColorItem item in HairParam.HairColorList)
                    {
                        item.IsSelect = false;
                    }
                    // The color block runs only when the singular color is non-empty. A non-empty
                    // plural list then wins, and each of its colors is selected without clearing
                    // the others. For example, UpperColors ["red","blue"] selects both and records
                    // two upper_color entries. CurrentTagUpper ends on the last matched color.
                    if (attributeResponseItem.HairColors != null && attributeResponseItem.HairColors.Any())
                    {
                        foreach (string item in attributeResponseItem.HairColors)
                        {
                            UpdateFilterItemSearch(HairParam.HairColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), item, typeof(HairColorItem));
                            highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "hair_color", AttributeValue = item });
                        }
                    }
                    else if (!string.IsNullOrEmpty(attributeResponseItem.HairColor))
                    {
                        UpdateFilterItemSearch(HairParam.HairColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.HairColor, typeof(HairColorItem));
                        highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "hair_color", AttributeValue = attributeResponseItem.HairColor });
                    }
                }
                if (IsVisibleHat && !string.IsNullOrEmpty(attributeResponseItem.HatType))
                {
                    foreach (ViewModels.FeatureItem.HatItem item in HatParam.HatTypes) item.IsSelect = false;
                    UpdateFilterItemSearch(HatParam.HatTypes.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.HatType, typeof(ViewModels.FeatureItem.HatItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "hat", AttributeValue = attributeResponseItem.HatType });
                }
                if (IsVisibleTop && !string.IsNullOrEmpty(attributeResponseItem.UpperGarment))
                {
                    foreach (UpperTypeItem item in UpperParam.UpperTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.UpperType, "disable");
                    }
                    UpdateFilterItemSearch(UpperParam.UpperTypeList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.UpperGarment, typeof(UpperTypeItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "upper_garment", AttributeValue = attributeResponseItem.UpperGarment });
                }
                if (IsVisibleTop && !string.IsNullOrEmpty(attributeResponseItem.UpperColor))
                {
                    foreach (UpperColorItem item in UpperParam.UpperColorList)
                    {
                        item.IsSelect = false;
                    }
                    if (attributeResponseItem.UpperColors != null && attributeResponseItem.UpperColors.Any())
                    {
                        foreach (string item in attributeResponseItem.UpperColors)
                        {
                            UpdateFilterItemSearch(UpperParam.UpperColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), item, typeof(UpperColorItem));
                            highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "upper_color", AttributeValue = item });
                        }
                    }
                    else if (!string.IsNullOrEmpty(attributeResponseItem.UpperColor))
                    {
                        UpdateFilterItemSearch(UpperParam.UpperColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.UpperColor, typeof(UpperColorItem));
                        highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "upper_color", AttributeValue = attributeResponseItem.UpperColor });
                    }
                }
                if (IsVisibleBottom && !string.IsNullOrEmpty(attributeResponseItem.LowerGarment))
                {
                    foreach (LowerTypeItem item in LowerParam.LowerTypeList)
                    {
                        item.IsSelect = false;
                        item.DisplayIcon = ThumbnailSearchViewModel.FeatureUtils.GetFeatureImage(item.LowerType, "disable");
                    }
                    UpdateFilterItemSearch(LowerParam.LowerTypeList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.LowerGarment, typeof(LowerTypeItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "lower_garment", AttributeValue = attributeResponseItem.LowerGarment });
                }
                if (IsVisibleBottom && !string.IsNullOrEmpty(attributeResponseItem.LowerColor))
                {
                    foreach (LowerColorItem item in LowerParam.LowerColorList)
                    {
                        item.IsSelect = false;
                    }
                    if (attributeResponseItem.LowerColors != null && attributeResponseItem.LowerColors.Any())
                    {
                        foreach (string item in attributeResponseItem.LowerColors)
                        {
                            UpdateFilterItemSearch(LowerParam.LowerColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), item, typeof(LowerColorItem));
                            highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "lower_color", AttributeValue = item });
                        }
                    }
                    else if (!string.IsNullOrEmpty(attributeResponseItem.LowerColor))
                    {
                        UpdateFilterItemSearch(LowerParam.LowerColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.LowerColor, typeof(LowerColorItem));
                        highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "lower_color", AttributeValue = attributeResponseItem.LowerColor });
                    }
                }
                if (IsVisibleSunglasses && !string.IsNullOrEmpty(attributeResponseItem.Sunglasses))
                {
                    foreach (GlassesItem item in GlassesParam.GlassesList)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(GlassesParam.GlassesList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.Sunglasses, typeof(GlassesItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "sunglasses", AttributeValue = attributeResponseItem.Sunglasses });
                }
                if (IsVisibleBeard && !string.IsNullOrEmpty(attributeResponseItem.Beard))
                {
                    foreach (BeardItem item in BeardParam.BeardList)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(BeardParam.BeardList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.Beard, typeof(BeardItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "beard", AttributeValue = attributeResponseItem.Beard });
                }
                if (IsVisibleMask && !string.IsNullOrEmpty(attributeResponseItem.FaceMask))
                {
                    foreach (MaskItem item in MaskParam.Masklist)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(MaskParam.Masklist.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.FaceMask, typeof(MaskItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "face_mask", AttributeValue = attributeResponseItem.FaceMask });
                }
                if (IsVisibleBag && !string.IsNullOrEmpty(attributeResponseItem.Bag))
                {
                    foreach (BagItem item in BagParam.BagList)
                    {
                        item.IsSelect = false;
                    }
                    UpdateFilterItemSearch(BagParam.BagList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.Bag, typeof(BagItem));
                    highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "bag", AttributeValue = attributeResponseItem.Bag });
                }
                if (IsVisibleBag && !string.IsNullOrEmpty(attributeResponseItem.BagColor))
                {
                    foreach (BagColorItem item in BagParam.BagColorList)
                    {
                        item.IsSelect = false;
                    }
                    if (attributeResponseItem.BagColors != null && attributeResponseItem.BagColors.Any())
                    {
                        foreach (string item in attributeResponseItem.BagColors)
                        {
                            UpdateFilterItemSearch(BagParam.BagColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), item, typeof(BagColorItem));
                            highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "bag_color", AttributeValue = item });
                            // Bag and shoes colors set the static tag directly as well, so the tag
                            // follows the response even when no list item matched the value.
                            Utilities.CurrentTagBag = item;
                        }
                    }
                    else if (!string.IsNullOrEmpty(attributeResponseItem.BagColor))
                    {
                        UpdateFilterItemSearch(BagParam.BagColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.BagColor, typeof(BagColorItem));
                        highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "bag_color", AttributeValue = attributeResponseItem.BagColor });
                        Utilities.CurrentTagBag = attributeResponseItem.BagColor;
                    }
                }
                if (IsVisibleShoes && !string.IsNullOrEmpty(attributeResponseItem.ShoesColor))
                {
                    foreach (ShoesColorItem item in ShoesParam.ShoesColorList)
                    {
                        item.IsSelect = false;
                    }
                    if (attributeResponseItem.ShoesColors != null && attributeResponseItem.ShoesColors.Any())
                    {
                        foreach (string item in attributeResponseItem.ShoesColors)
                        {
                            UpdateFilterItemSearch(ShoesParam.ShoesColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), item, typeof(ShoesColorItem));
                            highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "shoes_color", AttributeValue = item });
                            Utilities.CurrentTagShoes = item;
                        }
                    }
                    else if (!string.IsNullOrEmpty(attributeResponseItem.ShoesColor))
                    {
                        UpdateFilterItemSearch(ShoesParam.ShoesColorList.Cast<ViewModels.FeatureItem.FeatureItem>().ToList(), attributeResponseItem.ShoesColor, typeof(ShoesColorItem));
                        highScoreAttributes.Add(new HighScoreAttribute() { AttributeItem = "shoes_color", AttributeValue = attributeResponseItem.ShoesColor });
                        Utilities.CurrentTagShoes = attributeResponseItem.ShoesColor;
                    }
                }
                // Runs even if every category was skipped, so PeopleAttributes is cleared and
                // IsHasPeopleAttribute becomes true with an empty list.
                ParseFeatureItemAttribute(highScoreAttributes);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Rebuilds PeopleAttributes from the recorded attributes. Keys sharing a title, such as
        /// hair_style and hair_color, fold into one entry through CreateNewFeatureItemAttribute. A
        /// null list leaves the collection empty. Keys with no case label add nothing.
        /// </summary>
        public void ParseFeatureItemAttribute(List<HighScoreAttribute> attributes)
        {
            try
            {
                IsHasPeopleAttribute = true;
                if (PeopleAttributes == null)
                {
                    PeopleAttributes = new ObservableCollection<AttributeItem>();
                }
                PeopleAttributes.Clear();
                if (attributes == null)
                {
                    return;
                }
                AttributeItem peopleAttributeItem = null;
                foreach (HighScoreAttribute highScore in attributes)
                {
                    switch (highScore.AttributeItem)
                    {
                        case "gender":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Gender);
                            break;
                        case "age":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Age);
                            break;
                        case "hair_style":
                        case "hair_color":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Hair);
                            break;
                        case "upper_garment":
                        case "upper_color":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Top);
                            break;
                        case "lower_garment":
                        case "lower_color":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.FeatureBottoms);
                            break;
                        case "bag":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Bag);
                            break;
                        case "bag_color":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.BagColor);
                            break;
                        case "shoes":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Shoes);
                            break;
                        case "shoes_color":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.ShoesColor);
                            break;
                        case "sunglasses":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.SunGlasses);
                            break;
                        case "beard":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Beard);
                            break;
                        case "face_mask":
                            peopleAttributeItem = CreateNewFeatureItemAttribute(highScore, Resources.Mask);
                            break;
                    }
                    // CreateNewFeatureItemAttribute returns null when it updated an existing entry
                    // or failed, so only newly built entries are added; the variable is reset each
                    // pass so no item carries over.
                    if (peopleAttributeItem != null)
                    {
                        PeopleAttributes.Add(peopleAttributeItem);
                    }
                    peopleAttributeItem = null;
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Looks for an existing entry whose title contains featureTitle. If one exists, it is
        /// updated in place and null is returned. Otherwise a new entry titled "featureTitle:" is
        /// built and returned. Non-color keys set the localized text and raw value. Color keys fill
        /// the swatch only while none is set, so the first color wins. For example, upper_color red
        /// then blue gives a red swatch.
        /// </summary>
        private AttributeItem CreateNewFeatureItemAttribute(HighScoreAttribute highScore, string featureTitle)
        {
            AttributeItem newAttributeItem = null;
            try
            {
                bool isCreateNew = true;
                newAttributeItem = PeopleAttributes.FirstOrDefault(a => a.FeatureItemTitle.Contains(featureTitle));
                if (newAttributeItem == null)
                {
                    newAttributeItem = new AttributeItem()
                    {
                        FeatureItemTitle = string.Format("{0}:", featureTitle),
                        FeatureItemColor = null,
                        FeatureItemType = highScore.AttributeItem,
                    };
                    if (!highScore.AttributeItem.Equals("hair_color")
                     && !highScore.AttributeItem.Equals("upper_color")
                     && !highScore.AttributeItem.Equals("lower_color")
                     && !highScore.AttributeItem.Equals("bag_color")
                     && !highScore.AttributeItem.Equals("shoes_color"))
                    {
                        newAttributeItem.FeatureItemText = GetFeatureTextMultiLanguage(highScore.AttributeValue);
                        newAttributeItem.FeatureItemTypeValueRequest = highScore.AttributeValue;
                    }
                    isCreateNew = false;
                }
                // The swatch is filled only while the entry has no color content. Later colors for
                // the same title are ignored, and non-color keys fall through the switch without
                // touching it.
                if (newAttributeItem != null && (newAttributeItem.FeatureItemColor == null || newAttributeItem.FeatureItemColor.Content == null))
                {
                    string featureColor = highScore.AttributeValue;
                    switch (highScore.AttributeItem)
                    {
                        case "hair_color":
                        case "upper_color":
                        case "lower_color":
                        case "bag_color":
                        case "shoes_color":
                            string attributeValue = highScore.AttributeValue;
                            Constants.ColorValue colorValue;
                            // Known color names are mapped to System.Drawing color names, for
                            // example red to "OrangeRed", brown to "SaddleBrown" and pink to
                            // "HotPink". Values that do not parse as the enum, or match no case,
                            // are passed to BrushConverter unchanged.
                            if (Enum.TryParse(attributeValue, out colorValue))
                            {
                                switch (colorValue)
                                {
                                    case Constants.ColorValue.gray:
                                        featureColor = Color.Gray.Name;
                                        break;
                                    case Constants.ColorValue.white:
                                        featureColor = Color.White.Name;
                                        break;
                                    case Constants.ColorValue.red:
                                        featureColor = Color.OrangeRed.Name;
                                        break;
                                    case Constants.ColorValue.black:
                                        featureColor = Color.Black.Name;
                                        break;
                                    case Constants.ColorValue.blue:
                                        featureColor = Color.Blue.Name;
                                        break;
                                    case Constants.ColorValue.brown:
                                        featureColor = Color.SaddleBrown.Name;
                                        break;
                                    case Constants.ColorValue.green:
                                        featureColor = Color.Green.Name;
                                        break;
                                    case Constants.ColorValue.yellow:
                                        featureColor = Color.Yellow.Name;
                                        break;
                                    case Constants.ColorValue.purple:
                                        featureColor = Color.Purple.Name;
                                        break;
                                    case Constants.ColorValue.pink:
                                        featureColor = Color.HotPink.Name;
                                        break;
                                    case Constants.ColorValue.orange:
                                        featureColor = Color.Orange.Name;
                                        break;
                                    case Constants.ColorValue.aqua:
                                        featureColor = Color.Aqua.Name;
                                        break;
                                    case Constants.ColorValue.beige:
                                        featureColor = Color.Beige.Name;
                                        break;
                                    case Constants.ColorValue.navy:
                                        featureColor = Color.Navy.Name;
                                        break;
                                    case Constants.ColorValue.gold:
                                        featureColor = Color.Gold.Name;
                                        break;
                                }
                            }
                            // BrushConverter throws on a string it cannot read. The catch below
                            // then logs the error and returns null, so no attribute entry is added
                            // for that call.
                            WrapPanel featureColorItem = ServiceHub.CreateWrapPanel((new System.Windows.Media.BrushConverter().ConvertFrom(featureColor)) as System.Windows.Media.Brush);
                            if (newAttributeItem.FeatureItemColor == null)
                                newAttributeItem.FeatureItemColor = new ContentControl();
                            newAttributeItem.FeatureItemColor.Content = featureColorItem;
                            newAttributeItem.FeatureItemColorValueRequest = highScore.AttributeValue;
                            break;
                    }
                }
                // isCreateNew is true when an existing entry was found and updated. Returning null
                // in that case keeps the caller from adding the same entry twice.
                if (isCreateNew)
                    return null;
                else return newAttributeItem;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                newAttributeItem = null;
                return newAttributeItem;
            }
        }

        /// <summary>
        /// Looks the value up case-insensitively by lowercasing both the keys and the value. An
        /// unknown value is returned unchanged. For example, "LONG" maps to the LongLower resource
        /// and "blue" stays "blue". The dictionary is rebuilt on every call.
        /// </summary>
        private string GetFeatureTextMultiLanguage(string value)
        {
            var retVal = value;
            var dictFeature = new Dictionary<string, string>()
            {
                { Constants.GenderValue.Male.ToString().ToLower(), Resources.Male },
                { Constants.GenderValue.Female.ToString().ToLower(), Resources.Female },
                { "long-hair".ToLower(), Resources.LongHair },
                { "short-hair".ToLower(), Resources.ShortHair },
                { "hat".ToLower(), Resources.HatLower },
                { "long-sleeves".ToLower(), Resources.LongSleeves },
                { "short-sleeves".ToLower(), Resources.ShortSleeves },
                { "long".ToLower(), Resources.LongLower },
                { "short".ToLower(), Resources.ShortLower },
                { "yes".ToLower(), Resources.DisplayTextYes },
                { "none".ToLower(), Resources.None }
            };
            string featureText;
            if (dictFeature.TryGetValue(value.ToLower(), out featureText) && featureText != null)
            {
                retVal = featureText;
            }
            return retVal;
        }

        /// <summary>
        /// Selects the first item whose ValueRequest equals attributeValue ignoring case, and
        /// leaves the other items as they are. For the four color item types it also stores the
        /// matched value in the matching static Utilities tag. With no match, nothing changes.
        /// </summary>
        private void UpdateFilterItemSearch(List<ViewModels.FeatureItem.FeatureItem> lstFeatureItem, string attributeValue, object typeOfParam)
        {
            ViewModels.FeatureItem.FeatureItem featureItem = lstFeatureItem.FirstOrDefault(a => a.ValueRequest.ToLower().Equals(attributeValue.ToLower()));
            if (featureItem != null)
            {
                featureItem.IsSelect = true;
                if (typeOfParam == typeof(UpperColorItem))
                {
                    Utilities.CurrentTagUpper = featureItem.ValueRequest;
                }
                else if (typeOfParam == typeof(LowerColorItem))
                {
                    Utilities.CurrentTagLower = featureItem.ValueRequest;
                }
                else if (typeOfParam == typeof(BagColorItem))
                {
                    Utilities.CurrentTagBag = featureItem.ValueRequest;
                }
                else if (typeOfParam == typeof(ShoesColorItem))
                {
                    Utilities.CurrentTagShoes = featureItem.ValueRequest;
                }
            }
        }
        /// <summary>
        /// Writes the text backing field directly so the PhotoSimilarity setter's parse-and-clamp
        /// logic does not call back into the slider.
        /// </summary>
        private void PhotoUploadSimilarityValueChanged(int value)
        {
            _PhotoSimilarity = value.ToString();
            OnPropertyChanged(nameof(PhotoSimilarity));
        }

        /// <summary>
        /// Writes the slider backing field directly so the SliderPhotoValue setter does not echo
        /// the value back into the text.
        /// </summary>
        private void SliderPhotoUploadValueChanged(int value)
        {
            _SliderPhotoValue = value;
            OnPropertyChanged(nameof(SliderPhotoValue));
        }

        /// <summary>
        /// Disposes the owned objects and nulls them through their setters, which raises a
        /// PropertyChanged for each. Each chip in the list is disposed before the list is cleared.
        /// It runs after RemoveHandlerPeopleSearch, because that method needs the fields still set.
        /// </summary>
        private void ReleaseMemoryObject()
        {
            if (PeopleFeatureParam != null)
            {
                PeopleFeatureParam.Dispose();
                PeopleFeatureParam = null;
            }
            if (GenderParam != null)
            {
                GenderParam.Dispose();
                GenderParam = null;
            }
            if (AgeParam != null)
            {
                AgeParam.Dispose();
                AgeParam = null;
            }
            if (HairParam != null)
            {
                HairParam.Dispose();
                HairParam = null;
            }
            if (UpperParam != null)
            {
                UpperParam.Dispose();
                UpperParam = null;
            }
            if (LowerParam != null)
            {
                LowerParam.Dispose();
                LowerParam = null;
            }
            if (GlassesParam != null)
            {
                GlassesParam.Dispose();
                GlassesParam = null;
            }
            if (BeardParam != null)
            {
                BeardParam.Dispose();
                BeardParam = null;
            }
            if (MaskParam != null)
            {
                MaskParam.Dispose();
                MaskParam = null;
            }

            if (DirectionSearchModel != null)
            {
                DirectionSearchModel.Dispose();
                DirectionSearchModel = null;
            }
            if (PeopleFeatureItemList != null)
            {
                foreach (FilterDataItem item in PeopleFeatureItemList)
                {
                    item.Dispose();
                }
                PeopleFeatureItemList.Clear();
                PeopleFeatureItemList = null;
            }
            if (RelationThumbnailParam != null)
            {
                RelationThumbnailParam.Dispose();
                RelationThumbnailParam = null;
            }
            OpenAdvanceCommand = null;
            ClearAllFilterCommand = null;
            CloseItemSelectCommand = null;
            PopupKeyDownCommand = null;
            PhotoSimilarityLostFocusCommand = null;
            ClearPhotoUploadCommand = null;
            FreeTextSimilarityLostFocusCommand = null;
        }

        /// <summary>
        /// Handlers are removed before the objects are released, then the base class finishes
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RemoveHandlerPeopleSearch();
            ReleaseMemoryObject();
            base.Dispose(disposing);
        }
    }
}
