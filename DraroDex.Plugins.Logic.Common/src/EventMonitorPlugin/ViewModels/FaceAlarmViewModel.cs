/*
 * Builds the face alarm view model for a past event in two steps. CreateAlarmPastEventTab copies
 * the date, thumbnail keys, similarity and matching list id from the search result.
 * SetDetailFaceAlarmItem later fills the detail text from a separately fetched face record by way
 * of GetAlarmDetailInfo. GetRegisteredImage turns a stored thumbnail into an image through its
 * base64 form.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.MatchingResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Domain.Models;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class FaceAlarmViewModel : AlarmItemViewModel
    {
        #region Constructor Methods

        public FaceAlarmViewModel()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Details stays unset here; it is filled only after SetDetailFaceAlarmItem runs. Any
        /// exception is logged and null is returned.
        /// </summary>
        public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmResponse,
            DateTime alarmDate)
        {
            var faceAlarm = new FaceAlarmViewModel();

            try
            {
                faceAlarm.DateItem = alarmDate;
                faceAlarm.EventName = Resources.FaceEventControlTitle;
                faceAlarm.EventType = eventType;
                faceAlarm.DetectedThumbnailKey = alarmResponse.DetectedThumbnail;
                faceAlarm.RegisteredThumbnailKey = alarmResponse.RegisteredThumbnail;
                faceAlarm.Similarity = alarmResponse.DegreeOfSimilarity;
                faceAlarm.MatchingListId = alarmResponse.MatchingListId;
                return faceAlarm;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Works on the item passed in, not on this instance. A null record or a failed detail
        /// build leaves the item's Details and category unchanged.
        /// </summary>
        public void SetDetailFaceAlarmItem(FaceAlarmViewModel faceAlarmItem,
            SectionFaceGetResponseItem detailFaceAlarmItem,
            bool isPastEventTab = false)
        {
            if (detailFaceAlarmItem != null)
            {
                var detailMatching = GetAlarmDetailInfo(detailFaceAlarmItem, faceAlarmItem.Similarity);
                if (detailMatching != null)
                {
                    // The category is copied only for the past-event tab; otherwise AlarmCategory
                    // is left as it was.
                    if (isPastEventTab)
                        faceAlarmItem.AlarmCategory = detailMatching.Category;

                    faceAlarmItem.Details = detailMatching.DetailString;
                }
            }
        }

        /// <summary>
        /// Builds the text lines similarity, name, optional gender, category and remarks. The
        /// similarity string is shown exactly as passed, with no formatting. On any exception it
        /// logs and returns null.
        /// </summary>
        public DetailMatching GetAlarmDetailInfo(SectionFaceGetResponseItem item, string similarity)
        {
            DetailMatching result = null;

            try
            {
                result = new DetailMatching();

                var detailString = string.Empty;
                detailString += string.Format("{0}: {1}", Resources.DisplayTextSimilarity, similarity) + Environment.NewLine;
                // First and last name are joined by a space, and a trailing space follows before
                // the line break.
                detailString += string.Format("{0}: {1} {2} ", Resources.Name, item.FirstName, item.LastName) +
                                Environment.NewLine;
                // The gender line appears only when the shared attribute settings contain a
                // checked entry of Type 1 named exactly "gender".
                if (AIPluginViewModel.AttributeSettings.Any(x => x.Type == 1 && "gender".Equals(x.Name) && x.IsChecked))
                {
                    detailString += string.Format("{0}: {1}", Resources.Gender, Utilities.GetGenderResource(item.Gender)) +
                                    Environment.NewLine;
                }

                detailString += string.Format("{0}: {1}", Resources.Category, item.Category) +
                                Environment.NewLine;
                // The remarks line is last and has no trailing line break.
                detailString += string.Format("{0}: {1}", Resources.DisplayTextRemarks, item.Remarks);

                result.DetailString = detailString;
                result.MatchingListID = item.matchingListId;
                result.Category = item.Category;

                return result;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                result = null;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// The ref string is written only when the server returns a non-empty base64 string, so
        /// otherwise the caller's value is kept. An empty result or an exception returns null.
        /// </summary>
        private ImageSource GetRegisteredImage(string thumbnailKey, ref string base64Thumbnail, string serverName)
        {
            ImageSource thumbnailImage = null;
            try
            {
                var base64ImageString = ResponseWrapper.GetThumbnailImageToBase64(thumbnailKey, serverName);
                if (!string.IsNullOrEmpty(base64ImageString))
                {
                    base64Thumbnail = base64ImageString;
                    thumbnailImage = BaseViewModel.Base64ToImage(base64ImageString);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                thumbnailImage = null;
            }

            return thumbnailImage;
        }

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// Nothing is released here; the method only sets the flag, so repeated calls have no
        /// further effect.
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

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
