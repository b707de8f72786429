/*
 * Builds anomaly alarm rows for the event monitor from two sources: a past-event search result and
 * a live AlarmEvent. Both factories fill the shared AlarmItemViewModel fields and mark the row as
 * having no registered image or feature. Each then composes a multi-line Details text with lines
 * for area ID, area name and area ratio. An exception in either factory is logged, and the factory
 * returns null instead of a partly built row.
 */
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Reflection;
using System.Text;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class AnomalyAlarmViewModel : AlarmItemViewModel

    {
        private bool _DisposedValue;

        /// <summary>
        /// Past-event rows take their date from alarmDefaultDate, not from the search result. The
        /// area ID and area name lines are left out when empty, but the ratio line is always
        /// written, showing NotAvailable when there is no Anomaly or no ratio. Example: AreaID "3",
        /// no AreaName and AlarmAreaRatio "12" give an area line for 3, then a ratio line ending in
        /// "12%". A null alarmSearch throws at AlarmType, which is logged and yields null.
        /// </summary>
        public static AlarmItemViewModel CreateAlarmPastEventTab(Constants.SystemType eventType,
            Domain.Response.AlarmResponse.AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            var anomalyAlarmViewModel = new AnomalyAlarmViewModel();

            try
            {
                anomalyAlarmViewModel.DateItem = alarmDefaultDate;
                anomalyAlarmViewModel.EventName = Resources.AnomalyEventControlTitle;
                anomalyAlarmViewModel.EventType = eventType;
                anomalyAlarmViewModel.AlarmCategory = alarmSearch.AlarmType;
                anomalyAlarmViewModel.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                anomalyAlarmViewModel.IsRegisteredImage = false;
                anomalyAlarmViewModel.IsRegisteredFeature = false;
                anomalyAlarmViewModel.IsRegisteredImageEmpty = true;
                var anomaly = new StringBuilder();

                if (!string.IsNullOrEmpty(alarmSearch.AreaID))
                    anomaly.Append(Resources.AISceneChangeDetectionAreaTitle + ": " + alarmSearch.AreaID + " " + Environment.NewLine);

                if (!string.IsNullOrEmpty(alarmSearch.AreaName))
                    anomaly.Append(
                        Resources.AISceneChangeDetectionAreaNameTitle + ": " + alarmSearch.AreaName + " " +
                        Environment.NewLine);

                var anomalyItem = alarmSearch?.Anomaly;

                if (anomalyItem != null && !string.IsNullOrEmpty(anomalyItem.AlarmAreaRatio))
                    anomaly.Append(Resources.AISceneChangeDetectionAreaRatioTitle + ": " + anomalyItem.AlarmAreaRatio + "%");
                else
                    anomaly.Append(Resources.AISceneChangeDetectionAreaRatioTitle + ": " + Resources.NotAvailable);

                anomalyAlarmViewModel.Details = anomaly.ToString();

                return anomalyAlarmViewModel;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Live rows take their date from the event time, and only this path sets Status to the
        /// new-alarm text. eventType is cast to SystemType with no range check, so an int with no
        /// named member is kept as that raw value.
        /// </summary>
        public static AlarmItemViewModel CreateAlarmLiveEvenTab(int eventType, AlarmEvent ae)
        {
            var anomalyAlarmViewModel = new AnomalyAlarmViewModel();

            try
            {
                anomalyAlarmViewModel.DateItem = ae.EventTime;
                anomalyAlarmViewModel.EventName = Resources.AnomalyEventControlTitle;
                anomalyAlarmViewModel.EventType = (Constants.SystemType)eventType;
                anomalyAlarmViewModel.AlarmCategory = Resources.AnomalyEventControlTitle;
                anomalyAlarmViewModel.HasDetectedImage = false;
                // Base64Detection keeps the raw string even when decoding yields null;
                // HasDetectedImage becomes true only when a bitmap was produced.
                if (!string.IsNullOrEmpty(ae.Image1Data))
                {
                    anomalyAlarmViewModel.BitmapDetection = BaseViewModel.Base64ToImage(ae.Image1Data);
                    anomalyAlarmViewModel.Base64Detection = ae.Image1Data;

                    if (anomalyAlarmViewModel.BitmapDetection is not null)
                        anomalyAlarmViewModel.HasDetectedImage = true;
                }

                anomalyAlarmViewModel.IsRegisteredImage = false;
                anomalyAlarmViewModel.IsRegisteredFeature = false;
                anomalyAlarmViewModel.IsRegisteredImageEmpty = true;
                var anomaly = new StringBuilder();
                var alarmAreaId = ae?.Area;
                var alarmAreaRatio = string.Empty;

                // Unlike the past-event path, the area line is always written here, showing
                // NotAvailable when Area is empty.
                anomaly.Append(Resources.AISceneChangeDetectionAreaTitle + ": " + (!string.IsNullOrEmpty(alarmAreaId) ? alarmAreaId : Resources.NotAvailable) + " " + Environment.NewLine);

                // Other1 and Other2 are read as key=value text, and only the piece between the
                // first '=' and any next '=' is used. For example, "name=Gate" gives "Gate" and
                // "a=b=c" gives "b"; text with no '=' is skipped.
                if (!string.IsNullOrEmpty(ae.Other1) && ae.Other1.Split('=').Length > 1)
                    anomaly.Append(Resources.AISceneChangeDetectionAreaNameTitle + ": " + ae.Other1.Split('=')[1] + " " + Environment.NewLine);

                if (!string.IsNullOrEmpty(ae.Other2) && ae.Other2.Split('=').Length > 1)
                    alarmAreaRatio = ae.Other2.Split('=')[1] + "%";

                anomaly.Append(Resources.AISceneChangeDetectionAreaRatioTitle + ": " + (!string.IsNullOrEmpty(alarmAreaRatio) ? alarmAreaRatio : Resources.NotAvailable));

                anomalyAlarmViewModel.Details = anomaly.ToString();

                anomalyAlarmViewModel.Status = Resources.AlarmStatusNew;

                return anomalyAlarmViewModel;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        /// <summary>
        /// Guarded by this class's own private _DisposedValue: the first call sets it, and later
        /// calls do nothing.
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
    }
}
