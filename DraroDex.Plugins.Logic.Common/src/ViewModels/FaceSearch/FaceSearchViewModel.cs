/*
 * Holds the state of a face filter with two tabs: tab 0 searches by a chosen watchlist entry and
 * tab 1 by an uploaded photo, each with its own similarity value. Each similarity is kept twice,
 * as text for an input box and as an integer slider. The setters keep the two in step, and typed
 * text moves the slider within 1 to 100 and sets an invalid flag when out of range.
 * SetParameterRequestSearch copies the active tab's values into a ThumbnailSearchRequest,
 * AddNewPresetFaceSearch saves them into a UserPresetData and RestorePresetFaceSearch reads them
 * back. InitFaceSearchImage attaches the handler that receives watchlist picks from
 * ConditionSearchModel, and Dispose releases the child view models.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch
{
    [Serializable]
    public class FaceSearchViewModel : ParentFilterControlViewModel
    {
        /// <summary>
        /// Raised by GetServerSupportFace with the Face system type; whatever list the subscriber
        /// leaves in the ref argument is what that method returns.
        /// </summary>
        public event OnHandleGetAIServersByTypeEventHandler OnHandleGetAIServersByType;

        /// <summary>
        /// The list is passed by ref, so a handler can assign a new list as well as add to the one
        /// it is given.
        /// </summary>
        public delegate void OnHandleGetAIServersByTypeEventHandler(ref List<string> servers, Constants.SystemType systemType);

        /// <summary>
        /// Raised with false and the FaceSearch item type when the pointer leaves the popup.
        /// </summary>
        public delegate void OnHandleLoadBorderBrushEventHandler(bool isOpenPoup, Constants.FilterSearchItemType filterControl);
        public event OnHandleLoadBorderBrushEventHandler OnHandleLoadBorderBrush;
        #region ICommand

        /// <summary>
        /// Both commands are built in the constructor with a can-execute predicate that always
        /// returns true, and both are set to null when the view model is disposed.
        /// </summary>
        public ICommand FaceSearchPopupMouseLeaveCommand { get; set; }
        public ICommand FaceSearchPopupKeyDownCommand { get; set; }

        #endregion

        #region Public property

        private Border _borderTitle;
        private bool _IsFilterByWatchlist;
        private bool _IsFilterByPhoto;
        private BitmapImage _WatchlistImage;
        private BitmapImage _PhotoUpload;
        private bool _IsOpenFaceSearchPopup;
        private int _SelectedTab;
        private int _SliderPhotoValue;
        private int _SliderWatchlistValue;
        private string _PhotoSimilarity;
        private string _WatchlistSimilarity;
        /// <summary>
        /// Created together with the view model; ReleaseMemoryObjectModel disposes it and then sets
        /// it to null.
        /// </summary>
        private NewRegistrationViewModel _RegistrationViewModel = new NewRegistrationViewModel();


        /// <summary>
        /// Set by OnFaceFilter; together with IsFilterByPhoto it records which tab was last applied
        /// as a filter.
        /// </summary>
        public bool IsFilterByWatchlist
        {
            get
            {
                return _IsFilterByWatchlist;
            }
            set
            {
                _IsFilterByWatchlist = value;
                OnPropertyChanged("IsFilterByWatchlist");
            }
        }

        public bool IsFilterByPhoto
        {
            get
            {
                return _IsFilterByPhoto;
            }
            set
            {
                _IsFilterByPhoto = value;
                OnPropertyChanged("IsFilterByPhoto");
            }
        }

        public BitmapImage WatchlistImage
        {
            get
            {
                return _WatchlistImage;
            }
            set
            {
                _WatchlistImage = value;
                OnPropertyChanged("WatchlistImage");
            }
        }

        public BitmapImage PhotoUpload
        {
            get
            {
                return _PhotoUpload;
            }
            set
            {
                _PhotoUpload = value;
                OnPropertyChanged("PhotoUpload");
            }
        }

        public NewRegistrationViewModel RegistrationViewModel
        {
            get { return _RegistrationViewModel; }
            set
            {
                _RegistrationViewModel = value;
                OnPropertyChanged("RegistrationViewModel");
            }
        }

        public bool IsOpenFaceSearchPopup
        {
            get
            {
                return _IsOpenFaceSearchPopup;
            }
            set
            {
                _IsOpenFaceSearchPopup = value;
                OnPropertyChanged("IsOpenFaceSearchPopup");
            }
        }

        /// <summary>
        /// 0 is the watchlist tab and 1 is the photo tab in OnFaceFilter, SetParameterRequestSearch
        /// and the preset methods; any other value matches no case in their switches.
        /// </summary>
        public int SelectedTab
        {
            get
            {
                return _SelectedTab;
            }
            set
            {
                _SelectedTab = value;
                OnPropertyChanged("SelectedTab");
                // Runs after every assignment, even when the value is unchanged, because the
                // setter does no equality check.
                OnHandleFilterItemSelectionChanged();
            }
        }

        /// <summary>
        /// Starts true, so a new instance reports no uploaded photo; like IsWatchlistEmpty, its
        /// setter also calls OnHandleFilterItemSelectionChanged.
        /// </summary>
        private bool _IsPhotoUploadEmpty = true;

        public bool IsPhotoUploadEmpty
        {
            get { return _IsPhotoUploadEmpty; }
            set
            {
                _IsPhotoUploadEmpty = value;
                OnPropertyChanged("IsPhotoUploadEmpty");
                OnHandleFilterItemSelectionChanged();
            }
        }

        private bool _IsWatchlistEmpty = true;

        public bool IsWatchlistEmpty
        {
            get { return _IsWatchlistEmpty; }
            set
            {
                _IsWatchlistEmpty = value;
                OnPropertyChanged("IsWatchlistEmpty");
                OnHandleFilterItemSelectionChanged();
            }
        }

        /// <summary>
        /// The slider setter writes the text backing field directly. For example, 70 makes
        /// PhotoSimilarity "70" without running its parsing setter, so IsInvalidPhotoSimilarity
        /// keeps its current value. The value is not clamped here.
        /// </summary>
        public int SliderPhotoValue
        {
            get { return _SliderPhotoValue; }
            set
            {
                _SliderPhotoValue = value;
                OnPropertyChanged("SliderPhotoValue");
                PhotoUploadSimilarityValueChanged(_SliderPhotoValue);
            }
        }

        public int SliderWatchlistValue
        {
            get { return _SliderWatchlistValue; }
            set
            {
                _SliderWatchlistValue = value;
                OnPropertyChanged("SliderWatchlistValue");
                WatchlistSimilarityValueChanged(_SliderWatchlistValue);
            }
        }

        /// <summary>
        /// Text side of the photo similarity. Text that parses to a number from 1 to 100 moves the
        /// slider to that number and clears the invalid flag. Any other text sets the flag and
        /// moves the slider to the nearer bound: for example, "150" puts the slider at 100 while
        /// the text stays "150".
        /// </summary>
        public string PhotoSimilarity
        {
            get { return _PhotoSimilarity; }
            set
            {
                _PhotoSimilarity = value;
                int similarity;
                if (int.TryParse(value, out similarity) && similarity > 0 && similarity <= 100)
                {
                    // Writes the slider's backing field rather than SliderPhotoValue, because that
                    // setter would overwrite the typed text with the slider number.
                    SliderPhotoUploadValueChanged(similarity);
                    // This goes through IsInvalidPhotoSimilarity's setter, which may rewrite the
                    // text. For example, "050" parses to 50 but differs from "50", so the text
                    // becomes "50"; that nested assignment then finds "50" equal to the slider and
                    // stops.
                    IsInvalidPhotoSimilarity = false;
                }
                else
                {
                    // When parsing fails, similarity is 0, so this branch moves the slider to 1.
                    if (similarity > 100)
                        SliderPhotoUploadValueChanged(100);
                    if (similarity <= 0)
                        SliderPhotoUploadValueChanged(1);
                    IsInvalidPhotoSimilarity = true;
                }
                // The getter now returns whatever the nested assignment left in the field, for
                // example "50" after the input "050".
                OnPropertyChanged("PhotoSimilarity");
            }
        }

        private bool _IsInvalidPhotoSimilarity = false;

        /// <summary>
        /// Setting it to false copies the slider value back into the text whenever the text does
        /// not parse or does not match the slider; for example, "abc" with the slider at 1 becomes
        /// "1". Setting it to true changes only the flag.
        /// </summary>
        public bool IsInvalidPhotoSimilarity
        {
            get { return _IsInvalidPhotoSimilarity; }
            set
            {
                _IsInvalidPhotoSimilarity = value;
                OnPropertyChanged("IsInvalidPhotoSimilarity");
                int similarity;
                if (!value && (!int.TryParse(_PhotoSimilarity, out similarity) || _PhotoSimilarity != _SliderPhotoValue.ToString())) //Case invalid -> valid => gán lại giá trị hợp lệ
                {
                    PhotoSimilarity = _SliderPhotoValue.ToString();
                }
            }
        }
        /// <summary>
        /// Uses the same parsing, clamping and flag rules as PhotoSimilarity, applied to the
        /// watchlist text and slider.
        /// </summary>
        public string WatchlistSimilarity
        {
            get { return _WatchlistSimilarity; }
            set
            {
                _WatchlistSimilarity = value;
                int similarity;
                if (int.TryParse(value, out similarity) && similarity > 0 && similarity <= 100)
                {
                    SliderWatchlistValueChanged(similarity);
                    IsInvalidWatchlistSimilarity = false;
                }
                else
                {
                    if (similarity > 100)
                        SliderWatchlistValueChanged(100);
                    if (similarity <= 0)
                        SliderWatchlistValueChanged(1);
                    IsInvalidWatchlistSimilarity = true;
                }
                OnPropertyChanged("WatchlistSimilarity");
            }
        }

        private bool _IsInvalidWatchlistSimilarity = false;

        public bool IsInvalidWatchlistSimilarity
        {
            get { return _IsInvalidWatchlistSimilarity; }
            set
            {
                _IsInvalidWatchlistSimilarity = value;
                OnPropertyChanged("IsInvalidWatchlistSimilarity");
                int similarity;
                if (!value && (!int.TryParse(_WatchlistSimilarity, out similarity) || _WatchlistSimilarity != _SliderWatchlistValue.ToString())) //Case invalid -> valid => gán lại giá trị hợp lệ
                {
                    WatchlistSimilarity = _SliderWatchlistValue.ToString();
                }
            }
        }
        /// <summary>
        /// Read from Utilities again on each get and never announced through OnPropertyChanged, so
        /// bindings see a change only when they read it again.
        /// </summary>
        public bool IsEnableUploadPhotoControl
        {
            get { return Utilities.GetEnableUploadphoto(); }
        }

        #endregion

        #region Filter param

        /// <summary>
        /// These filter parameters are plain auto-properties that raise no change notification.
        /// SetParameterRequestSearch checks SelectedWatchlistId for tab 0 and PhotoBase64String for
        /// tab 1, and each must be non-null.
        /// </summary>
        public string SelectedWatchlistId { get; set; }
        public string WatchlistBase64String { get; set; }
        public string PhotoBase64String { get; set; }
        /// <summary>
        /// Face box within the uploaded photo; a width or height of 0 means no box, and then no
        /// coordinates are sent or saved.
        /// </summary>
        public int FaceCoordinateX { get; set; }
        public int FaceCoordinateY { get; set; }
        public int FaceWidth { get; set; }
        public int FaceHeight { get; set; }
        /// <summary>
        /// NonSerialized keeps this child view model out of binary serialization of the class. The
        /// constructor replaces this first instance with one built the same way.
        /// </summary>
        [field: NonSerialized]
        private ConditionSearchViewModel _ConditionSearchModel = new ConditionSearchViewModel
        {
            IsShowWatchlistDefault = false,
            IsEditMode = false,
            IsShowTotalWatchlist = false,
            HasWatchlistResult = false,
            IsShowThreshold = true
        };
        public ConditionSearchViewModel ConditionSearchModel
        {
            get { return _ConditionSearchModel; }
            set
            {
                _ConditionSearchModel = value;
                OnPropertyChanged("ConditionSearchModel");
            }
        }

        #endregion

        #region Constructor

        public FaceSearchViewModel()
        {
            FilterType = Constants.SystemType.Face;
            _ConditionSearchModel = new ConditionSearchViewModel
            {
                IsShowWatchlistDefault = false,
                IsEditMode = false,
                IsShowTotalWatchlist = false,
                HasWatchlistResult = false,
                IsShowThreshold = true
            };
            // Going through the setters puts both sliders at 50 and clears both invalid flags; the
            // nested flag setters find text equal to the slider and assign nothing more.
            WatchlistSimilarity = "50";
            PhotoSimilarity = "50";
            // The mouse-leave command ignores its parameter; the key-down command passes it on and
            // expects an ObjectEventParameter.
            FaceSearchPopupMouseLeaveCommand = new RelayCommand<object>(param => true, param => FaceSearchPopupMouseLeave());
            FaceSearchPopupKeyDownCommand = new RelayCommand<object>(param => true, param => FaceSearchPopupKeyDown(param));
        }

        #endregion

        #region Method

        /// <summary>
        /// Turns the filter on and records the active source from SelectedTab; a tab other than 0
        /// or 1 turns the filter on but leaves both IsFilterBy flags unchanged.
        /// </summary>
        public void OnFaceFilter()
        {
            if (!IsOnFilterItem)
            {
                IsOnFilterItem = true;
            }
            switch (SelectedTab)
            {
                case 0:
                    IsFilterByWatchlist = true;
                    IsFilterByPhoto = false;
                    break;
                case 1:
                    IsFilterByWatchlist = false;
                    IsFilterByPhoto = true;
                    break;
            }
        }

        /// <summary>
        /// Clears the conditions on the current ConditionSearchModel, empties FaceRegisteredList
        /// and turns off its loading state. It dereferences ConditionSearchModel directly, so that
        /// property must not be null.
        /// </summary>
        public void ResetConditionSearchSetting()
        {
            ConditionSearchModel.ClearConditionSearch();
            ConditionSearchModel.FaceRegisteredList.Clear();
            ConditionSearchModel.IsLoadingDataFaceRegistered = false;
            ConditionSearchModel.FaceRegisteredSearchResult(false);
        }

        #region Face filter param

        /// <summary>
        /// SelectedWatchlistId, WatchlistBase64String, both similarities and the face box keep
        /// their values here; ClearImageWatchlist and ClearPhotoUpload are what reset those.
        /// </summary>
        public void InitFaceSearchImage()
        {
            WatchlistImage = BaseViewModel.BitmapToImageSource(Resources.gender_unknown_2);
            PhotoUpload = BaseViewModel.BitmapToImageSource(Resources.gender_unknown_2);
            PhotoBase64String = null;
            IsWatchlistEmpty = true;
            IsPhotoUploadEmpty = true;
            // A fresh instance with the same flags is assigned through the property, so a
            // ConditionSearchModel change is raised and bound views pick it up. The handler is
            // attached each time this runs.
            ConditionSearchModel = new ConditionSearchViewModel
            {
                IsShowWatchlistDefault = false,
                IsEditMode = false,
                IsShowTotalWatchlist = false,
                HasWatchlistResult = false,
                IsShowThreshold = true
            };
            ConditionSearchModel.OnHandleSetWatchlistItem += SetFaceWatchingImage;
        }
        /// <summary>
        /// Gán ảnh đại diện cho panel
        /// </summary>
        /// <param name="faceRegisteredItem"></param>
        private void SetFaceWatchingImage(FaceRegisteredItem faceRegisteredItem)
        {
            // A null item is ignored and leaves the current selection as it was.
            if (faceRegisteredItem != null)
            {
                SelectedWatchlistId = faceRegisteredItem.MatchingListId;
                WatchlistBase64String = faceRegisteredItem.Base64FaceImage;
                // The as cast yields null if Base64ToImage returns an image that is not a
                // BitmapImage; in that case WatchlistImage is empty even though the id is set.
                WatchlistImage = BaseViewModel.Base64ToImage(faceRegisteredItem.Base64FaceImage) as BitmapImage;
                // A pick from the condition search therefore also selects the watchlist tab, and
                // IsWatchlistEmpty is cleared last.
                SelectedTab = 0;
                IsWatchlistEmpty = false;
            }
        }

        /// <summary>
        /// Clears the watchlist choice and resets its similarity, slider included, to 50;
        /// WatchlistImage and WatchlistBase64String keep their values.
        /// </summary>
        public void ClearImageWatchlist()
        {
            SelectedWatchlistId = null;
            IsWatchlistEmpty = true;
            WatchlistSimilarity = "50";
        }
        /// <summary>
        /// Zeroing the box means later requests and presets carry no face coordinates; PhotoUpload
        /// keeps its current image.
        /// </summary>
        public void ClearPhotoUpload()
        {
            IsPhotoUploadEmpty = true;
            PhotoSimilarity = "50";
            PhotoBase64String = null;
            FaceCoordinateX = 0;
            FaceCoordinateY = 0;
            FaceWidth = 0;
            FaceHeight = 0;
        }

        /// <summary>
        /// Turns the filter off, clears both sides and then selects tab 0. Each empty-flag setter
        /// and the tab setter calls OnHandleFilterItemSelectionChanged again.
        /// </summary>
        public void ResetFaceFeatureValue()
        {
            IsOnFilterItem = false;
            ClearImageWatchlist();
            ClearPhotoUpload();
            SelectedTab = 0;
        }

        /// <summary>
        /// Copies only the active tab's data into request.SectionFace. Tab 0 needs a watchlist id
        /// and sends it with the watchlist similarity text; tab 1 needs photo data and sends it
        /// with the photo similarity text. If nothing is chosen on the active tab, the request is
        /// left unchanged.
        /// </summary>
        public void SetParameterRequestSearch(ref ThumbnailSearchRequest request)
        {
            switch (SelectedTab)
            {
                case 0:
                    if (SelectedWatchlistId != null)
                    {
                        request.SectionFace.MatchingListId = SelectedWatchlistId;
                        request.SectionFace.Similarity = WatchlistSimilarity;
                    }
                    break;
                case 1:
                    if (PhotoBase64String != null)
                    {
                        request.SectionFace.SearchThumbnail1 = PhotoBase64String;
                        request.SectionFace.Similarity = PhotoSimilarity;
                        // Coordinates are sent as strings, and only when both sides of the box are
                        // positive; for example, a 120 by 0 box sends the photo without any
                        // coordinates.
                        if (FaceWidth > 0 && FaceHeight > 0)
                        {
                            request.SectionFace.Face1CoordinateX = FaceCoordinateX.ToString();
                            request.SectionFace.Face1CoordinateY = FaceCoordinateY.ToString();
                            request.SectionFace.Face1Width = FaceWidth.ToString();
                            request.SectionFace.Face1Height = FaceHeight.ToString();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Saves the active tab into the preset. For tabs 0 and 1 the tab number and similarity
        /// text are written even when no watchlist or photo is chosen; the id, thumbnail and box
        /// are written only when present. Other tab values write nothing.
        /// </summary>
        public void AddNewPresetFaceSearch(ref UserPresetData userPresetData)
        {
            switch (SelectedTab)
            {
                case 0: // image view
                    {
                        if (SelectedWatchlistId != null)
                        {
                            userPresetData.FacePreset.MatchingListId = SelectedWatchlistId;
                            // Tab 0 stores the watchlist face image in SearchThumbnail, the same
                            // field tab 1 uses for the photo; RestorePresetFaceSearch tells them
                            // apart by FaceSearchFilterTab.
                            userPresetData.FacePreset.SearchThumbnail = WatchlistBase64String;
                        }
                        //set default face 1
                        userPresetData.FacePreset.FaceSearchFilterTab = 0;
                        userPresetData.FacePreset.ItemSimilarity = WatchlistSimilarity;

                    }
                    break;
                case 1: // photo view
                    {
                        userPresetData.FacePreset.ItemSimilarity = PhotoSimilarity;
                        //set default face 2
                        userPresetData.FacePreset.FaceSearchFilterTab = 1;
                        if (PhotoBase64String != null)
                        {
                            userPresetData.FacePreset.SearchThumbnail = PhotoBase64String;
                            if (FaceWidth > 0 && FaceHeight > 0)
                            {
                                userPresetData.FacePreset.FaceCoordinateX = FaceCoordinateX;
                                userPresetData.FacePreset.FaceCoordinateY = FaceCoordinateY;
                                userPresetData.FacePreset.FaceWidth = FaceWidth;
                                userPresetData.FacePreset.FaceHeight = FaceHeight;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the preset has no face section or its filter control is off. Tab 0
        /// clears the photo side and restores the watchlist choice; tab 1 clears the watchlist side
        /// and restores the photo and its box. Similarity goes through the validating setters, so
        /// saved text such as "150" comes back flagged invalid with the slider at 100.
        /// </summary>
        public void RestorePresetFaceSearch(UserPresetData presetData)
        {
            if (presetData.FacePreset != null)
            {
                if (!presetData.FacePreset.IsFilterControlTurnOn) return;
                switch (presetData.FacePreset.FaceSearchFilterTab)
                {
                    case 0:
                        ClearPhotoUpload();
                        if (presetData.FacePreset.MatchingListId != null)
                        {
                            SelectedWatchlistId = presetData.FacePreset.MatchingListId;
                            WatchlistBase64String = presetData.FacePreset.SearchThumbnail;
                            // The as cast leaves WatchlistImage null if the converted image is not
                            // a BitmapImage.
                            WatchlistImage = BaseViewModel.Base64ToImage(presetData.FacePreset.SearchThumbnail) as BitmapImage;
                            IsWatchlistEmpty = false;
                        }
                        else
                        {
                            IsWatchlistEmpty = true;
                        }
                        WatchlistSimilarity = presetData.FacePreset.ItemSimilarity;
                        // Here SelectedTab is set after the data, while the photo case below sets
                        // it before the photo is loaded.
                        SelectedTab = 0;
                        break;
                    case 1:
                        ClearImageWatchlist();
                        PhotoSimilarity = presetData.FacePreset.ItemSimilarity;
                        SelectedTab = 1;
                        if (presetData.FacePreset.SearchThumbnail != null)
                        {
                            PhotoBase64String = presetData.FacePreset.SearchThumbnail;
                            PhotoUpload = BaseViewModel.Base64ToImage(presetData.FacePreset.SearchThumbnail) as BitmapImage;
                            // The box is copied as saved, even with zero sizes; a zero width or
                            // height then stops SetParameterRequestSearch from sending
                            // coordinates.
                            FaceCoordinateX = presetData.FacePreset.FaceCoordinateX;
                            FaceCoordinateY = presetData.FacePreset.FaceCoordinateY;
                            FaceWidth = presetData.FacePreset.FaceWidth;
                            FaceHeight = presetData.FacePreset.FaceHeight;
                            IsPhotoUploadEmpty = false;
                        }
                        else
                        {
                            IsPhotoUploadEmpty = true;
                        }
                        break;
                }
            }
        }
        #endregion

        #region private function

        /// <summary>
        /// Updates the slider without running SliderPhotoValue's setter, so the text that was just
        /// typed is not replaced.
        /// </summary>
        private void SliderPhotoUploadValueChanged(int value)
        {
            _SliderPhotoValue = value;
            OnPropertyChanged("SliderPhotoValue");
        }
        /// <summary>
        /// Updates the text without running PhotoSimilarity's parsing setter, so no validation or
        /// flag change happens.
        /// </summary>
        private void PhotoUploadSimilarityValueChanged(int value)
        {
            _PhotoSimilarity = value.ToString();
            OnPropertyChanged("PhotoSimilarity");
        }

        /// <summary>
        /// Watchlist counterpart of SliderPhotoUploadValueChanged; it keeps the typed watchlist
        /// text as entered.
        /// </summary>
        private void SliderWatchlistValueChanged(int value)
        {
            _SliderWatchlistValue = value;
            OnPropertyChanged("SliderWatchlistValue");
        }
        /// <summary>
        /// Watchlist counterpart of PhotoUploadSimilarityValueChanged; it does no parsing and
        /// changes no flag.
        /// </summary>
        private void WatchlistSimilarityValueChanged(int value)
        {
            _WatchlistSimilarity = value.ToString();
            OnPropertyChanged("WatchlistSimilarity");
        }
        private void FaceSearchPopupMouseLeave()
        {
            OnHandleLoadBorderBrush?.Invoke(false, Constants.FilterSearchItemType.FaceSearch);
        }

        /// <summary>
        /// Expects an ObjectEventParameter whose EventArgs is a KeyEventArgs and whose Param is a
        /// Button; other types make the direct casts throw InvalidCastException. Escape closes the
        /// popup and moves focus to that button, and other keys are ignored.
        /// </summary>
        private void FaceSearchPopupKeyDown(object param)
        {
            var obj = (ObjectEventParameter)param;
            var evenArgs = (KeyEventArgs)obj.EventArgs;
            Button faceSearchImage = (Button)obj.Param;
            if (evenArgs.Key == Key.Escape)
            {
                IsOpenFaceSearchPopup = false;
                faceSearchImage.Focus();
            }
        }

        /// <summary>
        /// Returns an empty list when no handler is attached; otherwise it returns whatever the
        /// handler left in the ref list.
        /// </summary>
        public List<string> GetServerSupportFace()
        {
            List<string> result = new List<string>();
            OnHandleGetAIServersByType?.Invoke(ref result, Constants.SystemType.Face);
            return result;
        }

        #endregion

        #region RelaseMemory

        /// <summary>
        /// Disposes the child view models and sets them to null through their setters, which raises
        /// change notifications. After this, members that use ConditionSearchModel, such as
        /// ResetConditionSearchSetting, cannot be called.
        /// </summary>
        private void ReleaseMemoryObjectModel()
        {
            if (RegistrationViewModel != null)
            {
                RegistrationViewModel.Dispose();
                RegistrationViewModel = null;
            }
            if (ConditionSearchModel != null)
            {
                ConditionSearchModel.Dispose();
                ConditionSearchModel = null;
            }

            PhotoUpload = null;
            WatchlistImage = null;
            FaceSearchPopupMouseLeaveCommand = null;
            FaceSearchPopupKeyDownCommand = null;
        }

        #endregion

        #region Implement Dispose
        /// <summary>
        /// Releases this view model's own objects before the base class runs its disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ReleaseMemoryObjectModel();
            base.Dispose(disposing);
        }
        #endregion
        #endregion
    }
}
