/*
 * Builds LPR alarm rows for the event monitor from two sources: stored alarm search results for
 * the past tab and pushed alarm events for the live tab. Both factories start from a blank view
 * model and fill in images and registration flags. Each picks an event name by matching the
 * lower-cased alarm name against four fixed strings, then builds a multi-line Details text in a
 * StringBuilder and trims its final line break. Settings, country lists and matching-list items
 * are read from static members of AIPluginViewModel, so those must be loaded before either factory
 * runs. The shared helper SetRegisteredAlarmItem marks a row as registered by feature, showing the
 * matching list's name, whenever no registered image was set.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.ThumbnailRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using DraroDex.Plugins.Logic.Common.Properties;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    /// <summary>
    /// View model for one LPR alarm row; rows are built by the two static factories below, which
    /// set the inherited display properties directly.
    /// </summary>
    public class LPRAlarmViewModel : AlarmItemViewModel
    {
        #region Fields
        /// <summary>
        /// Backing field for IsOpenResearchPopup.
        /// </summary>
        private bool _IsOpenResearchPopup;
        /// <summary>
        /// Set once Dispose(bool) has run, so later calls do nothing.
        /// </summary>
        private bool _DisposedValue;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Whether the research popup for this alarm is open; the setter raises PropertyChanged on
        /// every assignment, even when the value does not change, so bound views refresh.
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

        /// <summary>
        /// Starts empty in the constructor; nothing in this class adds to it.
        /// </summary>
        public List<HighScoreAttribute> LPRAttributes { get; set; }

        /// <summary>
        /// State entries for the "us" country code, loaded when the instance is constructed.
        /// </summary>
        public List<DataItem> States { get; set; }
        #endregion Properties

        #region Constructor
        public LPRAlarmViewModel()
        {
            LPRAttributes = new List<HighScoreAttribute>();
            // Each new row calls GetStates again, so building many rows repeats this lookup.
            States = Utilities.GetStates("us");
        }
        #endregion Constructor

        /// <summary>
        /// Builds a past-tab row from a stored alarm search result plus the thumbnail response for
        /// its detected image. Only the detected thumbnail key is stored; the image itself is not
        /// loaded here. For registered license plate alarms it may make network calls for the
        /// registered thumbnail and the plate owner details, using clientApi when given and
        /// otherwise alarmSearch.MultiAIServerName. Any exception is logged and null is returned,
        /// so callers must handle a missing row.
        /// </summary>
        public static LPRAlarmViewModel CreateAlarmForPastTab(SystemType eventType, AlarmItemResult alarmSearch, ThumbnailResponse thumbnailResponse, DateTime alarmDate, Domain.Request.Common.DefaultClientApi clientApi = null)
        {
            try
            {
                // The search-group attribute settings checked below decide which optional lines
                // ("owner", "countrystates") appear and whether the registered thumbnail is
                // fetched.
                var attributeSettings = AIPluginViewModel.AttributeSettings;

                // Every row starts with no registered image; the alarm-type branches below may
                // upgrade it to a fetched image or to a matching-list name.
                var result = new LPRAlarmViewModel
                {
                    DateItem = alarmDate,
                    EventType = eventType,
                    DetectedThumbnailKey = alarmSearch.DetectedThumbnail,
                    MatchingListId = alarmSearch.MatchingListId,
                    AlarmCategory = alarmSearch.Category,

                    IsRegisteredImage = false,
                    IsRegisteredFeature = false,
                    IsRegisteredImageEmpty = true,
                    Base64Registered = null
                };

                var sbDetail = new StringBuilder();

                // These stay at zero and empty when the thumbnail response lacks the data, which
                // later prints NotAvailable.
                var likelihoodScore = 0.0;
                var countryStateAttribute = string.Empty;
                if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                {
                    // Likelihood is a fraction. For example, 0.873 becomes 87.3 here and prints as
                    // "87%" after rounding below; a value of zero or less keeps the score at zero.
                    if (thumbnailResponse.ResultBody.Likelihood > 0)
                    {
                        likelihoodScore = (double)(thumbnailResponse.ResultBody.Likelihood * 100);
                    }

                    if (thumbnailResponse.ResultBody.LicensePlateNumber != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber))
                    {
                        result.PlateNumber = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                    }

                    if (thumbnailResponse.ResultBody.LicensePlateCountry != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.LicensePlateCountry.CountryCode))
                    {
                        var stateVal = string.Empty;
                        // Lower-cased before an exact match against CountryCodeSupport and against
                        // the lower-cased ValueText of each entry in Countries.
                        var countryCode = thumbnailResponse.ResultBody.LicensePlateCountry.CountryCode.ToLower();
                        // The state suffix is added only for supported country codes; other
                        // countries show the country name alone.
                        if (AppConstant.CountryCodeSupport.Any(x => x.Equals(countryCode)))
                        {
                            if (thumbnailResponse.ResultBody.LicensePlateState != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.LicensePlateState.State))
                            {
                                stateVal = $"/{thumbnailResponse.ResultBody.LicensePlateState.State}";
                            }
                        }

                        // If the code is not in Countries, countryStateAttribute stays empty even
                        // when a state was found. For example, code "us" with state "CA" yields
                        // "<DisplayText>/CA" only when Countries holds "us".
                        var countryItem = AIPluginViewModel.Countries.FirstOrDefault(x => x.ValueText.ToLower().Equals(countryCode));
                        if (countryItem != null)
                        {
                            countryStateAttribute = $"{countryItem.DisplayText}{stateVal}";
                        }
                    }
                }

                // The group defaults to the first target group of the matching list whose id
                // equals the alarm's MatchingListId, and stays empty when no such list exists.
                var group = string.Empty;
                if (AIPluginViewModel.LPRAlarmEventItems != null && !string.IsNullOrEmpty(alarmSearch.MatchingListId))
                {
                    // The cast expects an LPRAlarmEventItem; an item of another type would throw,
                    // and the catch below would then return null.
                    var item = (LPRAlarmEventItem)AIPluginViewModel.LPRAlarmEventItems.FirstOrDefault(x => x.MatchingListId.Equals(alarmSearch.MatchingListId));
                    if (item != null)
                    {
                        if (item.TargetGroups != null && item.TargetGroups.Any())
                        {
                            group = item.TargetGroups[0];
                        }
                    }
                }

                // The plate line always comes first in Details, before any type-specific lines.
                if (!string.IsNullOrEmpty(result.PlateNumber)) sbDetail.AppendLine(Resources.LicensePlateTitle + ": " + result.PlateNumber);
                // Lower-casing makes the match case-insensitive. An alarm name matching none of
                // the four cases leaves EventName unset but still gets the plate and score lines.
                switch (alarmSearch.AlarmName.ToLower())
                {
                    case "registered license plate detection":
                        result.EventName = Resources.LPRRegisteredLicensePlateDetection;

                        // The registered thumbnail is fetched only when the owner search attribute
                        // is checked. Otherwise this alarm type gets neither a registered image
                        // nor a matching-list name.
                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search &&
                                                        "owner".Equals(x.Name) && x.IsChecked))
                        {
                            if (!string.IsNullOrEmpty(alarmSearch.RegisteredThumbnail))
                            {
                                // Doubles each backslash that is not followed by another
                                // backslash; for example, a key "a\b" becomes "a\\b".
                                var registerThumbnail = Regex.Replace(alarmSearch.RegisteredThumbnail, @"\\(?!\\)", @"\\");
                                var request = new GetThumbnailRequest()
                                {
                                    ThumbnailKey = registerThumbnail,
                                    ThumbnailInfo = "on"
                                };
                                ThumbnailResponse registerResponse = null;
                                // The thumbnail is requested either through the AG message channel
                                // or through a direct API call, depending on the configured
                                // communication mode.
                                if (Utilities.GetNetworkCommunicationMode() == (int)NetworkCommunicationMode.AG_MESSAGE)
                                {
                                    // A fresh Guid identifies this request so its reply can be
                                    // picked out by GetProgressingMessage afterwards.
                                    Guid guidRegisteredThumbnail = Guid.NewGuid();
                                    iAGMessage mssRegisteredThumbnail = new iAGMessage()
                                    {
                                        MessageId = guidRegisteredThumbnail,
                                        ApiName = "GetThumbnailBase64",
                                        Request = request,
                                        ServerName = alarmSearch.MultiAIServerName,
                                        AppType = SystemType.LPR.ToString()
                                    };
                                    // The message is added to the shared message list before it is
                                    // sent. The thread then blocks in WaitForReceiveRespone, with
                                    // the limit passed as 30 * 60, before reading the reply.
                                    DraroDexFactory.DraroDexMessage.Add(mssRegisteredThumbnail);
                                    DraroDexFactory.SendRequestTo3rdServerCB(mssRegisteredThumbnail);
                                    Utilities.WaitForReceiveRespone(mssRegisteredThumbnail, 30 * 60);
                                    var tmpMssPro = Utilities.GetProgressingMessage(guidRegisteredThumbnail);
                                    if (tmpMssPro != null && tmpMssPro.Response != null)
                                    {
                                        // The message is taken out of DraroDexMessage only when a
                                        // response came back. When no response arrives, the
                                        // message stays in the shared list.
                                        registerResponse = JsonConvert.DeserializeObject<ThumbnailResponse>(tmpMssPro.Response.ToString());
                                        DraroDexFactory.DraroDexMessage.Remove(mssRegisteredThumbnail);
                                    }
                                }
                                else
                                {
                                    // An explicit clientApi takes precedence over the server name
                                    // carried by the alarm.
                                    if (clientApi != null)
                                    {
                                        registerResponse = RequestApi.GetInstance().GetThumbnailBase64(request, clientApi, SystemType.LPR);
                                    }
                                    else
                                    {
                                        registerResponse = RequestApi.GetInstance().GetThumbnailBase64(request, alarmSearch.MultiAIServerName, SystemType.LPR);
                                    }
                                }

                                // Only a non-empty base64 image counts as success; the bitmap and
                                // the base64 text are both kept, and the row switches from feature
                                // to image display.
                                if (registerResponse != null && registerResponse.ResultBody != null && !string.IsNullOrEmpty(registerResponse.ResultBody.ThumbnailImage))
                                {
                                    result.BitmapRegistered = BaseViewModel.Base64ToImage(registerResponse.ResultBody.ThumbnailImage);
                                    result.Base64Registered = registerResponse.ResultBody.ThumbnailImage;
                                    result.IsRegisteredImage = true;
                                    result.IsRegisteredImageEmpty = false;
                                    result.IsRegisteredFeature = false;
                                }
                                else
                                {
                                    // When no image came back, the row falls back to showing the
                                    // matching list's name, if that list is known.
                                    SetRegisteredAlarmItem(ref result, result.MatchingListId);
                                }
                            }
                        }

                        // The owner name comes from the plate list details when the alarm carries
                        // a PlateListID. A blank first or last name still leaves the joining
                        // space, so a first name alone is followed by a trailing space.
                        var name = string.Empty;
                        if (alarmSearch.LPR != null && !string.IsNullOrEmpty(alarmSearch.LPR.PlateListID))
                        {
                            var request = new GetLicensePlateRequest()
                            {
                                PlateListID = alarmSearch.LPR.PlateListID
                            };
                            // This placeholder is replaced by the result of whichever lookup runs
                            // next.
                            var plateItem = new LicensePlateDetailResponse();
                            if (clientApi != null)
                                plateItem = ResponseWrapper.GetLicensePlateItemInformation(request, clientApi);
                            else
                                plateItem = ResponseWrapper.GetLicensePlateItemInformation(request, alarmSearch.MultiAIServerName);

                            if (plateItem != null)
                            {
                                if (!string.IsNullOrEmpty(plateItem.OwnerFirstName) || !string.IsNullOrEmpty(plateItem.OwnerLastName))
                                {
                                    name = plateItem.OwnerFirstName + " " + plateItem.OwnerLastName;
                                }

                                // The plate list's group is used only when the matching list
                                // supplied none.
                                if (string.IsNullOrEmpty(group) && !string.IsNullOrEmpty(plateItem.GroupName))
                                {
                                    group = plateItem.GroupName;
                                }
                            }
                        }
                        // The Name line is governed by the same owner setting as the thumbnail
                        // fetch; a missing name prints NotAvailable.
                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search &&
                                                        "owner".Equals(x.Name) && x.IsChecked))
                        {
                            sbDetail.AppendLine($"{Resources.Name}: {(string.IsNullOrEmpty(name) ? Resources.NotAvailable : name)}");
                        }

                        // The Group line is always present for registered license plate alarms.
                        sbDetail.AppendLine($"{Resources.Group}: {(string.IsNullOrEmpty(group) ? Resources.NotAvailable : group)}");

                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search && "countrystates".Equals(x.Name) && x.IsChecked))
                        {
                            sbDetail.AppendLine($"{Resources.CountryState}: {(string.IsNullOrEmpty(countryStateAttribute) ? Resources.NotAvailable : countryStateAttribute)}");
                        }
                        break;
                    case "registered advanced vehicle detection":
                        result.EventName = Resources.LPRRegisteredAdvancedVehicleDetection;

                        // No thumbnail fetch happens for this type, so the row always tries to
                        // show the matching list's name.
                        SetRegisteredAlarmItem(ref result, result.MatchingListId);
                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search && "countrystates".Equals(x.Name) && x.IsChecked))
                        {
                            sbDetail.AppendLine($"{Resources.CountryState}: {(string.IsNullOrEmpty(countryStateAttribute) ? Resources.NotAvailable : countryStateAttribute)}");
                        }
                        break;
                    case "unregistered license plate detection":
                        result.EventName = Resources.LPRUnregisteredLicensePlateDetection;
                        // Unregistered alarms likewise try to show the matching list's name rather
                        // than an image.
                        SetRegisteredAlarmItem(ref result, result.MatchingListId);

                        sbDetail.AppendLine($"{Resources.Group}: {(string.IsNullOrEmpty(group) ? Resources.NotAvailable : group)}");

                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search && "countrystates".Equals(x.Name) && x.IsChecked))
                        {
                            sbDetail.AppendLine($"{Resources.CountryState}: {(string.IsNullOrEmpty(countryStateAttribute) ? Resources.NotAvailable : countryStateAttribute)}");
                        }
                        break;
                    // Plain detections add no group or registration info, only the optional
                    // country line.
                    case "license plate detection":
                        result.EventName = Resources.LPRLicensePlateDetection;

                        if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search && "countrystates".Equals(x.Name) && x.IsChecked))
                        {
                            sbDetail.AppendLine($"{Resources.CountryState}: {(string.IsNullOrEmpty(countryStateAttribute) ? Resources.NotAvailable : countryStateAttribute)}");
                        }
                        break;
                }

                // The score line is added for every alarm type; for example, 87.3 prints "87%" and
                // zero prints NotAvailable.
                sbDetail.AppendLine($"{Resources.DetectedScore}: {(likelihoodScore > 0 ? string.Format("{0}%", Math.Round(likelihoodScore, 0)) : Resources.NotAvailable)}");
                // Advanced vehicle alarms get the appearance title as the last line; a null
                // resource appends an empty line instead.
                if ("registered advanced vehicle detection".Equals(alarmSearch.AlarmName.ToLower())) sbDetail.AppendLine(Resources.DetectVehicleAppearanceTitle ?? "");
                var details = sbDetail.ToString();
                // AppendLine leaves a trailing line break. These two steps strip "\n" and then
                // "\r", so "Score: 87%\r\n" ends as "Score: 87%"; only the final break is removed.
                if (details.EndsWith("\n")) details = details.Substring(0, details.LastIndexOf("\n"));
                if (details.EndsWith("\r")) details = details.Substring(0, details.LastIndexOf("\r"));

                // IsDetailEmpty is set instead of Details when the text is empty.
                if (!string.IsNullOrEmpty(details)) result.Details = details ?? "";
                else result.IsDetailEmpty = true;

                return result;
            }
            catch (Exception ex)
            {
                // The method name is logged with the exception; returning null means the caller
                // gets no row for this alarm.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        /// <summary>
        /// Builds a live-tab row from a pushed alarm event. Other1 carries the plate number, and
        /// Other2 carries the matching list id, or "matchingListId_plateListId" for registered
        /// license plate alarms. Images arrive inline as base64, with Image1Data for the detected
        /// image and Image2Data for the registered one, so no thumbnail requests are made. The
        /// owner lookup still goes over the network. There is no try/catch, so exceptions reach the
        /// caller.
        /// </summary>
        public static object CreateAlarmLiveEventTab(SystemType eventType, AlarmEvent alarmEvent)
        {
            var attributeSettings = AIPluginViewModel.AttributeSettings;
            var alarmItem = new LPRAlarmViewModel();
            alarmItem.DateItem = alarmEvent.EventTime;
            alarmItem.EventType = eventType;
            alarmItem.HasDetectedImage = false;
            alarmItem.AlarmCategory = alarmEvent.Category;

            alarmItem.IsRegisteredImage = false;
            alarmItem.IsRegisteredFeature = false;
            alarmItem.IsRegisteredImageEmpty = true;
            // HasDetectedImage becomes true only when decoding produced a bitmap; the base64 text
            // is stored even if decoding failed.
            if (!string.IsNullOrEmpty(alarmEvent.Image1Data))
            {
                alarmItem.BitmapDetection = BaseViewModel.Base64ToImage(alarmEvent.Image1Data);
                alarmItem.Base64Detection = alarmEvent.Image1Data;
                if (alarmItem.BitmapDetection != null)
                    alarmItem.HasDetectedImage = true;
            }

            // For registered license plate alarms Other2 is a compound value split below, so it is
            // not copied whole here.
            if (!alarmEvent.AlertName.ToLower().Equals("registered license plate detection"))
                alarmItem.MatchingListId = alarmEvent.Other2;

            var sbDetail = new StringBuilder();

            // Without a plate number there is no plate line, and plain detections are then flagged
            // as having empty details.
            if (!string.IsNullOrEmpty(alarmEvent.Other1))
            {
                alarmItem.PlateNumber = alarmEvent.Other1;
                sbDetail.AppendLine(Resources.LicensePlateTitle + ": " + alarmEvent.Other1);
            }

            switch (alarmEvent.AlertName.ToLower())
            {
                case "registered license plate detection":
                    alarmItem.EventName = Resources.LPRRegisteredLicensePlateDetection;

                    alarmItem.AlarmCategory = alarmEvent.Category;

                    var name = string.Empty;
                    // The group starts from the event's Category and falls back to the plate
                    // list's group only when that is empty.
                    var group = alarmItem.AlarmCategory;
                    // For example, Other2 "ML1_PL7" gives MatchingListId "ML1" and PlateListID
                    // "PL7", and parts after a second underscore are ignored. Without an
                    // underscore, MatchingListId stays unset and no owner lookup runs.
                    if (!string.IsNullOrEmpty(alarmEvent.Other2) && alarmEvent.Other2.Contains("_"))
                    {
                        var splitValues = alarmEvent.Other2.Split('_');
                        if (splitValues.Length > 1)
                        {
                            alarmItem.MatchingListId = splitValues[0];
                            var request = new GetLicensePlateRequest()
                            {
                                PlateListID = splitValues[1]
                            };
                            // This lookup passes neither a clientApi nor a server name, unlike the
                            // past-tab path.
                            var plateItem = ResponseWrapper.GetLicensePlateItemInformation(request);
                            if (plateItem != null)
                            {
                                if (!string.IsNullOrEmpty(plateItem.OwnerFirstName) || !string.IsNullOrEmpty(plateItem.OwnerLastName))
                                {
                                    name = plateItem.OwnerFirstName + " " + plateItem.OwnerLastName;
                                }

                                if (string.IsNullOrEmpty(group) && !string.IsNullOrEmpty(plateItem.GroupName))
                                {
                                    group = plateItem.GroupName;
                                }
                            }
                        }
                    }

                    // The owner setting governs both the Name line and the registered image. With
                    // it off, Image2Data is ignored and the row keeps no registered image.
                    if (attributeSettings.Any(x => x.Type == (int)AttributeSettingItem.GroupType.Search &&
                                                   "owner".Equals(x.Name) && x.IsChecked))
                    {
                        sbDetail.AppendLine($"{Resources.Name}: {(string.IsNullOrEmpty(name) ? Resources.NotAvailable : name)}");
                        if (!string.IsNullOrEmpty(alarmEvent.Image2Data))
                        {
                            alarmItem.BitmapRegistered = BaseViewModel.Base64ToImage(alarmEvent.Image2Data);
                            alarmItem.Base64Registered = alarmEvent.Image2Data;

                            alarmItem.IsRegisteredImage = true;
                            alarmItem.IsRegisteredImageEmpty = false;
                            alarmItem.IsRegisteredFeature = false;
                        }

                    }

                    sbDetail.AppendLine($"{Resources.Group}: {(string.IsNullOrEmpty(group) ? Resources.NotAvailable : group)}");
                    break;
                // The vehicle appearance title is used both as the category and as the only detail
                // line besides the plate.
                case "registered advanced vehicle detection":
                    alarmItem.EventName = Resources.LPRRegisteredAdvancedVehicleDetection;
                    alarmItem.AlarmCategory = Resources.DetectVehicleAppearanceTitle;
                    alarmItem.MatchingListId = alarmEvent.Other2;

                    sbDetail.AppendLine(Resources.DetectVehicleAppearanceTitle ?? "");
                    // Other2 is passed straight through, the same value just stored as
                    // MatchingListId.
                    SetRegisteredAlarmItem(ref alarmItem, alarmEvent.Other2);
                    break;
                case "unregistered license plate detection":
                    alarmItem.EventName = Resources.LPRUnregisteredLicensePlateDetection;
                    // An empty category is replaced by the DetectWithoutGroupTitle text.
                    alarmItem.AlarmCategory = !string.IsNullOrEmpty(alarmEvent.Category) ? alarmEvent.Category : Resources.DetectWithoutGroupTitle;
                    alarmItem.MatchingListId = alarmEvent.Other2;

                    var tmp = alarmItem.AlarmCategory;
                    // Repeats the marking done by SetRegisteredAlarmItem, and also falls back to
                    // the list's first target group when the group text is empty.
                    if (AIPluginViewModel.LPRAlarmEventItems != null && !string.IsNullOrEmpty(alarmItem.MatchingListId))
                    {
                        var item = (LPRAlarmEventItem)AIPluginViewModel.LPRAlarmEventItems.FirstOrDefault(x => x.MatchingListId.Equals(alarmItem.MatchingListId));
                        if (item != null)
                        {
                            if (!alarmItem.IsRegisteredImage)
                            {
                                alarmItem.RegisteredText = item.MatchingListName;

                                alarmItem.IsRegisteredImage = false;
                                alarmItem.IsRegisteredFeature = true;
                                alarmItem.IsRegisteredImageEmpty = false;
                            }
                            if (string.IsNullOrEmpty(tmp) && item.TargetGroups != null && item.TargetGroups.Any())
                            {
                                tmp = item.TargetGroups[0];
                            }
                        }
                    }

                    sbDetail.AppendLine($"{Resources.Group}: {(string.IsNullOrEmpty(tmp) ? Resources.NotAvailable : tmp)}");
                    break;
                case "license plate detection":
                    alarmItem.EventName = Resources.LPRLicensePlateDetection;

                    // Only the flag is set here; Details is still assigned below, possibly as an
                    // empty string.
                    if (string.IsNullOrEmpty(alarmEvent.Other1)) alarmItem.IsDetailEmpty = true;
                    break;
            }

            // Trims the final line break the same way as the past-tab factory.
            var details = sbDetail.ToString();
            if (details.EndsWith("\n"))
            {
                details = details.Substring(0, details.LastIndexOf("\n"));
            }

            if (details.EndsWith("\r"))
            {
                details = details.Substring(0, details.LastIndexOf("\r"));
            }

            // Details is never null, and live rows always start with the new status.
            alarmItem.Details = details ?? "";
            alarmItem.Status = Resources.AlarmStatusNew;

            return alarmItem;
        }

        /// <summary>
        /// Marks a row as registered by feature, showing the matching list's name, when that list
        /// is known and no registered image is set. A row that already has a registered image is
        /// left untouched, so callers run this after any image attempt. A null or empty id, or an
        /// unknown list, leaves the row unchanged. The helper only mutates the passed instance and
        /// never reassigns the reference.
        /// </summary>
        private static void SetRegisteredAlarmItem(ref LPRAlarmViewModel alarmItem, string matchingListID)
        {
            if (AIPluginViewModel.LPRAlarmEventItems != null && !string.IsNullOrEmpty(matchingListID))
            {
                var item = (LPRAlarmEventItem)AIPluginViewModel.LPRAlarmEventItems.FirstOrDefault(x => x.MatchingListId.Equals(matchingListID));
                if (item != null)
                {
                    if (!alarmItem.IsRegisteredImage)
                    {
                        alarmItem.RegisteredText = item.MatchingListName;
                        alarmItem.IsRegisteredImage = false;
                        alarmItem.IsRegisteredFeature = true;
                        alarmItem.IsRegisteredImageEmpty = false;
                    }
                }
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Dispose pattern: records that disposal ran, so repeat calls do nothing.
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
        /// Public entry point that runs the disposing path of Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
