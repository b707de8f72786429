/*
 * Backs a dialog that registers one vehicle thumbnail as a new vehicle watchlist on an AI server.
 * The constructor turns the detected high-score attributes into display rows. SetAIServerSelected
 * then fetches each eligible server's existing watchlists into _LocalWatchlist and picks a default
 * server. Setting AIServerSelectedItem proposes a default watchlist name from that cache and
 * toggles the register button. RegisterVehicleWatchlist builds a SetMatchingRequests from the
 * bound fields, rows and cameras supplied by the OnHandleGetCameraVehicleRegistered event, and
 * sends it either as a queued message (Mode3) or by a direct RequestApi call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using Newtonsoft.Json;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Media;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class RegistrationVehicleWatchlistViewModel : ViewModelBase
    {
        #region Properties
        public string Base64ThumbnailString { get; set; }

        /// <summary>
        /// Decoded on every read. The auto-property above raises no change notification, so
        /// bindings see the thumbnail passed to the constructor.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSourceThumbnail =>
            !string.IsNullOrEmpty(Base64ThumbnailString) ? BaseViewModel.Base64ToImage(Base64ThumbnailString) : null;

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

        private string _WatchlistName;
        /// <summary>
        /// Null and empty names pass through unchanged; RegisterVehicleWatchlist rejects them
        /// later. A longer name is cut after the message box is started, e.g. 70 characters are
        /// stored as the first 64.
        /// </summary>
        public string WatchlistName
        {
            get => _WatchlistName;
            set
            {
                if (!string.IsNullOrEmpty(value) && value.Length > 64)
                {
                    MessageBoxHub.ShowMessageBoxAsync(
                        Resources.PeopleWatchlistNameExceedMessage,
                        Resources.MenuPluginSetup,
                        MessageLayoutType.OKLayout
                    );
                    value = value.Substring(0, 64);
                }

                _WatchlistName = value;
                OnPropertyChanged("WatchlistName");
            }
        }

        private bool _IsExpiredDateItem;
        public bool IsExpiredDateItem
        {
            get => _IsExpiredDateItem;
            set
            {
                _IsExpiredDateItem = value;
                OnPropertyChanged("IsExpiredDateItem");
            }
        }

        private DateTime _ExpiredDateValue;
        public DateTime ExpiredDateValue
        {
            get => _ExpiredDateValue;
            set
            {
                _ExpiredDateValue = value;
                OnPropertyChanged("ExpiredDateValue");
            }
        }

        private bool _IsDisableMatching;
        public bool IsDisableMatching
        {
            get => _IsDisableMatching;
            set
            {
                _IsDisableMatching = value;
                OnPropertyChanged("IsDisableMatching");
            }
        }

        private bool _IsDeleteRegistration;
        public bool IsDeleteRegistration
        {
            get => _IsDeleteRegistration;
            set
            {
                _IsDeleteRegistration = value;
                OnPropertyChanged("IsDeleteRegistration");
            }
        }

        private string _RemarksValue;
        /// <summary>
        /// Same truncation rule as WatchlistName, but the limit is
        /// Constants.CharactorsLimitLength.Length_250. Null is stored as is and sent as null
        /// Remarks.
        /// </summary>
        public string RemarksValue
        {
            get => _RemarksValue;
            set
            {
                if (value != null && value.Length > Constants.CharactorsLimitLength.Length_250)
                {
                    MessageBoxHub.ShowMessageBoxAsync(
                        Resources.PeopleWatchlistRemarkExceedMessage,
                        Resources.MenuPluginSetup,
                        MessageLayoutType.OKLayout
                    );
                    value = value.Substring(0, Constants.CharactorsLimitLength.Length_250);
                }

                _RemarksValue = value;
                OnPropertyChanged("RemarksValue");
            }
        }

        private ObservableCollection<FaceMatchingMatchingStatusItem> _MatchingStatusList;
        /// <summary>
        /// Holds the On/Off pair created in the constructor. CreateBodyContentRequest reads the
        /// first checked item to choose the request's MatchingStatus.
        /// </summary>
        public ObservableCollection<FaceMatchingMatchingStatusItem> MatchingStatusList
        {
            get => _MatchingStatusList;
            set
            {
                _MatchingStatusList = value;
                OnPropertyChanged("MatchingStatusList");
            }
        }

        private bool _IsEnableRegisterButton;
        public bool IsEnableRegisterButton
        {
            get => _IsEnableRegisterButton;
            set
            {
                _IsEnableRegisterButton = value;
                OnPropertyChanged("IsEnableRegisterButton");
            }
        }

        private bool _IsHasVehicleAttribute;
        public bool IsHasVehicleAttribute
        {
            get => _IsHasVehicleAttribute;
            set
            {
                _IsHasVehicleAttribute = value;
                OnPropertyChanged("IsHasVehicleAttribute");
            }
        }

        private bool _IsVisibleRestore = false;
        public bool IsVisibleRestore
        {
            get => _IsVisibleRestore;
            set
            {
                _IsVisibleRestore = value;
                OnPropertyChanged("IsVisibleRestore");
            }
        }

        private bool _IsVisibleMaximize = true;
        public bool IsVisibleMaximize
        {
            get => _IsVisibleMaximize;
            set
            {
                _IsVisibleMaximize = value;
                OnPropertyChanged("IsVisibleMaximize");
            }
        }

        private ObservableCollection<string> _MultiAIServerList;
        public ObservableCollection<string> MultiAIServerList
        {
            get => _MultiAIServerList;
            set
            {
                _MultiAIServerList = value;
                OnPropertyChanged("MultiAIServerList");
            }
        }

        private string _AIServerSelectedItem;
        /// <summary>
        /// Every assignment, even of the same value, runs OnAIServerSelectionChanged. That call
        /// overwrites WatchlistName, so a name typed before switching servers is lost.
        /// </summary>
        public string AIServerSelectedItem
        {
            get => _AIServerSelectedItem;
            set
            {
                _AIServerSelectedItem = value;
                OnPropertyChanged("AIServerSelectedItem");
                OnAIServerSelectionChanged(_AIServerSelectedItem);
            }
        }

        /// <summary>
        /// Maps server name to the watchlists already on that server. SetAIServerSelected rebuilds
        /// it, and OnAIServerSelectionChanged reads it to count existing lists. Servers whose fetch
        /// failed have no entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<SectionVehicleGetResponseItem>> _LocalWatchlist =
            new ConcurrentDictionary<string, List<SectionVehicleGetResponseItem>>();
        #endregion

        #region Contructor
        /// <summary>
        /// The register button starts enabled but is turned off when parsing yields no attribute
        /// rows. The expiry default is now plus two days, converted to server time; it is only sent
        /// if IsExpiredDateItem is set. AIServerSelectedItem is not set here, so the name stays
        /// empty until a server is selected.
        /// </summary>
        public RegistrationVehicleWatchlistViewModel(string base64Thumbnail, List<HighScoreAttribute> attibutes)
        {
            Base64ThumbnailString = base64Thumbnail;
            IsExpiredDateItem = false;
            ExpiredDateValue = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddDays(2));
            IsDisableMatching = true;
            IsDeleteRegistration = false;
            IsEnableRegisterButton = true;
            IsHasVehicleAttribute = true;

            // Must run before the emptiness check below, which relies on VehicleAttributes being
            // filled by this call.
            ParseFeatureItemAttribute(attibutes);
            if (VehicleAttributes == null || (VehicleAttributes != null && !VehicleAttributes.Any()))
            {
                IsHasVehicleAttribute = false;
                IsEnableRegisterButton = false;
            }

            // This enable/disable FaceMatching button
            if (MatchingStatusList == null)
            {
                MatchingStatusList = new ObservableCollection<FaceMatchingMatchingStatusItem>
                {
                    new FaceMatchingMatchingStatusItem() { IsChecked = true, MatchingName = Resources.DisplayTextFaceOn },
                    new FaceMatchingMatchingStatusItem() { IsChecked = false, MatchingName = Resources.DisplayTextFaceOff }
                };
            }

            // Assigns the field directly, so no change notification is raised for the empty list.
            if (_MultiAIServerList == null)
            {
                _MultiAIServerList = new ObservableCollection<string>();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The list is passed by ref so a handler may replace it as well as fill it.
        /// CreateBodyContentRequest raises this with the selected server name and uses the cameras
        /// only if the result is non-empty.
        /// </summary>
        public delegate void OnHandleGetCameraVehicleRegisteredEventHandler(
            ref List<CameraSectionItem> cameraVehicleRegistered, string serverName);
        public event OnHandleGetCameraVehicleRegisteredEventHandler OnHandleGetCameraVehicleRegistered;
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns false only when a dialog has reported that even the least-loaded server is full.
        /// It returns true when MultiAIServerList is null, when no server returned a watchlist, or
        /// after a server was selected. Each server is queried one after another, and each Mode3
        /// call blocks, so this can take several reply waits.
        /// </summary>
        public bool SetAIServerSelected(List<string> serverItemHasCameraVehicle)
        {
            if (MultiAIServerList != null)
            {
                _LocalWatchlist.Clear();
                var serverList = new List<string>();
                // Only servers that also appear in serverItemHasCameraVehicle are queried; the
                // match is exact and case-sensitive.
                foreach (KeyValuePair<string, DefaultClientApi> item in RequestApi.GetInstance().ClientAPIByServer)
                {
                    var serverName = item.Key;
                    //if current camera do not registered in current AI server, ignore it.
                    if (!serverItemHasCameraVehicle.Where(a => a.Equals(serverName)).Any())
                    {
                        continue;
                    }

                    GetMatchingRequests request = new GetMatchingRequests();
                    SectionVehicleGetResponse resultObject = null;

                    // A fresh id per server lets GetProgressingMessage find this server's reply
                    // among other pending messages.
                    var messageId = Guid.NewGuid();

                    // In Mode3 the request goes out as a message and the call blocks until a reply
                    // arrives. The message is removed from DraroDexMessage only when a response
                    // came back. Without a response it stays, and resultObject remains null.
                    if (Utilities.GetNetworkCommunicationMode() == NetworkMode.Mode3)
                    {
                        var msg = new iAGMessage
                        {
                            MessageId = messageId,
                            ApiName = "GetVehicleWatchlist",
                            Request = request,
                            ServerName = serverName
                        };
                        DraroDexFactory.DraroDexMessage.Add(msg);
                        DraroDexFactory.SendRequestTo3rdServerCB(msg);
                        Utilities.WaitForReceiveRespone(msg);
                        var result = Utilities.GetProgressingMessage(messageId);
                        if (result != null && result.Response != null)
                        {
                            resultObject = JsonConvert.DeserializeObject<SectionVehicleGetResponse>
                                (result.Response.ToString());
                            DraroDexFactory.DraroDexMessage.Remove(msg);
                        }
                    }
                    else
                    {
                        resultObject = RequestApi.GetInstance().GetVehicleWatchlist(request, serverName);
                    }

                    // TryAdd is used because the dictionary was just cleared and each server name
                    // occurs once as a key in ClientAPIByServer.
                    if (resultObject != null && resultObject.ResultBody != null && resultObject.ResultBody.MatchingList != null)
                    {
                        _LocalWatchlist.TryAdd(serverName, resultObject.ResultBody.MatchingList);
                    }

                    // A server is listed even when its fetch failed, so it is selectable but has
                    // no cached watchlists.
                    serverList.Add(serverName);
                }

                // Sorted case-insensitively after trimming, e.g. " beta", "Alpha" becomes "Alpha",
                // " beta".
                serverList = serverList.OrderBy(a => a.Trim().ToLower()).ToList();
                MultiAIServerList = new ObservableCollection<string>(serverList);

                // Ascending order by count, so this takes the server with the fewest watchlists;
                // ties go to whichever entry the dictionary enumerates first. With no entries it
                // is the default pair, whose Key and Value are null, and nothing is selected.
                var serverHasMaxWatchList = _LocalWatchlist.OrderBy(a => a.Value.Count).ToList().FirstOrDefault();
                string selectedServerName = serverHasMaxWatchList.Key;
                if (serverHasMaxWatchList.Value != null)
                {
                    var countWatchlist = serverHasMaxWatchList.Value.Count;
                    // More than 11 means 12 or more. Because this is the smallest count, every
                    // cached server is then full.
                    if (countWatchlist > 11)
                    {
                        MessageBoxHub.ShowDialog(Resources.PeopleWatchlistItemExceedMessage,
                          Resources.VehicleWatchlistSetupTitle, MessageLayoutType.OKLayout);

                        return false;
                    }
                    // Triggers OnAIServerSelectionChanged, which sets the default name and the
                    // register button state.
                    AIServerSelectedItem = selectedServerName;
                }

            }

            return true;
        }
        #endregion

        #region FeatureItemAttribute
        /// <summary>
        /// Rebuilds VehicleAttributes from scratch. Only "vehicle_type" and "vehicle_color" are
        /// used, and each only when an AttributeSettings entry of type Both is checked with Name
        /// "type" or "color". Other attribute names are ignored. An exception is logged and leaves
        /// the rows built so far.
        /// </summary>
        private void ParseFeatureItemAttribute(List<HighScoreAttribute> attributes)
        {
            try
            {
                if (VehicleAttributes == null)
                {
                    VehicleAttributes = new ObservableCollection<AttributeItem>();
                }

                VehicleAttributes.Clear();

                if (attributes == null)
                {
                    return;
                }

                var attrSetup = AIPluginViewModel.AttributeSettings;
                foreach (HighScoreAttribute highScore in attributes)
                {
                    AttributeItem createdAttr = null;
                    switch (highScore.AttributeItem)
                    {
                        case "vehicle_type":
                            // Both cases pass Resources.Vehicle as the title, so type and color
                            // share one "Vehicle:" row. The helpers return null when they fill
                            // that row in place rather than create it.
                            if (attrSetup.Any(x => x.Type == (int)TypeAttributeEnum.Both && x.IsChecked && x.Name.Equals("type")))
                            {
                                // Fill features into 1st grid
                                createdAttr = CreateNewFeatureItemAttribute(highScore, Resources.Vehicle);
                            }
                            break;
                        case "vehicle_color":
                            if (attrSetup.Any(x => x.Type == (int)TypeAttributeEnum.Both && x.IsChecked && x.Name.Equals("color")))
                            {
                                createdAttr = CreateNewFeatureItemColorAttribute(highScore, Resources.Vehicle);
                            }
                            break;
                    }

                    if (createdAttr != null)
                    {
                        VehicleAttributes.Add(createdAttr);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns a new row only when no row title contains featureTitle. If such a row exists,
        /// its type fields are filled in place when FeatureItemTypeValueRequest is empty, and null
        /// is returned so the caller adds nothing. Example: color is parsed first and creates
        /// "Vehicle:"; the later type attribute writes its value into that row and returns null.
        /// </summary>
        private AttributeItem CreateNewFeatureItemAttribute(HighScoreAttribute highScore, string featureTitle)
        {
            AttributeItem attrItemOut = null;

            try
            {
                bool isNeedCreateNewRow = true;
                attrItemOut = VehicleAttributes
                                .FirstOrDefault(a => a.FeatureItemTitle.Contains(featureTitle));
                if (attrItemOut == null)
                {
                    // Always true when called from ParseFeatureItemAttribute, since the switch
                    // there matched a non-empty name.
                    if (!string.IsNullOrEmpty(highScore.AttributeItem))
                    {
                        attrItemOut = new AttributeItem
                        {
                            FeatureItemTitle = $"{featureTitle}:",
                            FeatureItemColor = null,
                            FeatureItemType = highScore.AttributeValue,
                            FeatureItemText = GetFeatureTextMultiLanguage(highScore.AttributeValue),
                            FeatureItemTypeValueRequest = highScore.AttributeValue
                        };
                    }

                    isNeedCreateNewRow = false;
                }
                else if (string.IsNullOrEmpty(attrItemOut.FeatureItemTypeValueRequest))
                {
                    attrItemOut.FeatureItemType = highScore.AttributeValue;
                    attrItemOut.FeatureItemText = GetFeatureTextMultiLanguage(highScore.AttributeValue);
                    attrItemOut.FeatureItemTypeValueRequest = highScore.AttributeValue;
                }

                if (isNeedCreateNewRow)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                attrItemOut = null;
            }

            return attrItemOut;
        }

        /// <summary>
        /// Named colors for vehicle, upper or lower attributes are mapped through
        /// Utilities.GetColorByName first. BrushConverter throws on a string it cannot parse, and
        /// the catch then returns null, so no row is added. An existing row without color content
        /// is filled in place and null is returned.
        /// </summary>
        private AttributeItem CreateNewFeatureItemColorAttribute(HighScoreAttribute highScore, string featureTitle)
        {
            AttributeItem attrItemOut = null;

            try
            {
                bool isNeedCreateNewRow = true;
                attrItemOut = VehicleAttributes
                                .FirstOrDefault(a => a.FeatureItemTitle.Contains(featureTitle));

                string colorStringResult = highScore.AttributeValue;
                switch (highScore.AttributeItem)
                {
                    case "vehicle_color":
                    case "upper_color":
                    case "lower_color":
                        colorStringResult = Utilities.GetColorByName(highScore.AttributeValue);
                        break;
                }

                if (attrItemOut != null && (attrItemOut.FeatureItemColor == null || attrItemOut.FeatureItemColor.Content == null))
                {
                    WrapPanel wrapPanel = ServiceHub.CreateWrapPanel((Brush)new BrushConverter().ConvertFrom(colorStringResult));
                    if (attrItemOut.FeatureItemColor == null)
                    {
                        attrItemOut.FeatureItemColor = new ContentControl();
                    }

                    attrItemOut.FeatureItemColor.Content = wrapPanel;
                    attrItemOut.FeatureItemColorValueRequest = highScore.AttributeValue;
                }
                else
                {
                    // Reached when no row exists or the existing one already shows a color, so a
                    // second color produces a separate row. That row sets FeatureItemType to the
                    // raw color value and leaves FeatureItemText unset.
                    attrItemOut = new AttributeItem
                    {
                        FeatureItemTitle = $"{featureTitle}:",
                        FeatureItemColor = null,
                        FeatureItemType = highScore.AttributeValue
                    };

                    WrapPanel wrapPanel = ServiceHub.CreateWrapPanel((Brush)new BrushConverter().ConvertFrom(colorStringResult));
                    if (attrItemOut.FeatureItemColor == null)
                    {
                        attrItemOut.FeatureItemColor = new ContentControl();
                    }

                    attrItemOut.FeatureItemColor.Content = wrapPanel;
                    attrItemOut.FeatureItemColorValueRequest = highScore.AttributeValue;
                    isNeedCreateNewRow = false;
                }

                if (isNeedCreateNewRow)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                attrItemOut = null;
            }

            return attrItemOut;
        }

        /// <summary>
        /// Maps a vehicle type to its localized name, ignoring case, e.g. "SUV" gives
        /// Resources.VehicleSUVName. Unknown values are returned unchanged. A null value throws,
        /// which the caller's catch block logs.
        /// </summary>
        private string GetFeatureTextMultiLanguage(string value)
        {
            string text = value;

            switch (value.ToLower())
            {
                case "sedan": text = Resources.VehicleSedanName; break;
                case "van": text = Resources.VanVehicleName; break;
                case "suv": text = Resources.VehicleSUVName; break;
                case "truck": text = Resources.VehicleTruckName; break;
                case "bus": text = Resources.VehicleBusName; break;
                case "pickup": text = Resources.VehiclePickUpTruckName; break;
                case "two-wheels": text = Resources.TwoWheelsVehicleName; break;
            }

            return text;
        }
        #endregion

        #region Register
        /// <summary>
        /// Success requires StatusBody.Status to be exactly the lowercase string "true". Any other
        /// reply, a missing reply, or no Mode3 response all show the failure dialog. An exception
        /// is only logged, shows no dialog and returns false.
        /// </summary>
        public bool RegisterVehicleWatchlist()
        {
            bool isSuccesses = false;
            try
            {
                //Check WatchlistName
                if (string.IsNullOrEmpty(WatchlistName))
                {
                    MessageBoxHub.ShowDialog(
                        Resources.PeopleWatchlistItemMatchingNameBlankMessage,
                        Resources.MenuPluginSetup,
                        MessageLayoutType.OKLayout);
                    return isSuccesses;
                }

                // Can return null when building fails; that null is then passed on as the request.
                SetMatchingRequests request = CreateBodyContentRequest();

                SetMatchingResponse resultObject = null;

                var messageId = Guid.NewGuid();

                if (Utilities.GetNetworkCommunicationMode() == NetworkMode.Mode3)
                {
                    var msg = new iAGMessage
                    {
                        MessageId = messageId,
                        ApiName = "SetMatchingList",
                        Request = request,
                        ServerName = _AIServerSelectedItem
                    };
                    DraroDexFactory.DraroDexMessage.Add(msg);
                    DraroDexFactory.SendRequestTo3rdServerCB(msg);
                    Utilities.WaitForReceiveRespone(msg);
                    var result = Utilities.GetProgressingMessage(messageId);
                    if (result != null && result.Response != null)
                    {
                        resultObject = JsonConvert.DeserializeObject<SetMatchingResponse>
                            (result.Response.ToString());
                        DraroDexFactory.DraroDexMessage.Remove(msg);
                    }
                }
                else
                {
                    resultObject = RequestApi.GetInstance().SetMatchingList(request, _AIServerSelectedItem);
                }

                if (resultObject != null && resultObject.StatusBody != null &&
                    "true".Equals(resultObject.StatusBody.Status))
                {
                    isSuccesses = true;
                }

                string resultMessage = string.Empty;
                resultMessage = isSuccesses ? Resources.SaveVehicleWatchlistSuccess : Resources.SaveVehicleWatchlistFailure;
                if (!string.IsNullOrEmpty(resultMessage))
                {
                    MessageBoxHub.ShowDialog(resultMessage,
                    string.Empty, MessageLayoutType.OKLayout, string.Empty, !isSuccesses);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return isSuccesses;
        }

        private SetMatchingRequests CreateBodyContentRequest()
        {
            SetMatchingRequests request = null;
            try
            {
                // A new GUID is generated on every call, so each registration creates a new list
                // id.
                request = new SetMatchingRequests()
                {
                    SectionVehicle = new SectionVehicleSetRequest() { MatchingListId = Guid.NewGuid().ToString() }
                };

                //get cameraVehicle from RegistedAIPlugin
                var camerasTemp = new List<CameraSectionItem>();
                OnHandleGetCameraVehicleRegistered?.Invoke(ref camerasTemp, AIServerSelectedItem);

                if(camerasTemp != null && camerasTemp.Count > 0)
                {
                    request.SectionVehicle.Cameras = camerasTemp;
                }

                // Expiry is sent only when enabled, converted from server time to UTC and
                // formatted as "yyyy-MM-dd HH:mm" with invariant digits.
                if (IsExpiredDateItem)
                {
                    request.SectionVehicle.ExpireDate = Utilities.ConvertServerTimeToUTCTime(ExpiredDateValue)
                        .ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                }

                request.SectionVehicle.MatchingListName = WatchlistName;

                // Physical deletion takes precedence over stop-matching; if neither flag is set,
                // DeleteType is not assigned.
                if (IsDeleteRegistration)
                {
                    request.SectionVehicle.DeleteType = "physical";
                }
                else if (IsDisableMatching)
                {
                    request.SectionVehicle.DeleteType = "stop-matching";
                }

                // This default survives only if the status step below is not reached.
                request.SectionVehicle.MatchingStatus = "disable";

                if (!string.IsNullOrEmpty(Base64ThumbnailString))
                {
                    request.SectionVehicle.Image = Base64ThumbnailString;
                }

                SetFeatureItemIntoBodyContent(ref request);
                request.SectionVehicle.Remarks = RemarksValue;

                // First throws when no item is checked; the catch then makes the whole method
                // return null.
                FaceMatchingMatchingStatusItem matchingStatus = MatchingStatusList.First(a => a.IsChecked);
                if (matchingStatus != null)
                {
                    string statusValue = "enable";
                    // Only the Off label yields "disable"; any other checked item, including On,
                    // yields "enable".
                    if (Resources.DisplayTextFaceOff.Equals(matchingStatus.MatchingName))
                    {
                        statusValue = "disable";
                    }

                    request.SectionVehicle.MatchingStatus = statusValue;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                request = null;
            }
            return request;
        }

        /// <summary>
        /// Walks all rows and copies a row's type or color request value when the matching setting
        /// is enabled and the value is non-empty. Later rows overwrite earlier ones, e.g. two color
        /// rows "red" then "blue" send "blue".
        /// </summary>
        private void SetFeatureItemIntoBodyContent(ref SetMatchingRequests paramRequest)
        {
            try
            {
                var attrSetup = AIPluginViewModel.AttributeSettings;
                foreach (AttributeItem attrItem in VehicleAttributes)
                {
                    if (attrSetup.Any(x => x.Type == (int)TypeAttributeEnum.Both && x.IsChecked && x.Name.Equals("type")
                    && !string.IsNullOrEmpty(attrItem.FeatureItemTypeValueRequest)))
                    {
                        paramRequest.SectionVehicle.VehicleType = attrItem.FeatureItemTypeValueRequest;
                    }

                    if (attrSetup.Any(x => x.Type == (int)TypeAttributeEnum.Both && x.IsChecked && x.Name.Equals("color")
                    && !string.IsNullOrEmpty(attrItem.FeatureItemColorValueRequest)))
                    {
                        paramRequest.SectionVehicle.VehicleColor = attrItem.FeatureItemColorValueRequest;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion

        /// <summary>
        /// A null or empty server disables registering and leaves the name as it was. Otherwise the
        /// server's cached watchlist count drives the default name and the 11-list limit. A server
        /// missing from the cache counts as zero lists.
        /// </summary>
        private void OnAIServerSelectionChanged(string aiServerItemSelected)
        {
            if (string.IsNullOrEmpty(aiServerItemSelected))
            {
                IsEnableRegisterButton = false;
            }
            else
            {
                var defaultVehicleName = string.Format("{0} 01", Resources.SuspiciousVehicleWatchlistName);
                _LocalWatchlist.TryGetValue(aiServerItemSelected, out var watchlistTemp);
                if (watchlistTemp == null)
                {
                    watchlistTemp = new List<SectionVehicleGetResponseItem>();
                }
                //reset name
                string watchlistNameTemp = $"{Resources.SuspiciousVehicleWatchlistName} {(watchlistTemp.Count + 1).ToString().PadLeft(2, '0')}";
                var existedPersonCountOnCurrentServerName =
                    watchlistTemp.Where(a => a.MatchingListName.Contains(watchlistNameTemp)).Count();

                // Replaces the string.Format default above; the existing count and the number of
                // lists already using the next label decide the result.
                defaultVehicleName = Utilities.GenerateVehicleWatchlistName(watchlistTemp.Count, existedPersonCountOnCurrentServerName);
                 
                //if current ai server has more than watchlist, notice and force to choose other ai server
                if (watchlistTemp.Count > 11)
                {
                    MessageBoxHub.ShowDialog(Resources.PeopleWatchlistItemExceedMessage,
                          Resources.VehicleWatchlistSetupTitle, MessageLayoutType.OKLayout);
                    WatchlistName = defaultVehicleName;
                    IsEnableRegisterButton = false;
                }
                else
                {
                    //this will override watchlist name in above function
                    WatchlistName = defaultVehicleName;

                    // The button is never enabled without attribute rows, so it stays as the
                    // constructor left it when parsing found none.
                    if (VehicleAttributes != null && VehicleAttributes.Any())
                    {
                        IsEnableRegisterButton = true;
                    }
                }
            }
        }
    }
}
