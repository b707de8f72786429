/*
 * Backs one entry of a search-result thumbnail's context menu. Its command receives the clicked
 * MenuItem, and that item's header text, compared with localized resource strings, picks the
 * action. Save-image, export-video and save-whole-image work on the multi-selection in
 * BaseThumbnails, fall back to the single BaseThumbnailItem when nothing is selected, and enforce
 * configured export limits. Other headers are matched per thumbnail source type to start a
 * re-search through the owning ThumbnailSearchViewModel or to open a pre-filled registration
 * window through ServiceHub. Headers that match nothing there are forwarded, with a MediaInfo
 * built from the thumbnail, to DraroDexFactory.RightClickOnThumbnailCB.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.Properties;
using Microsoft.Win32;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// One instance per menu entry; nested entries sit in ContextMenuSubItems. Each bindable
    /// property raises PropertyChanged with a literal name, so renaming a property means changing
    /// that string too.
    /// </summary>
    public class MenuItemViewModel : ViewModelBase
    {

        #region private members

        private string _Header;
        private ObservableCollection<MenuItemViewModel> _ContextMenuSubItems;
        private bool _HasSubMenuItem;
        private bool _IsVisibleBoder;
        private bool _DisposedValue;
        #endregion

        #region public members
        /// <summary>
        /// Text shown for the entry. OnMenuItemClick does not read this property; it matches on the
        /// clicked MenuItem's own Header.
        /// </summary>
        public string Header
        {
            get => _Header;
            set
            {
                _Header = value;
                OnPropertyChanged("Header");
            }
        }

        /// <summary>
        /// Owning search view model. Re-search actions, camera lists and the detail thumbnail are
        /// all reached through it, and most paths quietly do nothing when it is null.
        /// </summary>
        public ThumbnailSearchViewModel RecordingSearchViewModel { get; set; }

        /// <summary>
        /// Thumbnail whose data drives every action. OnMenuItemClick does nothing at all while this
        /// is null.
        /// </summary>
        public BaseThumbnail BaseThumbnailItem { get; set; }

        /// <summary>
        /// Current multi-selection. When it is null or empty, the save and export paths replace it
        /// with a one-item list holding BaseThumbnailItem.
        /// </summary>
        public List<BaseThumbnail> BaseThumbnails { get; set; }


        public ObservableCollection<MenuItemViewModel> ContextMenuSubItems
        {
            get => _ContextMenuSubItems;
            set
            {
                _ContextMenuSubItems = value;
                OnPropertyChanged("ContextMenuSubItems");
            }
        }

        public bool HasSubMenuItem
        {
            get => _HasSubMenuItem;
            set
            {
                _HasSubMenuItem = value;
                OnPropertyChanged("HasSubMenuItem");
            }
        }

        public bool IsVisibleBoder
        {
            get => _IsVisibleBoder;
            set
            {
                _IsVisibleBoder = value;
                OnPropertyChanged("IsVisibleBoder");
            }
        }

        #endregion

        #region command

        /// <summary>
        /// Bound to the menu item's click; the parameter is expected to be the MenuItem itself.
        /// </summary>
        public ICommand MenuItemClickCommand { get; set; }


        #endregion

        #region constructor
        public MenuItemViewModel()
        {
            // Always executable; the param is passed straight through to OnMenuItemClick, which
            // casts it to MenuItem.
            MenuItemClickCommand = new RelayCommand<object>((param) => true, (param) => OnMenuItemClick(param));
        }

        #endregion

        #region private method

        /// <summary>
        /// Sends the selection to the video-clip export callback after checking it against the
        /// configured clip limit.
        /// </summary>
        private void SaveVideoClips()
        {
            int maxItemExport = Utilities.GetMaxVideoClipExport();
            // A null list makes the lifted comparison false, so the limit check is skipped. With a
            // limit of 10 and 12 thumbnails, the message shows 10, the selection is cleared and
            // nothing is exported.
            if (BaseThumbnails?.Count > maxItemExport)
            {
                string textMsg = string.Format(Properties.Resources.LimitVideoExport, maxItemExport);
                MessageBoxHub.ShowDialog(textMsg, string.Empty, Constants.MessageLayoutType.OKLayout);
                CallBack.RaiseClearThumbnailImage(BaseThumbnails);
                return;
            }

            // With no multi-selection, the right-clicked thumbnail becomes the only item to
            // export.
            if (BaseThumbnails == null || !BaseThumbnails.Any())
            {
                if (BaseThumbnailItem != null)
                {
                    // The thumbnail currently open in detail view is deselected and given one
                    // border value, while the target gets another, so only the target shows as
                    // selected.
                    BaseThumbnail thumbnail = RecordingSearchViewModel?.ResultSearch?.DetailThumbnailSelectedItem;
                    if (thumbnail != null)
                    {
                        thumbnail.IsSelected = false;
                        thumbnail.SelectedBorder = "#212228";
                    }
                    BaseThumbnailItem.SelectedBorder = "#6266e6";
                    BaseThumbnailItem.IsSelectedItem = true;
                    // Replacing the list keeps the single item in BaseThumbnails for any later
                    // action on this view model.
                    BaseThumbnails = new List<BaseThumbnail>
                    {
                        BaseThumbnailItem
                    };
                    
                    CallBack.RaiseRecordingExportVideoClip(BaseThumbnails);
                    return;
                }
            }
            
            // Reached with a non-empty selection, or with an empty one when BaseThumbnailItem is
            // null.
            CallBack.RaiseRecordingExportVideoClip(BaseThumbnails);
            
        }

        /// <summary>
        /// Same flow as SaveVideoClips, but it uses the image limit and message and calls
        /// CallBack.SaveWholeImage.
        /// </summary>
        private void SaveWholeImage()
        {
            int maxItemExport = Utilities.GetMaxImageExport();
            if (BaseThumbnails?.Count > maxItemExport)
            {
                string textMsg = string.Format(Properties.Resources.LimitImageSave, maxItemExport);
                MessageBoxHub.ShowDialog(textMsg, string.Empty, Constants.MessageLayoutType.OKLayout);
                CallBack.RaiseClearThumbnailImage(BaseThumbnails);
                return;
            }

            if (BaseThumbnails == null || !BaseThumbnails.Any())
            {
                if (BaseThumbnailItem != null)
                {
                    BaseThumbnail thumbnail = RecordingSearchViewModel?.ResultSearch?.DetailThumbnailSelectedItem;
                    if (thumbnail != null)
                    {
                        thumbnail.IsSelected = false;
                        thumbnail.SelectedBorder = "#212228";
                    }
                    BaseThumbnailItem.SelectedBorder = "#6266e6";
                    BaseThumbnailItem.IsSelectedItem = true;
                    BaseThumbnails = new List<BaseThumbnail>
                    {
                        BaseThumbnailItem
                    };

                    CallBack.SaveWholeImage(BaseThumbnails);
                    return;
                }
            }

            CallBack.SaveWholeImage(BaseThumbnails);
        }

        /// <summary>
        /// Dispatches on the header text. The three save and export headers are checked first for
        /// every source type. After that, only headers valid for the thumbnail's SourceType are
        /// handled, and anything left goes to the factory callback.
        /// </summary>
        private void OnMenuItemClick(object param)
        {
            MenuItem mnuClickedItem = (MenuItem)param;
            if (mnuClickedItem != null && BaseThumbnailItem != null)
            {
                BaseThumbnail thumbnailInfo = BaseThumbnailItem;
                // Stored before any branch runs, so code outside this class can read the thumbnail
                // being acted on.
                DraroDexFactory.CurrentThumb = thumbnailInfo; //save current thumbnail info
                if (thumbnailInfo == null) { return; }

                // PlayDate starts StartPlaybackTime seconds before the item. For example, with 5
                // and an item at 10:00:10 server time, playback starts at 10:00:05, then both
                // times are converted to UTC. With the setting off, the offset is 0 and PlayDate
                // equals ItemDate.
                var playbackSetting = DraroDexFactory.CurrentUser.StartPlaybackTime;
                if (!Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig)
                {
                    playbackSetting = 0;
                }
                DateTime dateTimePlayingItem = Utilities.ConvertServerTimeToUTCTime(thumbnailInfo.DateThumbnailItem.AddSeconds(playbackSetting * -1));

                // CameraID is left-padded with zeros to 32 characters, so "123" becomes 29 zeros
                // followed by "123". A null ID becomes an empty string.
                MediaInfo mediaInfo = new MediaInfo
                {
                    CameraID = thumbnailInfo.CameraInfo.CameraID != null ? thumbnailInfo.CameraInfo.CameraID.PadLeft(32, '0') : "",
                    CameraIP = thumbnailInfo.CameraInfo.CameraIP,
                    PlayDate = dateTimePlayingItem,
                    ItemDate = Utilities.ConvertServerTimeToUTCTime(thumbnailInfo.DateThumbnailItem),
                    ThumbnailImage = thumbnailInfo.ThumbnailImage,
                };

                Common.Logs.Logger.WriteDebug(string.Format("MediaInfo.ItemDate: {0} - MediaInfo.PlayDate: {1}", mediaInfo.ItemDate, mediaInfo.PlayDate));

                // SaveThumbnailImage reads the selected items, so the right-clicked thumbnail is
                // marked selected and wrapped in a list when there is no selection.
                if (mnuClickedItem.Header.ToString().Equals(Properties.Resources.DisplayTextSaveTheImage))
                {
                    if (BaseThumbnails == null || BaseThumbnails?.Count == 0)
                    {
                        BaseThumbnailItem.IsSelectedItem = true;
                        BaseThumbnails = new List<BaseThumbnail>
                        {
                            BaseThumbnailItem
                        };
                    }
                    //Save the thumbnail image
                    SaveThumbnailImage(mediaInfo);
                }
                else if (mnuClickedItem.Header.ToString().Equals(Properties.Resources.ExportVideoClip))
                {
                    //Export video clip
                    SaveVideoClips();
                }
                else if (mnuClickedItem.Header.ToString().Equals(Properties.Resources.DisplayTextSaveTheWholeImage) && !Utilities.GetMenuItemRightClick().Contains(Properties.Resources.DisplayTextSaveTheWholeImage))
                {
                    // This action runs only when the header is not listed in the right-click menu
                    // setting. Otherwise the header falls into the else branch and, matching no
                    // type-specific header, ends up at the factory callback.
                    SaveWholeImage();
                }
                else
                {
                    // The SourceType and the enum name are compared as lowercase strings, so
                    // casing differences between them do not matter.
                    if (thumbnailInfo.SourceType.ToString().ToLower()
                        .Equals(Constants.SystemType.Face.ToString().ToLower()))
                    {
                        // Face re-search closes the detail view first. Registration casts to
                        // FaceThumbnail, so a thumbnail tagged Face must be of that type.
                        if (mnuClickedItem.Header.ToString()
                            .Equals(Properties.Resources.SearchForSimilarFace))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchFace(thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                 .Equals(Properties.Resources.DisplayTextFaceRegistration))
                        {
                            OpenFaceRegistrationWindow((FaceThumbnail)thumbnailInfo);
                            return;
                        }
                    }

                    if (thumbnailInfo.SourceType.ToString().ToLower()
                        .Equals(Constants.SystemType.People.ToString().ToLower()))
                    {
                        // Option1 re-searches with all attributes. Option2 uses a reduced
                        // attribute set and ignores the search area; see ResearchPeopleByOption.
                        if (mnuClickedItem.Header.ToString()
                            .Equals(Resources.DisplayTextResearchPeopleOption1))
                        {
                            CloseDetailThumbnailItem();
                            ResearchPeopleByOption((PeopleThumbnail)thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                            .Equals(Properties.Resources.DisplayTextResearchPeopleOption2))
                        {
                            CloseDetailThumbnailItem();
                            ResearchPeopleByOption((PeopleThumbnail)thumbnailInfo, false);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                            .Equals(Properties.Resources.SearchForSimilarFace))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchFace(thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString().Equals(Resources.DisplayTextPeopleRegistration))
                        {
                            // Opens the people watchlist registration. The face-registration
                            // header below is passed the thumbnail uncast.
                            RegistrationPeople(thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                 .Equals(Properties.Resources.DisplayTextFaceRegistration))
                        {
                            OpenFaceRegistrationWindow(thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                       .Equals(Properties.Resources.DisplayPeopleSearchExactlyPhoto))
                        {
                            // The two photo searches differ only in the fixed number passed here
                            // (55) and below (44).
                            RecordingSearchViewModel?.ReSearchPeopleThumbnail((PeopleThumbnail)thumbnailInfo, 55);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                        .Equals(Properties.Resources.DisplayPeopleSearchPhoto))
                        {
                            RecordingSearchViewModel?.ReSearchPeopleThumbnail((PeopleThumbnail)thumbnailInfo, 44);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                                .Equals(Properties.Resources.DisplayPeopleSearchAttributeV2))
                        {
                            // Both attribute-search headers run the default people re-search and,
                            // unlike Option1, keep the detail view open.
                            ResearchPeopleByOption((PeopleThumbnail)thumbnailInfo);
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                                .Equals(Properties.Resources.DisplayPeopleSearchAttribute))
                        {
                            ResearchPeopleByOption((PeopleThumbnail)thumbnailInfo);
                            return;
                        }
                    }

                    if (thumbnailInfo.SourceType.ToString().ToLower()
                        .Equals(Constants.SystemType.Vehicle.ToString().ToLower()))
                    {
                        // Vehicle re-search uses the thumbnail's attributes with an empty final
                        // argument. Registration passes every camera item and the response's
                        // day/night value.
                        if (mnuClickedItem.Header.ToString()
                            .Equals(Properties.Resources.DisplayTextResearchSimilar))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchVehicle(thumbnailInfo.Attributes, Constants.SystemType.Vehicle, "");
                            return;
                        }
                        else if (mnuClickedItem.Header.ToString()
                                 .Equals(Properties.Resources.DisplayTextVehicleRegistration))
                        {
                            // Reads the detection response directly, so the vehicle registration
                            // path expects ThumbnailResponseData and ResultBody to be present.
                            string daynight = thumbnailInfo.ThumbnailResponseData.ResultBody.Daynight;
                            ServiceHub.ShowRegistrationVehicleWatchlistControl(RecordingSearchViewModel.GetAllCameraItem(),
                                thumbnailInfo, daynight);
                            return;
                        }
                    }

                    if (thumbnailInfo.SourceType.ToString().ToLower().Equals(Constants.SystemType.LPR.ToString().ToLower()))
                    {
                        // The LPR headers run a re-search on the raw response data or open plate
                        // registration for an LPRThumbnail.
                        if (mnuClickedItem.Header.ToString().Equals(Resources.DisplayTextResearchLPR))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchLPR(thumbnailInfo.ThumbnailResponseData, "");
                            return;
                        }

                        if (mnuClickedItem.Header.ToString().Equals(Resources.RegisterPlateTitle))
                        {
                            LPRRegistration((LPRThumbnail)thumbnailInfo);
                            return;
                        }
                    }

                    if (thumbnailInfo.SourceType.ToString().ToLower().Equals(Constants.SystemType.Genesis.ToString().ToLower()))
                    {
                        // Genesis headers are compared after formatting the resource with the
                        // current user's OCR display name, so the menu must be built with the same
                        // format and name or nothing matches.
                        if (mnuClickedItem.Header.ToString().Equals(string.Format(Resources.DisplayTextResearchOCR, DraroDexFactory.CurrentUser.OCRCodeDisplayName)))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchOCR(thumbnailInfo.ThumbnailResponseData, "");
                            return;
                        }

                        if (mnuClickedItem.Header.ToString().Equals(string.Format(Resources.RegisterOCRTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName)))
                        {
                            OCRRegistration((OCRThumbnail)thumbnailInfo);
                            return;
                        }
                    }

                    if (thumbnailInfo.SourceType.ToString().ToLower().Equals(Constants.SystemType.Container.ToString().ToLower()))
                    {
                        // Container re-search, or registration of the code through
                        // ContainerRegistration.
                        if (mnuClickedItem.Header.ToString().Equals(Resources.DisplayTextResearchContainer))
                        {
                            CloseDetailThumbnailItem();
                            RecordingSearchViewModel?.ResearchContainer(thumbnailInfo.ThumbnailResponseData);
                            return;
                        }

                        if (mnuClickedItem.Header.ToString().Equals(Resources.RegisterCodeTitle))
                        {
                            ContainerRegistration((ContainerThumbnail)thumbnailInfo);
                            return;
                        }
                    }
                    
                    // Every header not handled above, including ones valid only for other source
                    // types, is passed on with the built MediaInfo.
                    DraroDexFactory.RightClickOnThumbnailCB(mediaInfo, mnuClickedItem.Header.ToString());
                }
            }
        }

        /// <summary>
        /// Opens the container code editor in add-new mode, pre-filled from the thumbnail and its
        /// detection result. Any exception is logged and no window opens.
        /// </summary>
        private void ContainerRegistration(ContainerThumbnail containerThumbnail)
        {
            try
            {
                // Offered AI servers are those whose cameras list container capability; see
                // GetMultiAIServerSupport.
                var containerCodeListViewModel = new ContainerCodeListViewModel(GetMultiAIServerSupport(Constants.SystemType.Container))
                {
                    ContainerCodeItemSelected = new LicensePlateItem { ModifiedTextType = Constants.ModifiedType.AddNew.ToString(), LicensePlateNumber = containerThumbnail.PlateNumber }
                };

                if (containerThumbnail.ThumbnailResponseData != null && containerThumbnail.ThumbnailResponseData.ResultBody != null)
                {
                    DetectInfoThumbnailResponse containerRs = containerThumbnail.ThumbnailResponseData.ResultBody;
                    // The thumbnail's PlateNumber is only a default; the detection result's plate
                    // number replaces it when present.
                    if (containerThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null) containerCodeListViewModel.ContainerCodeItemSelected.LicensePlateNumber = containerRs.LicensePlateNumber.PlateNumber;

                    // The country is found by exact CountryCode match in the list returned by
                    // GetCountriesExceptADR. With no match, CountryName stays unset.
                    Country selectedCountry = ContainerMapHelper.GetCountriesExceptADR()
                        .Where(x => x.CountryCode == containerRs.CountryCode)
                        .FirstOrDefault();

                    if (selectedCountry != null)
                    {
                        containerCodeListViewModel.ContainerCodeItemSelected.CountryName = selectedCountry.DisplayText;
                    }

                    containerCodeListViewModel.ContainerCodeItemSelected.OwnerCity = containerRs.OwnerCity;
                    containerCodeListViewModel.ContainerCodeItemSelected.OwnerCompany = containerRs.OwnerCompany;
                    containerCodeListViewModel.ContainerCodeItemSelected.SizeCode = containerRs.SizeCode;
                }

                // Preselects the AI server that produced the thumbnail and opens the editor as a
                // full list screen rather than a popup.
                containerCodeListViewModel.AIServerSelectedItem = containerThumbnail.CameraInfo.AIServerName;
                containerCodeListViewModel.IsNotPopup = false;
                containerCodeListViewModel.IsContainerListScreen = Visibility.Visible;
                ServiceHub.ShowContainerCodeEditWindow(containerCodeListViewModel);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same pattern as ContainerRegistration for Genesis OCR codes, but only the plate number
        /// is pre-filled.
        /// </summary>
        private void OCRRegistration(OCRThumbnail ocrThumbnail)
        {
            try
            {
                List<string> aiServers = GetMultiAIServerSupport(Constants.SystemType.Genesis);
                OCRCodeListViewModel ocrCodeListViewModel = new OCRCodeListViewModel(aiServers)
                {
                    OCRCodeItemSelected = new LicensePlateItem
                    {
                        ModifiedTextType = Constants.ModifiedType.AddNew.ToString(),
                        LicensePlateNumber = ocrThumbnail.PlateNumber
                    }
                };

                // All three levels must be non-null before the response plate number overrides the
                // thumbnail's PlateNumber.
                if (ocrThumbnail.ThumbnailResponseData != null && ocrThumbnail.ThumbnailResponseData.ResultBody != null && ocrThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                {
                    DetectInfoThumbnailResponse result = ocrThumbnail.ThumbnailResponseData.ResultBody;
                    ocrCodeListViewModel.OCRCodeItemSelected.LicensePlateNumber = result.LicensePlateNumber.PlateNumber;
                }

                ocrCodeListViewModel.AIServerSelectedItem = ocrThumbnail.CameraInfo.AIServerName;
                ocrCodeListViewModel.IsNotPopup = false;
                ocrCodeListViewModel.IsOCRCodeListScreen = true;
                ServiceHub.ShowOCRCodeEditWindow(ocrCodeListViewModel);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Opens the license plate editor in add-new mode. Image, country and state are copied only
        /// when the editor shows those fields.
        /// </summary>
        private void LPRRegistration(LPRThumbnail lprThumbnail)
        {
            try
            {
                LicensePlateListViewModel licensePlateListViewModel = new LicensePlateListViewModel(GetMultiAIServerSupport(Constants.SystemType.LPR))
                {
                    LicensePlateItemSelected = new LicensePlateItem
                    {
                        ModifiedTextType = Constants.ModifiedType.AddNew.ToString(),
                        LicensePlateNumber = lprThumbnail.PlateNumber
                    }
                };
                if (lprThumbnail.ThumbnailResponseData != null && lprThumbnail.ThumbnailResponseData.ResultBody != null && lprThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                {
                    DetectInfoThumbnailResponse thumbnailRs = lprThumbnail.ThumbnailResponseData.ResultBody;
                    licensePlateListViewModel.LicensePlateItemSelected.LicensePlateNumber = thumbnailRs.LicensePlateNumber.PlateNumber;
                    // The thumbnail image is attached only when the owner section is visible and a
                    // base64 string exists.
                    if (licensePlateListViewModel.IsVisibleOwner && !string.IsNullOrEmpty(lprThumbnail.ThumbnailBase64))
                    {
                        licensePlateListViewModel.LicensePlateItemSelected.Image = lprThumbnail.ThumbnailBase64;
                    }
                    if (licensePlateListViewModel.IsVisibleCountry &&
                        thumbnailRs.LicensePlateCountry != null &&
                        !string.IsNullOrEmpty(thumbnailRs.LicensePlateCountry.CountryCode))
                    {
                        // The country is matched case-insensitively on ValueText. No match leaves
                        // SelectedCountry null.
                        licensePlateListViewModel.SelectedCountry = licensePlateListViewModel.Countries
                        .FirstOrDefault(x => x.ValueText.ToLower().Equals(thumbnailRs.LicensePlateCountry.CountryCode.ToLower()));
                        // A state is chosen only for country codes in
                        // AppConstant.CountryCodeSupport, compared in lowercase, and is matched on
                        // exact DisplayText.
                        if (thumbnailRs.LicensePlateState != null && !string.IsNullOrEmpty(thumbnailRs.LicensePlateState.State) &&
                            AppConstant.CountryCodeSupport.Any(x => x.Equals(thumbnailRs.LicensePlateCountry.CountryCode.ToLower())))
                        {
                            licensePlateListViewModel.SelectedState = licensePlateListViewModel.States
                                .FirstOrDefault(x => x.DisplayText.Equals(thumbnailRs.LicensePlateState.State));
                        }
                    }
                }

                licensePlateListViewModel.AIServerSelectedItem = lprThumbnail.CameraInfo.AIServerName;
                licensePlateListViewModel.IsNotPopup = false;
                licensePlateListViewModel.IsLicensePlateListScreen = true;
                ServiceHub.ShowLicensePlateEditWindow(licensePlateListViewModel);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Opens people watchlist registration with every camera item and the detection's day/night
        /// value. It returns early when no search view model is set.
        /// </summary>
        private void RegistrationPeople(BaseThumbnail peopleThumbnail)
        {
            try
            {
                if (RecordingSearchViewModel == null)
                {
                    return;
                }
                var daynight = peopleThumbnail.ThumbnailResponseData.ResultBody.Daynight;
                ServiceHub.ShowRegistrationWatchlistControl(RecordingSearchViewModel.GetAllCameraItem(), peopleThumbnail, daynight);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The caller returns before the research runs: the work is queued through Task.Run and
        /// marshalled back to the UI thread by Dispatcher.Invoke. Exceptions from the research
        /// reach the await and are logged.
        /// </summary>
        private async void ResearchPeopleByOption(PeopleThumbnail peopleThumbnail, bool isDefaultResearch = true)
        {
            try
            {
                await Task.Run(() => 
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (RecordingSearchViewModel == null)
                        {
                            return;
                        }

                        List<HighScoreAttribute> attributesById;
                        if (isDefaultResearch)
                        {
                            attributesById = peopleThumbnail.Attributes;
                        }
                        else
                        {
                            // Non-default research narrows the attributes through ResponseWrapper
                            // before searching.
                            attributesById = ResponseWrapper.GetAttributesSimilarLessMissResult(peopleThumbnail.Attributes);
                        }

                        peopleThumbnail.IsOpenResearchPopup = false;
                        // Default research keeps the search area; the reduced variant searches
                        // without it.
                        bool IsResearchWithoutSearchArea = !isDefaultResearch;
                        RecordingSearchViewModel.ResearchPeople(attributesById, Constants.SystemType.People, IsResearchWithoutSearchArea);
                    });
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Opens face registration with the face-capable AI servers from the search view model, not
        /// from GetMultiAIServerSupport.
        /// </summary>
        private void OpenFaceRegistrationWindow(BaseThumbnail baseThumnbnail)
        {
            try
            {
                if (RecordingSearchViewModel == null)
                {
                    return;
                }

                var aiServerNames = RecordingSearchViewModel.GetMultiAIServerSupportFace();
                var cameraID = string.Empty;

                // A null or empty camera ID is passed on as an empty string.
                if (!string.IsNullOrEmpty( baseThumnbnail.CameraInfo.CameraID))
                {
                    cameraID = baseThumnbnail.CameraInfo.CameraID;
                }
                ServiceHub.ShowFaceRegistrationControl(cameraID, baseThumnbnail, aiServerNames);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Asks for a target file once and writes each selected thumbnail into that folder, naming
        /// files by the user's choice and each item's timestamp. The selection is cleared
        /// afterwards whether the dialog is confirmed or cancelled.
        /// </summary>
        public void SaveThumbnailImage(MediaInfo mediaInfo)
        {
            int maxItemExport = Utilities.GetMaxImageExport();

            // As in SaveWholeImage, exceeding the image limit shows a message, clears the
            // selection and saves nothing.
            if (BaseThumbnails?.Count > maxItemExport)
            {
                string textMsg = string.Format(Properties.Resources.LimitImageSave, maxItemExport);
                MessageBoxHub.ShowDialog(textMsg, DraroDex.Plugins.Logic.Common.Properties.Resources.TitleMessageBoxUI2, Constants.MessageLayoutType.OKLayout);
                CallBack.RaiseClearThumbnailImage(BaseThumbnails);
                return;
            }
            else
            {
                // The first selected item's timestamp gives the suggested file name, so at least
                // one item must have IsSelectedItem set. OnMenuItemClick ensures this for the
                // single-item case.
                var currentDate = BaseThumbnails.FirstOrDefault(x => x.IsSelectedItem).DateThumbnailItem;

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // Kept without an extension so it can be compared later with the name the user
                // confirmed.
                string filePathInit = currentDate.ToString("yyyyMMdd_HH_mm_ss");
                saveFileDialog.FileName = currentDate.ToString("yyyyMMdd_HH_mm_ss") + ".bmp";
                saveFileDialog.DefaultExt = "bmp";
                saveFileDialog.ValidateNames = true;
                // The extension the user picks is reused for every file written in this call.
                saveFileDialog.Filter = "Bitmap Image (.bmp)|*.bmp|Gif Image (.gif)|*.gif |JPEG Image (.jpeg)|*.jpeg |Png Image (.png)|*.png";
                bool? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    var folderPath = Path.GetDirectoryName(saveFileDialog.FileName);
                    var fileName = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                    var extension = Path.GetExtension(saveFileDialog.FileName);
                    // Counts files written, so no more than the configured limit are saved even if
                    // more items are selected.
                    int i = 0;
                    foreach (var item in BaseThumbnails)
                    {
                        if (item.IsSelectedItem && i < maxItemExport)
                        {
                            string finalFileName;
                            // If the suggested name was kept, each file is named by its own
                            // timestamp. Otherwise the typed name is used, with each item's
                            // timestamp appended when the list holds more than one item.
                            var isCurrentNameInit = filePathInit.Equals(fileName);
                            if (isCurrentNameInit)
                            {
                                finalFileName = item.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss") + extension;
                            }
                            else
                            {
                                // This counts every item in the list, selected or not.
                                if (BaseThumbnails.Count > 1)
                                {
                                    finalFileName = fileName + "_" + item.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss") + extension;
                                }
                                else
                                {
                                    finalFileName = fileName + extension;
                                }
                            }
                            var fullFilePath = Path.Combine(folderPath, finalFileName);
                            // On a name clash, suffixes _1 to _50 are tried, stopping at the first
                            // free one. For example, with a typed name of cam, cam_<timestamp>.png
                            // becomes cam_<timestamp>_1.png.
                            if (File.Exists(fullFilePath))
                            {
                                for (int index = 1; index <= 50; index++)
                                {
                                    if (isCurrentNameInit)
                                    {
                                        finalFileName = string.Format("{0}_{1}{2}", item.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss"), index, extension);
                                    }
                                    else
                                    {
                                        finalFileName = string.Format("{0}_{1}_{2}{3}", fileName, item.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss"), index, extension);
                                    }
                                    fullFilePath = Path.Combine(folderPath, finalFileName);
                                    if (!File.Exists(fullFilePath))
                                    {
                                        break;
                                    }
                                }
                            }
                            // IsNotDisplayPlateImage selects the full thumbnail image; otherwise
                            // the plate image is saved.
                            if (item.IsNotDisplayPlateImage)
                            {
                                Utilities.SaveImageThumbnail(item.DateThumbnailItem, item.ThumbnailImage, fullFilePath);
                            }
                            else
                            {
                                Utilities.SaveImageThumbnail(item.DateThumbnailItem, item.ThumbnailPlateImage, fullFilePath);
                            }
                            i++;
                        }
                    }
                }

                CallBack.RaiseClearThumbnailImage(BaseThumbnails);
            }
        }

        /// <summary>
        /// Returns the server names from the search view model's camera list that have at least one
        /// camera whose Capability contains the lowercase system type name. On any exception, it
        /// logs and returns an empty list.
        /// </summary>
        private List<string> GetMultiAIServerSupport(Constants.SystemType systemType)
        {
            List<string> aiServerNames = new List<string>();
            try
            {
                var cameraItems = RecordingSearchViewModel?.GetAllCameraItem();
                if (cameraItems != null)
                {
                    foreach (ServerViewModel serverItem in cameraItems)
                    {
                        // One matching camera is enough to include the server.
                        bool isContainer = serverItem.CameraInfo.Where(a => a.Capability.Contains(systemType.ToString().ToLower())).Any();
                        if (isContainer)
                        {
                            aiServerNames.Add(serverItem.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // Partial results are discarded, so callers get either the full list or none.
                aiServerNames.Clear();
            }
            return aiServerNames;
        }

        /// <summary>
        /// Closes the detail thumbnail's video player and playback and deselects it before a
        /// re-search replaces the results. Exceptions are logged and ignored.
        /// </summary>
        public void CloseDetailThumbnailItem()
        {
            try
            {
                if (RecordingSearchViewModel != null && RecordingSearchViewModel.ResultSearch.DetailThumbnailSelectedItem != null)
                {
                    DraroDexFactory.CloseVideoPlayerCB(RecordingSearchViewModel.ResultSearch.DetailThumbnailSelectedItem.VideoWorkspaceItem);
                    RecordingSearchViewModel.ResultSearch.DetailThumbnailSelectedItem.IsSelected = false;
                    RecordingSearchViewModel.ResultSearch.DetailThumbnailSelectedItem.ClosePlaybackDetailThumbnailItem();
                    // Cleared last, because the steps above all read the item through this
                    // property.
                    RecordingSearchViewModel.ResultSearch.DetailThumbnailSelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion


        #region IDisposable Support
        /// <summary>
        /// The flag makes repeated calls a no-op after the first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {

                }

                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point; it always calls the overload with disposing set to true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
