/*
 * Checks and builds the camera-related parts of a thumbnail search for this view model.
 * IsValidCameraSearchRequest reads each present filter model's on/off state through
 * GetStatusFilterControls. For each active filter it checks that some connected server has a
 * checked camera with the matching capability and that the filter's supported app is checked; if
 * not, it shows a single message box and returns false. IsSearchAIThumbnail decides from the show
 * flags and the filter states whether an AI thumbnail search applies. CreateSortItemSearchRequest
 * and CreateFaceSearchRequest fill a ThumbnailSearchRequest in place, and the face request gets
 * interest-area grid cells on its cameras through CreateRegionOfInterestSearchRequest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class.SearchInterest;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using DraroDex.Plugins.Logic.Common.Properties ;
namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public partial class ThumbnailSearchViewModel : AIPluginViewModel, IDisposable
    {
        #region Public Methods
        /// <summary>
        /// Check to search camera request
        /// </summary>
        public bool IsValidCameraSearchRequest()
        {
            // Each active filter's capability check overwrites isShowMessageBox, while
            // isNoCameraSelect only accumulates; message and messageTitle hold whatever the last
            // active filter examined set.
            bool isShowMessageBox = false;
            bool isNoCameraSelect = false;
            string message = string.Empty;
            string messageTitle = string.Empty;
            // Only filter types whose models exist become keys, and the interest-area model is
            // never one of them, so it takes no part in this validation.
            var dics = GetStatusFilterControls();
            foreach (var keyPair in dics)
            {
                // Inactive filters skip both the supported-app lookup and the capability switch.
                if (Convert.ToBoolean(keyPair.Value))
                {
                    // A filter counts as unavailable when no supported app entry matches its
                    // lower-cased type name or that app is unchecked; once any active filter is
                    // unavailable, the flag stays set.
                    var model = CameraSearchModel.SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(keyPair.Key.ToString().ToLower()));
                    isNoCameraSelect = isNoCameraSelect || model == null || model.IsSupportedAppChecked == false;
                    // Default title for an active filter; the People and Vehicle cases replace it
                    // depending on their selected tab.
                    messageTitle = Resources.NoCameraFilterSelect;
                    switch (keyPair.Key)
                    {
                        case Constants.SystemType.People:
                            message = Resources.NoPeopleCameraSelectMessage;
                            messageTitle = Resources.NoCameraAttributeMessage;
                            // For People, the selected tab picks the capability test; a tab other
                            // than these three leaves isShowMessageBox as it was before this
                            // filter.
                            if (PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeopleAttribute)
                            {
                                isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                       a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.Capability.Contains(Constants.SystemType.People.ToString().ToLower())));
                            }

                            if (PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText)
                            {
                                // For free text, a camera qualifies if it has the people
                                // capability together with a free-text matching function, or if it
                                // reports free-text support on its own, whatever its capability
                                // list says.
                                isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                        a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && ((x.Capability.Contains(Constants.SystemType.People.ToString().ToLower()) && x.HasFreeTextMatchingFunction) || x.HasSupportedFreeText)));
                                messageTitle = Resources.NoCameraFreeTextMessage;
                            }

                            if (PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeoplePhoto)
                            {
                                messageTitle = Resources.NoCameraPhotoMessage;
                                // Photo search also needs a non-null PhotoSupportedMatching list
                                // that names people; a camera with a null list never qualifies.
                                isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                        a.IsConnected && a.CameraInfo.Any(x => x.Capability.Contains(Constants.SystemType.People.ToString().ToLower())
                                            && x.IsChecked.GetValueOrDefault() && x.PhotoSupportedMatching != null && x.PhotoSupportedMatching.Contains(Constants.SystemType.People.ToString().ToLower())));
                            }
                            break;
                        case Constants.SystemType.Vehicle:
                            message = Resources.NoVehicleCameraSelectMessage;
                            // The attribute title is set first; the free-text tab below replaces
                            // it, and any other tab keeps it with the previous isShowMessageBox.
                            messageTitle =  Resources.NoCameraAttributeMessage;
                            if (VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.VehicleAttribute)
                            {
                                messageTitle =  Resources.NoCameraAttributeMessage;
                                isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                          a.IsConnected && a.CameraInfo.Any(x => x.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower()) && x.IsChecked.GetValueOrDefault()));
                            }

                            if (VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText)
                            {
                                messageTitle =  Resources.NoCameraFreeTextMessage;
                                isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                         a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && ((x.Capability.Contains(Constants.SystemType.Vehicle.ToString().ToLower()) && x.HasFreeTextMatchingFunction) || x.HasSupportedFreeText)));
                            }
                            break;
                        // Face, LPR, Genesis and Container share one test: any checked camera on a
                        // connected server whose capability list contains the lower-cased type
                        // name.
                        case Constants.SystemType.Face:
                            message = Resources.NoFaceCameraSelectMessage;
                            messageTitle =  Resources.NoCameraFilterSelect;
                            isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.Capability.Contains(Constants.SystemType.Face.ToString().ToLower())));
                            break;
                        case Constants.SystemType.LPR:
                             message = Resources.LPRFilter;
                             messageTitle = Resources.NoCameraFilterSelect;
                            isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.Capability.Contains(Constants.SystemType.LPR.ToString().ToLower())));
                            break;
                        case Constants.SystemType.Genesis:
                            // Genesis is the key GetStatusFilterControls uses for the OCR model,
                            // and the message is formatted with the current user's OCR filter
                            // display name.
                            message = string.Format(Resources.OCRFilter, DraroDexFactory.CurrentUser.OCRFilterDisplayName);
                            messageTitle = Resources.NoCameraFilterSelect;
                            isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.Capability.Contains(Constants.SystemType.Genesis.ToString().ToLower())));
                            break;
                        case Constants.SystemType.Container:
                            message =  Resources.NoContainerCameraSelectMessage;
                            messageTitle =  Resources.NoCameraFilterSelect;
                            isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.Capability.Contains(Constants.SystemType.Container.ToString().ToLower())));
                            break;
                        case Constants.SystemType.FreeText:
                            message =  Resources.NoOtherCameraSelectMessage;
                            messageTitle =  Resources.NoCameraFreeTextMessage;
                            // All connected servers are examined, as in the other cases; a camera
                            // with a null IsChecked counts as unchecked.
                            isShowMessageBox = !CameraSearchModel.Servers.Any(a =>
                                a.IsConnected && a.CameraInfo.Any(x => x.IsChecked.GetValueOrDefault() && x.HasSupportedFreeText));
                            break;
                    }
                }

                // Stops at the first active filter that has no capable checked camera or whose
                // supported app is missing or unchecked, so its message and title are the ones
                // shown; an inactive filter keeps the previous values and cannot stop the loop by
                // itself.
                if ((isShowMessageBox || isNoCameraSelect) && !string.IsNullOrEmpty(message))
                {
                    break;
                }
            }

            // Runs whether or not the loop stopped early; true means no camera is checked on any
            // server, or the camera model or its server list is missing.
            bool isCheckAllCamera = CheckStatusAllCamera();
            // Only a missing filter-specific camera problem lets the generic message take over,
            // and the title stays as the last active filter left it. Example: every filter off and
            // no camera checked gives NoCameraSelectMessage with an empty title, and the method
            // returns false.
            if (!isShowMessageBox && isCheckAllCamera)
            {
                message =  Resources.NoCameraSelectMessage;
                isShowMessageBox = true;
            }

            if (isNoCameraSelect || isShowMessageBox)
            {
                // At most one dialog is shown per call, with the OK-only layout and the message
                // and title chosen above.
                MessageBoxHub.ShowDialog(message, string.Empty, Constants.MessageLayoutType.OKLayout, messageTitle, true);
            }

            // True only when no filter lacks a camera, at least one camera is checked, and every
            // active filter's supported app is checked.
            return !(isShowMessageBox || isNoCameraSelect);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when no camera on any server is checked, and also when CameraSearchModel or
        /// its Servers is null. It stops scanning at the first checked camera. An exception is
        /// logged and the value reached so far is returned, so a failure before any checked camera
        /// was found reads as "none selected".
        /// </summary>
        private bool CheckStatusAllCamera()
        {
            bool isAllCameraNotSelect = true;
            try
            {
                if (CameraSearchModel != null && CameraSearchModel.Servers != null)
                {
                    foreach (var serverItem in CameraSearchModel.Servers)
                    {
                        if (serverItem.CameraInfo != null)
                        {
                            foreach (var cameraItem in serverItem.CameraInfo)
                            {
                                // IsChecked is nullable; a null value counts as unchecked.
                                if (cameraItem.IsChecked.GetValueOrDefault())
                                {
                                    isAllCameraNotSelect = false;
                                    break;
                                }
                            }
                        }
                        // The inner break leaves only the camera loop; this one leaves the server
                        // loop once a checked camera was found.
                        if (!isAllCameraNotSelect)
                        {
                            break;
                        }
                    }
                }
            }catch(Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return isAllCameraNotSelect;
        }

        /// <summary>
        /// Maps each present filter model to its IsOnFilterItem flag. Each key is added once per
        /// call, so Add never meets a duplicate. Null models are left out, the OCR model is stored
        /// under Genesis, and the interest-area model is not included.
        /// </summary>
        private Dictionary<Constants.SystemType, bool> GetStatusFilterControls()
        {
            var dics = new Dictionary<Constants.SystemType, bool>();

            if (PeopleSearchModel != null)
            {
                dics.Add(Constants.SystemType.People, PeopleSearchModel.IsOnFilterItem);
            }

            if (VehicleSearchModel != null)
            {
                dics.Add(Constants.SystemType.Vehicle, VehicleSearchModel.IsOnFilterItem);
            }

            if (FaceSearchModel != null)
            {
                dics.Add(Constants.SystemType.Face, FaceSearchModel.IsOnFilterItem);
            }

            if (LPRSearchModel != null)
            {
                dics.Add(Constants.SystemType.LPR, LPRSearchModel.IsOnFilterItem);
            }

            if (OCRSearchModel != null)
            {
                dics.Add(Constants.SystemType.Genesis, OCRSearchModel.IsOnFilterItem);
            }

            if (ContainerSearchModel != null)
            {
                dics.Add(Constants.SystemType.Container, ContainerSearchModel.IsOnFilterItem);
            }

            if (FreeTextSearchModel != null)
            {
                dics.Add(Constants.SystemType.FreeText, FreeTextSearchModel.IsOnFilterItem);
            }

            return dics;
        }

        /// <summary>
        /// Is OFF "sup apps tool bar"
        /// </summary>
        private bool IsAllFilterOff()
        {
            // True only when all seven models are present and every one is off; a single null
            // model makes the result false even if every present filter is off.
            var isAllFilterOff = (PeopleSearchModel != null && !PeopleSearchModel.IsOnFilterItem) && (FaceSearchModel != null && !FaceSearchModel.IsOnFilterItem) &&
                                 (VehicleSearchModel != null && !VehicleSearchModel.IsOnFilterItem) && (LPRSearchModel != null && !LPRSearchModel.IsOnFilterItem) &&
                                 (OCRSearchModel != null && !OCRSearchModel.IsOnFilterItem) && (ContainerSearchModel != null && !ContainerSearchModel.IsOnFilterItem) &&
                                 (FreeTextSearchModel != null && !FreeTextSearchModel.IsOnFilterItem);

            return isAllFilterOff;
        }

        /// <summary>
        /// Check Is Perform Search AI-Thumbnail
        /// </summary>
        public bool IsSearchAIThumbnail()
        {
            // With none of these seven panels shown the answer is false at once; free text has no
            // show flag here, so a free-text panel alone does not pass this gate.
            if (!this.IsShowPeopleSearch && !this.IsShowFaceSearch && !this.IsShowVehicleSearch && !this.IsShowLPRSearch &&
                !this.IsShowInterestArea && !this.IsShowOCRSearch && !this.IsShowContainerSearch)
                return false;

            // Check other Filter 
            bool checkOtherFilters = (this.PeopleSearchModel != null && this.PeopleSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.FaceSearchModel != null && this.FaceSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.VehicleSearchModel != null && this.VehicleSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.LPRSearchModel != null && this.LPRSearchModel.IsOnFilterItem);
            // Unlike GetStatusFilterControls, the interest-area filter counts here as an active
            // filter.
            checkOtherFilters = checkOtherFilters || (this.InterestAreaSearchModel != null && this.InterestAreaSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.OCRSearchModel != null && this.OCRSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.ContainerSearchModel != null && this.ContainerSearchModel.IsOnFilterItem);
            checkOtherFilters = checkOtherFilters || (this.FreeTextSearchModel != null && this.FreeTextSearchModel.IsOnFilterItem);
            // Check ALL Filter OFF
            checkOtherFilters = checkOtherFilters || (this.IsAllFilterOff());

            // The result is false only when some panel is shown, no filter is on, and at least one
            // of the seven models IsAllFilterOff checks is null. With all seven present and all
            // off, IsAllFilterOff makes it true.
            return checkOtherFilters;


        }

        /// <summary>
        /// Create sort item of search request
        /// </summary>
        private void CreateSortItemSearchRequest(ref ThumbnailSearchRequest thumbnailSearchRequest, bool isChangeSortSearch = false, bool isChangeDisplayModeSearch = false)
        {
            // ChangeSortBySelectedPhoto runs before SortItemSelected is read, so the mapping below
            // sees whatever it leaves there; a sort-change search skips it.
            if (FreeTextSearchModel != null && FreeTextSearchModel.IsOnFilterItem && !isChangeSortSearch)
                ChangeSortBySelectedPhoto();
            // With no selected sort item the request's Sort is left untouched.
            if (ResultSearch.SortItemSelected != null)
            { 
                var item = new SortData();
                switch (ResultSearch.SortItemSelected.SortType)
                {
                    case Constants.SortType.Descending:
                        item.SortItem = "shot-date-time";
                        item.SortType = "desc";
                        break;
                    case Constants.SortType.Ascending:
                        item.SortItem = "shot-date-time";
                        item.SortType = "asc";
                        break;
                    // Similarity sets only the sort field, so SortType keeps whatever SortData
                    // starts with; Relevance uses the same field with an explicit descending
                    // order.
                    case Constants.SortType.Similarity:
                        item.SortItem = "similarity";
                        break;
                    case Constants.SortType.Relevance:
                        item.SortItem = "similarity";
                        item.SortType = "desc";
                        break;
                }
                var dics = GetStatusFilterControls();
                // Counts the active filters among present models, so the interest-area filter is
                // never part of this total.
                var totalFilterEnabled = dics.Where(x => Convert.ToBoolean(x.Value)).Count();
                //Search by sort type "Shot Date" for Timeline
                if (IsEnabledDisplayMode && ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && totalFilterEnabled > 1
                    || isChangeDisplayModeSearch
                    || (ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && totalFilterEnabled == 1 && PeopleSearchModel?.SelectedTab == SelectedTabPeopleSearch.FreeText)
                    || (ResultSearch.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine && totalFilterEnabled == 1 && VehicleSearchModel?.SelectedTab == SelectedTabVehicleSearch.FreeText))
                {
                    // Because && binds before ||, only the first clause needs
                    // IsEnabledDisplayMode; a display-mode change always forces this order. The
                    // two free-text clauses test the People or Vehicle selected tab, not which
                    // single filter is the enabled one. Any match replaces the mapped sort with
                    // shot date ascending.
                    item.SortItem = "shot-date-time";
                    item.SortType = "asc";
                }

                // Replaces any Sort already on the request.
                thumbnailSearchRequest.Sort = item;
            }
        }

        /// <summary>
        /// Create Face Seach  Request
        /// </summary>
        private void CreateFaceSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                List<CameraSectionItem> cameraSelecteds = CreateCameraSearchRequest(Constants.SystemType.Face, serverName);

                // An empty camera list leaves SectionFace as it was, which then also blocks the
                // face parameters below if it was null.
                if (cameraSelecteds.Count > 0)
                {
                    request.SectionFace = new SectionFace
                    {
                        Cameras = cameraSelecteds
                    };
                }

                if (InterestAreaSearchModel != null)
                {
                    // The list passed here is the same instance stored in SectionFace.Cameras, so
                    // LocationInfo set on its items reaches the request even though the section
                    // was assigned first; an empty list makes this a no-op.
                    CreateRegionOfInterestSearchRequest(ref cameraSelecteds, Constants.SystemType.Face);
                }

                // Face parameters are added only when the face filter is on and a face section
                // exists on the request.
                if (FaceSearchModel != null && FaceSearchModel.IsOnFilterItem && request.SectionFace != null)
                {
                    FaceSearchModel.SetParameterRequestSearch(ref request);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the request keeps whatever was set
                // before the failure.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets LocationInfo on the given camera items in place; the list itself is never
        /// reassigned. Items that don't meet every condition keep their existing LocationInfo, and
        /// nothing happens without the shared CameraViewModel.
        /// </summary>
        private void CreateRegionOfInterestSearchRequest(ref List<CameraSectionItem> cameras, Constants.SystemType supportApp)
        {
            if (AIPluginViewModel.CameraViewModel == null)
                return;

            // Candidates come from the shared CameraViewModel across all servers, without a
            // connection check: checked cameras whose LocationInfo mentions the lower-cased
            // support-app name.
            var camInfos = AIPluginViewModel.CameraViewModel.Servers.SelectMany(a => a.CameraInfo).Where(x => x.LocationInfo != null && x.LocationInfo.Contains(supportApp.ToString().ToLower()) && x.IsChecked.GetValueOrDefault()).ToList();
            foreach (var cameraItem in cameras)
            {
                // An item gets a region only if its camera is among those candidates, it is
                // checked in the interest-area model, and that model's first entry for it has at
                // least one area.
                bool isCameraChecked = camInfos.Any(a => a.CameraId == cameraItem.CameraId);
                bool isInterestAreaChecked = _InterestAreaSearchModel.Cameras.Any(x => x.CameraID == cameraItem.CameraId && x.IsChecked.Value);
                InterestAreaCamera interestAreaCamera = _InterestAreaSearchModel.Cameras.FirstOrDefault(x => x.CameraID == cameraItem.CameraId);
                if (isInterestAreaChecked && isCameraChecked && interestAreaCamera != null && interestAreaCamera.Areas != null && interestAreaCamera.Areas.Count > 0)
                {
                    // ActiveCells comes from the dragged-area cells, and HorizontalCells is the
                    // ratio enum's underlying integer written as a decimal string, not the
                    // member's name.
                    cameraItem.LocationInfo = new LocationItem()
                    {
                        ActiveCells = interestAreaCamera.DragAreaActiveCell,
                        HorizontalCells = ((int)interestAreaCamera.RatiosType).ToString()
                    };
                }
            }
        }

        #endregion
    }
}
