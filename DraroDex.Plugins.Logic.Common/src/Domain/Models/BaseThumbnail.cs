/*
 * Holds the state behind one thumbnail shown through WPF data binding: its decoded images and
 * sizes, plate text, similarity score, selection and layout flags, the kind of source it came
 * from, and its right-click menu. Most settable properties store the value and then raise
 * PropertyChanged, and a few setters also push a derived value into a second property so related
 * bindings stay in step. The constructor builds the menu. Callers fill ThumbnailBase64 and
 * ThumbnailPlateBase64 and then call ConvertBitmapImage, which produces the images and the sizes
 * that ImgAspectRatio reads. GraphicsObjectID and ThumbnailIconSource are worked out from
 * SourceType on each read, and Dispose clears the held data once.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    /// <summary>
    /// Setters never compare old and new values, so assigning the same value still raises
    /// PropertyChanged. Auto-properties such as ThumbnailKey, SourceType or ActualWidth raise
    /// nothing, so a binding to them shows only the value present when the binding first read it.
    /// Cascades to watch when changing setters: IsSelected drives IsExpandItem,
    /// IsPositionTopOfInformation drives SimilarityPosition, and DegreeOfSimilarity drives
    /// IsVisibleSimilarity.
    /// </summary>
    public class BaseThumbnail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional invoke lets this run with no subscriber. It is public, so callers
        /// can raise it for read-only computed properties such as DateItemFormat, ImgAspectRatio or
        /// GraphicsObjectID, which never announce their own changes.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Backing fields without initializers start at the type default (null, false, 0 or
        /// DateTime.MinValue). Fields that need another start value are declared beside their
        /// properties further down.
        /// </summary>
        private string _PlateNumber;
        private double _Width;
        private double _Height;
        private double _WidthPlate;
        private double _HeightPlate;
        private ImageSource _ThumbnailImage;
        private ImageSource _ThumbnailPlateImage;
        private bool _IsSelected;
        private bool _IsExpandItem;
        private AICameraInfo _CameraInfo;
        private int _ItemIndex;
        private DateTime _DateThumbnailItem;
        private bool _IsOCRThumbnail;
        private bool _IsContainerThumbnail;
        private object _VideoWorkspaceItem;
        private UIElement _AnalysisItem;
        private bool _IsMobileConnected;
        private bool _IsFaceThumbnail;
        private bool _IsPeopleThumbnail;
        private bool _IsVehicleThumbnail;
        private bool _IsLPRThumbnail;
        private bool _IsPeopleRegistered;
        private bool _IsVehicleRegistered;
        private bool _IsFaceRegistered;
        private bool _IsCollapsedFurtherAction;
        private bool _IsOpenResearchPopup;
        private bool _IsAllowResearchFaceOption;
        private bool _IsAllowResearchPeopleOption2;
        private bool _IsAllowSearchSimilarFace;
        private bool _IsLPRResearch;
        private bool _IsLPRRegistered;
        private string _DemoVideoFileName;
        private ObservableCollection<MenuItemViewModel> _MenuItems;
        private MenuItemViewModel _MenuItemSelected;
        private bool _IsOCRRegistered;
        private bool _IsOCRResearch;
        private bool _IsContainerResearch;
        private bool _IsContainerRegistered;
        private bool _HasAttributes;
        private bool _HasAttributesVehicle;
        private bool _HasPeopleSearch;
        private Brush _ItemBackground;
        private bool _IsOpened;
        private bool _IsPeopleSearchExactlyPhoto;
        private bool _IsPeopleSearchPhoto;
        private bool _IsPeopleSearchAttribute;
        private string _PeopleSearchAttributeTitle;
        private bool _IsVisibleBoder;
        private bool _HasVisibleActionButtonPeople;
        private string _DegreeOfSimilarity;
        private bool _HasVisibleActionButton;
        private bool _IsFreeTextThumbnail;

        /// <summary>
        /// PlateNumber is only stored and announced here. Dispose sets it back to null.
        /// </summary>
        public string PlateNumber
        {
            get { return _PlateNumber; }
            set
            {
                _PlateNumber = value;
                OnPropertyChanged(nameof(PlateNumber));
            }
        }
        /// <summary>
        /// The backing field is declared further down and starts as false.
        /// </summary>
        public bool IsShowOverlapLicensePlate
        {
            get => _IsShowOverlapLicensePlate;
            set
            {
                _IsShowOverlapLicensePlate = value;
                OnPropertyChanged(nameof(IsShowOverlapLicensePlate));
            }
        }
        /// <summary>
        /// ConvertBitmapImage sets Width and Height to the decoded bitmap's pixel size, together
        /// with ActualWidth and ActualHeight. Only these two raise PropertyChanged, so a view that
        /// has to follow a later size change should bind to these and not to the Actual pair.
        /// </summary>
        public double Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                OnPropertyChanged(nameof(Width));
            }
        }
        public double Height
        {
            get { return _Height; }
            set
            {
                _Height = value;
                OnPropertyChanged(nameof(Height));
            }
        }
        /// <summary>
        /// The plate image's size is filled the same way. It stays 0 when ThumbnailPlateBase64 is
        /// empty or invalid, or when the main image was skipped, because ConvertBitmapImage returns
        /// before reaching the plate.
        /// </summary>
        public double WidthPlate
        {
            get { return _WidthPlate; }
            set
            {
                _WidthPlate = value;
                OnPropertyChanged(nameof(WidthPlate));
            }
        }
        public double HeightPlate
        {
            get { return _HeightPlate; }
            set
            {
                _HeightPlate = value;
                OnPropertyChanged(nameof(HeightPlate));
            }
        }
        /// <summary>
        /// Assigned from Base64ToImage in ConvertBitmapImage and cleared to null by Dispose. Until
        /// then a bound image shows nothing.
        /// </summary>
        public ImageSource ThumbnailImage
        {
            get { return _ThumbnailImage; }
            set
            {
                _ThumbnailImage = value;
                OnPropertyChanged(nameof(ThumbnailImage));
            }
        }
        public ImageSource ThumbnailPlateImage
        {
            get { return _ThumbnailPlateImage; }
            set
            {
                _ThumbnailPlateImage = value;
                OnPropertyChanged(nameof(ThumbnailPlateImage));
            }
        }
        /// <summary>
        /// Plain keys with no change notification, nulled by Dispose.
        /// </summary>
        public string ThumbnailKey { get; set; }
        public string ThumbnailKeyPlate { get; set; }
        /// <summary>
        /// Computed on every read as a double division. With a decoded 640 by 480 bitmap it gives
        /// 640 / 480 ≈ 1.333. Before ConvertBitmapImage has run, both values are 0 and the result
        /// is NaN. A zero height with a positive width gives PositiveInfinity rather than an
        /// exception.
        /// </summary>
        public double ImgAspectRatio => (ActualWidth / ActualHeight);

        private bool _IsShowOverlapLicensePlate = false;
        /// <summary>
        /// Starts as AppConstant.DefaultBorderColor. Dispose sets it to null, not back to that
        /// default.
        /// </summary>
        private string _SelectedBorder = AppConstant.DefaultBorderColor;
        private bool _IsMouseMove = false;
        public string SelectedBorder
        {
            get => _SelectedBorder;
            set
            {
                _SelectedBorder = value;
                OnPropertyChanged(nameof(SelectedBorder));
            }
        }
        /// <summary>
        /// The plugin setting is read again on every assignment. The item expands only when it
        /// becomes selected while PlaybackDisplay equals 2. Any other combination, including
        /// deselection, collapses it. For example, with PlaybackDisplay at 1, selecting gives
        /// IsExpandItem false. IsExpandItem is announced before IsSelected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                _IsSelected = value;
                if (_IsSelected && Utilities.GetDraroDexPluginSetting().PlaybackDisplay == 2)
                {
                    IsExpandItem = true;
                }
                else
                {
                    IsExpandItem = false;
                }
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        /// <summary>
        /// Can be set on its own, but the next IsSelected assignment overwrites it according to the
        /// rule in IsSelected.
        /// </summary>
        public bool IsExpandItem
        {
            get { return _IsExpandItem; }
            set
            {
                _IsExpandItem = value;
                OnPropertyChanged(nameof(IsExpandItem));
            }
        }
        public bool IsMouseMove
        {
            get { return _IsMouseMove; }
            set
            {
                _IsMouseMove = value;
                OnPropertyChanged(nameof(IsMouseMove));
            }
        }
        public AICameraInfo CameraInfo
        {
            get { return _CameraInfo; }
            set
            {
                _CameraInfo = value;
                OnPropertyChanged(nameof(CameraInfo));
            }
        }

        /// <summary>
        /// A second selection flag with no link to IsSelected or IsExpandItem; setting one leaves
        /// the other unchanged.
        /// </summary>
        private bool _IsSelectedItem = false;
        public bool IsSelectedItem
        {
            get { return _IsSelectedItem; }
            set
            {
                _IsSelectedItem = value;
                OnPropertyChanged(nameof(IsSelectedItem));
            }
        }
        public int ItemIndex
        {
            get { return _ItemIndex; }
            set
            {
                _ItemIndex = value;
                OnPropertyChanged(nameof(ItemIndex));
            }
        }
        /// <summary>
        /// The setter announces only this name. DateItemFormat is derived from the same field, so a
        /// binding to DateItemFormat re-reads only when someone raises OnPropertyChanged for that
        /// name.
        /// </summary>
        public DateTime DateThumbnailItem
        {
            get { return _DateThumbnailItem; }
            set
            {
                _DateThumbnailItem = value;
                OnPropertyChanged(nameof(DateThumbnailItem));
            }
        }
        /// <summary>
        /// Filled with DateTime.Now, local time with Kind Local, when the object is created, and
        /// not announced when changed.
        /// </summary>
        public DateTime DateToUTC { get; set; } = DateTime.Now;

        /// <summary>
        /// Starts as true, so the plate image counts as not displayed until a caller sets this to
        /// false.
        /// </summary>
        private bool _IsNotDisplayPlateImage = true;
        public bool IsNotDisplayPlateImage
        {
            get { return _IsNotDisplayPlateImage; }
            set
            {
                _IsNotDisplayPlateImage = value;
                OnPropertyChanged(nameof(IsNotDisplayPlateImage));
            }
        }
        /// <summary>
        /// Builds the pattern from the current culture's short date and long time patterns on each
        /// read. It formats with the invariant culture, so the '/' and ':' placeholders in that
        /// pattern become the invariant separators, and any month or AM/PM names come out in
        /// invariant form. An unset date (DateTime.MinValue) gives an empty string instead of a
        /// formatted date.
        /// </summary>
        public string DateItemFormat
        {
            get
            {
                string pattern = string.Intern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
                return _DateThumbnailItem != DateTime.MinValue ? _DateThumbnailItem.ToString(pattern, System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            }
        }

        /// <summary>
        /// Flags for the kind of source (OCR, container, face, people, vehicle, LPR, free text) are
        /// independent booleans. Nothing in this class keeps them exclusive or ties them to
        /// SourceType.
        /// </summary>
        public bool IsOCRThumbnail
        {
            get
            {
                return _IsOCRThumbnail;
            }
            set
            {
                _IsOCRThumbnail = value;
                OnPropertyChanged(nameof(IsOCRThumbnail));
            }
        }
        public bool IsContainerThumbnail
        {
            get
            {
                return _IsContainerThumbnail;
            }
            set
            {
                _IsContainerThumbnail = value;
                OnPropertyChanged(nameof(IsContainerThumbnail));
            }
        }
        /// <summary>
        /// SourceType controls GraphicsObjectID, which compares it case-sensitively with the
        /// lower-case enum name, and ThumbnailIconSource, which parses it case-insensitively. The
        /// same string can therefore work for one and not the other.
        /// </summary>
        public string SystemType { get; set; }
        public string SourceType { get; set; }
        public string ServerId { get; set; }
        public string ServerIp { get; set; }
        /// <summary>
        /// Typed as object, so any workspace representation can be attached. Dispose sets it to
        /// null, and the change is announced.
        /// </summary>
        public object VideoWorkspaceItem
        {
            get { return _VideoWorkspaceItem; }
            set
            {
                _VideoWorkspaceItem = value;
                OnPropertyChanged(nameof(VideoWorkspaceItem));
            }
        }
        /// <summary>
        /// A UI element attached to the thumbnail. ClosePlaybackDetailThumbnailItem and Dispose set
        /// it to null, and that change is announced, so a bound host drops it.
        /// </summary>
        public UIElement AnalysisItem
        {
            get { return _AnalysisItem; }
            set
            {
                _AnalysisItem = value;
                OnPropertyChanged(nameof(AnalysisItem));
            }
        }
        /// <summary>
        /// Defaults to false and raises no change notification.
        /// </summary>
        public bool HasCameraSupportPhoto { get; set; } = false;
        public bool IsMobileConnected
        {
            get { return _IsMobileConnected; }
            set
            {
                _IsMobileConnected = value;
                OnPropertyChanged(nameof(IsMobileConnected));
            }
        }
        public bool IsFaceThumbnail
        {
            get { return _IsFaceThumbnail; }
            set
            {
                _IsFaceThumbnail = value;
                OnPropertyChanged(nameof(IsFaceThumbnail));
            }
        }
        public bool IsPeopleThumbnail
        {
            get { return _IsPeopleThumbnail; }
            set
            {
                _IsPeopleThumbnail = value;
                OnPropertyChanged(nameof(IsPeopleThumbnail));
            }
        }
        public bool IsVehicleThumbnail
        {
            get { return _IsVehicleThumbnail; }
            set
            {
                _IsVehicleThumbnail = value;
                OnPropertyChanged(nameof(IsVehicleThumbnail));
            }
        }
        public bool IsLPRThumbnail
        {
            get { return _IsLPRThumbnail; }
            set
            {
                _IsLPRThumbnail = value;
                OnPropertyChanged(nameof(IsLPRThumbnail));
            }
        }
        /// <summary>
        /// The Registered and Research flags for each kind are separate booleans. Setting one never
        /// changes another.
        /// </summary>
        public bool IsPeopleRegistered
        {
            get { return _IsPeopleRegistered; }
            set
            {
                _IsPeopleRegistered = value;
                OnPropertyChanged(nameof(IsPeopleRegistered));
            }
        }
        public bool IsVehicleRegistered
        {
            get { return _IsVehicleRegistered; }
            set
            {
                _IsVehicleRegistered = value;
                OnPropertyChanged(nameof(IsVehicleRegistered));
            }
        }
        public bool IsFaceRegistered
        {
            get { return _IsFaceRegistered; }
            set
            {
                _IsFaceRegistered = value;
                OnPropertyChanged(nameof(IsFaceRegistered));
            }
        }
        public bool IsCollapsedFurtherAction
        {
            get { return _IsCollapsedFurtherAction; }
            set
            {
                _IsCollapsedFurtherAction = value;
                OnPropertyChanged(nameof(IsCollapsedFurtherAction));
            }
        }
        /// <summary>
        /// Stored and announced only. Opening or closing the popup is up to whatever binds to it.
        /// </summary>
        public bool IsOpenResearchPopup
        {
            get { return _IsOpenResearchPopup; }
            set
            {
                _IsOpenResearchPopup = value;
                OnPropertyChanged(nameof(IsOpenResearchPopup));
            }
        }
        public bool IsAllowResearchFaceOption
        {
            get { return _IsAllowResearchFaceOption; }
            set
            {
                _IsAllowResearchFaceOption = value;
                OnPropertyChanged(nameof(IsAllowResearchFaceOption));
            }
        }
        public bool IsAllowResearchPeopleOption2
        {
            get { return _IsAllowResearchPeopleOption2; }
            set
            {
                _IsAllowResearchPeopleOption2 = value;
                OnPropertyChanged(nameof(IsAllowResearchPeopleOption2));
            }
        }
        public bool IsAllowSearchSimilarFace
        {
            get { return _IsAllowSearchSimilarFace; }
            set
            {
                _IsAllowSearchSimilarFace = value;
                OnPropertyChanged(nameof(IsAllowSearchSimilarFace));
            }
        }
        public bool IsLPRResearch
        {
            get { return _IsLPRResearch; }
            set
            {
                _IsLPRResearch = value;
                OnPropertyChanged(nameof(IsLPRResearch));
            }
        }
        public bool IsLPRRegistered
        {
            get { return _IsLPRRegistered; }
            set
            {
                _IsLPRRegistered = value;
                OnPropertyChanged(nameof(IsLPRRegistered));
            }
        }
        /// <summary>
        /// Starts as false. DemoVideoFileName and PlaybackStartTime are stored next to it without
        /// any check against it.
        /// </summary>
        private bool _IsDemoVideo = false;
        public bool IsDemoVideo
        {
            get { return _IsDemoVideo; }
            set
            {
                _IsDemoVideo = value;
                OnPropertyChanged(nameof(IsDemoVideo));
            }
        }
        /// <summary>
        /// Starts at 0 and is announced on change. No range is enforced here.
        /// </summary>
        private Double _PlaybackStartTime = 0;
        public Double PlaybackStartTime
        {
            get
            {
                return _PlaybackStartTime;
            }
            set
            {
                _PlaybackStartTime = value;
                OnPropertyChanged(nameof(PlaybackStartTime));
            }
        }
        public string DemoVideoFileName
        {
            get
            {
                return _DemoVideoFileName;
            }
            set
            {
                _DemoVideoFileName = value;
                OnPropertyChanged(nameof(DemoVideoFileName));
            }
        }
        /// <summary>
        /// Replacing the collection raises PropertyChanged. MenuItemRoot is a separate list copied
        /// once in LoadMenuItems, so later changes to MenuItems do not reach MenuItemRoot.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get { return _MenuItems; }
            set
            {
                _MenuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }
        /// <summary>
        /// Stored and announced only. Nothing here checks that the value is one of MenuItems.
        /// </summary>
        public MenuItemViewModel MenuItemSelected
        {
            get { return _MenuItemSelected; }
            set
            {
                _MenuItemSelected = value;
                OnPropertyChanged(nameof(MenuItemSelected));
            }
        }
        public bool IsOCRRegistered
        {
            get
            {
                return _IsOCRRegistered;
            }
            set
            {
                _IsOCRRegistered = value;
                OnPropertyChanged(nameof(IsOCRRegistered));
            }
        }
        public bool IsOCRResearch
        {
            get
            {
                return _IsOCRResearch;
            }
            set
            {
                _IsOCRResearch = value;
                OnPropertyChanged(nameof(IsOCRResearch));
            }
        }

        public bool IsContainerResearch
        {
            get
            {
                return _IsContainerResearch;
            }
            set
            {
                _IsContainerResearch = value;
                OnPropertyChanged(nameof(IsContainerResearch));
            }
        }

        public bool IsContainerRegistered
        {
            get
            {
                return _IsContainerRegistered;
            }
            set
            {
                _IsContainerRegistered = value;
                OnPropertyChanged(nameof(IsContainerRegistered));
            }
        }

        /// <summary>
        /// An instance-level visibility starting as Visible. It is distinct from the static
        /// AIPluginViewModel.IsVisibleThumbnailInfo, which DegreeOfSimilarity consults.
        /// </summary>
        private Visibility _IsVisibleThumbnailInfo = Visibility.Visible;
        public Visibility IsVisibleThumbnailInfo
        {
            get { return _IsVisibleThumbnailInfo; }
            set
            {
                _IsVisibleThumbnailInfo = value;
                OnPropertyChanged(nameof(IsVisibleThumbnailInfo));
            }
        }

        /// <summary>
        /// After announcing the new value, moves SimilarityPosition to the opposite edge. Top gives
        /// Bottom, and any other alignment (Center, Bottom or Stretch) gives Top. The two defaults,
        /// Top and Bottom, already follow this rule.
        /// </summary>
        private VerticalAlignment _IsPositionTopOfInformation = VerticalAlignment.Top;
        public VerticalAlignment IsPositionTopOfInformation
        {
            get { return _IsPositionTopOfInformation; }
            set
            {
                _IsPositionTopOfInformation = value;
                OnPropertyChanged(nameof(IsPositionTopOfInformation));
                if (value == VerticalAlignment.Top)
                    SimilarityPosition = VerticalAlignment.Bottom;
                else
                    SimilarityPosition = VerticalAlignment.Top;
            }
        }

        public bool HasAttributes
        {
            get
            {
                return _HasAttributes;
            }
            set
            {
                _HasAttributes = value;
                OnPropertyChanged(nameof(HasAttributes));
            }
        }
        public bool HasAttributesVehicle
        {
            get
            {
                return _HasAttributesVehicle;
            }
            set
            {
                _HasAttributesVehicle = value;
                OnPropertyChanged(nameof(HasAttributesVehicle));
            }
        }
        public bool HasPeopleSearch
        {
            get
            {
                return _HasPeopleSearch;
            }
            set
            {
                _HasPeopleSearch = value;
                OnPropertyChanged(nameof(HasPeopleSearch));
            }
        }

        /// <summary>
        /// Stored and announced only. No default brush is set, so it starts as null.
        /// </summary>
        public Brush ItemBackground
        {
            get
            {
                return _ItemBackground;
            }
            set
            {
                _ItemBackground = value;
                OnPropertyChanged(nameof(ItemBackground));
            }
        }
        public bool IsOpened
        {
            get => _IsOpened;
            set
            {
                _IsOpened = value;
                OnPropertyChanged(nameof(IsOpened));
            }
        }

        public bool IsPeopleSearchExactlyPhoto
        {
            get
            {
                return _IsPeopleSearchExactlyPhoto;
            }
            set
            {
                _IsPeopleSearchExactlyPhoto = value;
                OnPropertyChanged(nameof(IsPeopleSearchExactlyPhoto));
            }
        }
        public bool IsPeopleSearchPhoto
        {
            get
            {
                return _IsPeopleSearchPhoto;
            }
            set
            {
                _IsPeopleSearchPhoto = value;
                OnPropertyChanged(nameof(IsPeopleSearchPhoto));
            }
        }

        public bool IsPeopleSearchAttribute
        {
            get
            {
                return _IsPeopleSearchAttribute;
            }
            set
            {
                _IsPeopleSearchAttribute = value;
                OnPropertyChanged(nameof(IsPeopleSearchAttribute));
            }
        }
        public string PeopleSearchAttributeTitle
        {
            get
            {
                return _PeopleSearchAttributeTitle;
            }
            set
            {
                _PeopleSearchAttributeTitle = value;
                OnPropertyChanged(nameof(PeopleSearchAttributeTitle));
            }
        }
        /// <summary>
        /// Stored and announced only.
        /// </summary>
        public bool IsVisibleBoder
        {
            get
            {
                return _IsVisibleBoder;
            }
            set
            {
                _IsVisibleBoder = value;
                OnPropertyChanged(nameof(IsVisibleBoder));
            }
        }
        public bool HasVisibleActionButtonPeople
        {
            get
            {
                return _HasVisibleActionButtonPeople;
            }
            set
            {
                _HasVisibleActionButtonPeople = value;
                OnPropertyChanged(nameof(HasVisibleActionButtonPeople));
            }
        }
        /// <summary>
        /// Starts as Visible even before any DegreeOfSimilarity is assigned. Only the
        /// DegreeOfSimilarity setter recalculates it.
        /// </summary>
        private Visibility _IsVisibleSimilarity = Visibility.Visible;
        public Visibility IsVisibleSimilarity
        {
            get { return _IsVisibleSimilarity; }
            set
            {
                _IsVisibleSimilarity = value;
                OnPropertyChanged(nameof(IsVisibleSimilarity));
            }
        }

        /// <summary>
        /// Can be set directly, but the next IsPositionTopOfInformation assignment overwrites it.
        /// </summary>
        private VerticalAlignment _SimilarityPosition = VerticalAlignment.Bottom;
        public VerticalAlignment SimilarityPosition
        {
            get { return _SimilarityPosition; }
            set
            {
                _SimilarityPosition = value;
                OnPropertyChanged(nameof(SimilarityPosition));
            }
        }

        /// <summary>
        /// Stored as text. Each assignment also recomputes IsVisibleSimilarity from the static
        /// visibility current at that moment; a later change to that static value is not applied
        /// here.
        /// </summary>
        public string DegreeOfSimilarity
        {
            get
            {
                return _DegreeOfSimilarity;
            }
            set
            {
                _DegreeOfSimilarity = value;
                OnPropertyChanged(nameof(DegreeOfSimilarity));
                // The global visibility is checked first. When it is not Visible, the similarity
                // stays collapsed whatever the score.
                if (AIPluginViewModel.IsVisibleThumbnailInfo == Visibility.Visible)
                {
                    // "85" gives Visible, while "0", "-3", null or empty give Collapsed. A
                    // non-integer string such as "85.5" makes Convert.ToInt32 throw
                    // FormatException after the field was already stored and announced.
                    if (!String.IsNullOrEmpty(DegreeOfSimilarity) && Convert.ToInt32(DegreeOfSimilarity) > 0)
                        IsVisibleSimilarity = Visibility.Visible;
                    else
                        IsVisibleSimilarity = Visibility.Collapsed;
                }
                else
                    IsVisibleSimilarity = Visibility.Collapsed;
            }
        }

        public bool HasVisibleActionButton
        {
            get
            {
                return _HasVisibleActionButton;
            }
            set
            {
                _HasVisibleActionButton = value;
                OnPropertyChanged(nameof(HasVisibleActionButton));
            }
        }

        public bool IsFreeTextThumbnail
        {
            get
            {
                return _IsFreeTextThumbnail;
            }
            set
            {
                _IsFreeTextThumbnail = value;
                OnPropertyChanged(nameof(IsFreeTextThumbnail));
            }
        }
        /// <summary>
        /// Starts as false and is announced on change.
        /// </summary>
        private bool _IsVisibleAnalysisActionButton = false;
        public bool IsVisibleAnalysisActionButton
        {
            get { return _IsVisibleAnalysisActionButton; }
            set
            {
                _IsVisibleAnalysisActionButton = value;
                OnPropertyChanged(nameof(IsVisibleAnalysisActionButton));
            }
        }

        /// <summary>
        /// Plain size and position values with no notification. ConvertBitmapImage fills
        /// ActualWidth and ActualHeight, and ImgAspectRatio divides them.
        /// </summary>
        public double ActualWidth { get; set; }
        public double ActualHeight { get; set; }
        public double CoordinateX { get; set; }
        public double CoordinateY { get; set; }
        /// <summary>
        /// The raw response GraphicsObjectID reads from. Dispose sets it to null.
        /// </summary>
        public ThumbnailResponse ThumbnailResponseData { get; set; }
        /// <summary>
        /// Input for ConvertBitmapImage. It must pass Utilities.ValidBase64String or the images are
        /// not built.
        /// </summary>
        public string ThumbnailBase64 { get; set; }
        public string FaceWidthStr { get; set; }
        public string FaceHeightStr { get; set; }
        public string FaceCoordinateXStr { get; set; }
        public string FaceCoordinateYStr { get; set; }
        public bool IsCanSaveThumbnail { get; set; }
        /// <summary>
        /// Dispose clears this list in place before dropping it, which empties it for any other
        /// holder of the same list reference.
        /// </summary>
        public List<HighScoreAttribute> Attributes { get; set; }
        /// <summary>
        /// Optional plate image input, decoded only after a valid ThumbnailBase64.
        /// </summary>
        public string ThumbnailPlateBase64 { get; set; }
        public double ActualWidthPlate { get; set; }
        public double ActualHeightPlate { get; set; }
        public string DisplayTextResearchOCR { get; set; }
        public string OCRTitleDisplay { get; set; }
        /// <summary>
        /// Worked out on every read and returns 0 when there is no response or ResultBody, when
        /// SourceType matches none of the three kinds, when a face has no RecommendedSize entries,
        /// or when parsing fails. For SourceType "people" with ResultBody.GraphicsObjectID "42" it
        /// returns 42. "People" with a capital letter returns 0, because Equals is case-sensitive.
        /// A null SourceType with a non-null ResultBody throws NullReferenceException at the first
        /// Equals.
        /// </summary>
        public int GraphicsObjectID
        {
            get
            {
                int result = 0;
                if (ThumbnailResponseData != null && ThumbnailResponseData.ResultBody != null)
                {
                    // Face results carry the id on the first RecommendedSize entry, not on the
                    // body itself.
                    if (SourceType.Equals(Constants.SystemType.Face.ToString().ToLower()))
                    {
                        if (ThumbnailResponseData.ResultBody.RecommendedSize != null && ThumbnailResponseData.ResultBody.RecommendedSize.Count > 0)
                        {
                            // The TryParse result flag is ignored. On failure it writes 0 into
                            // result, so the getter returns 0.
                            Int32.TryParse(ThumbnailResponseData.ResultBody.RecommendedSize[0].GraphicsObjectID, out result);
                        }
                    }
                    else if (SourceType.Equals(Constants.SystemType.People.ToString().ToLower()))
                    {
                        Int32.TryParse(ThumbnailResponseData.ResultBody.GraphicsObjectID, out result);
                    }
                    else if (SourceType.Equals(Constants.SystemType.Vehicle.ToString().ToLower()))
                    {
                        Int32.TryParse(ThumbnailResponseData.ResultBody.GraphicsObjectID, out result);
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Returns a pack URI to an icon in this assembly's Resources. Null or empty SourceType, or
        /// a name that does not parse, falls back to the People icon. Parsing ignores case, so
        /// "face" and "FACE" both give the face icon.
        /// </summary>
        public string ThumbnailIconSource
        {
            get
            {
                string result = @"pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/PeopleIcon.png";
                if (String.IsNullOrEmpty(SourceType))
                    return result;
                else
                {
                    if (!Enum.TryParse(SourceType, true, out Constants.SystemType systemType))
                        return result;
                    switch (systemType)
                    {
                        case Constants.SystemType.Face:
                            result = @"pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/FaceIcon.png";
                            break;
                        case Constants.SystemType.People:
                            result = @"pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/PeopleIcon.png";
                            break;
                        case Constants.SystemType.Vehicle:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/VehicleIcon.png";
                            break;
                        case Constants.SystemType.LPR:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/LPRIcon.png";
                            break;
                        case Constants.SystemType.Container:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/ContainerIcon.png";
                            break;
                        // Genesis maps to the OCR icon, and FreeText uses the dark variant of its
                        // icon.
                        case Constants.SystemType.Genesis:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/OCRIcon.png";
                            break;
                        case Constants.SystemType.FreeText:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/FreeTextIcon_Dark.png";
                            break;
                        // Reached by enum values without their own case, including numeric strings
                        // that Enum.TryParse accepts but that name no defined member.
                        default:
                            result = "pack://application:,,,/DraroDex.Plugins.Logic.Common;component/Resources/PeopleIcon.png";
                            break;
                    }
                    return result;
                }
            }
        }

        public List<MenuItemViewModel> MenuItemRoot { get; set; }
        public int ThumbIndex { get; set; }

        /// <summary>
        /// Every instance builds its own menu at construction, so MenuItems and MenuItemRoot are
        /// never null on a fresh object.
        /// </summary>
        public BaseThumbnail()
        {
            LoadMenuItems();
        }
        /// <summary>
        /// Clears the attached UI element. The null check skips the setter, and so the
        /// PropertyChanged event, when nothing is attached.
        /// </summary>
        public void ClosePlaybackDetailThumbnailItem()
        {
            if (AnalysisItem != null)
            {
                AnalysisItem = null;
            }
        }

        /// <summary>
        /// Decodes each base64 string twice: once to a bitmap that is disposed after its pixel size
        /// is read, and once to the ImageSource that is kept. For a 640 by 480 main image, Width,
        /// Height, ActualWidth and ActualHeight become 640 and 480. Being virtual, a derived
        /// thumbnail can replace the whole step.
        /// </summary>
        public virtual void ConvertBitmapImage()
        {
            // An empty or invalid main image returns here, so a valid plate string is also left
            // undecoded.
            if (string.IsNullOrEmpty(ThumbnailBase64) || !Utilities.ValidBase64String(ThumbnailBase64))
                return;
            using (var bmp = BaseViewModel.Base64StringToBitmap(ThumbnailBase64))
            {
                Width = bmp.Width;
                Height = bmp.Height;
                ActualWidth = bmp.Width;
                ActualHeight = bmp.Height;
                ThumbnailImage = BaseViewModel.Base64ToImage(ThumbnailBase64);
            }

            // The main image is already set when this returns, so a thumbnail without a plate
            // keeps its main image and has plate sizes of 0.
            if (string.IsNullOrEmpty(ThumbnailPlateBase64) || !Utilities.ValidBase64String(ThumbnailPlateBase64))
                return;
            using (var bmp = BaseViewModel.Base64StringToBitmap(ThumbnailPlateBase64))
            {
                WidthPlate = bmp.Width;
                HeightPlate = bmp.Height;
                ActualWidthPlate = bmp.Width;
                ActualHeightPlate = bmp.Height;
                ThumbnailPlateImage = BaseViewModel.Base64ToImage(ThumbnailPlateBase64);
            }
        }

        /// <summary>
        /// The save item always comes first. Then each header from Utilities.GetMenuItemRightClick
        /// is appended in its given order. A null or empty result leaves only the save item. Every
        /// item points back to this thumbnail through BaseThumbnailItem, so a menu command knows
        /// which thumbnail it acts on.
        /// </summary>
        private void LoadMenuItems()
        {
            MenuItemViewModel saveMenuItem = new MenuItemViewModel()
            {
                Header = Resources.DisplayTextSaveTheImage,
                BaseThumbnailItem = this,
            };
            MenuItems = new ObservableCollection<MenuItemViewModel>() { saveMenuItem };
            var menuItems = Utilities.GetMenuItemRightClick(16);
            if (menuItems != null && menuItems.Count > 0)
            {
                foreach (var item in menuItems)
                {
                    MenuItemViewModel model = new MenuItemViewModel
                    {
                        Header = item,
                        BaseThumbnailItem = this
                    };
                    MenuItems.Add(model);
                }
            }
            // ToList copies the current item references into a new list. The items are shared, but
            // later adds or removals on MenuItems are not mirrored.
            MenuItemRoot = MenuItems.ToList();
        }

        #region IDisposable Support
        /// <summary>
        /// Set at the end of the first Dispose, so further calls do nothing.
        /// </summary>
        private bool _DisposedValue = false;

        /// <summary>
        /// Clears held data only when disposing is true. Most of the clearing goes through
        /// notifying setters, so bound views see each value go to null or to its reset value.
        /// CameraInfo is disposed here, so this thumbnail disposes whatever camera info it was
        /// given.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Runs first, so the later AnalysisItem check always finds null and skips.
                    ClosePlaybackDetailThumbnailItem();
                    PlateNumber = null;
                    ThumbnailPlateImage = null;
                    ThumbnailImage = null;
                    ThumbnailKey = null;
                    ThumbnailKeyPlate = null;
                    SelectedBorder = null;
                    // Visibility and alignment cannot be null, so they go back to their start
                    // values. Setting Top also sets SimilarityPosition back to Bottom.
                    IsVisibleThumbnailInfo = Visibility.Visible;
                    IsPositionTopOfInformation = VerticalAlignment.Top;
                    if (CameraInfo != null)
                    {
                        // Disposed before the reference is dropped, and the change to null is
                        // announced.
                        CameraInfo.Dispose();
                        CameraInfo = null;
                    }
                    SystemType = null;
                    SourceType = null;
                    if (AnalysisItem != null)
                    {
                        AnalysisItem = null;
                    }
                    ThumbnailResponseData = null;
                    ThumbnailBase64 = null;
                    ThumbnailPlateBase64 = null;
                    FaceWidthStr = null;
                    FaceHeightStr = null;
                    FaceCoordinateXStr = null;
                    FaceCoordinateYStr = null;
                    if (Attributes != null)
                    {
                        Attributes.Clear();
                        Attributes = null;
                    }
                    ServerId = null;
                    ServerIp = null;
                    VideoWorkspaceItem = null;
                }
                _DisposedValue = true;
            }
        }
        /// <summary>
        /// Public entry point, running the guarded cleanup with disposing true. SuppressFinalize
        /// tells the runtime not to run a finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
