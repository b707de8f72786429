/*
 * Builds the view model for one past OCR alarm from an alarm search result, a thumbnail response
 * and the alarm date. CreateAlarmForPastTab copies fields from the result, builds a localized
 * research title, then assembles a multi-line details text from the plate number, a group name and
 * the detection score. The group name comes first from the shared
 * AIPluginViewModel.OCRAlarmEventItems list, matched on the matching list id. Registered code
 * alarms may instead take it from a license plate lookup on the server. SetRegisteredAlarmItem
 * reads the same shared list to fill the registered text.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using DraroDex.Plugins.Logic.Common.Common.Utitlity;
    using DraroDex.Plugins.Logic.Common.ViewModels;
    using AlarmItem;
    using Domain.Request.LicensePlateRequest;
    using Domain.Response.AlarmResponse;
    using Domain.Response.ThumbnailResponse;
    using Properties;

    public class OCRAlarmViewModel : AlarmItemViewModel
    {
        public OCRAlarmViewModel()
        {
        }

        #region PastEvent

        /// <summary>
        /// Returns null instead of throwing when any step fails, such as a null AlarmName reaching
        /// ToLower, so callers must check the result.
        /// </summary>
        public static OCRAlarmViewModel CreateAlarmForPastTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, ThumbnailResponse thumbnailResponse, DateTime alarmDate)
        {
            try
            {
                var viewModel = new OCRAlarmViewModel { DateItem = alarmDate, EventType = eventType };
                viewModel.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                viewModel.MatchingListId = alarmSearch.MatchingListId;
                viewModel.AlarmCategory = alarmSearch.Category;
                viewModel.IsRegisteredImage = false;
                viewModel.IsRegisteredFeature = false;
                viewModel.IsRegisteredImageEmpty = true;    
                viewModel.Base64Registered = null;

                // A user-configured display name replaces the default OCR code title wherever it
                // is not null or empty.
                var ocrCodeDisplayName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;

                // If the user's language has no entry in the map, displayLanguage stays null and
                // the non-Arabic branch is used.
                AppConstant.Language.TryGetValue(DraroDexFactory.CurrentUser.Language, out var displayLanguage);
                if (displayLanguage == "ar-SA")
                {
                    // For Arabic the title is passed through Utilities.ArabicFomatString and the
                    // code name is put in front, instead of being inserted with string.Format.
                    var arabicFormatTitle = Utilities.ArabicFomatString(Resources.DisplayTextResearchOCR);
                    viewModel.DisplayTextResearchOCR = $"{ocrCodeDisplayName} {arabicFormatTitle}";
                }
                else
                {
                    viewModel.DisplayTextResearchOCR = string.Format(Resources.DisplayTextResearchOCR, ocrCodeDisplayName);
                }

                var alarmdetails = new StringBuilder();
                // Likelihood stays 0 when there is no thumbnail body or the score is not positive,
                // and the score line then shows NotAvailable.
                double likelihood = 0;
                if (thumbnailResponse != null && thumbnailResponse.ResultBody != null)
                {
                    if (thumbnailResponse.ResultBody.Likelihood > 0)
                        likelihood = (double)(thumbnailResponse.ResultBody.Likelihood * 100);

                    if (thumbnailResponse.ResultBody.LicensePlateNumber != null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber))
                        viewModel.PlateNumber = thumbnailResponse.ResultBody.LicensePlateNumber.PlateNumber;
                }

                var groupName = string.Empty;
                // The group name is taken from the first target group of the matching alarm event
                // item and stays empty if there is no match or no groups.
                if (AIPluginViewModel.OCRAlarmEventItems != null && !string.IsNullOrEmpty(alarmSearch.MatchingListId))
                {
                    var record = AIPluginViewModel.OCRAlarmEventItems.FirstOrDefault(x => x.MatchingListId.Equals(alarmSearch.MatchingListId)) as OCRAlarmEventItem;
                    if (record != null)
                    {
                        if (record.TargetGroups != null && record.TargetGroups.Any())
                            groupName = record.TargetGroups[0];
                    }
                }

                if (!string.IsNullOrEmpty(viewModel.PlateNumber))
                {
                    alarmdetails.AppendLine(ocrCodeDisplayName + ": " + viewModel.PlateNumber);
                }

                // The match ignores case, and an alarm name outside these three cases leaves
                // EventName unset and adds no group line.
                switch (alarmSearch.AlarmName.ToLower())
                {
                    case "registered code detection":
                        viewModel.EventName = CapitalizeFirstLetter(Resources.OCRRegisteredCodeDetection);
                        if (alarmSearch.LPR != null && !string.IsNullOrEmpty(alarmSearch.LPR.PlateListID))
                        {
                            var plate = ResponseWrapper.GetLicensePlateItemInformation(new GetLicensePlateRequest { PlateListID = alarmSearch.LPR.PlateListID }, alarmSearch.MultiAIServerName);
                            if (plate != null)
                            {
                                // The group from the server plate record is used only when the
                                // shared event list gave no group.
                                if (string.IsNullOrEmpty(groupName) && !string.IsNullOrEmpty(plate.GroupName)) groupName = plate.GroupName;
                            }
                        }

                        // SetRegisteredAlarmItem looks up the same matching list id again to set
                        // the registered text and flags.
                        SetRegisteredAlarmItem(viewModel, viewModel.MatchingListId);
                        alarmdetails.AppendLine(Resources.Group + ": " + (string.IsNullOrEmpty(groupName) ? Resources.NotAvailable : groupName));
                        break;
                    case "unregistered code detection":
                        viewModel.EventName = CapitalizeFirstLetter(Resources.OCRUnregisteredCodeDetection);
                        SetRegisteredAlarmItem(viewModel, viewModel.MatchingListId);
                        alarmdetails.AppendLine(Resources.Group + ": " + (string.IsNullOrEmpty(groupName) ? Resources.NotAvailable : groupName));
                        break;
                    case "code detection":
                        viewModel.EventName = CapitalizeFirstLetter(Resources.OCRCodeDetection);
                        break;
                }

                // Example: a likelihood of 0.873 becomes 87.3 and shows as "87%", and
                // Math.Round(double, 0) rounds a .5 value to the even neighbour.
                alarmdetails.AppendLine(Resources.DetectedScore + ": " + (likelihood > 0 ? $"{Math.Round(likelihood, 0)}%" : Resources.NotAvailable));
                string strdetail = alarmdetails.ToString();
                // AppendLine ends every line with Environment.NewLine, so the "\n" and then the
                // "\r" are removed to drop the final line break of "\r\n".
                if (strdetail.EndsWith("\n")) strdetail = strdetail.Substring(0, strdetail.LastIndexOf("\n"));
                if (strdetail.EndsWith("\r")) strdetail = strdetail.Substring(0, strdetail.LastIndexOf("\r"));
                // Because the score line is always appended, this text is never empty and Details
                // is always set on this path.
                if (!string.IsNullOrEmpty(strdetail))
                    viewModel.Details = strdetail ?? "";
                else
                    viewModel.IsDetailEmpty = true;

                return viewModel;
            }
            catch (Exception exc)
            {
                Utilities.WriteLogException(exc.ToString(), MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns null or empty input unchanged; for example "code detection" becomes "Code
        /// detection", and only the first character is changed.
        /// </summary>
        public static string CapitalizeFirstLetter(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            return char.ToUpper(input[0]) + input.Substring(1);
        }

        /// <summary>
        /// Does nothing when the shared list is null, the id is empty or no event item has that
        /// matching list id.
        /// </summary>
        private static void SetRegisteredAlarmItem(OCRAlarmViewModel alarmItem, string matchingListID)
        {
            if (AIPluginViewModel.OCRAlarmEventItems != null && !string.IsNullOrEmpty(matchingListID))
            {
                var record = AIPluginViewModel.OCRAlarmEventItems.FirstOrDefault(x => x.MatchingListId.Equals(matchingListID)) as OCRAlarmEventItem;
                if (record != null)
                {
                    // The view model was created with IsRegisteredImage false, so this branch runs
                    // whenever a record is found.
                    if (!alarmItem.IsRegisteredImage)
                    {
                        alarmItem.RegisteredText = record.MatchingListName;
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
