/*
 * Backs a WPF window that registers a new face watchlist entry or edits an existing one. The two
 * constructors choose new or edit mode, fill DetectFaceList with up to ten tiles (face thumbnails,
 * then one plus tile, then empty tiles), set defaults or load the stored entry's fields, and then
 * bind the window commands. Inserting, deleting and choosing a representative image rewrite the
 * tile flags and _InsertIndex. Property setters keep similarity and slider, typed category and
 * selected category, and the save button's visibility in step. Saving builds a
 * SectionFaceSetRequest from the current fields, sends it through the relay message queue or
 * RequestApi, raises events so other views refresh, and closes the window on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Windows;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Controls;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Constants = DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using System.Threading.Tasks;
using System.Windows.Threading;
using Newtonsoft.Json;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Every property below raises OnPropertyChanged with its name as a literal string, so renaming
    /// a property means changing that string too, or bindings stop updating.
    /// </summary>
    public class InformationRegistrationViewModel : ViewModelBase
    {
        #region Property
        /// <summary>
        /// The tile grid. Each DetectObject is a face (IsDetectFaceItem), the plus tile
        /// (IsPlusIcon) or an empty filler (IsEmptyIcon), and the helpers below keep the list at
        /// ten tiles when photo upload is enabled.
        /// </summary>
        private ObservableCollection<DetectObject> _DetectFaceList;
        /// <summary>
        /// Set to true only by the new-registration constructor. It decides whether an inserted
        /// image becomes the representative automatically and whether the representative tile may
        /// always be deleted.
        /// </summary>
        private bool _IsNewFaceRegistered;
        /// <summary>
        /// True when no tile lacks Base64 image data, which means no plus or empty tile is left.
        /// </summary>
        private bool _IsFullPhotoUpload;
        /// <summary>
        /// Id of the entry being edited, and null in new mode. A non-empty value makes
        /// SaveDataChanged call the update API. A null value makes CreateFaceRegisteredItemRequest
        /// generate a fresh GUID.
        /// </summary>
        private string _MatchingListId;
        /// <summary>
        /// Passed to OnHandleUpdateFaceRegisteredItem after a successful save. The new-mode
        /// constructor leaves it empty, so that event is not raised for new entries.
        /// </summary>
        private string _CurrentMatchingListID;
        private string _FirstName;
        private string _LastName;
        private string _Age;
        private ObservableCollection<FaceMatchingGenderItem> _GenderList;
        private ObservableCollection<FaceMatchingMatchingStatusItem> _MatchingStatusList;
        private string _Remarks;
        private string _CategoryName;
        private ObservableCollection<string> _CagegoryList;
        /// <summary>
        /// Index into CategoryList, with -1 meaning nothing selected. It is cleared whenever
        /// CategoryName is typed, and the reverse also holds, so at most one of the two carries the
        /// category.
        /// </summary>
        private int _CategoryItemSelected;
        /// <summary>
        /// String form of the matching threshold, kept in the range 1 to 100 by its setter and
        /// mirrored by _SliderValue.
        /// </summary>
        private string _Similarity;
        /// <summary>
        /// Index of the tile that the next inserted image replaces, normally the plus tile. It is
        /// -1 when no plus tile exists, for example when upload is disabled or all ten slots are
        /// faces.
        /// </summary>
        private int _InsertIndex = 0;
        private int _SliderValue;
        private bool _IsExpiredDate;
        private DateTime _ExpiredDate;
        private bool _IsDisableMatching;
        private bool _IsDeleteRegistration;
        private System.Windows.Media.ImageSource _RepresentativeImage;
        /// <summary>
        /// Source of RepresentativeImage. The setter decodes this string, so the two always change
        /// together.
        /// </summary>
        private string _Base64RepresentativeImage;
        /// <summary>
        /// One-shot timer created by InitTimerMessage. Its handler stops it on the first tick.
        /// </summary>
        private DispatcherTimer _TimerMessage = null;
        /// <summary>
        /// Cleared when SaveDataChanged has already shown a specific error, so that
        /// SaveRegisteredFace does not add the generic failure dialog on top of it.
        /// </summary>
        private bool _IsShowFailedMesssage = true;
        private bool _IsVisibleUploadButton = true;
        private bool _IsVisibleSaveButton;
        /// <summary>
        /// One input of the save-button rule in AllowSaveFaceRegistered.
        /// </summary>
        private bool _HasRepresentiveImage = false;
        private ObservableCollection<string> _MultiAIServerList;
        private string _AIServerSelectedItem;
        private bool _CanChangeAIServerItem;
        private bool _IsProgress;
        private bool _IsVisibleRestore = false;
        private bool _IsVisibleMaximize = true;
        private bool _IsVisibleAge = true;
        private bool _IsVisibleGender = true;

        public ICommand CloseCommand { get; set; }
        public ICommand MaximizeCommand { get; set; }
        public ICommand MinimizeCommand { get; set; }
        public ICommand RestoreCommand { get; set; }
        public ICommand MouseLeftButtonDownCommand { get; set; }
        public ICommand TitleMouseLeftButtonDownCommand { get; set; }

        public ICommand SaveCommand { get; set; }
        public ICommand ArrowUpCommand { get; set; }
        public ICommand ArrowDownCommand { get; set; }
        public ICommand PreviewTextInputCommand { get; set; }
        public ICommand SetAsRepresentiveCommand { get; set; }
        public ICommand DeleteFaceDetectCommand { get; set; }
        public ICommand CheckAreaCommand { get; set; }
        public ICommand FaceImagePreviewMouseLeftButtonUpCommand { get; set; }
        public ICommand ToggleExpiredDateCommand { get; set; }

        public ObservableCollection<DetectObject> DetectFaceList
        {
            get { return _DetectFaceList; }
            set { _DetectFaceList = value; OnPropertyChanged("DetectFaceList"); }
        }

        public bool IsFullPhotoUpload
        {
            get { return _IsFullPhotoUpload; }
            set { _IsFullPhotoUpload = value; OnPropertyChanged("IsFullPhotoUpload"); }
        }

        public bool IsVisibleUploadButton
        {
            get { return _IsVisibleUploadButton; }
            set { _IsVisibleUploadButton = value; OnPropertyChanged("IsVisibleUploadButton"); }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                OnPropertyChanged("FirstName");
                AllowSaveFaceRegistered();
            }
        }

        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                OnPropertyChanged("LastName");
                AllowSaveFaceRegistered();
            }
        }

        public string Age
        {
            get { return _Age; }
            set
            {
                // The pattern matches any non-digit, so only all-digit text is stored. For
                // example, "42" and "" are accepted, while "4a" and null are dropped silently and
                // the previous age and binding value remain.
                if (value != null && !Regex.IsMatch(value, @"[^0-9]+"))
                {
                    _Age = value;
                    OnPropertyChanged("Age");
                }
            }
        }

        public ObservableCollection<FaceMatchingGenderItem> GenderList
        {
            get { return _GenderList; }
            set
            {
                _GenderList = value;
                OnPropertyChanged("GenderList");
            }
        }

        public ObservableCollection<FaceMatchingMatchingStatusItem> MatchingStatusList
        {
            get { return _MatchingStatusList; }
            set
            {
                _MatchingStatusList = value;
                OnPropertyChanged("MatchingStatusList");
            }
        }

        public string Remarks
        {
            get { return _Remarks; }
            set
            {
                _Remarks = value;
                OnPropertyChanged("Remarks");
            }
        }

        /// <summary>
        /// Typing a category name clears the list selection. ChangedSelectionCategory writes the
        /// backing field directly, so this does not call back into the CategoryItemSelected setter.
        /// </summary>
        public string CategoryName
        {
            get { return _CategoryName; }
            set
            {
                _CategoryName = value;
                OnPropertyChanged("CategoryName");
                ChangedSelectionCategory();
            }
        }

        public ObservableCollection<string> CategoryList
        {
            get { return _CagegoryList; }
            set
            {
                _CagegoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        /// <summary>
        /// Picking a list entry clears the typed name through ChangedNameCategory, which also
        /// writes only the backing field, so the two setters do not loop.
        /// </summary>
        public int CategoryItemSelected
        {
            get { return _CategoryItemSelected; }
            set
            {
                _CategoryItemSelected = value;
                OnPropertyChanged("CategoryItemSelected");
                ChangedNameCategory();
            }
        }

        public string Similarity
        {
            get { return _Similarity; }
            set
            {
                // Traced cases: "75" moves the slider to 75 and is stored. "0" or "150" show the
                // threshold message and keep the old value. "abc" fails to parse and is ignored.
                // "" or "   " show the similarity message. Null changes nothing.
                int result;
                if (value != null && int.TryParse(value.ToString().Trim(), out result))
                {
                    if (result >= 1 && result <= 100)
                    {
                        // ChangeSliderValue writes the slider's backing field, so the SliderValue
                        // setter does not run and write the similarity back.
                        ChangeSliderValue(result);
                        _Similarity = value;
                        OnPropertyChanged("Similarity");
                    }
                    else
                        MessageBoxHub.ShowDialog(Resources.ThresholdInvalidMessages);
                }

                if (value != null && string.IsNullOrEmpty(value.Trim()))
                {
                    MessageBoxHub.ShowDialog(Resources.SimilarityInvalidMessage);
                }
            }
        }

        public int SliderValue
        {
            get { return _SliderValue; }
            set
            {
                _SliderValue = value;
                OnPropertyChanged("SliderValue");
                // Dragging the slider writes _Similarity directly. This skips the range checks and
                // message boxes in the Similarity setter, because the slider's own range supplies
                // the value.
                ChangeSimilarityValue(_SliderValue);
            }
        }

        public bool IsExpiredDate
        {
            get { return _IsExpiredDate; }
            set
            {
                _IsExpiredDate = value;
                // Turning expiry on while ExpiredDate still holds the default DateTime fills in 30
                // days from now in server time. An existing date is kept.
                if (_IsExpiredDate && ExpiredDate.Equals(default(DateTime)))
                {
                    DateTime currentTime = DateTime.Now;
                    ExpiredDate = Utilities.ConvertLocalTimeToServerTime(currentTime.AddDays(30));
                }
                OnPropertyChanged("IsExpiredDate");
            }
        }

        public DateTime ExpiredDate
        {
            get
            {
                return _ExpiredDate;
            }
            set { _ExpiredDate = value; OnPropertyChanged("ExpiredDate"); }
        }

        public bool IsDisableMatching
        {
            get { return _IsDisableMatching; }
            set
            {
                _IsDisableMatching = value;
                OnPropertyChanged("IsDisableMatching");
            }
        }

        public bool IsDeleteRegistration
        {
            get { return _IsDeleteRegistration; }
            set
            {
                _IsDeleteRegistration = value;
                OnPropertyChanged("IsDeleteRegistration");
            }
        }
        public System.Windows.Media.ImageSource RepresentativeImage
        {
            get { return _RepresentativeImage; }
            set
            {
                _RepresentativeImage = value;
                OnPropertyChanged("RepresentativeImage");
            }
        }

        public string Base64RepresentativeImage
        {
            get { return _Base64RepresentativeImage; }
            set
            {
                _Base64RepresentativeImage = value;
                OnPropertyChanged("Base64RepresentativeImage");
                // Null or empty text clears the displayed image instead of decoding it.
                RepresentativeImage = !string.IsNullOrEmpty(_Base64RepresentativeImage) ? BaseViewModel.Base64ToImage(_Base64RepresentativeImage) : null;
            }
        }
        public bool IsVisibleSaveButton
        {
            get { return _IsVisibleSaveButton; }
            set { _IsVisibleSaveButton = value; OnPropertyChanged("IsVisibleSaveButton"); }
        }

        public bool HasRepresentiveImage
        {
            get { return _HasRepresentiveImage; }
            // Raises no change notification of its own and only recomputes whether the save button
            // is shown.
            set { _HasRepresentiveImage = value; AllowSaveFaceRegistered(); }
        }

        public bool IsVisibleRestore
        {
            get { return _IsVisibleRestore; }
            set { _IsVisibleRestore = value; OnPropertyChanged("IsVisibleRestore"); }
        }

        public bool IsVisibleMaximize
        {
            get { return _IsVisibleMaximize; }
            set { _IsVisibleMaximize = value; OnPropertyChanged("IsVisibleMaximize"); }
        }
        public ObservableCollection<string> MultiAIServerList
        {
            get { return _MultiAIServerList; }
            set { _MultiAIServerList = value; OnPropertyChanged("MultiAIServerList"); }
        }

        public string AIServerSelectedItem
        {
            get { return _AIServerSelectedItem; }
            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged("AIServerSelectedItem");
                // Every assignment, including those made by the constructors and by
                // InitializeMultiAIServers, reloads CategoryList for the chosen server.
                RefreshFaceCategories();
            }
        }

        public bool CanChangeAIServerItem
        {
            get { return _CanChangeAIServerItem; }
            set { _CanChangeAIServerItem = value; OnPropertyChanged("CanChangeAIServerItem"); }
        }

        public bool IsProgress
        {
            get { return _IsProgress; }
            set { _IsProgress = value; OnPropertyChanged("IsProgress"); }
        }

        public bool IsVisibleAge
        {
            get { return _IsVisibleAge; }
            set { _IsVisibleAge = value; OnPropertyChanged("IsVisibleAge"); }
        }

        public bool IsVisibleGender
        {
            get { return _IsVisibleGender; }
            set { _IsVisibleGender = value; OnPropertyChanged("IsVisibleGender"); }
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised after any save response that carries a status body, whether the status is true or
        /// not. It passes the id returned in the result body and the server that was used.
        /// </summary>
        public delegate void OnFaceWatchlistDataChangedEventHandler(string matchingListId, string serverName);
        public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;
        /// <summary>
        /// Raised with _CurrentMatchingListID after a successful save of an existing entry.
        /// </summary>
        public delegate void OnHandleUpdateFaceRegisteredItemEventHandler(string matchingListId);
        public event OnHandleUpdateFaceRegisteredItemEventHandler OnHandleUpdateFaceRegisteredItem;
        /// <summary>
        /// Raised with the category that was sent in the request after a successful save, if that
        /// category is non-empty.
        /// </summary>
        public delegate void OnHandleUpdateCategoryListEventHandler(string newCategory);
        public event OnHandleUpdateCategoryListEventHandler OnHandleUpdateCategoryList;
        /// <summary>
        /// Raised by CheckTheFaceArea so that the owner can show where the face lies in its source
        /// image.
        /// </summary>
        public delegate void OnHandleCheckTheFaceAreaEvent(DetectObject detectFaceItem);
        public event OnHandleCheckTheFaceAreaEvent CheckTheFaceAreaEventHandler;

        /// <summary>
        /// OpenDialogWindow passes InsertImageIntoDetectImageList as the callback, so the handler
        /// can load the chosen file and push the resulting face tile back into this grid.
        /// </summary>
        public delegate void OnHandleOpenDialogWindowEventHandler(string fileName, NewRegistrationViewModel.OnHandleInsertDetectImageEventHandler callBack);
        public event OnHandleOpenDialogWindowEventHandler OpenDialogWindowEventHandler;
        #endregion

        #region CreateUser
        public InformationRegistrationViewModel(DetectObject detectfaceItem)
        {
            // Read first, so that IsVisibleAge and IsVisibleGender are known before the request
            // builder uses them.
            GetFaceAttributeSetting();
            _IsNewFaceRegistered = true;
            CreateUINewRegistration(detectfaceItem);
            // With upload enabled and one detected face, the tiles are [face, plus, 8 empty], so
            // this finds index 1. FindIndex gives -1 when there is no plus tile.
            _InsertIndex = DetectFaceList.ToList().FindIndex(a => a.IsPlusIcon);
            _CurrentMatchingListID = string.Empty;

            // Selects the first server only when a list already exists. Otherwise
            // InitializeMultiAIServers makes that choice when it is called.
            if (MultiAIServerList != null && MultiAIServerList.Any()) AIServerSelectedItem = MultiAIServerList[0];
            //Button Events
            CloseCommand = new RelayCommand<object>(x => true, param => CloseWindow(param));
            MaximizeCommand = new RelayCommand<object>(x => true, param => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>(x => true, param => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>(x => true, param => RestoreWindow(param));
            MouseLeftButtonDownCommand = new RelayCommand<object>(x => true, param => OnMouseLeftButtonDown(param));
            TitleMouseLeftButtonDownCommand = new RelayCommand<object>(x => true, param => OnTitleMouseLeftButtonDown(param));
            // The bound parameter must be the owning Window, because SaveRegisteredFace casts it
            // in order to close the window on success.
            SaveCommand = new RelayCommand<object>(x => true, async param => await SaveRegisteredFace(param));
            ArrowUpCommand = new RelayCommand<object>(x => true, param => SetSimilarityValue(true));
            ArrowDownCommand = new RelayCommand<object>(x => true, param => SetSimilarityValue(false));
            PreviewTextInputCommand = new RelayCommand<object>(x => true, param => PreviewTextInput(param));
            SetAsRepresentiveCommand = new RelayCommand<object>(x => true, param => SetAsRepresentive(param));

            DeleteFaceDetectCommand = new RelayCommand<object>(x => true, param => DeleteFaceDetect(param));
            CheckAreaCommand = new RelayCommand<object>(x => true, param => CheckTheFaceArea(param));
            FaceImagePreviewMouseLeftButtonUpCommand = new RelayCommand<object>(x => true, param => FaceImagePreviewMouseLeftButtonUp(param));
            ToggleExpiredDateCommand = new RelayCommand<object>(x => true, param => OnToggleExpiredDate(param));
        }
        #endregion

        #region EditUser
        public InformationRegistrationViewModel(DetectObject detectfaceItem, FaceRegisteredItem registeredFaceItem)
        {
            // Edit mode. The save and upload buttons start hidden. The FirstName and LastName
            // setters called from LoadDataByItem then recompute save visibility, and later inserts
            // or deletes recompute the upload button.
            GetFaceAttributeSetting();
            _IsNewFaceRegistered = false;
            IsVisibleSaveButton = IsVisibleUploadButton = false;
            CreateUIAddRegistration(detectfaceItem, registeredFaceItem);
            // Same plus-tile lookup as in new mode. For example, three stored images and no new
            // face give [f1, f2, f3, plus, 6 empty], so this finds index 3.
            _InsertIndex = DetectFaceList.ToList().FindIndex(a => a.IsPlusIcon);
            if (registeredFaceItem != null)
            {
                _CurrentMatchingListID = registeredFaceItem.MatchingListId;
            }
            if (MultiAIServerList != null && MultiAIServerList.Any()) AIServerSelectedItem = MultiAIServerList[0];
            //Button Events
            CloseCommand = new RelayCommand<object>(x => true, param => CloseWindow(param));
            MaximizeCommand = new RelayCommand<object>(x => true, param => MaximizeWindow(param));
            MinimizeCommand = new RelayCommand<object>(x => true, param => MinimizeWindow(param));
            RestoreCommand = new RelayCommand<object>(x => true, param => RestoreWindow(param));
            MouseLeftButtonDownCommand = new RelayCommand<object>(x => true, param => OnMouseLeftButtonDown(param));
            TitleMouseLeftButtonDownCommand = new RelayCommand<object>(x => true, param => OnTitleMouseLeftButtonDown(param));
            SaveCommand = new RelayCommand<object>(x => true, async param => await SaveRegisteredFace(param));
            ArrowUpCommand = new RelayCommand<object>(x => true, param => SetSimilarityValue(true));
            ArrowDownCommand = new RelayCommand<object>(x => true, param => SetSimilarityValue(false));
            PreviewTextInputCommand = new RelayCommand<object>(x => true, param => PreviewTextInput(param));
            SetAsRepresentiveCommand = new RelayCommand<object>(x => true, param => SetAsRepresentive(param));

            DeleteFaceDetectCommand = new RelayCommand<object>(x => true, param => DeleteFaceDetect(param));
            CheckAreaCommand = new RelayCommand<object>(x => true, param => CheckTheFaceArea(param));
            FaceImagePreviewMouseLeftButtonUpCommand = new RelayCommand<object>(x => true, param => FaceImagePreviewMouseLeftButtonUp(param));
        }

        /// <summary>
        /// Builds the tiles for an existing entry. Stored images come first and are flagged as
        /// registered, the optional newly detected face follows as unregistered, and
        /// CreateDetectFaceList pads the rest. Fields are loaded only when the entry has an id.
        /// </summary>
        public void CreateUIAddRegistration(DetectObject detectFaceItem, FaceRegisteredItem registeredFaceItem)
        {
            if (registeredFaceItem != null)
            {
                List<DetectObject> itemList = new List<DetectObject>();
                _MatchingListId = registeredFaceItem.MatchingListId;

                if (registeredFaceItem.ImageIdList != null)
                {
                    foreach (FaceImageIdItem faceImageIdItem in registeredFaceItem.ImageIdList)
                    {
                        // The delete menu is offered on a stored image only when the entry holds
                        // more than one image, so the last remaining image cannot be removed this
                        // way.
                        DetectObject item = new DetectObject
                        {
                            FaceImage = BaseViewModel.Base64ToImage(faceImageIdItem.Base64ThumbnailResponse),
                            Base64DetectFaceItem = faceImageIdItem.Base64ThumbnailResponse,
                            FaceCoordinateX = faceImageIdItem.FaceCoordinateX,
                            FaceCoordinateY = faceImageIdItem.FaceCoordinateY,
                            FaceWidth = faceImageIdItem.FaceWidth,
                            FaceHeight = faceImageIdItem.FaceHeight,
                            IsDetectFaceItem = true,
                            IsRegisteredFaceItem = true,
                            ImageId = faceImageIdItem.ImageId,
                            IsShowDetleteFaceMenuItem = registeredFaceItem.ImageIdList.Count > 1
                        };
                        // The server marks the representative image with the literal "yes". That
                        // image is shown and flags HasRepresentiveImage for the save-button rule.
                        if ("yes".Equals(faceImageIdItem.ImageRepresentive))
                        {
                            SetRepresentiveImage(item);
                            item.IsRepresentiveImage = true;
                        }
                        itemList.Add(item);
                    }
                }

                // The new face is appended only while fewer than ten stored images exist. It stays
                // unregistered until it is set as the representative, so registered-image counts
                // exclude it.
                if (detectFaceItem != null && itemList.Count < 10)
                {
                    DetectObject itemToAdd = new DetectObject
                    {
                        FaceImage = BaseViewModel.Base64ToImage(detectFaceItem.Base64DetectFaceItem),
                        Base64DetectFaceItem = detectFaceItem.Base64DetectFaceItem,
                        FaceCoordinateX = detectFaceItem.FaceCoordinateX,
                        FaceCoordinateY = detectFaceItem.FaceCoordinateY,
                        FaceWidth = detectFaceItem.FaceWidth,
                        FaceHeight = detectFaceItem.FaceHeight,
                        IsDetectFaceItem = true,
                        IsRegisteredFaceItem = false,
                        IsShowDetleteFaceMenuItem = true,
                        IsRepresentiveImage = false
                    };
                    itemList.Add(itemToAdd);
                }
                CreateDetectFaceList(itemList);

                // Computed after padding, so any plus or empty tile makes this false.
                IsFullPhotoUpload = !DetectFaceList.Any(x => string.IsNullOrEmpty(x.Base64DetectFaceItem));
                if (!string.IsNullOrEmpty(_MatchingListId))
                {
                    // Runs after CreateDetectFaceList, because that method resets the gender and
                    // matching lists to their defaults, which LoadDataByItem then overwrites.
                    LoadDataByItem(registeredFaceItem);
                }
                AIServerSelectedItem = registeredFaceItem.MultiAIServerName;

            }
        }
        #endregion

        #region Logic content event
        /// <summary>
        /// New-entry setup. A supplied face becomes the representative and a registered tile, and
        /// it hides the upload button. Without one, the default icon is shown and
        /// HasRepresentiveImage stays false, so the save button remains hidden until a face is
        /// added.
        /// </summary>
        public void CreateUINewRegistration(DetectObject detectFaceItem)
        {
            List<DetectObject> itemList = new List<DetectObject>();
            if (detectFaceItem != null)
            {
                DetectObject item = new DetectObject
                {
                    FaceImage = BaseViewModel.Base64ToImage(detectFaceItem.Base64DetectFaceItem),
                    Base64DetectFaceItem = detectFaceItem.Base64DetectFaceItem,
                    FaceCoordinateX = detectFaceItem.FaceCoordinateX,
                    FaceCoordinateY = detectFaceItem.FaceCoordinateY,
                    FaceWidth = detectFaceItem.FaceWidth,
                    FaceHeight = detectFaceItem.FaceHeight,
                    IsDetectFaceItem = true,
                    IsRepresentiveImage = true,
                    IsRegisteredFaceItem = true,
                    IsShowDetleteFaceMenuItem = true
                };
                SetRepresentiveImage(item);
                itemList.Add(item);
                IsVisibleUploadButton = false;
            }
            else
            {
                Base64RepresentativeImage = BaseViewModel.ConvertBitmapToBase64(Resources.RepresentiveIconDefault);
                HasRepresentiveImage = false;
            }

            CreateDetectFaceList(itemList);
            // Expiry is turned off before the date is set explicitly, so the setter's fill-in for
            // a default date does not apply here.
            IsExpiredDate = false;
            ExpiredDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddDays(30));
            // Defaults to keeping the entry but stopping matching. CreateFaceRegisteredItemRequest
            // maps this to the "stop-matching" delete type.
            IsDisableMatching = true;
            IsDeleteRegistration = false;
            // Goes through the Similarity setter, so the slider also starts at 50.
            Similarity = "50";
            // The setter also clears CategoryName, leaving no category chosen.
            CategoryItemSelected = -1;
        }

        public void CreateCategoryList(List<string> faceCategoryList)
        {
            // Only the first non-null list is taken. Later calls keep the current collection,
            // although RefreshFaceCategories may still replace it.
            if (faceCategoryList != null && CategoryList == null)
            {
                CategoryList = new ObservableCollection<string>(faceCategoryList);
            }
            InitTimerMessage();
        }

        public void InitializeMultiAIServers(bool isChangeItem, List<string> servers)
        {
            if (servers != null)
            {
                // Sorted by a trimmed, lower-cased key while the stored strings keep their
                // original form. For example, [" b", "A"] becomes ["A", " b"].
                servers = servers.OrderBy(a => a.Trim().ToLower()).ToList();
                MultiAIServerList = new ObservableCollection<string>(servers);
                // An existing selection, such as the server of the entry being edited, is kept.
                // The first sorted server is picked only when nothing is selected.
                if (AIServerSelectedItem == null) AIServerSelectedItem = MultiAIServerList[0];
            }
            else
            {
                MultiAIServerList = new ObservableCollection<string>();
            }
            CanChangeAIServerItem = isChangeItem;
        }
        #endregion

        #region Timer Start  SHow Message Again When Same Action

        /// <summary>
        /// Created at most once. It fires one second after CreateCategoryList runs, and
        /// StartTimeShowMessage stops it on that first tick.
        /// </summary>
        private void InitTimerMessage()
        {
            if (_TimerMessage == null)
            {
                _TimerMessage = new DispatcherTimer();
                _TimerMessage.Tick += StartTimeShowMessage;
                _TimerMessage.Interval = TimeSpan.FromMilliseconds(1000);
                _TimerMessage.Start();
            }
        }

        private void StopTimerMessage()
        {
            if (_TimerMessage != null)
            {
                // Unsubscribing and nulling the field lets a later InitTimerMessage create a fresh
                // timer.
                _TimerMessage.Tick -= StartTimeShowMessage;
                _TimerMessage.Stop();
                _TimerMessage = null;
            }
        }

        private void StartTimeShowMessage(object sender, EventArgs e)
        {
            DispatcherTimer timer = (DispatcherTimer)sender;
            if (timer != null)
            {
                timer.Stop();
                // Warns once if all ten tiles already count as registered, because no more images
                // can be added then.
                var countRegisteredFaceItems = DetectFaceList.Count(a => a.IsRegisteredFaceItem);
                if (countRegisteredFaceItems == 10)
                {
                    MessageBoxHub.ShowDialog(Resources.FaceregisteredAddItemMessageInvalid);
                }
            }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Pads to ten tiles only when upload is enabled and fewer than ten faces exist. One face
        /// gives face, plus and eight empty tiles, ten faces get no plus tile, and with upload
        /// disabled the list holds only the faces.
        /// </summary>
        private void CreateDetectFaceList(List<DetectObject> items)
        {
            if (Utilities.GetEnableUploadphoto() && items.Count < 10)
            {
                items.Add(new DetectObject
                {
                    FaceImage = BaseViewModel.BitmapToImageSource(Resources.PlusIconFaceRegistered),
                    IsPlusIcon = true
                });

                // After the plus tile is added the count is at most ten, so this adds exactly
                // enough empty tiles to reach ten.
                var addEmptyItemCount = 10 - items.Count;
                if (addEmptyItemCount > 0)
                {
                    for (int index = 1; index <= addEmptyItemCount; index++)
                    {
                        items.Add(new DetectObject
                        {
                            IsEmptyIcon = true
                        });
                    }
                }
            }

            DetectFaceList = new ObservableCollection<DetectObject>(items);

            // The gender and matching names come from resources and are matched later by string
            // equality in LoadDataByItem and CreateFaceRegisteredItemRequest. These entries define
            // the only values those methods recognise, and the defaults are Arbitrary and On.
            List<FaceMatchingGenderItem> genderList = new List<FaceMatchingGenderItem>()
            {
                new FaceMatchingGenderItem{ IsChecked = false,  GenderName = Resources.Male},
                new FaceMatchingGenderItem{ IsChecked = false,  GenderName = Resources.Female},
                new FaceMatchingGenderItem{ IsChecked = true,  GenderName = Resources.Arbitrary}
            };
            GenderList = new ObservableCollection<FaceMatchingGenderItem>(genderList);

            List<FaceMatchingMatchingStatusItem> matchingStatusList = new List<FaceMatchingMatchingStatusItem>()
            {
                new FaceMatchingMatchingStatusItem { IsChecked = true, MatchingName = Resources.DisplayTextFaceOn },
                new FaceMatchingMatchingStatusItem { IsChecked = false, MatchingName = Resources.DisplayTextFaceOff }
            };
            MatchingStatusList = new ObservableCollection<FaceMatchingMatchingStatusItem>(matchingStatusList);
        }

        private void SetRepresentiveImage(DetectObject item)
        {
            Base64RepresentativeImage = item.Base64DetectFaceItem;
            HasRepresentiveImage = true;
        }

        public void LoadDataByItem(FaceRegisteredItem item)
        {
            if (item != null)
            {
                // The name setters also recompute save-button visibility, and Age keeps its
                // previous value if the stored text has non-digits.
                LastName = item.LastName;
                FirstName = item.FirstName;
                Age = item.Age;

                string genderTypeChecked = Resources.Arbitrary;
                GenderValue genderValue;
                // The first letter is upper-cased before parsing the enum. For example, "male"
                // becomes "Male" and checks the Male entry, while an unparsed value or any other
                // enum member leaves Arbitrary checked.
                if (Enum.TryParse(Utilities.FirstCharToUpper(item.Gender), out genderValue))
                {
                    switch (genderValue)
                    {
                        case GenderValue.Male:
                            genderTypeChecked = Resources.Male;
                            break;
                        case GenderValue.Female:
                            genderTypeChecked = Resources.Female;
                            break;
                    }
                }
                foreach (var genderItem in GenderList)
                {
                    genderItem.IsChecked = genderItem.GenderName.Equals(genderTypeChecked);
                }

                string matchingStatusTypeChecked = string.Empty;
                // Only "enable" and "disable" are recognised. Any other status leaves every
                // matching entry unchecked.
                switch (item.MatchingStatus)
                {
                    case "enable":
                        matchingStatusTypeChecked = Resources.DisplayTextFaceOn;
                        break;
                    case "disable":
                        matchingStatusTypeChecked = Resources.DisplayTextFaceOff;
                        break;
                }
                foreach (var matchingvalue in MatchingStatusList)
                {
                    matchingvalue.IsChecked = matchingvalue.MatchingName.Equals(matchingStatusTypeChecked);
                }


                Remarks = item.Remarks;
                // Goes through the CategoryName setter, so any list selection is cleared.
                CategoryName = item.Category;
                // The value is parsed as an invariant decimal, rounded to one decimal place away
                // from zero, and then converted by Convert.ToInt32, which rounds halves to even.
                // For example, "72.46" becomes 72.5 and then 72, while "73.5" becomes 74. The
                // result passes through the Similarity setter's 1 to 100 check.
                Similarity = Convert.ToInt32(Math.Round(Convert.ToDecimal(item.Similarity, CultureInfo.InvariantCulture), 1, MidpointRounding.AwayFromZero)).ToString();
                // The stored text is taken as UTC and shown in server time. Text that cannot be
                // parsed leaves the current date unchanged.
                if (!string.IsNullOrEmpty(item.ExpiredDate) && DateTime.TryParse(item.ExpiredDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result))
                {
                    ExpiredDate = Utilities.ConvertUTCTimeToServerTime(result);
                }
                // Depends only on whether the stored text is non-null, independent of whether it
                // parsed above.
                IsExpiredDate = item.ExpiredDate != null;
                // "physical" means the registration is deleted outright. Any other value means
                // matching is only stopped. The two flags are kept opposite, and the request
                // builder maps IsDisableMatching back.
                if ("physical".Equals(item.DeleteType))
                {
                    IsDeleteRegistration = true;
                    IsDisableMatching = false;
                }
                else
                {
                    IsDeleteRegistration = false;
                    IsDisableMatching = true;
                }
            }
        }

        public void CheckTheFaceArea(DetectObject item)
        {
            CheckTheFaceAreaEventHandler?.Invoke(item);
        }

        public void SetSimilarityValue(bool isUpValue)
        {
            if (!string.IsNullOrEmpty(Similarity))
            {
                // Steps by one and rejects results outside 1 to 100. For example, 100 plus one
                // stays 100 and 1 minus one stays 1.
                int tempValue = isUpValue ? Convert.ToInt32(Similarity) + 1 : Convert.ToInt32(Similarity) - 1;
                if (tempValue >= 1 && tempValue <= 100)
                {
                    Similarity = tempValue.ToString();
                }
            }
        }

        /// <summary>
        /// Makes the tile the representative and marks it registered, so a newly detected face
        /// becomes part of the stored set.
        /// </summary>
        public void SetAsRePresentativeFaceImage(DetectObject detectFaceItem)
        {
            Base64RepresentativeImage = detectFaceItem.Base64DetectFaceItem;
            detectFaceItem.IsRepresentiveImage = true;
            detectFaceItem.IsRegisteredFaceItem = true;
            // Counted after the flag above is set, so choosing a new face as representative can
            // raise the count to two and enable deletion on every face.
            var countRegisteredFaceItems = DetectFaceList.Count(a => a.IsRegisteredFaceItem);
            foreach (DetectObject item in DetectFaceList)
            {
                if (item.IsDetectFaceItem)
                {
                    // Other tiles are cleared by comparing image strings, so a tile with identical
                    // image data also stays marked.
                    if (!item.Base64DetectFaceItem.Equals(detectFaceItem.Base64DetectFaceItem))
                    {
                        item.IsRepresentiveImage = false;
                    }

                    if (countRegisteredFaceItems > 1)
                    {
                        item.IsShowDetleteFaceMenuItem = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a tile and, when upload is enabled, appends a tile to keep ten. The plus tile is
        /// re-added at the end if none remains, and otherwise an empty tile is added. Then it
        /// re-chooses the representative and recomputes the flags.
        /// </summary>
        public void DeleteFaceImage(DetectObject item)
        {
            if (DetectFaceList != null)
            {
                int itemIndex = DetectFaceList.ToList().FindIndex(a => a.Equals(item));
                if (itemIndex >= 0 && itemIndex <= DetectFaceList.Count - 1)
                {
                    DetectFaceList.RemoveAt(itemIndex);
                    if (Utilities.GetEnableUploadphoto())
                    {
                        DetectObject detectObject = DetectFaceList.FirstOrDefault(a => !a.IsDetectFaceItem && a.IsPlusIcon);
                        if (detectObject == null)
                        {
                            DetectFaceList.Add(new DetectObject
                            {
                                FaceImage = BaseViewModel.BitmapToImageSource(Resources.PlusIconFaceRegistered),
                                IsPlusIcon = true
                            });
                            // Example: ten faces, delete one, giving nine faces and a plus tile at
                            // index 9, so _InsertIndex becomes 9.
                            _InsertIndex = DetectFaceList.Count - 1;
                        }
                        else
                        {
                            DetectFaceList.Add(new DetectObject
                            {
                                IsEmptyIcon = true
                            });

                            // Example: [f1, f2, plus, 7 empty], delete f1, giving [f2, plus, 8
                            // empty] with the plus tile at index 1, so the next insert lands right
                            // after the remaining faces.
                            int plusIndex = DetectFaceList.ToList().FindIndex(a => !a.IsDetectFaceItem && a.IsPlusIcon);
                            if (plusIndex != -1)
                            {
                                _InsertIndex = plusIndex;
                            }
                        }
                    }
                    // Registered tiles that remain. In edit mode they decide whether the
                    // representative may still be deleted.
                    var itemList = DetectFaceList.Where(a => a.IsRegisteredFaceItem).ToList();

                    var itemDetectFaceList = DetectFaceList.Where(a => a.IsDetectFaceItem).ToList();

                    if (itemDetectFaceList != null)
                    {
                        var firstFaceDetectItem = itemDetectFaceList.FirstOrDefault();
                        if (firstFaceDetectItem != null)
                        {
                            int indexSelected = -1;
                            // If the deleted tile was the representative, the first remaining face
                            // takes over, and its index is found by matching image strings.
                            if (!itemDetectFaceList.Any(a => a.IsRepresentiveImage))
                            {
                                Base64RepresentativeImage = firstFaceDetectItem.Base64DetectFaceItem;
                                indexSelected = DetectFaceList.ToList().FindIndex(a => a.Base64DetectFaceItem.Equals(Base64RepresentativeImage));
                            }
                            else
                            {
                                indexSelected = DetectFaceList.ToList().FindIndex(a => a.IsRepresentiveImage);
                            }
                            if (indexSelected > -1)
                            {
                                // New mode always allows deleting the representative. Edit mode
                                // allows it only while more than one registered image remains.
                                if (_IsNewFaceRegistered)
                                {
                                    DetectFaceList[indexSelected].IsShowDetleteFaceMenuItem = true;
                                }
                                else
                                {
                                    DetectFaceList[indexSelected].IsShowDetleteFaceMenuItem = itemList != null && itemList.Count > 1;
                                }

                                DetectFaceList[indexSelected].IsRepresentiveImage = true;
                            }
                        }
                        else
                        {
                            // No faces remain, so the default icon is shown and
                            // HasRepresentiveImage becomes false below.
                            Base64RepresentativeImage = BaseViewModel.ConvertBitmapToBase64(Resources.RepresentiveIconDefault);
                        }
                    }

                    HasRepresentiveImage = DetectFaceList.Any(a => a.IsRepresentiveImage);

                    // Visible only when all ten tiles are plus or empty, which means no face
                    // remains. With upload disabled the list has no such tiles, so this stays
                    // false.
                    IsVisibleUploadButton = DetectFaceList.Where(a => a.IsEmptyIcon || a.IsPlusIcon).ToList().Count == 10;

                    IsFullPhotoUpload = DetectFaceList.Where(a => string.IsNullOrEmpty(a.Base64DetectFaceItem)).ToList().Count == 0;
                }
            }
        }
        #endregion

        #region Hepler
        private void ChangeSliderValue(int value)
        {
            // Writes the backing field so that the SliderValue setter does not run and write the
            // similarity back again.
            _SliderValue = value;
            OnPropertyChanged("SliderValue");
        }

        private void ChangeSimilarityValue(int value)
        {
            // Writes the backing field so that a slider move skips the Similarity setter's message
            // boxes.
            _Similarity = value.ToString();
            OnPropertyChanged("Similarity");
        }

        /// <summary>
        /// Callback from the open-file flow. It replaces the tile at _InsertIndex with the supplied
        /// face and turns the next tile into the plus tile. For example, [f1, plus, 8 empty] with
        /// index 1 becomes [f1, new, plus, 7 empty] with index 2. Nothing is inserted when the
        /// index is -1.
        /// </summary>
        public void InsertImageIntoDetectImageList(DetectObject itemDetectFace)
        {
            if (DetectFaceList != null && itemDetectFace != null)
            {
                // An index above ten resets to 0 and inserts nothing on this call.
                if (_InsertIndex > 10)
                {
                    _InsertIndex = 0;
                }
                else
                {
                    var hasRepresentiveImage = DetectFaceList.Any(a => a.IsRepresentiveImage);
                    // Only in new mode does the first image inserted without a representative
                    // become the representative. Edit mode waits for an explicit choice.
                    if (hasRepresentiveImage == false && _IsNewFaceRegistered == true)
                    {
                        Base64RepresentativeImage = itemDetectFace.Base64DetectFaceItem;
                    }
                    if (_InsertIndex != -1)
                    {
                        DetectFaceList[_InsertIndex] = itemDetectFace;
                        DetectFaceList[_InsertIndex].IsPlusIcon = false;
                        DetectFaceList[_InsertIndex].IsEmptyIcon = false;
                        DetectFaceList[_InsertIndex].IsDetectFaceItem = true;
                        DetectFaceList[_InsertIndex].IsShowDetleteFaceMenuItem = true;

                        // Flags are re-synchronised only when the inserted image is the
                        // representative, and they are matched by image string.
                        if (Base64RepresentativeImage.Equals(DetectFaceList[_InsertIndex].Base64DetectFaceItem))
                        {
                            foreach (DetectObject item in DetectFaceList.Where(a => a.IsDetectFaceItem).ToList())
                            {
                                item.IsRepresentiveImage = item.Base64DetectFaceItem.Equals(Base64RepresentativeImage);
                            }
                        }

                        // At index 9 no tile follows, so no plus tile is added and _InsertIndex
                        // stays 9.
                        if (_InsertIndex + 1 < 10)
                        {
                            DetectFaceList[_InsertIndex + 1].FaceImage = BaseViewModel.BitmapToImageSource(Resources.PlusIconFaceRegistered);
                            DetectFaceList[_InsertIndex + 1].Base64DetectFaceItem = string.Empty;
                            DetectFaceList[_InsertIndex + 1].IsPlusIcon = true;
                            DetectFaceList[_InsertIndex + 1].IsEmptyIcon = false;
                            _InsertIndex = _InsertIndex + 1;
                        }

                        HasRepresentiveImage = DetectFaceList.Any(a => a.IsRepresentiveImage);

                        IsVisibleUploadButton = DetectFaceList.Where(a => a.IsEmptyIcon || a.IsPlusIcon).ToList().Count == 10;
                        IsFullPhotoUpload = DetectFaceList.Where(a => string.IsNullOrEmpty(a.Base64DetectFaceItem)).ToList().Count == 0;
                    }
                }
            }
        }

        /// <summary>
        /// Empty input always passes. The limits are 50 characters for the name, 100 for remarks
        /// and 50 for the category, and any other property passes. For example, a 51-character name
        /// shows the message without waiting for it and returns false.
        /// </summary>
        public bool ValidateInformationInput(PeopleWatchlistProperties propertyNameChange, string value)
        {
            string message = string.Empty;

            if (string.IsNullOrEmpty(value)) return true;

            switch (propertyNameChange)
            {
                case PeopleWatchlistProperties.WatchlistName:
                    if (value.Length > 50)
                    {
                        message = Resources.NameConditonSearchInvalidMessage;
                    }
                    break;

                case PeopleWatchlistProperties.Remarks:
                    if (value.Length > 100)
                    {
                        message = Resources.RemarkConditionSearchInvalidMsg;
                    }
                    break;

                case PeopleWatchlistProperties.Category:
                    if (value.Length > 50)
                    {
                        message = Resources.CategoryConditionSearchInvalidMsg;
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(message))
            {
                MessageBoxHub.ShowMessageBoxAsync(message, string.Empty, MessageLayoutType.OKLayout);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns whether the save succeeded, together with the category that was sent. It sends
        /// an update when an id exists and a new registration otherwise. A timeout, a null request
        /// or an exception all give (false, newCategory) without a specific message, so the
        /// caller's generic failure dialog appears.
        /// </summary>
        public async Task<Tuple<bool, string>> SaveDataChanged(string newCategory)
        {
            try
            {
                List<DetectObject> faceDetectList = DetectFaceList.Where(a => a.IsDetectFaceItem).ToList();
                if (faceDetectList != null)
                {
                    var errorMessage = string.Empty;
                    // With no server chosen nothing is sent. The specific message is shown and the
                    // generic one is suppressed.
                    if (string.IsNullOrWhiteSpace(_AIServerSelectedItem))
                    {
                        errorMessage = Resources.ServerNameInvalid;
                        MessageBoxHub.ShowDialog(errorMessage);
                        _IsShowFailedMesssage = false;
                        return new Tuple<bool, string>(false, newCategory);
                    }

                    SetMatchingRequests itemRequest = new SetMatchingRequests
                    {
                        SectionFace = CreateFaceRegisteredItemRequest(),
                    };

                    // A null request means the builder hit an exception. Nothing is sent and no
                    // error text is set.
                    if (itemRequest.SectionFace != null)
                    {
                        SetMatchingResponse response = null;
                        if (!string.IsNullOrEmpty(_MatchingListId))
                        {
                            // The id correlates the queued message with the response picked up by
                            // GetProgressingMessage.
                            Guid messageId = Guid.NewGuid();
                            // Communication mode 2 routes the request through the relay message
                            // queue. Every other mode calls RequestApi directly and awaits the
                            // reply.
                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage iagMessage = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "UpdateMatchingListAsync",
                                    MatchingListId = _MatchingListId,
                                    Request = itemRequest,
                                    ServerName = _AIServerSelectedItem
                                };
                                DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                // Blocks this thread for up to 1800 time units while the relay
                                // answers; the response is then read back by message id, and the
                                // message leaves DraroDexFactory.DraroDexMessage only when a
                                // response arrived, so a timed-out message stays in that
                                // collection.
                                Utilities.WaitForReceiveRespone(iagMessage, 1800);
                                iAGMessage progressingMessage= Utilities.GetProgressingMessage(messageId);
                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    // The relayed response arrives as an object whose string form
                                    // is the JSON of a SetMatchingResponse.
                                    response = JsonConvert.DeserializeObject<SetMatchingResponse>(progressingMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                }
                            }
                            else
                            {
                                response = await RequestApi.GetInstance().UpdateMatchingListAsync(itemRequest, _MatchingListId, _AIServerSelectedItem);
                            }

                        }
                        else
                        {
                            Guid messageId = Guid.NewGuid();
                            if (Utilities.GetNetworkCommunicationMode() == 2)
                            {
                                iAGMessage iagMessage = new iAGMessage
                                {
                                    MessageId = messageId,
                                    ApiName = "SetMatchingListAsync",
                                    Request = itemRequest,
                                    ServerName = _AIServerSelectedItem
                                };
                                DraroDexFactory.DraroDexMessage.Add(iagMessage);
                                DraroDexFactory.SendRequestTo3rdServerCB(iagMessage);
                                // Same wait-and-poll sequence as the update path: add to
                                // DraroDexFactory.DraroDexMessage, send, wait up to 1800, read
                                // back by messageId, remove only when a response is present.
                                Utilities.WaitForReceiveRespone(iagMessage, 1800);
                                
                                iAGMessage progressingMessage = Utilities.GetProgressingMessage(messageId);
                                if (progressingMessage != null && progressingMessage.Response != null)
                                {
                                    response = JsonConvert.DeserializeObject<SetMatchingResponse>(progressingMessage.Response.ToString());
                                    DraroDexFactory.DraroDexMessage.Remove(iagMessage);
                                }
                            }
                            else
                            {
                                response = await RequestApi.GetInstance().SetMatchingListAsync(itemRequest, _AIServerSelectedItem);
                            }
                        }

                        if (response != null && response.StatusBody != null)
                        {
                            // Raised before the status is checked, so listeners refresh even when
                            // the server rejected the save.
                            OnFaceWatchlistDataChanged?.Invoke(response.ResultBody.MatchingListID, _AIServerSelectedItem);
                            if ("true".Equals(response.StatusBody.Status))
                            {
                                // The category reported back is the one in the request, which may
                                // be null when none was chosen.
                                newCategory = itemRequest.SectionFace.Category;
                                return new Tuple<bool, string>(true, newCategory);
                            }
                            else if (response.StatusBody.Details != null)
                            {
                                // errorMessage is overwritten for each detail, so only the last
                                // detail's text is shown.
                                foreach (ItemDetails itemDetail in response.StatusBody.Details)
                                {
                                    switch (itemDetail.Code)
                                    {
                                        // These three codes share one two-line message built from
                                        // resources.
                                        case "X0001":
                                        case "00002":
                                        case "S0013":
                                            errorMessage = $"{Resources.FaceRegisteredInvalidMessage1}{Environment.NewLine}{Resources.FaceRegisteredInvalidMessage2}";
                                            break;

                                        default:
                                            // The message text is preferred, with the code
                                            // appended in parentheses when present. Otherwise the
                                            // resource text is used after its encoded "&amp;#10;"
                                            // is turned into a newline.
                                            errorMessage = !string.IsNullOrEmpty(itemDetail.Message) ?
                                                (!string.IsNullOrEmpty(itemDetail.Code) ? itemDetail.Message + " (" + itemDetail.Code + ")" : itemDetail.Message) :
                                                Resources.CameraAppNotSupportError.Replace("&amp;#10;", Environment.NewLine);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        MessageBoxHub.ShowDialog(errorMessage);
                        _IsShowFailedMesssage = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. _IsShowFailedMesssage stays true, so the caller
                // shows the generic failure dialog.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return new Tuple<bool, string>(false, newCategory);
        }

        /// <summary>
        /// Maps the form into a SectionFaceSetRequest. It returns null when any step throws.
        /// </summary>
        private SectionFaceSetRequest CreateFaceRegisteredItemRequest()
        {
            SectionFaceSetRequest itemRequest = null;
            try
            {
                var detectFaceItems = DetectFaceList.Where(a => a.IsDetectFaceItem).ToList();
                if (detectFaceItems != null)
                {
                    itemRequest = new SectionFaceSetRequest();
                    foreach (DetectObject itemDetectFace in detectFaceItems)
                    {
                        // Stored images keep their ImageId. New faces get a fresh GUID, so the
                        // server can tell them apart.
                        ImageIDListRequest item = new ImageIDListRequest
                        {
                            ImageId = !string.IsNullOrEmpty(itemDetectFace.ImageId) ? itemDetectFace.ImageId : Guid.NewGuid().ToString()
                        };
                        if (itemDetectFace.IsRepresentiveImage)
                        {
                            item.ImageRepresentive = "yes";
                        }
                        item.Image = itemDetectFace.Base64DetectFaceItem;
                        itemRequest.ImageIDList.Add(item);
                    }

                    itemRequest.MatchingListId = _MatchingListId;
                    // New entries get a generated id. An empty string is sent unchanged.
                    if (itemRequest.MatchingListId == null)
                    {
                        itemRequest.MatchingListId = Guid.NewGuid().ToString();
                    }
                    if (IsExpiredDate)
                    {
                        // Sent only when expiry is on. Server time is converted to UTC and
                        // formatted invariantly, for example "2030-01-31 18:00".
                        itemRequest.ExpireDate = Utilities.ConvertServerTimeToUTCTime(ExpiredDate).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    }

                    string deleteType = "physical";
                    if (IsDisableMatching)
                    {
                        deleteType = "stop-matching";
                    }
                    itemRequest.DeleteType = deleteType;

                    if (!string.IsNullOrWhiteSpace(FirstName))
                    {
                        itemRequest.FirstName = FirstName.Trim();
                    }

                    if (!string.IsNullOrWhiteSpace(LastName))
                    {
                        itemRequest.LastName = LastName.Trim();
                    }

                    // Age is sent only when the face attribute settings show it. Blank or
                    // whitespace text is omitted.
                    if (!string.IsNullOrWhiteSpace(Age) && IsVisibleAge)
                    {
                        itemRequest.Age = Age.Trim();
                    }

                    // Defaults to "unknown". It stays that way when gender is hidden or Arbitrary
                    // is checked, and otherwise becomes "male" or "female".
                    string genderValue = GenderValue.Unknown.ToString().ToLower();
                    if (IsVisibleGender)
                    {
                        var genderItemChecked = GenderList.FirstOrDefault(a => a.IsChecked);
                        if (genderItemChecked != null)
                        {
                            if (genderItemChecked.GenderName == Resources.Male)
                            {
                                genderValue = GenderValue.Male.ToString().ToLower();
                            }
                            else if (genderItemChecked.GenderName == Resources.Female)
                            {
                                genderValue = GenderValue.Female.ToString().ToLower();
                            }
                        }
                    }

                    // Stays empty when no matching entry is checked, for example after
                    // LoadDataByItem read a status other than "enable" or "disable".
                    string matchingState = string.Empty;
                    var matchingStateItemChecked = MatchingStatusList.FirstOrDefault(a => a.IsChecked);
                    if (matchingStateItemChecked != null)
                    {
                        if (matchingStateItemChecked.MatchingName == Resources.DisplayTextFaceOn)
                        {
                            matchingState = "enable";
                        }
                        else if (matchingStateItemChecked.MatchingName == Resources.DisplayTextFaceOff)
                        {
                            matchingState = "disable";
                        }
                    }

                    itemRequest.Gender = genderValue;
                    itemRequest.MatchingStatus = matchingState;

                    if (!string.IsNullOrWhiteSpace(Remarks))
                    {
                        itemRequest.Remarks = Remarks.Trim();
                    }

                    // Sent as the stored string, which the Similarity setter or slider keeps
                    // between 1 and 100.
                    itemRequest.Similarity = Similarity;

                    // A typed name takes priority. The list entry is used only when no name was
                    // typed, and because the setters clear each other, at most one of them is
                    // normally set.
                    if (!string.IsNullOrWhiteSpace(CategoryName))
                    {
                        itemRequest.Category = CategoryName.Trim();
                    }
                    else
                    {
                        if (CategoryItemSelected != -1)
                        {
                            //CategoryItemSelected: start from index = 0
                            var category = CategoryList[CategoryItemSelected];
                            itemRequest.Category = category;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                itemRequest = null;
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return itemRequest;
        }

        private void ChangedNameCategory()
        {
            _CategoryName = string.Empty;
            OnPropertyChanged("CategoryName");
        }

        private void ChangedSelectionCategory()
        {
            _CategoryItemSelected = -1;
            OnPropertyChanged("CategoryItemSelected");
        }

        /// <summary>
        /// Save is offered only with a representative image and at least one non-blank name. For
        /// example, first name "  " with last name "Lee" and a representative image shows the
        /// button.
        /// </summary>
        private void AllowSaveFaceRegistered()
        {
            IsVisibleSaveButton = HasRepresentiveImage
                                    && (!string.IsNullOrWhiteSpace(FirstName)
                                    || !string.IsNullOrWhiteSpace(LastName));
        }
        #endregion

        #region Function
        private void CloseWindow(object param)
        {
            // The command parameter must be the Window, otherwise the cast throws.
            Window wd = (Window)param;
            wd.Close();
        }

        private void MaximizeWindow(object param)
        {
            Window wd = (Window)param;
            wd.WindowState = WindowState.Maximized;
            IsVisibleRestore = true;
            IsVisibleMaximize = false;
        }

        private void MinimizeWindow(object param)
        {
            Window wd = (Window)param;
            wd.WindowState = WindowState.Minimized;
        }

        private void RestoreWindow(object param)
        {
            Window wd = (Window)param;
            wd.WindowState = WindowState.Normal;
            IsVisibleRestore = false;
            IsVisibleMaximize = true;
        }

        private void OnMouseLeftButtonDown(object param)
        {
            // Expects an ObjectEventParameter carrying MouseButtonEventArgs and the Window. A
            // single click drags the window and a double click toggles maximized, keeping the
            // restore and maximize buttons consistent.
            ObjectEventParameter objParameter = (ObjectEventParameter)param;
            System.Windows.Input.MouseButtonEventArgs e = (System.Windows.Input.MouseButtonEventArgs)objParameter.EventArgs;
            Window wd = (Window)objParameter.Param;
            if (e.ClickCount == 1)
            {
                wd.DragMove();
            }
            else if (e.ClickCount == 2)
            {
                if (wd.WindowState == WindowState.Maximized)
                {
                    wd.WindowState = WindowState.Normal;
                    IsVisibleRestore = false;
                    IsVisibleMaximize = true;
                }
                else
                {
                    wd.WindowState = WindowState.Maximized;
                    IsVisibleRestore = true;
                    IsVisibleMaximize = false;
                }
            }
        }

        private void OnTitleMouseLeftButtonDown(object param)
        {
            if ((param as ObjectEventParameter)?.Param is DependencyObject contextMenuU)
            {
                Window wdOwner = Window.GetWindow(contextMenuU);
                if (wdOwner != null)
                {
                    try
                    {
                        // WPF's DragMove throws when the left button is no longer down, so that
                        // case is ignored.
                        wdOwner.DragMove();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
        }

        private async Task SaveRegisteredFace(object param)
        {
            // The flag is reset before each attempt, so only a specific error shown during this
            // save suppresses the generic failure dialog.
            IsProgress = true;
            _IsShowFailedMesssage = true;
            var newCategory = string.Empty;
            var result = await SaveDataChanged(newCategory);
            newCategory = result.Item2;
            if (result.Item1)
            {
                if (!string.IsNullOrEmpty(_CurrentMatchingListID))
                {
                    OnHandleUpdateFaceRegisteredItem?.Invoke(_CurrentMatchingListID);
                }

                if (!string.IsNullOrEmpty(newCategory))
                {
                    OnHandleUpdateCategoryList?.Invoke(newCategory);
                    // Categories are reloaded for the current server, so a newly typed category
                    // appears in later lists.
                    AIPluginViewModel.RefreshFaceCategories(AIServerSelectedItem);
                }
            }
            IsProgress = false;
            if (result.Item1)
            {
                // The window closes before the success dialog is shown.
                Window window = (Window)param;
                window.Close();
                MessageBoxHub.ShowDialog(Resources.SaveFaceWatchlistSuccess, string.Empty, MessageLayoutType.OKLayout, string.Empty, !result.Item1);
            }
            else if (_IsShowFailedMesssage)
            {
                MessageBoxHub.ShowDialog(Resources.SaveFaceWatchlistFailure, string.Empty, MessageLayoutType.OKLayout, string.Empty, !result.Item1);
            }
        }

        private void PreviewTextInput(object param)
        {
            TextCompositionEventArgs eObj = (TextCompositionEventArgs)param;
            // Marking non-digit input as handled stops it reaching the text box. This matches the
            // all-digit rule in the Age setter.
            eObj.Handled = Regex.IsMatch(eObj.Text, @"[^0-9]+");
        }

        private void SetAsRepresentive(object param)
        {
            MenuItem menuItem = (MenuItem)param;
            if (menuItem != null)
            {
                if (menuItem.DataContext is DetectObject detectFaceItem)
                {
                    // Placeholder tiles without image data cannot become the representative.
                    if (detectFaceItem != null && !string.IsNullOrEmpty(detectFaceItem.Base64DetectFaceItem))
                    {
                        SetAsRePresentativeFaceImage(detectFaceItem);
                    }
                }
            }
        }

        private void DeleteFaceDetect(object param)
        {
            MenuItem menuItem = (MenuItem)param;
            if (menuItem != null)
            {
                if (menuItem.DataContext is DetectObject detectFaceItem)
                {
                    if (detectFaceItem != null)
                    {
                        DeleteFaceImage(detectFaceItem);
                    }
                }
            }
        }

        private void CheckTheFaceArea(object param)
        {
            MenuItem menuItem = (MenuItem)param;
            if (menuItem != null)
            {
                if (menuItem.DataContext is DetectObject detectFaceItem)
                {
                    if (detectFaceItem != null)
                    {
                        CheckTheFaceArea(detectFaceItem);
                    }
                }
            }
        }

        private void FaceImagePreviewMouseLeftButtonUp(object param)
        {
            OpenDialogWindow();
        }

        public void OpenDialogWindow()
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog
            {
                InitialDirectory = @"C:\",
                Filter = "Image Files (*.bmp;*.jpg;*.jpeg,*.png)|*.BMP;*.JPG;*.JPEG;*.PNG"
            };
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Nothing happens unless a handler is attached, because this method does not load
                // the file itself.
                OpenDialogWindowEventHandler?.Invoke(fileDialog.FileName, InsertImageIntoDetectImageList);
            }
        }

        public void GetFaceAttributeSetting()
        {
            try
            {
                // With no settings, IsVisibleAge and IsVisibleGender keep their initial true
                // values.
                if (AIPluginViewModel.AttributeSettings == null || AIPluginViewModel.AttributeSettings.Count == 0)
                {
                    return;
                }
                // Only settings whose Type is 1 are considered. Age or gender is shown only when a
                // checked entry with that exact lower-case name exists.
                var faceSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type == 1).ToList();
                IsVisibleAge = faceSettings.Any(x => x.IsChecked && "age".Equals(x.Name));
                IsVisibleGender = faceSettings.Any(x => x.IsChecked && "gender".Equals(x.Name));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void RefreshFaceCategories()
        {
            if (!string.IsNullOrEmpty(AIServerSelectedItem))
            {
                AIPluginViewModel.RefreshFaceCategories(AIServerSelectedItem);
                // Copies AIPluginViewModel.FaceCategories into a new collection right after the
                // refresh call for the selected server.
                CategoryList = new ObservableCollection<string>(AIPluginViewModel.FaceCategories);
            }
        }

        private void OnToggleExpiredDate(object param)
        {
            // Goes through the IsExpiredDate setter, so turning expiry on fills in a default date
            // when none is set.
            IsExpiredDate = !IsExpiredDate;
        }
        #endregion
    }
}
