/*
 * Builds the per-category sections of a ThumbnailSearchRequest from the view model's filter models
 * and camera tree, and adds related checks, a missing-camera tooltip, HTML export and filter
 * reset. Each Create…SearchRequest method first asks CreateCameraSearchRequest for the checked
 * cameras of one server that suit its category. It creates the section only when at least one
 * camera matched, then lets the category's model write its filter parameters into the same
 * request. The IsOnFilterItem flags of the filter models are the shared state read throughout:
 * they decide which sections get parameters, whether a camera counts as checked, and which filter
 * combinations are valid. Every method catches exceptions, logs them with the method name and
 * returns a neutral value, so a failure leaves the request with whatever was already set.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ThumbnailSearchPlugin.ViewModels.FreeText;
using DraroDex.Plugins.Logic.Common.ViewModels.FaceSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.Container;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.OCRSearch;
using DraroDex.Plugins.Logic.Common.ViewModels.VehicleSearch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    using System.Globalization;

    using DraroDex.Plugins.Logic.Common.Domain.Request.Models;

    public partial class ThumbnailSearchViewModel : AIPluginViewModel , IDisposable
    {
        #region Create Search Request

        /// <summary>
        /// Fills SectionPeople for the named server. The section is created only when at least one
        /// camera matches, so every later step checks SectionPeople for null; with no matching
        /// camera the request gets no people section and the filter settings are ignored. The
        /// selected tab picks the filter source: the attribute and photo tabs delegate to
        /// PeopleSearchModel, while the free-text tab builds one FreeTextSectionItem here.
        /// </summary>
        public void CreatePeopleSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                // create request camera
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.People, serverName);

                if (cameras.Count > 0)
                {
                    request.SectionPeople = new SectionPeople { Cameras = cameras };
                }

                if (this.InterestAreaSearchModel != null)
                {
                    // Runs even when no camera matched, in which case it gets the empty list; when
                    // the section exists, this list is the same instance stored in
                    // SectionPeople.Cameras.
                    this.CreateRegionOfInterestSearchRequest(ref cameras, Constants.SystemType.People);
                }

                // create request object search
                if (this.PeopleSearchModel.IsOnFilterItem && request.SectionPeople != null)
                {
                    if (this.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeopleAttribute)
                    {
                        // The model writes its attribute parameters directly into the request
                        // passed by reference.
                        this.PeopleSearchModel.SetParameterSearchRequest(ref request);

                        // IsOnFilterItem is read again after the model has written its parameters;
                        // if it is now off, DayNight on the section is cleared.
                        if (!this.PeopleSearchModel.IsOnFilterItem && request.SectionPeople != null)
                        {
                            request.SectionPeople.DayNight = string.Empty;
                        }
                    }
                    else if (this.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeoplePhoto)
                    {
                        this.PeopleSearchModel.SetParameterSearchRequestSearchThumbnail(ref request);
                    }
                    else if (this.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText)
                    {
                        // object freetext has only input with text and similarity
                        // but has or condition input, send request to support feature
                        var freeText = new FreeTextSectionItem();
                        // Each prompt is copied only when non-empty, with zero-width spaces
                        // removed, and either one sets Language to "en".
                        if (!string.IsNullOrEmpty(this.PeopleSearchModel.FreeTextMatching))
                        {
                            freeText.MatchPrompt = Utilities.RemoveZeroWidthSpaces(this.PeopleSearchModel.FreeTextMatching);
                            freeText.Language = "en";
                        }

                        if (!string.IsNullOrEmpty(this.PeopleSearchModel.FreeTextWithout))
                        {
                            freeText.WithoutPrompt = Utilities.RemoveZeroWidthSpaces(this.PeopleSearchModel.FreeTextWithout);
                            freeText.Language = "en";
                        }

                        // Similarity and the one-item list are set only when at least one cleaned
                        // prompt is non-empty; with both empty, FreeTextMatching keeps whatever
                        // the section already held.
                        if (!string.IsNullOrEmpty(freeText.MatchPrompt) || !string.IsNullOrEmpty(freeText.WithoutPrompt))
                        {
                            freeText.Similarity = this.PeopleSearchModel.FreeTextSimilarity;
                            request.SectionPeople.FreeTextMatching = new List<FreeTextSectionItem> { freeText };
                        }
                    }
                }

                // When HasFilterSetExcludingCameras reports that the section carries no filter
                // besides its cameras, FreeTextMatching is replaced by an empty list, so a
                // camera-only section goes out with no free-text item.
                if (request.SectionPeople != null && !Utilities.HasFilterSetExcludingCameras(request.SectionPeople))
                {
                    request.SectionPeople.FreeTextMatching = new List<FreeTextSectionItem>();
                }
            }
            catch (Exception e)
            {
                // Only the message is logged; the request keeps any section assigned before the
                // exception.
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Follows the same flow as the people variant for SectionVehicle, but with two tab cases:
        /// VehicleAttribute delegates to VehicleSearchModel, and any other tab is switched to
        /// FreeText and handled by building a FreeTextSectionItem here.
        /// </summary>
        private void CreateVehicleSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                // create request camera
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.Vehicle, serverName);
                if (cameras.Count > 0)
                {
                    request.SectionVehicle = new SectionVehicle { Cameras = cameras };
                }

                if (this.InterestAreaSearchModel != null)
                {
                    this.CreateRegionOfInterestSearchRequest(ref cameras, Constants.SystemType.Vehicle);
                }

                // create request object search
                if (this.VehicleSearchModel.IsOnFilterItem && request.SectionVehicle != null)
                {
                    if (this.VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.VehicleAttribute)
                    {
                        this.VehicleSearchModel.SetParameterSearchRequest(ref request);

                        if (request.SectionVehicle != null && !this.VehicleSearchModel.IsOnFilterItem)
                            request.SectionVehicle.DayNight = string.Empty;
                    }
                    else
                    {
                        // Writing SelectedTab changes model state that CreateCameraSearchRequest
                        // reads when choosing vehicle cameras; the cameras for this request were
                        // already chosen above under the previous tab.
                        this.VehicleSearchModel.SelectedTab = SelectedTabVehicleSearch.FreeText;

                        // object freetext has only input with text and similarity
                        // but has or condition input, send request to support feature
                        var freeText = new FreeTextSectionItem();
                        if (!string.IsNullOrEmpty(this.VehicleSearchModel.FreeTextMatching))
                        {
                            freeText.MatchPrompt = Utilities.RemoveZeroWidthSpaces(this.VehicleSearchModel.FreeTextMatching);
                            freeText.Language = "en";
                        }

                        if (!string.IsNullOrEmpty(this.VehicleSearchModel.FreeTextWithout))
                        {
                            freeText.WithoutPrompt = Utilities.RemoveZeroWidthSpaces(this.VehicleSearchModel.FreeTextWithout);
                            freeText.Language = "en";
                        }

                        if (!string.IsNullOrEmpty(freeText.MatchPrompt) || !string.IsNullOrEmpty(freeText.WithoutPrompt))
                        {
                            freeText.Similarity = this.VehicleSearchModel.FreeTextSimilarity;
                            request.SectionVehicle.FreeTextMatching = new List<FreeTextSectionItem> { freeText };
                        }
                    }
                }

                // As for people, a section with no filter besides cameras gets an empty
                // FreeTextMatching list.
                if (request.SectionVehicle != null && !Utilities.HasFilterSetExcludingCameras(request.SectionVehicle))
                {
                    request.SectionVehicle.FreeTextMatching = new List<FreeTextSectionItem>();
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Fills SectionFreeText from FreeTextSearchModel. Unlike the people and vehicle variants,
        /// the region-of-interest step runs only when at least one camera matched.
        /// </summary>
        private void CreateFreeTextSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.FreeText, serverName);

                if (cameras.Count > 0)
                {
                    request.SectionFreeText = new SectionFreeText { Cameras = cameras };
                    if (this.InterestAreaSearchModel != null)
                    {
                        this.CreateRegionOfInterestSearchRequest(ref cameras, Constants.SystemType.FreeText);
                    }
                }

                // create request object search
                if (this.FreeTextSearchModel.IsOnFilterItem && request.SectionFreeText != null)
                {
                    // Cleared first, so when both prompts are empty the section is sent with an
                    // empty list rather than any value it held before.
                    request.SectionFreeText.FreeTextMatching = new List<FreeTextSectionItem>();

                    // object freetext has only input with text and similarity
                    // but has or condition input, send request to support feature
                    var freeText = new FreeTextSectionItem();
                    if (!string.IsNullOrEmpty(this.FreeTextSearchModel.FreeTextMatching))
                    {
                        freeText.MatchPrompt = Utilities.RemoveZeroWidthSpaces(this.FreeTextSearchModel.FreeTextMatching);
                        freeText.Language = "en";
                    }

                    if (!string.IsNullOrEmpty(this.FreeTextSearchModel.FreeTextWithout))
                    {
                        freeText.WithoutPrompt = Utilities.RemoveZeroWidthSpaces(this.FreeTextSearchModel.FreeTextWithout);
                        freeText.Language = "en";
                    }

                    if (!string.IsNullOrEmpty(freeText.MatchPrompt) || !string.IsNullOrEmpty(freeText.WithoutPrompt))
                    {
                        freeText.Similarity = this.FreeTextSearchModel.FreeTextSimilarity;
                        request.SectionFreeText.FreeTextMatching = new List<FreeTextSectionItem> { freeText };
                    }
                }

                if (request.SectionFreeText != null && !Utilities.HasFilterSetExcludingCameras(request.SectionFreeText))
                {
                    request.SectionFreeText.FreeTextMatching = new List<FreeTextSectionItem>();
                }
            }
            catch (Exception e)
            {
                // The null-conditional passes a null name to the logger if the current method
                // cannot be resolved.
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod()?.Name);
                return;
            }
        }

        /// <summary>
        /// Fills SectionLPR for the named server and, when the LPR filter is on, lets
        /// LPRSearchModel write its parameters into the request.
        /// </summary>
        private void CreateLPRDetectionSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.LPR, serverName);

                if (cameras.Count > 0)
                {
                    request.SectionLPR = new SectionLPR();
                    request.SectionLPR.Cameras = cameras;
                }

                if (this.LPRSearchModel.IsOnFilterItem && request.SectionLPR != null)
                {
                    this.LPRSearchModel.SetParameterSearchRequest(ref request);

                    // This step reads SectionVehicle, so it only has an effect when a vehicle
                    // section is already on the request; with the vehicle filter off, its DayNight
                    // becomes the name of the color enum value.
                    if (request.SectionVehicle != null && !this.VehicleSearchModel.IsOnFilterItem)
                    {
                        request.SectionVehicle.DayNight = Constants.ColorImageOnlyParameter.color.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Fills SectionOCR; cameras are chosen under Constants.SystemType.Genesis, whose lowercase
        /// name is what CreateCameraSearchRequest matches against camera capabilities.
        /// </summary>
        private void CreateOCRDetectionSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.Genesis, serverName);

                if (cameras.Count > 0)
                    request.SectionOCR = new SectionOCR { Cameras = cameras };

                if (this.OCRSearchModel.IsOnFilterItem && request.SectionOCR != null)
                    this.OCRSearchModel.SetParameterSearchRequest(ref request);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Fills SectionContainer the same way; the model writes its parameters only when its
        /// filter is on and the section exists.
        /// </summary>
        private void CreateContainerDetectionSearchRequest(ref ThumbnailSearchRequest request, string serverName)
        {
            try
            {
                var cameras = this.CreateCameraSearchRequest(Constants.SystemType.Container, serverName);

                if (cameras.Count > 0)
                    request.SectionContainer = new SectionContainer() { Cameras = cameras };

                if (this.ContainerSearchModel.IsOnFilterItem && request.SectionContainer != null)
                    this.ContainerSearchModel.SetParameterSearchRequest(ref request);

            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return;
            }
        }

        /// <summary>
        /// Returns the cameras of the server named serverName that are checked and suit systemType,
        /// as CameraId/ServerId pairs. The lowercased enum name (SystemType.Vehicle becomes
        /// "vehicle") is the key compared with SupportedValue, SupportedApps, Capability and
        /// PhotoSupportedMatching. Returns an empty list when the camera model or its servers are
        /// missing, or after an exception.
        /// </summary>
        private List<CameraSectionItem> CreateCameraSearchRequest(Constants.SystemType systemType, string serverName)
        {
            var cameraSectionItems = new List<CameraSectionItem>();
            try
            {
                if (this.CameraSearchModel == null || this.CameraSearchModel.Servers == null)
                    return cameraSectionItems;

                // Looked up once; if no supported-camera entry has this value, supportedModel is
                // null, no camera passes the gate below, and the result is empty.
                var supportedModel = this.CameraSearchModel.SupportedCameraList.FirstOrDefault(a => a.SupportedValue.Equals(systemType.ToString().ToLower()));

                foreach (var serverModel in this.CameraSearchModel.Servers)
                {
                    // Server names are compared exactly and case-sensitively; every server with a
                    // matching name is scanned.
                    if (serverModel.ServerName != serverName)
                        continue;

                    foreach (var cameraModel in serverModel.CameraInfo)
                    {
                        // for New architecure
                        var supportedChecked = supportedModel != null && supportedModel.IsSupportedAppChecked != false && cameraModel.IsChecked == true &&
                                               (cameraModel.SupportedApps.Contains(systemType.ToString().ToLower()) || cameraModel.HasSupportedFreeText);

                        if (supportedChecked)
                        {
                            // For people the current tab picks the test: the free-text tab needs a
                            // free-text capability, the photo tab needs "people" in
                            // PhotoSupportedMatching, and any other tab needs "people" in
                            // Capability.
                            if (systemType == Constants.SystemType.People)
                            {
                                var freeTextTab = this.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.FreeText;
                                var photoTab = this.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.PeoplePhoto;
                                if (freeTextTab)
                                {
                                    if (cameraModel.HasFreeTextMatchingFunction || cameraModel.HasSupportedFreeText)
                                        cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                                else if (photoTab)
                                {
                                    if (cameraModel.PhotoSupportedMatching != null &&
                                        cameraModel.PhotoSupportedMatching.Contains(Constants.SystemType.People.ToString().ToLower()))
                                        cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                                else if (cameraModel.Capability.Contains(systemType.ToString().ToLower()))
                                {
                                    cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                            }
                            else if (systemType == Constants.SystemType.Vehicle)
                            {
                                // For vehicles only the free-text tab has its own test; every
                                // other tab needs "vehicle" in Capability.
                                var freeTextTab = this.VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.FreeText;
                                if (freeTextTab)
                                {
                                    if (cameraModel.HasFreeTextMatchingFunction || cameraModel.HasSupportedFreeText)
                                        cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                                else if (cameraModel.Capability.Contains(systemType.ToString().ToLower()))
                                {
                                    cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                            }
                            else if (systemType == Constants.SystemType.FreeText)
                            {
                                // Free-text cameras need only HasSupportedFreeText; Capability is
                                // not consulted.
                                if (cameraModel.HasSupportedFreeText)
                                {
                                    cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                                }
                            }
                            else if (cameraModel.Capability.Contains(systemType.ToString().ToLower()))
                                cameraSectionItems.Add(new CameraSectionItem { CameraId = cameraModel.CameraId, ServerId = cameraModel.ServerId });
                        }
                    }
                }

                return cameraSectionItems;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                // Items gathered before the exception are discarded and an empty list is returned.
                cameraSectionItems = new List<CameraSectionItem>();
            }

            return cameraSectionItems;
        }
 
        /// <summary>
        /// True when a server with this name is checked (an unset IsServerChecked counts as
        /// checked) and has at least one camera for an active filter category. Example: if the
        /// status map marks Vehicle and LPR true, the result is true as soon as
        /// CreateCameraSearchRequest for either of them returns a camera, and false if both return
        /// none.
        /// </summary>
        public bool HasCameraChecked(string serverName)
        {
            try
            {
                if (this.CameraSearchModel == null || this.CameraSearchModel.Servers == null)
                    return false;

                if (this.CameraSearchModel.Servers.Any(s => s.ServerName.Equals(serverName) && (!s.IsServerChecked.HasValue || s.IsServerChecked.Value)))
                {
                    var getFilterControlStatus = GetStatusFilterControls();

                    // With no active filter at all, a checked server with this name is enough,
                    // whatever its cameras.
                    if (!getFilterControlStatus.Any(a => a.Value))
                        return true;

                    foreach (var item in getFilterControlStatus)
                    {
                        if (item.Value)

                        {
                            // Stops at the first enabled category that yields a camera; entries
                            // marked false are skipped without building a list.
                            var cameras = this.CreateCameraSearchRequest(item.Key, serverName);

                            if (cameras.Count > 0)
                                return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Builds the tooltip listing preset cameras that cannot be found and returns it through
        /// strTooltip, which is cleared first so it stays empty on error or when nothing is
        /// missing. With camera data loaded, a preset camera counts as missing when no server holds
        /// a camera with both its CameraID and ServerID; without camera data, every preset camera
        /// is listed, grouped by ServerID.
        /// </summary>
        private void GetCameraTooltipOfPresetItem(List<CameraItemSelectPreset> cameras, ref string strTooltip)
        {
            strTooltip = string.Empty;
            try
            {
                var thecamNotFind = Properties.Resources.TheseCameraAreNotFoundToolTipMessage + Environment.NewLine;
                var serverNames = string.Empty;
                var serverName = string.Empty;
                var lstServer = new List<string>();

                if (this.CameraSearchModel != null && this.CameraSearchModel.Servers != null)
                {
                    foreach (var cameraItemPreset in cameras)
                    {
                        bool cameraExists = false;

                        // Check if the camera exists in any server
                        foreach (var server in this.CameraSearchModel.Servers)
                        {
                            // for New architecure
                            var camera = server.CameraInfo.FirstOrDefault(a =>
                                    a.CameraId.Equals(cameraItemPreset.CameraID) && a.ServerId.Equals(cameraItemPreset.ServerID));

                            if (camera != null)
                            {
                                cameraExists = true;
                                break;
                            }
                        }

                        // If the camera does not exist in any server, add its name to the list
                        if (!cameraExists)
                        {
                            // Server name and camera name are separate entries, so each missing
                            // camera shows as its server name followed by its camera name in the
                            // joined text.
                            lstServer.Add(cameraItemPreset.ServerName);
                            lstServer.Add(cameraItemPreset.CameraName);
                        }
                    }
                }
                else
                {
                    // Example: presets A and B with ServerID 1 and C with ServerID 2 add the
                    // ServerName of group 1's last item plus a newline, then "A B", then the same
                    // pair for group 2 with "C".
                    var filteredItems = cameras.GroupBy(a => a.ServerID).ToList();
                    if (filteredItems != null)
                    {
                        foreach (var filteredItem in filteredItems)
                        {
                            serverNames = string.Empty;
                            var filteredItemNew = filteredItem.AsEnumerable().ToList();
                            if (filteredItemNew != null)
                            {
                                foreach (var item in filteredItemNew)
                                {
                                    serverNames += !string.IsNullOrEmpty(serverNames) ? $@" {item.CameraName}" : item.CameraName;
                                    // Overwritten for each item, so the group's last ServerName is
                                    // the one added.
                                    serverName = item.ServerName + Environment.NewLine;
                                }
                            }
                            lstServer.Add(serverName);
                            lstServer.Add(serverNames);
                        }
                    }
                }

                if (lstServer.Count > 0)
                {
                    // The header, a blank line, all entries joined by single spaces, and a
                    // trailing newline.
                    strTooltip = $@"{thecamNotFind + Environment.NewLine}{string.Join(" ", lstServer.ToList()) + Environment.NewLine}";
                }
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Support Actions

        /// <summary>
        /// Writes the current results to fileName as an HTML report on a thread-pool thread;
        /// awaiting the task lets exceptions thrown inside it reach the catch below, where the full
        /// exception text is logged.
        /// </summary>
        public async Task ExportHTML(string fileName)
        {
            try
            {

                await Task.Run(() =>
                 {
                     var dtFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                     // The current culture's short date plus long time pattern, used to stamp the
                     // output date.
                     var dateFormat = (string.Intern(dtFormat.ShortDatePattern + " " + dtFormat.LongTimePattern));

                     var dictionary = new Dictionary<string, string>();

                     // Caps the displayed total: with a maximum of 1000 and 1500 exported results
                     // this gives "1000+", otherwise the exact count.
                     string totalResult = this.ResultSearch.TotalExportResult > Utilities.GetMaxSearhResult() ? Utilities.GetMaxSearhResult().ToString() + "+" : this.ResultSearch.TotalExportResult.ToString();

                     // Dictionary.Add throws on a repeated key, so the five header labels taken
                     // from the resources must all differ.
                     dictionary.Add(Properties.Resources.HtmlHeaderOutputDate, DateTime.Now.ToString(dateFormat));
                     dictionary.Add(Properties.Resources.HtmlHeaderLoginUser, DraroDexFactory.GetCurrentUser().UserName);
                     dictionary.Add(Properties.Resources.HtmlHeaderFilterCondition, this.ExportHtmlFilter);
                     dictionary.Add(Properties.Resources.HtmlHeaderTotalResult, totalResult);
                     dictionary.Add(Properties.Resources.HtmlHeaderDisplayedResult, this.ResultSearch.ResultCount.ToString());

                     ReportUtils.WriteRecordedThumbnailAsHtml(fileName, dictionary, this.ResultSearch.ListThumbnailResult);
                 });

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Sets isEnable to true when any of the seven filter models exists and has its filter on;
        /// the region-of-interest model is not part of the test. Because &amp;&amp; binds tighter
        /// than ||, each null check guards only its own model.
        /// </summary>
        private void GetStatusFilterControl(ref bool isEnable)
        {
            isEnable = false;
            if (this.PeopleSearchModel != null && this.PeopleSearchModel.IsOnFilterItem ||
                this.FaceSearchModel != null && this.FaceSearchModel.IsOnFilterItem ||
                this.VehicleSearchModel != null && this.VehicleSearchModel.IsOnFilterItem ||
                this.LPRSearchModel != null && this.LPRSearchModel.IsOnFilterItem ||
                this.OCRSearchModel != null && this.OCRSearchModel.IsOnFilterItem ||
                this.ContainerSearchModel != null && this.ContainerSearchModel.IsOnFilterItem ||
                this.FreeTextSearchModel != null && this.FreeTextSearchModel.IsOnFilterItem)
            {
                isEnable = true;
            }
        }

        /// <summary>
        /// Returns false when ValidSearchOnlyFilter fails or when any of the LPR, OCR or container
        /// filters is on, and true otherwise; an exception also yields true.
        /// </summary>
        public bool ValidSortItemSelected(bool isSearchClicked, Constants.SortType sortType = Constants.SortType.Ascending)
        {
            try
            {
                var isSearchOnlyFreeTextFilter = ValidSearchOnlyFilter();
                var isSortRelevance = false;

                if (isSearchClicked)
                {
                    isSortRelevance = this.ResultSearch.SortItemSelected != null && this.ResultSearch.SortItemSelected.SortType.Equals(Constants.SortType.Relevance);
                }
                else
                {
                    isSortRelevance = sortType.Equals(Constants.SortType.Relevance);
                }

                if (!isSearchOnlyFreeTextFilter)
                {
                    return false;
                }

                // Reached only after ValidSearchOnlyFilter returned true; any of these three
                // filters being on still rejects the combination.
                if (isSearchOnlyFreeTextFilter && (this.LPRSearchModel != null && this.LPRSearchModel.IsOnFilterItem || this.OCRSearchModel != null && this.OCRSearchModel.IsOnFilterItem ||
                        this.ContainerSearchModel != null && this.ContainerSearchModel.IsOnFilterItem))
                    return false;

                return true;
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return true;
            }
        }

        /// <summary>
        /// True only when the face filter is on and every other filter model is either null or off;
        /// a null FaceSearchModel gives false.
        /// </summary>
        private bool ValidSearchOnlyFaceFilter()
        {
            try
            {
                return ((this.PeopleSearchModel == null || !this.PeopleSearchModel.IsOnFilterItem) &&
                        (this.VehicleSearchModel == null || !this.VehicleSearchModel.IsOnFilterItem) &&
                        (this.LPRSearchModel == null || !this.LPRSearchModel.IsOnFilterItem) &&
                        (this.OCRSearchModel == null || !this.OCRSearchModel.IsOnFilterItem) &&
                        (this.ContainerSearchModel == null || !this.ContainerSearchModel.IsOnFilterItem) && 
                        (this.FreeTextSearchModel == null || !this.FreeTextSearchModel.IsOnFilterItem) &&
                        this.FaceSearchModel != null && this.FaceSearchModel.IsOnFilterItem);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// True only when the people, vehicle and face filters are off (or their models null) and
        /// both the LPR and OCR filters are on; container and free-text filters are not considered.
        /// </summary>
        private bool ValidSearchOnlyLPRFilter()
        {
            try
            {
                return ((this.PeopleSearchModel == null || !this.PeopleSearchModel.IsOnFilterItem) &&
                        (this.VehicleSearchModel == null || !this.VehicleSearchModel.IsOnFilterItem) &&
                        (this.FaceSearchModel == null || !this.FaceSearchModel.IsOnFilterItem) &&
                        this.LPRSearchModel != null && this.LPRSearchModel.IsOnFilterItem &&
                        this.OCRSearchModel != null && this.OCRSearchModel.IsOnFilterItem);
            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Resets every filter model that exists, including the region-of-interest model, in the
        /// order shown; null models are skipped, and each model that takes a flag receives false.
        /// </summary>
        public void ResetFilterItem()
        {
            if (this.FaceSearchModel != null)
            {
                this.FaceSearchModel.ResetFaceFeatureValue();
            }

            if (this.PeopleSearchModel != null)
            {
                this.PeopleSearchModel.ResetPeopleFeatureValue(false);
            }

            if (this.VehicleSearchModel != null)
            {
                this.VehicleSearchModel.ResetVehicleValue(false);
            }

            if (this.InterestAreaSearchModel != null)
            {
                this.InterestAreaSearchModel.ResetValueToDefault();
            }

            if (this.LPRSearchModel != null)
            {
                this.LPRSearchModel.ResetValueToDefault(false);
            }

            if (this.OCRSearchModel != null)
            {
                this.OCRSearchModel.ResetValueToDefault(false);
            }

            if (this.ContainerSearchModel != null)
            {
                this.ContainerSearchModel.ResetValueToDefault(false);
            }

            if (this.FreeTextSearchModel != null)
            {
                this.FreeTextSearchModel.ResetValueToDefault(false);
            }
        }
        #endregion
        #endregion
    }
}
