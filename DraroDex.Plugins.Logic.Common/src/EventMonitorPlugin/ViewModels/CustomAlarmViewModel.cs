/*
 * Builds a generic alarm view model for search results that no more specific alarm type claims.
 * Its Details text lists the category, the extra event detail and the detected score. The two
 * flags raise property-change notifications for the view, and Dispose releases the attribute list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class CustomAlarmViewModel : AlarmItemViewModel
    {
        #region Properties

        /// <summary>
        /// Bound flag; each assignment raises a change notification, even when the value does not
        /// change.
        /// </summary>
        private bool _IsOpenResearchPopup;
        public bool IsOpenResearchPopup
        {
            get { return _IsOpenResearchPopup; }
            set
            {
                _IsOpenResearchPopup = value;
                OnPropertyChanged("IsOpenResearchPopup");
            }
        }

        private bool _IsAllowResearchCustomOption2;

        public bool IsAllowResearchCustomOption2
        {
            get { return _IsAllowResearchCustomOption2; }
            set
            {
                _IsAllowResearchCustomOption2 = value;
                OnPropertyChanged("IsAllowResearchCustomOption2");
            }
        }

        /// <summary>
        /// Not filled by the factory below; Dispose clears it and sets it to null.
        /// </summary>
        public List<DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse.HighScoreAttribute> CustomAttributes
        {
            get; set;
        }

        #endregion

        #region Constructor Methods

        public CustomAlarmViewModel()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns object, so callers cast it; any exception is logged with its message only and
        /// null is returned.
        /// </summary>
        public static object CreateAlarmPastEventTab(Constants.SystemType eventType,
            AlarmItemResult alarmItem,
            DateTime alarmDefaultDate)
        {
            var customAlarmItem = new CustomAlarmViewModel();
            try
            {
                // Detected date
                customAlarmItem.DateItem = alarmDefaultDate;
                // Alarm name
                customAlarmItem.EventName = alarmItem.AlarmName;
                // Type of alarm
                customAlarmItem.EventType = eventType;
                // Detected thumbnail key
                customAlarmItem.DetectedThumbnailKey = alarmItem.DetectedThumbnail;
                // Ignore Register image/face
                customAlarmItem.IsRegisteredImage = false;
                customAlarmItem.IsRegisteredFeature = false;
                customAlarmItem.IsRegisteredImageEmpty = true;

                var stringBuilder = new StringBuilder();

                var categoryString = alarmItem?.Category;
                // The category line is skipped when it merely repeats the alarm name, compared
                // ignoring case; for example category "Fall" on alarm "fall" adds nothing.
                if (!string.IsNullOrEmpty(categoryString) && !alarmItem.AlarmName.ToLower().Equals(categoryString.ToLower()))
                {
                    // Each optional line ends with a space before the line break.
                    stringBuilder.Append(Resources.Category + ": " + categoryString + " " + Environment.NewLine);
                }

                var customItemResult = alarmItem?.Custom;
                if (customItemResult != null && !string.IsNullOrEmpty(customItemResult.EventDetail))
                {
                    stringBuilder.Append(Resources.CustomAlarmOtherInfoTitle + ": " + customItemResult.EventDetail + " " + Environment.NewLine);
                }

                var similarity = 0.0;
                if (customItemResult != null && customItemResult.Likelihood > 0)
                {
                    // Likelihood 0.125 gives Math.Round(12.5, 0) = 12, shown as "12%"; zero or
                    // negative likelihood shows NotAvailable.
                    similarity = Math.Round((customItemResult.Likelihood) * 100, 0);
                }

                // The score line is always written last and has no trailing line break.
                stringBuilder.Append(Resources.DetectedScore + ": " + (similarity > 0 ? string.Format("{0}%", similarity) : Resources.NotAvailable));

                customAlarmItem.Details = stringBuilder.ToString();
                return customAlarmItem;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }

        #endregion

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// The _DisposedValue guard makes repeated calls do nothing; with disposing false only the
        /// flag is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (CustomAttributes != null)
                    {
                        CustomAttributes.Clear();
                        CustomAttributes = null;
                    }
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
