/*
 * Builds the view model for a sound alarm in the event monitor's past-event list. The static
 * CreateAlarmPastEventTab maps the alarm name to a localized title and copies the type, category
 * and thumbnail key. It marks the item as having no registered image or feature and adds a level
 * and threshold text when audio data exists. A failure is logged and returns null.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class SoundAlarmViewModel : AlarmItemViewModel
    {
        public SoundAlarmViewModel()
        {
        }
        public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            SoundAlarmViewModel item = new SoundAlarmViewModel();
            try
            {
                {
                    item.DateItem = alarmDefaultDate;
                    // Matching is exact and case-sensitive on the five listed names; any other
                    // AlarmName, null included, leaves EventName unassigned here.
                    switch (alarmSearch.AlarmName)
                    {
                        case "Gunshot":
                            item.EventName = Resources.SoundGunShotTitle;
                            break;
                        case "Glass Break":
                            item.EventName = Resources.SoundGlassBreakTitle;
                            break;
                        case "Vehicle horn":
                            item.EventName = Resources.SoundVehicleHornTitle;
                            break;
                        case "Yell":
                            item.EventName = Resources.SoundYellTitle;
                            break;
                        case "Audio detection":
                            item.EventName = Resources.SoundAudioDetectionTitle;
                            break;
                    } ;
                    item.EventType = eventType;
                    item.AlarmCategory = alarmSearch.AlarmType;
                    item.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;

                    // Sound alarms get the empty registered-image state: no registered image, no
                    // registered feature.
                    item.IsRegisteredImage = false;
                    item.IsRegisteredFeature = false;
                    item.IsRegisteredImageEmpty = true;
                    //Details
                    if (alarmSearch.AudioDetect != null)
                    {
                        // Produces two lines: e.g. level 72 and threshold 60 give the LevelTitle
                        // label and ": 72 ", a newline, then the ThresholdTitle label and ": 60".
                        // Without AudioDetect, Details is not set.
                        item.Details = $"{Resources.LevelTitle}: {alarmSearch.AudioDetect.Level} {Environment.NewLine}{Resources.ThresholdTitle}: {alarmSearch.AudioDetect.Threshold}";
                    }
                };
                return item;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        #region IDisposable Support

        private bool _DisposedValue = false;

        /// <summary>
        /// Holds no resources of its own; the flag only records that disposal has run.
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
