/*
 * Backs a panel that shows a selected camera, a list of detection attributes and a map for one
 * detection result. LoadDataControl stores the camera and passes the thumbnail response to
 * LoadDetectedInfo. That method reads the attribute switches from
 * AIPluginViewModel.AttributeSettings, picks a builder by source type, and each builder appends
 * title/content rows to InfoList. Tab selection goes through GetValidTabIndex, is mirrored into
 * the static Utilities.CurrentSelectedTab and is written to the registry. LoadMapContainerInfo
 * searches AIPluginViewModel.MapLocations for the camera and sets either MapContainerInfo or a
 * message with flags when no map holds it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Domain.Models;

using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using System.Drawing;
using Drawing = System.Drawing;
using Common = DraroDex.Plugins.Logic.Common.Common.Utitlity;
using Newtonsoft.Json;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    /// <summary>
    /// Properties announce changes by name through OnPropertyChanged, and the strings must match
    /// the property names for bindings to refresh. Much of its input is static state held
    /// elsewhere: AIPluginViewModel for settings, cameras, countries and maps; DraroDexFactory for
    /// the current user and map hooks; and Utilities for the remembered tab.
    /// </summary>
    public class AnalysisInformationViewModel : ViewModelBase, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Map container service
        /// </summary>
        private IMapContainerService _mapContainerService;
        /// <summary>
        /// List of data information
        /// </summary>
        private List<DetectedInfoItem> _InfoList;
        /// <summary>
        /// Camera information
        /// </summary>
        private AICameraInfo _CameraInfo;
        /// <summary>
        /// Actual height of body
        /// </summary>
        private double _ActualHeightBody;
        /// <summary>
        /// Screen type.
        /// </summary>
        private Constants.PluginWorkspaceType _PluginScreenType;
        /// <summary>
        /// Status of camera not exist in map
        /// </summary>
        private bool _IsNotExistCameraInMap;
        /// <summary>
        /// Status of exist map
        /// </summary>
        private bool _IsMapInfoExist;
        /// <summary>
        /// Map container info
        /// </summary>
        private object _MapContainerInfo;
        /// <summary>
        /// Is show detected information tab
        /// </summary>
        private bool _IsShowDetectedInfoTab;
        /// <summary>
        /// Cotent of text
        /// </summary>
        private String _ContentText;
        /// <summary>
        /// Current Selected Index
        /// </summary>
        private int _SelectedIndex = (int)Utilities.CurrentSelectedTab;
        /// <summary>
        /// Is Admin User
        /// </summary>
        private bool _IsAdminUser;
        /// <summary>
        /// Set by the first Dispose(bool) call and checked by later ones.
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        ///  Attribute visible controls
        /// </summary>
        #region People

        private bool _IsVisiblePeopleGender = true;
        /// <summary>
        /// Every people flag, like the gender flag above, starts true. It keeps that value until
        /// GetVisibleAttributeSettings runs, which sets it true only when a checked setting with
        /// the matching name exists.
        /// </summary>
        private bool _IsVisiblePeopleAge = true;
        private bool _IsVisiblePeopleHair = true;
        private bool _IsVisiblePeopleHat = true;
        private bool _IsVisiblePeopleTop = true;
        private bool _IsVisiblePeopleBottom = true;
        private bool _IsVisiblePeopleSunglasses = true;
        private bool _IsVisiblePeopleBeard = true;
        private bool _IsVisiblePeopleBag = true;
        private bool _IsVisiblePeopleMask = true;
        private bool _IsVisiblePeopleShoes = true;
        private bool _IsVisiblePeopleDirection = true;

        #endregion People

        #region Vehicle

        /// <summary>
        /// Vehicle flags follow the same rule, matched against settings named type, color and
        /// movingdirection.
        /// </summary>
        private bool _IsVisibleVehicleType = true;
        private bool _IsVisibleVehicleColor = true;
        private bool _IsVisibleVehicleDirection = true;

        #endregion Vehicle

        #region LPR

        /// <summary>
        /// LPR flags are matched against settings named countrystates, movingdirection,
        /// vehiclespeed, type, color and brandmodel. The brand flag gates both the brand row and
        /// the model row.
        /// </summary>
        private bool _IsVisibleLPRCountry = true;
        private bool _IsVisibleLPRDirection = true;
        private bool _IsVisibleLPRSpeed = true;
        private bool _IsVisibleLPRVehicleType = true;
        private bool _IsVisibleLPRVehicleColor = true;
        private bool _IsVisibleLPRBrand = true;

        #endregion LPR

        #endregion Private Fields

        #region Public Field

        /// <summary>
        ///  Is display view on map button
        /// </summary>
        public bool IsDisplayViewMapButton
        {
            // Read from DraroDexFactory on every get, with no backing field and no change
            // notification, so a change in the factory appears only when something re-reads the
            // property. IsTabVisible uses it to decide whether the map tab may be selected.
            get
            {
                return DraroDexFactory.HasDisplayViewMapButton;
            }
        }

        /// <summary>
        /// List of data info
        /// </summary>
        public List<DetectedInfoItem> InfoList
        {
            get
            {
                // Adding rows to this list raises no notification, and a List<T> reports no
                // changes of its own. Only assigning a new list through the setter calls
                // OnPropertyChanged.
                return _InfoList;
            }
            set
            {
                _InfoList = value;
                OnPropertyChanged("InfoList");
            }
        }

        /// <summary>
        /// Property camera information
        /// </summary>
        public AICameraInfo CameraInfo
        {
            get
            {
                // Set by LoadCameraInfo; OpenWebAccessCamera reads its WebAccessLink.
                return _CameraInfo;
            }
            set
            {
                _CameraInfo = value;
                OnPropertyChanged("CameraInfo");
            }
        }

        /// <summary>
        /// Get actual height of body
        /// </summary>
        public double ActualHeightBody
        {
            get
            {
                return _ActualHeightBody;
            }
            set
            {
                _ActualHeightBody = value;
                OnPropertyChanged("ActualHeightBody");
            }
        }

        /// <summary>
        /// Current screen type
        /// </summary>
        public Constants.PluginWorkspaceType PluginScreenType
        {
            get
            {
                // DisplayDetectedInfoTab compares this with RecordingSearch, so it must be set
                // before that call for the free-text rule to apply.
                return _PluginScreenType;
            }
            set
            {
                _PluginScreenType = value;
                OnPropertyChanged("PluginScreenType");
            }
        }

        /// <summary>
        /// Property camera not available or not displayed in map
        /// </summary>
        public bool IsNotExistCameraInMap
        {
            get
            {
                // Set by LoadMapContainerInfo together with IsMapInfoExist, and the two hold
                // opposite values after each search that completes without an exception.
                return _IsNotExistCameraInMap;
            }
            set
            {
                _IsNotExistCameraInMap = value;
                OnPropertyChanged("IsNotExistCameraInMap");
            }
        }

        /// <summary>
        /// Property map is exist or not in the system
        /// </summary>
        public bool IsMapInfoExist
        {
            get
            {
                return _IsMapInfoExist;
            }
            set
            {
                _IsMapInfoExist = value;
                OnPropertyChanged("IsMapInfoExist");
            }
        }

        /// <summary>
        /// Property Map Container information
        /// </summary>
        public object MapContainerInfo
        {
            get
            {
                // Holds either DraroDexFactory.MapContainerInfo or the result of the map container
                // service's CreateMapContainer, which is why the type is object.
                return _MapContainerInfo;
            }
            set
            {
                _MapContainerInfo = value;
                OnPropertyChanged("MapContainerInfo");
            }
        }

        /// <summary>
        /// Property Selected Index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                // The requested index is first corrected to a visible tab. It is then copied into
                // the static Utilities.CurrentSelectedTab, which later constructions start from,
                // then announced, and finally saved to the registry. Example: asking for the
                // detected-info tab while IsShowDetectedInfoTab is false stores and saves the
                // camera-info index instead.
                _SelectedIndex = GetValidTabIndex(value);
                Utilities.CurrentSelectedTab = (Constants.SelectedTabAnalysisControl)_SelectedIndex;
                OnPropertyChanged("SelectedIndex");
                SaveCurrentSelectedTab();
            }
        }

        /// <summary>
        /// Is show detected information tab
        /// </summary>
        public bool IsShowDetectedInfoTab
        {
            get
            {
                return _IsShowDetectedInfoTab;
            }
            set
            {
                _IsShowDetectedInfoTab = value;
                // Hiding the detected-info tab while it is selected moves the selection to a
                // visible tab. The field is written directly, so unlike the SelectedIndex setter
                // this neither updates Utilities.CurrentSelectedTab nor saves to the registry.
                // Both properties are announced so the tab control re-reads the selection together
                // with the tab's visibility.
                _SelectedIndex = GetValidTabIndex(_SelectedIndex);
                OnPropertyChanged("IsShowDetectedInfoTab");
                OnPropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// Gets a valid tab index, considering visibility of tabs.
        /// </summary>
        /// <param name="requestedIndex">The requested tab index.</param>
        /// <returns>A valid tab index.</returns>
        private int GetValidTabIndex(int requestedIndex)
        {
            // Order of preference is the requested tab, then camera info, then the map, then
            // camera info. IsTabVisible reports camera info as visible in every case, so any
            // hidden or unknown request resolves to the camera-info index. Example: a request for
            // the map tab when IsDisplayViewMapButton is false returns camera info.
            if (IsTabVisible(requestedIndex))
            {
                return requestedIndex;
            }

            if (IsTabVisible((int)Constants.SelectedTabAnalysisControl.SelectedCameraInfo))
            {
                return (int)Constants.SelectedTabAnalysisControl.SelectedCameraInfo;
            }

            if (IsTabVisible((int)Constants.SelectedTabAnalysisControl.SeletedMap))
            {
                return (int)Constants.SelectedTabAnalysisControl.SeletedMap;
            }

            return (int)Constants.SelectedTabAnalysisControl.SelectedCameraInfo;
        }

        /// <summary>
        /// Gets whether the specified tab index is currently visible.
        /// </summary>
        /// <param name="tabIndex">The tab index to check.</param>
        /// <returns>True if the tab is visible, false otherwise.</returns>
        private bool IsTabVisible(int tabIndex)
        {
            // The int is cast to the enum without a range check, and values that match no listed
            // member fall to default and count as hidden. Map visibility follows the factory's
            // map-button switch, and detected-info visibility follows IsShowDetectedInfoTab.
            switch ((Constants.SelectedTabAnalysisControl)tabIndex)
            {
                case Constants.SelectedTabAnalysisControl.SeletedMap:
                    return IsDisplayViewMapButton;
                case Constants.SelectedTabAnalysisControl.SelectedDetectedInfo:
                    return IsShowDetectedInfoTab;
                case Constants.SelectedTabAnalysisControl.SelectedCameraInfo:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Content text
        /// </summary>
        public String ContentText
        {
            get
            {
                return _ContentText;
            }
            set
            {
                _ContentText = value;
                OnPropertyChanged("ContentText");
            }
        }

        /// <summary>
        /// Determine current user is admin
        /// </summary>
        public bool IsAdminUser
        {
            get
            {
                return _IsAdminUser;
            }
            set
            {
                _IsAdminUser = value;
                OnPropertyChanged("IsAdminUser");
            }
        }
        #endregion Public Property

        /// <summary>
        /// The initial index is copied from the static tab without validation, notification or
        /// saving; it is corrected only when SelectedIndex or IsShowDetectedInfoTab is set later.
        /// DraroDexFactory.CurrentUser must be set before construction because its IsAdmin is read
        /// here.
        /// </summary>
        public AnalysisInformationViewModel(IMapContainerService mapContainerService)
        {
            if (_InfoList == null)
            {
                _InfoList = new List<DetectedInfoItem>();
            }
            _SelectedIndex = (int)Utilities.CurrentSelectedTab;
            IsAdminUser = DraroDexFactory.CurrentUser.IsAdmin;
            _mapContainerService = mapContainerService;
        }

        #region Public Methods

        /// <summary>
        /// Function to display detect information
        /// </summary>
        public void DisplayDetectedInfoTab(Constants.EventMonitorTabSelected tab = Constants.EventMonitorTabSelected.None, Constants.SystemType eventType = Constants.SystemType.None)
        {
            // The tab is first shown and then hidden by the rules below, so with the default
            // arguments it stays shown. Each assignment to IsShowDetectedInfoTab re-validates the
            // selection and raises notifications. Example: PastEventTab with People hides it;
            // PastEventTab with a type outside the seven listed keeps it shown; LiveEventTab hides
            // it for any type.
            IsShowDetectedInfoTab = true;
            switch(tab)
            {
                case Constants.EventMonitorTabSelected.PastEventTab:
                    switch(eventType)
                    {
                        case Constants.SystemType.LPR:
                        case Constants.SystemType.People:
                        case Constants.SystemType.Vehicle:
                        case Constants.SystemType.Genesis:
                        case Constants.SystemType.Container:
                        case Constants.SystemType.Occupancy:
                        case Constants.SystemType.FreeText:
                            IsShowDetectedInfoTab = false;
                            break;
                    }
                    break;
                case Constants.EventMonitorTabSelected.LiveEventTab:
                    IsShowDetectedInfoTab = false;
                    break;
            }
            // Applies after the tab switch: in the recording search workspace a free-text event
            // hides the tab whatever tab argument was passed.
            if (PluginScreenType == Constants.PluginWorkspaceType.RecordingSearch && eventType == Constants.SystemType.FreeText)
                IsShowDetectedInfoTab = false;
            // Goes through the SelectedIndex setter, so the corrected index is also written to
            // Utilities.CurrentSelectedTab and saved to the registry even when it did not change.
            SelectedIndex = GetValidTabIndex((int)Utilities.CurrentSelectedTab);
        }

        /// <summary>
        /// Load all data information for user control
        /// </summary>
        public void LoadDataControl(AICameraInfo cameraInfo, ThumbnailResponse thumbnailInfoResponse, string sourceType)
        {
            // Camera info is set before the detection rows are built. Rows are appended to the
            // current InfoList, and this method removes none of the earlier ones.
            LoadCameraInfo(cameraInfo);
            // Info data
            LoadDetectedInfo(thumbnailInfoResponse, sourceType);
        }

        /// <summary>
        /// Open web access of camera
        /// </summary>
        public void OpenWebAccessCamera()
        {
            // Does nothing when no camera is loaded or the camera has an empty link.
            if (CameraInfo != null && !string.IsNullOrEmpty(CameraInfo.WebAccessLink))
            {
                Utilities.LaunchWebBrowser(CameraInfo.WebAccessLink);
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Adds one "Name: N%" entry for a probability given as invariant-culture text, where 1
        /// means 100%. Empty text, or a value of 0 or below, adds nothing. The name is lower-cased
        /// and then title-cased in the current culture, so "LONG" becomes "Long". Example: "Male"
        /// with "0.75" gives "Male: 75%". Text that is not a number makes double.Parse throw, which
        /// ends the calling builder at its catch.
        /// </summary>
        private void GetPercentDetectedInfo(string contentName, string contentValue, ref List<string> contentInfoList)
        {
            if (!string.IsNullOrEmpty(contentValue) && double.Parse(contentValue, CultureInfo.InvariantCulture) > 0)
            {
                string content = string.Format("{0}: {1}%", CultureInfo.CurrentCulture.TextInfo.ToTitleCase(contentName.ToLower()), double.Parse(contentValue, CultureInfo.InvariantCulture) * 100);
                contentInfoList.Add(content);
            }
        }

        /// <summary>
        /// The title gets a trailing space in both branches. When IsNotAvailable is false, the
        /// contents are joined with ", ": ["Male: 75%", "Female: 25%"] gives "Male: 75%, Female:
        /// 25%", and an empty list gives empty content. Callers pass null contents only together
        /// with IsNotAvailable true, since string.Join rejects a null collection.
        /// </summary>
        private void AddContentIntoInfolist(string title, List<string> contents, bool IsNotAvailable = false)
        {
            if (!IsNotAvailable)
            {
                InfoList.Add(new DetectedInfoItem()
                {
                    TitleName = string.Format("{0} ", title),
                    ContentName = string.Join(", ", contents)
                });
            }
            else
            {
                InfoList.Add(new DetectedInfoItem()
                {
                    TitleName = string.Format("{0} ", title),
                    ContentName = Resources.NotAvailable
                });
            }
        }

        /// <summary>
        /// Set information detected
        /// </summary>
        /// <param name="thumbnailDetectInfo">The thumbnail response holding the detected information.</param>
        /// <param name="sourceType">The data source type.</param>
        private void LoadDetectedInfo(ThumbnailResponse thumbnailDetectInfo, string sourceType)
        {
            // Nothing is added when the response or its ResultBody is null. Attribute switches are
            // refreshed before any builder runs, so each load uses the current settings. The
            // builders that have no try of their own also run inside this catch, so an exception
            // is logged and the rows added before it stay in InfoList.
            try
            {
                if (thumbnailDetectInfo != null && thumbnailDetectInfo.ResultBody != null)
                {
                    // Only ResultBody is passed on; the builders never see the outer response.
                    DetectInfoThumbnailResponse detectInfoThumbnail = thumbnailDetectInfo.ResultBody;

                    // Data source type
                    Constants.SystemType dataSourceType = Utilities.ConvertStringToSystemTypeEnum(sourceType);

                    GetVisibleAttributeSettings();

                    // Types with no case here, such as FreeText or Occupancy, add no attribute
                    // rows, and only the summary rows below follow.
                    switch (dataSourceType)
                    {
                        case Constants.SystemType.People:
                            GetPeopleThumbnailInformation(detectInfoThumbnail);
                            break;
                        case Constants.SystemType.Vehicle:
                            GetVehicleThumbnailInformation(detectInfoThumbnail);
                            break;
                        case Constants.SystemType.LPR:
                            GetLPRThumbnailInformation(detectInfoThumbnail);
                            break;
                        case Constants.SystemType.Genesis:
                            GetOCRThumbnailInformation(detectInfoThumbnail);
                            break;
                        case Constants.SystemType.Container:
                            GetContainerThumbnailInformation(detectInfoThumbnail);
                            break;
                    }

                    // Show recommended size and detected score
                    if (!sourceType.Equals(Constants.SystemType.LPR.ToString().ToLower()) && !sourceType.Equals(Constants.SystemType.Genesis.ToString().ToLower()))
                    {
                        // An item with no title or content is added as a spacer, and only when
                        // rows already exist, so an empty list does not start with a blank line.
                        if (InfoList.Count > 0)
                        {
                            InfoList.Add(new DetectedInfoItem());
                        }

                        // Only the first recommended-size entry is read. Its Recommended text goes
                        // through GetTranslationWord, so "yes" and "no" show as the localized
                        // words. The size row needs both width and height and shows them as
                        // WIDTHxHEIGHT, for example "120x240".
                        if (detectInfoThumbnail.RecommendedSize != null && detectInfoThumbnail.RecommendedSize.Count > 0)
                        {
                            RecommendedSizeThumbnailResponse recommendedSize = detectInfoThumbnail.RecommendedSize[0];
                            if (recommendedSize.Recommended != null)
                            {
                                InfoList.Add(new DetectedInfoItem()
                                {
                                    TitleName = string.Format("{0}", Resources.DisplayTextRecommendedSize),
                                    ContentName = GetTranslationWord(recommendedSize.Recommended)
                                });
                            }

                            if (!string.IsNullOrEmpty(recommendedSize.DetectPixelWidth) && !string.IsNullOrEmpty(recommendedSize.DetectPixelHeight))
                            {
                                InfoList.Add(new DetectedInfoItem()
                                {
                                    TitleName = string.Format("{0}", Resources.DetectSize),
                                    ContentName = string.Format("{0}x{1}", recommendedSize.DetectPixelWidth, recommendedSize.DetectPixelHeight)
                                });
                            }
                        }

                        // Likelihood is a 0–1 value scaled to a percentage. A null likelihood
                        // stays 0 and later shows as not available.
                        double likelihoodValue = 0;
                        if (detectInfoThumbnail.Likelihood != null)
                        {
                            likelihoodValue = detectInfoThumbnail.Likelihood.Value * 100;
                        }

                        // A free-text result is labelled with similarity only when its likelihood
                        // is above 0; otherwise it falls to the else branch and gets a
                        // detected-score row. Math.Round with no mode sends a .5 to the even
                        // neighbour, so 0.625 becomes 62.5 and shows as 62%, while 0.875 becomes
                        // 87.5 and shows as 88%.
                        if (sourceType == Constants.SystemType.FreeText.ToString().ToLower()
                            && detectInfoThumbnail.Likelihood != null
                            && detectInfoThumbnail.Likelihood.GetValueOrDefault() > 0)
                        {
                            InfoList.Add(new DetectedInfoItem()
                            {
                                TitleName = string.Format("{0}", Resources.DisplayTextSimilarity),
                                ContentName = string.Format("{0}%", Math.Round(likelihoodValue, 0))
                            });
                        }
                        else
                        {
                            // The score text goes through GetTranslationWord, whose default branch
                            // title-cases it. Digits and the percent sign are left as they are, so
                            // 87.5 shows as "88%".
                            if (likelihoodValue > 0)
                            {
                                InfoList.Add(new DetectedInfoItem()
                                {
                                    TitleName = string.Format("{0}", Resources.DetectedScore),
                                    ContentName = GetTranslationWord(Math.Round(likelihoodValue, 0).ToString() + "%")
                                });
                            }
                            else
                            {
                                InfoList.Add(new DetectedInfoItem()
                                {
                                    TitleName = string.Format("{0}", Resources.DetectedScore),
                                    ContentName = Resources.NotAvailable
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message and method name are logged, and the exception is not rethrown,
                // so callers cannot tell that the load stopped early.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Get attribute settings
        /// </summary>
        private void GetVisibleAttributeSettings()
        {
            // Each flag becomes true only when a setting of the right type with that exact,
            // case-sensitive name exists and is checked, so a missing name hides the attribute. A
            // setting's Type is compared with the hash code of the AttributeType member. The same
            // name can occur under several types, such as "movingdirection" for people, vehicles
            // and LPR, and the type filter keeps them apart.
            try
            {
                // If AttributeSettings is null, Where throws before any flag is written. The catch
                // logs it, and every flag keeps its previous value, which is true on first use.
                var peopleSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type.Equals(Constants.AttributeType.People.GetHashCode())).ToList();
                if (peopleSettings != null)
                {
                    _IsVisiblePeopleGender = peopleSettings.Any(x => "gender".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleAge = peopleSettings.Any(x => "age".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleHair = peopleSettings.Any(x => "hair".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleHat = peopleSettings.Any(x => "hat".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleTop = peopleSettings.Any(x => "top".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleBottom = peopleSettings.Any(x => "bottom".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleSunglasses = peopleSettings.Any(x => "sunglasses".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleBeard = peopleSettings.Any(x => "beard".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleBag = peopleSettings.Any(x => "bag".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleMask = peopleSettings.Any(x => "mask".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleShoes = peopleSettings.Any(x => "shoes".Equals(x.Name) && x.IsChecked);
                    _IsVisiblePeopleDirection = peopleSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked);
                }

                var vehicleSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type.Equals(Constants.AttributeType.Vehicle.GetHashCode())).ToList();
                if (vehicleSettings != null)
                {
                    _IsVisibleVehicleType = vehicleSettings.Any(x => "type".Equals(x.Name) && x.IsChecked);
                    _IsVisibleVehicleColor = vehicleSettings.Any(x => "color".Equals(x.Name) && x.IsChecked);
                    _IsVisibleVehicleDirection = vehicleSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked);
                }

                var LPRSettings = AIPluginViewModel.AttributeSettings.Where(x => x.Type.Equals(Constants.AttributeType.LPR.GetHashCode())).ToList();
                if (LPRSettings != null)
                {
                    _IsVisibleLPRCountry = LPRSettings.Any(x => "countrystates".Equals(x.Name) && x.IsChecked);
                    _IsVisibleLPRDirection = LPRSettings.Any(x => "movingdirection".Equals(x.Name) && x.IsChecked);
                    _IsVisibleLPRSpeed = LPRSettings.Any(x => "vehiclespeed".Equals(x.Name) && x.IsChecked);
                    _IsVisibleLPRVehicleType = LPRSettings.Any(x => "type".Equals(x.Name) && x.IsChecked);
                    _IsVisibleLPRVehicleColor = LPRSettings.Any(x => "color".Equals(x.Name) && x.IsChecked);
                    _IsVisibleLPRBrand = LPRSettings.Any(x => "brandmodel".Equals(x.Name) && x.IsChecked);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds people rows in a fixed order. For each enabled attribute it reads the first
        /// element of that attribute's list, and a null or empty list yields a not-available row
        /// rather than no row. One switch can govern two rows: hair covers style and color, top and
        /// bottom each cover garment type and color, and bag covers bag and bag color. Shoes has
        /// only a color row.
        /// </summary>
        private void GetPeopleThumbnailInformation(DetectInfoThumbnailResponse detectInfoThumbnail)
        {
            try
            {
                List<string> contents = null;

                if (detectInfoThumbnail == null) return;

                if (_IsVisiblePeopleGender)
                {
                    if (detectInfoThumbnail.Genders != null && detectInfoThumbnail.Genders.Count > 0)
                    {
                        // Example: Male "0.75" and Female "0.25" give the content "Male: 75%,
                        // Female: 25%", with the labels title-cased from the resource texts.
                        GenderThumbnailResponse gender = detectInfoThumbnail.Genders[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Male, gender.Male, ref contents);
                        GetPercentDetectedInfo(Resources.Female, gender.Female, ref contents);

                        AddContentIntoInfolist(Resources.Gender, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Gender, null, true);
                    }
                }
                // Age
                if (_IsVisiblePeopleAge)
                {
                    if (detectInfoThumbnail.Ages != null && detectInfoThumbnail.Ages.Count > 0)
                    {
                        AgeThumbnailResponse age = detectInfoThumbnail.Ages[0];
                        contents = new List<string>();

                        // Each age band with probability 0 is left out. If every band is 0, the
                        // row's content is empty rather than not available.
                        GetPercentDetectedInfo(Resources.Child, age.Age010, ref contents);
                        GetPercentDetectedInfo(Resources.DisplayTextYoungAdultAge, age.Age1120, ref contents);
                        GetPercentDetectedInfo(Resources.Adult, age.Age2160, ref contents);
                        GetPercentDetectedInfo(Resources.DisplayTextSeniorAge, age.Age61Plus, ref contents);

                        AddContentIntoInfolist(Resources.Age, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Age, null, true);
                    }
                }
                // Hair
                if (_IsVisiblePeopleHair)
                {
                    if (detectInfoThumbnail.HairStyles != null && detectInfoThumbnail.HairStyles.Count > 0)
                    {
                        HairStyleThumbnailResponse hairStyle = detectInfoThumbnail.HairStyles[0];
                        contents = new List<string>();

                        // The long and short labels are shared by hair, tops and bottoms; only the
                        // row title tells them apart.
                        GetPercentDetectedInfo(Resources.LongLower, hairStyle.LongHair, ref contents);
                        GetPercentDetectedInfo(Resources.ShortLower, hairStyle.ShortHair, ref contents);

                        AddContentIntoInfolist(Resources.HairsStyle, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.HairsStyle, null, true);
                    }
                    // Hair color is checked separately from hair style, so one can show data while
                    // the other reads not available.
                    if (detectInfoThumbnail.HairColors != null && detectInfoThumbnail.HairColors.Count > 0)
                    {
                        HairColorThumbnailResponse hairColor = detectInfoThumbnail.HairColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Brown, hairColor.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.Black, hairColor.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Gold, hairColor.Gold, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, hairColor.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.White, hairColor.White, ref contents);

                        AddContentIntoInfolist(Resources.HairsColor, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.HairsColor, null, true);
                    }
                }
                // Hat
                if (_IsVisiblePeopleHat)
                {
                    if (detectInfoThumbnail.HatTypes != null && detectInfoThumbnail.HatTypes.Count > 0)
                    {
                        HatTypeThumbnailResponse hatType = detectInfoThumbnail.HatTypes[0];
                        contents = new List<string>();

                        // Both the presence and the absence probabilities are listed. Yes "0.75"
                        // and None "0.25" give two entries, 75% and 25%, in that order.
                        GetPercentDetectedInfo(Resources.Hat, hatType.Yes, ref contents);
                        GetPercentDetectedInfo(Resources.DisplayTextNoHat, hatType.None, ref contents);

                        AddContentIntoInfolist(Resources.Hat, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Hat, null, true);
                    }
                }
                // Top
                if (_IsVisiblePeopleTop)
                {
                    if (detectInfoThumbnail.UpperGarments != null && detectInfoThumbnail.UpperGarments.Count > 0)
                    {
                        UpperGarmentThumbnailResponse upperGarment = detectInfoThumbnail.UpperGarments[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.LongLower, upperGarment.LongSleeves, ref contents);
                        GetPercentDetectedInfo(Resources.ShortLower, upperGarment.ShortSleeves, ref contents);

                        AddContentIntoInfolist(Resources.TopType, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.TopType, null, true);
                    }
                    // The eleven colors are checked in a fixed order, which sets the order of the
                    // joined text, and colors at 0 are omitted. The same list is used for bottoms,
                    // bags, shoes and vehicles.
                    if (detectInfoThumbnail.UpperColors != null && detectInfoThumbnail.UpperColors.Count > 0)
                    {
                        UpperColorThumbnailResponse upperColor = detectInfoThumbnail.UpperColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Black, upperColor.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Brown, upperColor.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.White, upperColor.White, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, upperColor.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.Green, upperColor.Green, ref contents);
                        GetPercentDetectedInfo(Resources.Red, upperColor.Red, ref contents);
                        GetPercentDetectedInfo(Resources.Blue, upperColor.Blue, ref contents);
                        GetPercentDetectedInfo(Resources.Yellow, upperColor.Yellow, ref contents);
                        GetPercentDetectedInfo(Resources.Orange, upperColor.Orange, ref contents);
                        GetPercentDetectedInfo(Resources.Purple, upperColor.Purple, ref contents);
                        GetPercentDetectedInfo(Resources.Pink, upperColor.Pink, ref contents);

                        AddContentIntoInfolist(Resources.TopColor, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.TopColor, null, true);
                    }
                }
                // Bottom
                if (_IsVisiblePeopleBottom)
                {
                    if (detectInfoThumbnail.LowerGarments != null && detectInfoThumbnail.LowerGarments.Count > 0)
                    {
                        LowerGarmentThumbnailResponse lowerGarment = detectInfoThumbnail.LowerGarments[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.LongLower, lowerGarment.LongGarment, ref contents);
                        GetPercentDetectedInfo(Resources.ShortLower, lowerGarment.ShortGarment, ref contents);

                        AddContentIntoInfolist(Resources.BottomsType, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.BottomsType, null, true);
                    }
                    if (detectInfoThumbnail.LowerColors != null && detectInfoThumbnail.LowerColors.Count > 0)
                    {
                        LowerColorThumbnailResponse lowerColor = detectInfoThumbnail.LowerColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Black, lowerColor.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Brown, lowerColor.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.White, lowerColor.White, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, lowerColor.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.Green, lowerColor.Green, ref contents);
                        GetPercentDetectedInfo(Resources.Red, lowerColor.Red, ref contents);
                        GetPercentDetectedInfo(Resources.Blue, lowerColor.Blue, ref contents);
                        GetPercentDetectedInfo(Resources.Yellow, lowerColor.Yellow, ref contents);
                        GetPercentDetectedInfo(Resources.Orange, lowerColor.Orange, ref contents);
                        GetPercentDetectedInfo(Resources.Purple, lowerColor.Purple, ref contents);
                        GetPercentDetectedInfo(Resources.Pink, lowerColor.Pink, ref contents);

                        AddContentIntoInfolist(Resources.BottomsColor, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.BottomsColor, null, true);
                    }
                }
                // Sunglasses
                if (_IsVisiblePeopleSunglasses)
                {
                    if (detectInfoThumbnail.Sunglasses != null && detectInfoThumbnail.Sunglasses.Count > 0)
                    {
                        SunglassesThumbnailResponse sunglasses = detectInfoThumbnail.Sunglasses[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.SunGlasses, sunglasses.Yes, ref contents);
                        GetPercentDetectedInfo(Resources.NoGlasses, sunglasses.None, ref contents);

                        AddContentIntoInfolist(Resources.SunGlasses, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.SunGlasses, null, true);
                    }
                }
                // Beard
                if (_IsVisiblePeopleBeard)
                {
                    if (detectInfoThumbnail.Beards != null && detectInfoThumbnail.Beards.Count > 0)
                    {
                        BeardThumbnailResponse beard = detectInfoThumbnail.Beards[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Beard, beard.Yes, ref contents);
                        GetPercentDetectedInfo(Resources.NoBeard, beard.None, ref contents);

                        AddContentIntoInfolist(Resources.Beard, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Beard, null, true);
                    }
                }
                // Mask
                if (_IsVisiblePeopleMask)
                {
                    if (detectInfoThumbnail.FaceMasks != null && detectInfoThumbnail.FaceMasks.Count > 0)
                    {
                        FaceMasksThumbnailResponse mask = detectInfoThumbnail.FaceMasks[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Mask, mask.Yes, ref contents);
                        GetPercentDetectedInfo(Resources.NoMask, mask.None, ref contents);

                        AddContentIntoInfolist(Resources.Mask, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Mask, null, true);
                    }
                }
                // Bag
                if (_IsVisiblePeopleBag)
                {
                    if (detectInfoThumbnail.Bags != null && detectInfoThumbnail.Bags.Count > 0)
                    {
                        BagThumbnailResponse bag = detectInfoThumbnail.Bags[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Bag, bag.Yes, ref contents);
                        GetPercentDetectedInfo(Resources.NoBag, bag.None, ref contents);

                        AddContentIntoInfolist(Resources.Bag, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Bag, null, true);
                    }
                    if (detectInfoThumbnail.BagColors != null && detectInfoThumbnail.BagColors.Count > 0)
                    {
                        BagColorThumbnailResponse bagColor = detectInfoThumbnail.BagColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Black, bagColor.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Brown, bagColor.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.White, bagColor.White, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, bagColor.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.Green, bagColor.Green, ref contents);
                        GetPercentDetectedInfo(Resources.Red, bagColor.Red, ref contents);
                        GetPercentDetectedInfo(Resources.Blue, bagColor.Blue, ref contents);
                        GetPercentDetectedInfo(Resources.Yellow, bagColor.Yellow, ref contents);
                        GetPercentDetectedInfo(Resources.Orange, bagColor.Orange, ref contents);
                        GetPercentDetectedInfo(Resources.Purple, bagColor.Purple, ref contents);
                        GetPercentDetectedInfo(Resources.Pink, bagColor.Pink, ref contents);

                        AddContentIntoInfolist(Resources.BagColor, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.BagColor, null, true);
                    }
                }
                //Shoes
                if (_IsVisiblePeopleShoes)
                {
                    if (detectInfoThumbnail.ShoesColors != null && detectInfoThumbnail.ShoesColors.Count > 0)
                    {
                        // Shoes expose color only, read from the first ShoesColors element.
                        ShoesColorThumbnailResponse sdk5Result = detectInfoThumbnail.ShoesColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Black, sdk5Result.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Brown, sdk5Result.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.White, sdk5Result.White, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, sdk5Result.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.Green, sdk5Result.Green, ref contents);
                        GetPercentDetectedInfo(Resources.Red, sdk5Result.Red, ref contents);
                        GetPercentDetectedInfo(Resources.Blue, sdk5Result.Blue, ref contents);
                        GetPercentDetectedInfo(Resources.Yellow, sdk5Result.Yellow, ref contents);
                        GetPercentDetectedInfo(Resources.Orange, sdk5Result.Orange, ref contents);
                        GetPercentDetectedInfo(Resources.Purple, sdk5Result.Purple, ref contents);
                        GetPercentDetectedInfo(Resources.Pink, sdk5Result.Pink, ref contents);

                        AddContentIntoInfolist(Resources.ShoesColor, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.ShoesColor, null, true);
                    }
                }
                // The body, upper-body, face and day/night rows depend on no attribute switch and
                // are added whenever their text is non-empty, with no not-available row. Their
                // text goes through GetTranslationWord, so "yes" and "no" become the localized
                // words.
                if (!string.IsNullOrEmpty(detectInfoThumbnail.WholeBody))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DetectWholeBody),
                        ContentName = GetTranslationWord(detectInfoThumbnail.WholeBody)
                    });
                }
                if (!string.IsNullOrEmpty(detectInfoThumbnail.UpperBody))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DetectUpperBody),
                        ContentName = GetTranslationWord(detectInfoThumbnail.UpperBody)
                    });
                }
                if (!string.IsNullOrEmpty(detectInfoThumbnail.Face))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DetectFace),
                        ContentName = GetTranslationWord(detectInfoThumbnail.Face)
                    });
                }
                if (!string.IsNullOrEmpty(detectInfoThumbnail.Daynight))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DayNight),
                        ContentName = GetTranslationWord(detectInfoThumbnail.Daynight)
                    });
                }
                
                // Direction is added only when it is enabled and present. Unlike the other
                // switched attributes, a missing direction adds no row at all. Values such as
                // "upper-left-corner" map to localized position texts.
                if (_IsVisiblePeopleDirection)
                {
                    if (!string.IsNullOrEmpty(detectInfoThumbnail.Direction))
                    {
                        InfoList.Add(new DetectedInfoItem()
                        {
                            TitleName = string.Format("{0}", Resources.Direction),
                            ContentName = GetTranslationWord(detectInfoThumbnail.Direction)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Follows the same pattern as the people builder, with type and color switches. The type
        /// row covers seven classes, from truck to two-wheelers. Day/night is added whenever
        /// present regardless of the switches, and direction only when it is enabled and present.
        /// </summary>
        private void GetVehicleThumbnailInformation(DetectInfoThumbnailResponse detectInfoThumbnail)
        {
            try
            {
                List<string> contents = null;

                if (detectInfoThumbnail == null) return;

                if (_IsVisibleVehicleType)
                {
                    if (detectInfoThumbnail.VehicleTypes != null && detectInfoThumbnail.VehicleTypes.Count > 0)
                    {
                        VehicleTypeThumbnailResponse vehicleType = detectInfoThumbnail.VehicleTypes[0];
                        contents = new List<string>();

                        // The entry order comes from these calls, not from the scores: Sedan
                        // "0.75" with Suv "0.25" lists the SUV entry first.
                        GetPercentDetectedInfo(Resources.VehicleTruckName, vehicleType.Truck, ref contents);
                        GetPercentDetectedInfo(Resources.VehicleBusName, vehicleType.Bus, ref contents);
                        GetPercentDetectedInfo(Resources.VehicleSUVName, vehicleType.Suv, ref contents);
                        GetPercentDetectedInfo(Resources.VanVehicleName, vehicleType.Van, ref contents);
                        GetPercentDetectedInfo(Resources.VehicleSedanName, vehicleType.Sedan, ref contents);
                        GetPercentDetectedInfo(Resources.VehiclePickUpTruckName, vehicleType.Pickup, ref contents);
                        GetPercentDetectedInfo(Resources.TwoWheelsVehicleName, vehicleType.TwoWheels, ref contents);

                        AddContentIntoInfolist(Resources.Type, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Type, null, true);
                    }
                }
                if (_IsVisibleVehicleColor)
                {
                    if (detectInfoThumbnail.VehicleColors != null && detectInfoThumbnail.VehicleColors.Count > 0)
                    {
                        VehicleColorThumbnailResponse vehicleColor = detectInfoThumbnail.VehicleColors[0];
                        contents = new List<string>();

                        GetPercentDetectedInfo(Resources.Black, vehicleColor.Black, ref contents);
                        GetPercentDetectedInfo(Resources.Brown, vehicleColor.Brown, ref contents);
                        GetPercentDetectedInfo(Resources.White, vehicleColor.White, ref contents);
                        GetPercentDetectedInfo(Resources.Gray, vehicleColor.Gray, ref contents);
                        GetPercentDetectedInfo(Resources.Green, vehicleColor.Green, ref contents);
                        GetPercentDetectedInfo(Resources.Red, vehicleColor.Red, ref contents);
                        GetPercentDetectedInfo(Resources.Blue, vehicleColor.Blue, ref contents);
                        GetPercentDetectedInfo(Resources.Yellow, vehicleColor.Yellow, ref contents);
                        GetPercentDetectedInfo(Resources.Orange, vehicleColor.Orange, ref contents);
                        GetPercentDetectedInfo(Resources.Purple, vehicleColor.Purple, ref contents);
                        GetPercentDetectedInfo(Resources.Pink, vehicleColor.Pink, ref contents);

                        AddContentIntoInfolist(Resources.Color, contents);
                    }
                    else
                    {
                        AddContentIntoInfolist(Resources.Color, null, true);
                    }
                }
                if (!string.IsNullOrEmpty(detectInfoThumbnail.Daynight))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DayNight),
                        ContentName = GetTranslationWord(detectInfoThumbnail.Daynight)
                    });
                }
                if (_IsVisibleVehicleDirection)
                {
                    if (!string.IsNullOrEmpty(detectInfoThumbnail.Direction))
                    {
                        InfoList.Add(new DetectedInfoItem()
                        {
                            TitleName = string.Format("{0}", Resources.Direction),
                            ContentName = GetTranslationWord(detectInfoThumbnail.Direction)
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        
        /// <summary>
        /// Handles Genesis results and has no try of its own, so exceptions reach the catch in
        /// LoadDetectedInfo. The row title is the display name configured on the current user, not
        /// a resource text.
        /// </summary>
        private void GetOCRThumbnailInformation(DetectInfoThumbnailResponse detectInfoThumbnail)
        {
            if (detectInfoThumbnail == null) return;
            
            if (detectInfoThumbnail.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfoThumbnail.LicensePlateNumber.PlateNumber))
            {
                string percentage = string.Empty;
                // The likelihood is rounded to two decimals with midpoints away from zero and then
                // scaled, so 0.125 becomes 0.13 and shows as "13%". A negative likelihood leaves
                // the percentage empty, and the content is then the code followed by a space.
                if (detectInfoThumbnail.LicensePlateNumber.Likelihood >= 0)
                    percentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.LicensePlateNumber.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);

                InfoList.Add(new DetectedInfoItem()
                {
                    TitleName = DraroDexFactory.CurrentUser.OCRCodeDisplayName,
                    ContentName = detectInfoThumbnail.LicensePlateNumber.PlateNumber + " " + percentage
                });
            }

            // Daynight
            if (!string.IsNullOrEmpty(detectInfoThumbnail.Daynight))
            {
                InfoList.Add(new DetectedInfoItem()
                {
                    TitleName = string.Format("{0}", Resources.DayNight),
                    ContentName = GetTranslationWord(detectInfoThumbnail.Daynight)
                });
            }
        }

        /// <summary>
        /// Every container row, including day/night, is added only when a code is present, and
        /// without one nothing is added. Size code, owner city and owner company fall back to not
        /// available only when null, so an empty string is shown as is. This builder has no try of
        /// its own.
        /// </summary>
        private void GetContainerThumbnailInformation(DetectInfoThumbnailResponse detectInfoThumbnail)
        {
            string countryName = Resources.NotAvailable;
            if (detectInfoThumbnail == null) return;
            
            if (detectInfoThumbnail.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfoThumbnail.LicensePlateNumber.PlateNumber))
            {
                string percentage = string.Empty;
                if (detectInfoThumbnail.LicensePlateNumber.Likelihood >= 0)
                    percentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.LicensePlateNumber.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);

                // Get country
                if (!string.IsNullOrEmpty(detectInfoThumbnail.CountryCode))
                {
                    // Matching uses == on the ValueText strings, which is ordinal and
                    // case-sensitive, and the first match wins. Without a match the country stays
                    // not available.
                    var findCountry = ContainerMapHelper.Countries.Where(x => x.ValueText == detectInfoThumbnail.CountryCode)
                            .FirstOrDefault();
                    if (findCountry != null) countryName = findCountry.DisplayText;
                }

                // Five rows are added together in a fixed order: code with percentage, size code,
                // owner country, owner city and owner company.
                InfoList.AddRange(new List<DetectedInfoItem>()
                {
                    new DetectedInfoItem()
                    {
                        TitleName = Resources.ContainerCodeTitle,
                        ContentName = detectInfoThumbnail.LicensePlateNumber.PlateNumber + " " + percentage
                    },
                    new DetectedInfoItem()
                    {
                        TitleName = Resources.ConainerSizeCodeTitle,
                        ContentName = detectInfoThumbnail.SizeCode != null ? detectInfoThumbnail.SizeCode : Resources.NotAvailable
                    },
                    new DetectedInfoItem()
                    {
                        TitleName = Resources.ContainerOwnerCountryTitle,
                        ContentName = countryName
                    },
                    new DetectedInfoItem()
                    {
                        TitleName = Resources.ContainerOwnerCityTitle,
                        ContentName = detectInfoThumbnail.OwnerCity != null ? detectInfoThumbnail.OwnerCity : Resources.NotAvailable
                    },
                    new DetectedInfoItem()
                    {
                        TitleName = Resources.ContainerOwnerCompanyTitle,
                        ContentName = detectInfoThumbnail.OwnerCompany != null ? detectInfoThumbnail.OwnerCompany : Resources.NotAvailable
                    }
                });

                // Daynight
                if (!string.IsNullOrEmpty(detectInfoThumbnail.Daynight))
                {
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = string.Format("{0}", Resources.DayNight),
                        ContentName = GetTranslationWord(detectInfoThumbnail.Daynight)
                    });
                }
            }          
        }

        /// <summary>
        /// Rows follow a fixed order: plate, country/state, type, color, brand and model,
        /// direction, day/night, score. Except for plate, country and day/night, each enabled
        /// attribute adds a row even when its data is missing, with not available as content.
        /// Percentages use the same two-decimal, midpoint-away-from-zero rounding before scaling as
        /// the other plate builders.
        /// </summary>
        private void GetLPRThumbnailInformation(DetectInfoThumbnailResponse detectInfoThumbnail)
        {
            try
            {
                if (detectInfoThumbnail == null) return;

                // The plate row is added only when a number is present; there is no not-available
                // row for it.
                if (detectInfoThumbnail.LicensePlateNumber != null && !string.IsNullOrEmpty(detectInfoThumbnail.LicensePlateNumber.PlateNumber))
                {
                    string percentage = string.Empty;
                    if (detectInfoThumbnail.LicensePlateNumber.Likelihood >= 0)
                    {
                        percentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.LicensePlateNumber.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                    }

                    // Inserts U+200E, the Unicode left-to-right mark, between the plate and the
                    // percentage. This keeps the plate text ordered left to right next to the
                    // number under bidirectional text layout.
                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.LicensePlateTitle,
                        ContentName = string.Format("{0}{1} {2}", detectInfoThumbnail.LicensePlateNumber.PlateNumber, (char)(0x200E), percentage)
                    });
                }

                // Get country and state
                if (_IsVisibleLPRCountry)
                {
                    if (detectInfoThumbnail.LicensePlateCountry != null)
                    {
                        string percentage = string.Empty;
                        if (detectInfoThumbnail.LicensePlateCountry.Likelihood >= 0)
                        {
                            percentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.LicensePlateCountry.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                        }

                        // The country row is skipped when the country list is not loaded, when
                        // LicensePlateCountry is null, or when the code has no entry; the code
                        // match is case-sensitive. For codes listed in
                        // AppConstant.CountryCodeSupport, compared after lower-casing, the state
                        // is appended after "/ ". Example: a country shown as "Country", state "S"
                        // and likelihood 0.25 give "Country/ S 25%".
                        if (AIPluginViewModel.Countries != null)
                        {
                            DataItem dataItem = AIPluginViewModel.Countries.FirstOrDefault(x => x.ValueText.Equals(detectInfoThumbnail.LicensePlateCountry.CountryCode));
                            if (dataItem != null)
                            {
                                var countryCode = detectInfoThumbnail.LicensePlateCountry.CountryCode.ToLower();
                                if (AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode))) // add state/province
                                {
                                    string stateName = string.Empty;
                                    if (detectInfoThumbnail.LicensePlateState != null && !string.IsNullOrEmpty(detectInfoThumbnail.LicensePlateState.State))
                                    {
                                        stateName = "/ " + detectInfoThumbnail.LicensePlateState.State;
                                    }
                                    InfoList.Add(new DetectedInfoItem()
                                    {
                                        TitleName = Resources.CountryState,
                                        ContentName = dataItem.DisplayText + stateName + " " + percentage
                                    });
                                }
                                else
                                {
                                    InfoList.Add(new DetectedInfoItem()
                                    {
                                        TitleName = Resources.CountryState,
                                        ContentName = dataItem.DisplayText + " " + percentage
                                    });
                                }
                            }
                        }
                    }
                }

                // Vehicle type
                if (_IsVisibleLPRVehicleType)
                {
                    string vehicleTypeName = string.Empty;
                    string vehicleTypePercentage = string.Empty;
                    if (detectInfoThumbnail.VehicleType != null && !string.IsNullOrEmpty(detectInfoThumbnail.VehicleType.TypeName))
                    {
                        // The raw type name is mapped to display text by
                        // Utilities.GetVehicleTypeName. A missing type gives the not-available
                        // text followed by the trailing space from the concatenation below.
                        vehicleTypeName = Utilities.GetVehicleTypeName(detectInfoThumbnail.VehicleType.TypeName);
                        if (detectInfoThumbnail.VehicleType.Likelihood >= 0)
                        {
                            vehicleTypePercentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.VehicleType.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                        }
                    }
                    else
                    {
                        vehicleTypeName = Resources.NotAvailable;
                    }

                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.Type,
                        ContentName = vehicleTypeName + " " + vehicleTypePercentage
                    });
                }

                // Vehicle color
                if (_IsVisibleLPRVehicleColor)
                {
                    string vehicleColorName = string.Empty;
                    string vehicleColorPercentage = string.Empty;
                    VehicleColorThumbnailResponse vehicleColor = null;
                    // The color arrives as an untyped object. Its ToString text is parsed as JSON,
                    // and text that is not valid JSON makes JsonConvert throw; the catch then logs
                    // it and the remaining LPR rows are skipped.
                    if (detectInfoThumbnail.VehicleColorObject != null)
                    {
                        vehicleColor = JsonConvert.DeserializeObject<VehicleColorThumbnailResponse>(detectInfoThumbnail.VehicleColorObject.ToString());
                    }

                    if (vehicleColor != null && !string.IsNullOrEmpty(vehicleColor.ColorName))
                    {
                        vehicleColorName = Utilities.GetVehicleColorName(vehicleColor.ColorName);
                        if (vehicleColor.Likelihood >= 0)
                        {
                            vehicleColorPercentage = string.Format("{0}%", Math.Round(vehicleColor.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                        }
                    }
                    else
                    {
                        vehicleColorName = Resources.NotAvailable;
                    }

                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.Color,
                        ContentName = vehicleColorName + " " + vehicleColorPercentage
                    });
                }

                // Vehicle brand
                if (_IsVisibleLPRBrand)
                {
                    // The brand switch also governs the model row, so both rows appear or neither
                    // does. Each one falls back to not available on its own.
                    string vehicleBrand = string.Empty;
                    string vehicleBrandPercentage = string.Empty;
                    if (detectInfoThumbnail.VehicleBrand != null && !string.IsNullOrEmpty(detectInfoThumbnail.VehicleBrand.Brand))
                    {
                        vehicleBrand = detectInfoThumbnail.VehicleBrand.Brand;
                        if (detectInfoThumbnail.VehicleBrand.Likelihood >= 0)
                        {
                            vehicleBrandPercentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.VehicleBrand.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                        }
                    }
                    else
                    {
                        vehicleBrand = Resources.NotAvailable;
                    }

                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.BrandLabel,
                        ContentName = vehicleBrand + " " + vehicleBrandPercentage
                    });

                    string vehicleModel = string.Empty;
                    string vehicleModelPercentage = string.Empty;
                    if (detectInfoThumbnail.VehicleModel != null && !string.IsNullOrEmpty(detectInfoThumbnail.VehicleModel.Model))
                    {
                        vehicleModel = detectInfoThumbnail.VehicleModel.Model;
                        if (detectInfoThumbnail.VehicleModel.Likelihood >= 0)
                        {
                            vehicleModelPercentage = string.Format("{0}%", Math.Round(detectInfoThumbnail.VehicleModel.Likelihood, 2, MidpointRounding.AwayFromZero) * 100);
                        }
                    }
                    else
                    {
                        vehicleModel = Resources.NotAvailable;
                    }

                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.Model,
                        ContentName = vehicleModel + " " + vehicleModelPercentage
                    });
                }

                if (_IsVisibleLPRDirection)
                {
                    string vehicleDirection = string.Empty;
                    if (!string.IsNullOrEmpty(detectInfoThumbnail.Direction))
                    {
                        // This builder translates direction with Utilities.GetTranslationWord, not
                        // this class's GetTranslationWord, and a missing direction yields a
                        // not-available row.
                        vehicleDirection = Utilities.GetTranslationWord(detectInfoThumbnail.Direction);
                    }
                    else
                    {
                        vehicleDirection = Resources.NotAvailable;
                    }

                    InfoList.Add(new DetectedInfoItem()
                    {
                        TitleName = Resources.Direction,
                        ContentName = vehicleDirection
                    });
                }

                // Uses IsNullOrWhiteSpace, so a day/night value made only of spaces adds no row;
                // the other builders check IsNullOrEmpty.
                if (!string.IsNullOrWhiteSpace(detectInfoThumbnail.Daynight))
                {
                    InfoList.Add(new DetectedInfoItem
                    {
                        TitleName = Resources.DayNight,
                        ContentName = Utilities.GetTranslationWord(detectInfoThumbnail.Daynight)
                    });
                }

                // The overall score row is added for every LPR result that gets this far,
                // unrounded: 0.875 becomes "87.5%", and a null likelihood shows "0%".
                double detectedScorePercentage = 0;
                if (detectInfoThumbnail.Likelihood != null)
                {
                    detectedScorePercentage = detectInfoThumbnail.Likelihood.Value * 100;
                }
                InfoList.Add(new DetectedInfoItem()
                {
                    TitleName = Resources.DetectedScore,
                    ContentName = string.Format("{0}%", detectedScorePercentage)
                });
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Load map container information
        /// </summary>
        public async Task LoadMapContainerInfo(string cameraId, double width = 0, double height = 0)
        {
            // Searches the cached map locations for a facility item whose ItemId equals cameraId,
            // and builds the map view from the first map that yields a container. Camera lists
            // from every server are flattened first because the map container service receives all
            // of them. Width and height give the target image size; with the default of 0 the
            // resize target is 0 by 0. Exceptions, including failures of the awaited map fetch,
            // are logged and not rethrown.
            try
            {
                bool hasMapContainerInfo = false;
                List<CameraViewModel> lstCamera = new List<CameraViewModel>();

                // If CameraViewModel is null, the service receives an empty camera list.
                if (AIPluginViewModel.CameraViewModel != null)
                {
                    foreach (ServerViewModel item in AIPluginViewModel.CameraViewModel.Servers)
                    {
                        lstCamera.AddRange(item.CameraInfo);
                    }
                }

                if (AIPluginViewModel.MapLocations != null && AIPluginViewModel.MapLocations.Count > 0)
                {
                    foreach (var mapItem in AIPluginViewModel.MapLocations)
                    {
                        if (mapItem.FacilityMapItems == null) continue;

                        foreach (FacilityMapItemInfo facilityItem in mapItem.FacilityMapItems)
                        {
                            // Check compare
                            if (facilityItem.ItemId.Equals(cameraId))
                            {
                                // A map without an image is fetched through the factory hook, and
                                // the image and data are stored back on the shared map item so
                                // later searches reuse them. If the hook is missing or returns
                                // null, the search goes on with the image still null.
                                if (mapItem.MapImage == null)
                                {
                                    if (DraroDexFactory.GetFacilityMapInfo != null)
                                    {
                                        var facilityMapInfo = await DraroDexFactory.GetFacilityMapInfo(mapItem.MapID);
                                        if (facilityMapInfo != null)
                                        {
                                            mapItem.MapImage = facilityMapInfo.MapImage;
                                            mapItem.MapData = facilityMapInfo.MapData;
                                        }
                                    }
                                }

                                if (!DraroDexFactory.UseDefaultMapControl)
                                {
                                    // The result of this call is read back from
                                    // DraroDexFactory.MapContainerInfo instead of being returned.
                                    CallBack.GetMapContainerInfo(cameraId, width, height);
                                    // When the hook left no container info, the loops keep
                                    // checking further facility items and maps for the same
                                    // camera.
                                    if (DraroDexFactory.MapContainerInfo != null)
                                    {
                                        hasMapContainerInfo = true;
                                        MapContainerInfo = DraroDexFactory.MapContainerInfo;
                                        break;
                                    }
                                }
                                else
                                {
                                    // The flag is set before the container is created, so this map
                                    // counts as found even if CreateMapContainer returns null.
                                    hasMapContainerInfo = true;
                                    // A new AIMapInfo is filled so that the resized image does not
                                    // replace the original on the cached map item. The facility
                                    // item list itself is shared, not copied.
                                    var mapItemNew = new AIMapInfo();

                                    mapItemNew.MapID = mapItem.MapID;
                                    mapItemNew.MapData = mapItem.MapData;
                                    mapItemNew.MapName = mapItem.MapName;
                                    mapItemNew.ServerID = mapItem.ServerID;
                                    if (mapItem.FacilityMapItems != null)
                                    {
                                        mapItemNew.FacilityMapItems = mapItem.FacilityMapItems;
                                    }

                                    if (mapItem != null && mapItem.MapImage != null)
                                    {
                                        // Width and height are cast to int, which truncates
                                        // fractions, so 640.7 by 480.2 becomes 640 by 480. The
                                        // stored Width and Height are read back from the resized
                                        // image.
                                        Drawing.Image mapImageNew = BaseViewModel.ResizeImage(mapItem.MapImage, new Drawing.Size((int)width, (int)height));
                                        mapItemNew.MapImage = mapImageNew;

                                        mapItemNew.Width = mapImageNew.Width;
                                        mapItemNew.Height = mapImageNew.Height;
                                    }

                                    // The service receives this view model, the flattened camera
                                    // list, the copied map, the camera id and the requested size.
                                    MapContainerInfo = _mapContainerService.CreateMapContainer(this, lstCamera, mapItemNew, cameraId, width, height);

                                    break;
                                }
                            }
                        }

                        // The outer loop stops at the first map that produced a container, so
                        // later maps that also hold the camera are not considered.
                        if (hasMapContainerInfo)
                        {
                            IsNotExistCameraInMap = false;
                            IsMapInfoExist = true;
                            Utilities.IsShowMapInfo = true;
                            break;
                        }
                    }

                    // Reached when locations exist but none holds the camera, or when the hook
                    // never produced container info for any map that holds it.
                    if (!hasMapContainerInfo)
                    {
                        var message = Resources.MapIsNotContainAnyCameraMessage;
                        // Resource text uses the "&#10;" entity for line breaks, and it is turned
                        // into real newlines before display.
                        if (message.Contains("&#10;"))
                        {
                            message = message.Replace("&#10;", Environment.NewLine);
                        }

                        ContentText = message;
                        IsNotExistCameraInMap = true;
                        Utilities.IsShowMapInfo = false;
                        IsMapInfoExist = false;
                    }
                }
                else
                {
                    // Taken when MapLocations is null or empty. The map flags are set the same way
                    // as when the camera is not found.
                    var message = Resources.ViewMapPermissionMessage;
                    if (message.Contains("&#10;"))
                    {
                        message = message.Replace("&#10;", Environment.NewLine);
                    }

                    ContentText = message;
                    IsNotExistCameraInMap = true;
                    Utilities.IsShowMapInfo = false;
                    IsMapInfoExist = false;
                    IsNotExistCameraInMap = true;
                    ContentText = Resources.ViewMapMessage;
                }

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Get translation language word
        /// </summary>
        private string GetTranslationWord(string key)
        {

            // Matches twelve fixed lower-case keys: yes and no, color and monochrome, and eight
            // frame positions. The switch is case-sensitive, so "Yes" falls to the default. The
            // default title-cases the key in the current culture, so "front" becomes "Front",
            // while ToTitleCase leaves words written wholly in upper case unchanged.
            switch (key)
            {
                case "yes": return Resources.YesContent;
                case "no": return Resources.NoContent;
                case "color": return Resources.Color;
                case "monochrome": return Resources.Monochrome;
                case "top-middle": return Resources.TopMiddle;
                case "upper-right-corner": return Resources.UpperRightCorner;
                case "middle-right": return Resources.MiddleRight;
                case "lower-right-corner": return Resources.LowerRightCorner;
                case "bottom-middle": return Resources.BottomMiddle;
                case "lower-left-corner": return Resources.LowerLeftCorner;
                case "middle-left": return Resources.MiddleLeft;
                case "upper-left-corner": return Resources.UpperLeftCorner;
                default: return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(key);
            }
        }

        /// <summary>
        /// Assigns through the property so the camera change is announced.
        /// </summary>
        private void LoadCameraInfo(AICameraInfo cameraInfo)
        {
            CameraInfo = cameraInfo;
        }
                
        #endregion Private Methods

        #region Handle Event

        /// <summary>
        /// Event on handle keep selected index.
        /// </summary>
        /// <param name="index">The index.</param>
        public delegate void OnHandleKeepSelectedIndexEventHandler(int index);

        /// <summary>
        /// Occurs when [on handle keep selected index].
        /// </summary>
        public event OnHandleKeepSelectedIndexEventHandler OnHandleKeepSelectedIndex;

        /// <summary>
        /// Event on handle prevent mouse Wheel
        /// </summary>
        /// <param name="isStopSroll"></param>
        public delegate void OnHandlePreventMouseWheelEventHandler(bool isStopSroll);

        /// <summary>
        /// Occurs when [on handle prevent mouse Wheel].
        /// </summary>
        public event OnHandlePreventMouseWheelEventHandler OnHandlePreventMouseWheel;

        /// <summary>
        /// On handle prevent mouse wheel
        /// </summary>
        public void HandlePreventMouseWheel(bool isStopSroll)
        {
            // Forwards the request to subscribers of OnHandlePreventMouseWheel and does nothing
            // when there are none. An exception thrown by a handler is logged and not rethrown.
            try
            {
                OnHandlePreventMouseWheel?.Invoke(isStopSroll);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// On save current selected the tab
        /// </summary>
        private void SaveCurrentSelectedTab()
        {
            // Called from the SelectedIndex setter after validation, so the saved value is a tab
            // that was visible at the moment of saving.
            Utilities.VISetRegistryValue("KeepAnalysisTabIndex", SelectedIndex, "");
        }
        #endregion Handle Event

        #region IDisposable implementation
        /// <summary>
        /// Only records that disposal happened; the disposing argument is not read, and later calls
        /// find the flag already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Calls Dispose(bool) with true; this class declares no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }
}
