/*
 * Builds the view model shown for a past container alarm. CreateAlarmForPastTab copies the date,
 * type, detected thumbnail key, matching list id and category from the search result. It takes the
 * score, plate number and size code from the thumbnail response. The group name comes from the
 * shared AIPluginViewModel.ContainerAlarmEventItems list, or for registered detections from a
 * license plate lookup. The lowered alarm name then picks the event title and which detail lines
 * are written. SetRegisteredAlarmItem marks the item as matched when the alarm's matching list id
 * is found in that shared list.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using Newtonsoft.Json.Linq;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Request.MatchingRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class ContainerAlarmViewModel : AlarmItemViewModel
    {
        #region Constructor Methods

        public ContainerAlarmViewModel()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// If any step throws, the exception is logged and null is returned, so callers must expect
        /// a null item. Details is built as one line per fact: an optional container code, then
        /// size code and, for the two registered or unregistered cases, group. The detected score
        /// follows, plus one extra line for the advanced registered case.
        /// </summary>
        public static ContainerAlarmViewModel CreateAlarmForPastTab(Constants.SystemType eventType,
            AlarmItemResult alarmSearch,
            ThumbnailResponse thumbnailResponse,
            DateTime alarmDate)
        {
            ContainerAlarmViewModel result;
            try
            {
                result = new ContainerAlarmViewModel();

                // Detected date
                result.DateItem = alarmDate;
                // Type of alarm
                result.EventType = eventType;

                // Setup Detected image
                result.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;

                // Setup Match image
                result.MatchingListId = alarmSearch.MatchingListId;

                // Ignore Register image/face
                result.AlarmCategory = alarmSearch.Category;
                // Registered display fields start cleared; SetRegisteredAlarmItem may later switch
                // the item to the feature display with the list name as its text.
                result.IsRegisteredImage = false;
                result.IsRegisteredFeature = false;
                result.IsRegisteredImageEmpty = true;
                result.Base64Registered = null;

                var details = new StringBuilder();
                var similarity = 0d;
                var sizeCode = string.Empty;

                // With no thumbnail response or body, similarity stays 0 and sizeCode stays empty,
                // so both the score and size lines later read NotAvailable.
                if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                {
                    if (thumbnailResponse.ResultBody.Likelihood > 0)
                    {
                        // Likelihood is treated as a fraction: 0.125 becomes 12.5 here and is
                        // shown as "12%" below, because Math.Round rounds a midpoint to the even
                        // neighbour by default.
                        similarity = (double)(thumbnailResponse.ResultBody.Likelihood * 100);
                    }

                    // Setup Container PlateNumber
                    if (thumbnailResponse.ResultBody.LicensePlateNumber != null &&
                        !string.IsNullOrEmpty(thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber))
                    {
                        result.PlateNumber = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                    }

                    sizeCode = thumbnailResponse.ResultBody.SizeCode;
                }

                var group = string.Empty;
                // The first entry whose MatchingListId equals the alarm's (ordinal, case-sensitive
                // Equals) supplies the group from the first of its target groups; no entry, or one
                // with no target groups, leaves group empty.
                if (AIPluginViewModel.ContainerAlarmEventItems != null &&
                    !string.IsNullOrEmpty(alarmSearch.MatchingListId))
                {
                    var containerAlarmEventItem = (ContainerAlarmEventItem)AIPluginViewModel.ContainerAlarmEventItems
                        .FirstOrDefault(
                            x => x.MatchingListId.Equals(alarmSearch.MatchingListId));
                    if (containerAlarmEventItem != null)
                    {
                        if (containerAlarmEventItem.TargetGroups != null &&
                            containerAlarmEventItem.TargetGroups.Any()) group = containerAlarmEventItem.TargetGroups[0];
                    }
                }

                // The container code line is added only when the thumbnail response carried a
                // non-empty plate number.
                if (!string.IsNullOrEmpty(result.PlateNumber))
                    details.AppendLine(Resources.ContainerCodeTitle + ": " + result.PlateNumber);

                // Alarm names are matched in lower case; a name matching none of the four cases
                // leaves EventName unset and produces only the container code and score lines.
                switch (alarmSearch.AlarmName.ToLower())
                {
                    case "registered container detection":

                        result.EventName = Resources.ContainerRegisteredDetection;

                        // The plate list lookup is only a fallback: its GroupName is used when the
                        // matching-list lookup above found no group.
                        if (alarmSearch.LPR != null && !string.IsNullOrEmpty(alarmSearch.LPR.PlateListID))
                        {
                            var plateDetail = ResponseWrapper.GetLicensePlateItemInformation(
                                new GetLicensePlateRequest { PlateListID = alarmSearch.LPR.PlateListID },
                                alarmSearch.MultiAIServerName);

                            if (plateDetail != null)
                            {
                                if (string.IsNullOrEmpty(group) && !string.IsNullOrEmpty(plateDetail.GroupName))
                                {
                                    group = plateDetail.GroupName;
                                }
                            }
                        }

                        SetRegisteredAlarmItem(ref result, result.MatchingListId);
                        details.AppendLine(Resources.ConainerSizeCodeTitle + ": " +
                                           (string.IsNullOrEmpty(sizeCode) ? Resources.NotAvailable : sizeCode));
                        details.AppendLine(Resources.Group + ": " +
                                           (string.IsNullOrEmpty(group) ? Resources.NotAvailable : group));

                        break;
                    case "unregistered container detection":

                        result.EventName = Resources.ContainerUnRegisteredDetection;

                        // Repeats the matching-list lookup by the same id; it can only fill group
                        // when the earlier lookup left it empty.
                        if (AIPluginViewModel.ContainerAlarmEventItems != null &&
                            !string.IsNullOrEmpty(result.MatchingListId))
                        {
                            var containerAlarmEventItem = (ContainerAlarmEventItem)AIPluginViewModel
                                .ContainerAlarmEventItems
                                .FirstOrDefault(
                                    x => x.MatchingListId.Equals(alarmSearch.MatchingListId));
                            if (containerAlarmEventItem != null)
                            {
                                if (string.IsNullOrEmpty(group) &&
                                    containerAlarmEventItem.TargetGroups != null &&
                                    containerAlarmEventItem.TargetGroups.Any())
                                {
                                    group = containerAlarmEventItem.TargetGroups[0];
                                }
                            }
                        }

                        SetRegisteredAlarmItem(ref result, result.MatchingListId);
                        details.AppendLine(Resources.ConainerSizeCodeTitle + ": " +
                                           (string.IsNullOrEmpty(sizeCode) ? Resources.NotAvailable : sizeCode));
                        details.AppendLine(Resources.Group + ": " +
                                           (string.IsNullOrEmpty(group) ? Resources.NotAvailable : group));

                        break;
                    // Plain container detection does not call SetRegisteredAlarmItem and writes no
                    // group line.
                    case "container detection":

                        result.EventName = Resources.ContainerDetection;
                        details.AppendLine(Resources.ConainerSizeCodeTitle + ": " +
                                           (string.IsNullOrEmpty(sizeCode) ? Resources.NotAvailable : sizeCode));

                        break;
                    // The advanced registered case writes no group line; its extra description is
                    // appended after the score line further down.
                    case "registered advanced container detection":

                        result.EventName = Resources.ContainerRegisteredAdvancedDetection;
                        SetRegisteredAlarmItem(ref result, result.MatchingListId);
                        details.AppendLine(Resources.ConainerSizeCodeTitle + ": " +
                                           (string.IsNullOrEmpty(sizeCode) ? Resources.NotAvailable : sizeCode));

                        break;
                }

                // LPR Likelihood
                details.AppendLine(Resources.DetectedScore + ": " +
                                   (similarity > 0 ? string.Format("{0}%", Math.Round(similarity, 0)) : Resources.NotAvailable));

                if (alarmSearch.AlarmName.ToLower() == "registered advanced container detection".ToLower())
                {
                    details.AppendLine(Resources.DetectByContainerDetails ?? string.Empty);
                }

                var resultString = details.ToString();
                // AppendLine ends each line with Environment.NewLine ("\r\n" on Windows), so
                // cutting the final "\n" and then the "\r" drops the trailing break; for example
                // "Detected score: 12%\r\n" becomes "Detected score: 12%".
                if (resultString.EndsWith("\n")) resultString = resultString.Substring(0, resultString.LastIndexOf("\n"));
                if (resultString.EndsWith("\r")) resultString = resultString.Substring(0, resultString.LastIndexOf("\r"));
                // The score line is always appended before this point, so the trimmed text is
                // non-empty in every path that reaches here and the IsDetailEmpty branch is not
                // expected to run.
                if (!string.IsNullOrEmpty(resultString)) result.Details = resultString ?? string.Empty;
                else result.IsDetailEmpty = true;
            }
            catch (Exception ex)
            {
                // ex.ToString() is logged, so the stack trace is kept, unlike the factories that
                // log only ex.Message.
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Looks up the matching list by id in the shared collection and, when found, shows its
        /// name as the registered text in feature mode instead of an image; a null collection,
        /// empty id or missing entry leaves the item unchanged.
        /// </summary>
        private static void SetRegisteredAlarmItem(ref ContainerAlarmViewModel alarmItem, string matchingListID)
        {
            if (AIPluginViewModel.ContainerAlarmEventItems != null && !string.IsNullOrEmpty(matchingListID))
            {
                var registeredAlarmItem = (ContainerAlarmEventItem)AIPluginViewModel.ContainerAlarmEventItems.FirstOrDefault(
                    x => x.MatchingListId.Equals(matchingListID));
                if (registeredAlarmItem != null)
                {
                    // CreateAlarmForPastTab sets IsRegisteredImage to false before every call, so
                    // there a found list always switches the item to the feature display.
                    if (!alarmItem.IsRegisteredImage)
                    {
                        alarmItem.RegisteredText = registeredAlarmItem.MatchingListName;
                        alarmItem.IsRegisteredImage = false;
                        alarmItem.IsRegisteredFeature = true;
                        alarmItem.IsRegisteredImageEmpty = false;
                    }
                }
            }
        }

        #endregion
    }
}
