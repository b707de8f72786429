/*
 * Builds the view model for one past occupancy alarm from an alarm search result and a date,
 * copying its confirmation state and comment. The details text lists the occupancy count, the
 * threshold and the area id.
 */
namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    using System;
    using System.Reflection;
    using Domain.Response.AlarmResponse;
    using Properties;
    
    public class OccupancyAlarmViewModel : AlarmItemViewModel
    {
        #region PastEvent

        public static AlarmItemViewModel CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            try
            {
                var _alarmItem = new OccupancyAlarmViewModel
                {
                    DateItem = alarmDefaultDate,
                    EventName = Resources.DisplayTextOccupancyDetection,
                    EventType = eventType,
                    DetectedThumbnailKey = alarmSearch.DetectedThumbnail,
                    ConfirmedStatus = alarmSearch.NotificationConfirmedFlag,
                    Comment = alarmSearch.Comment,
                    IsRegisteredImage = false,
                    IsOccupancyAlarmItem = true,
                    IsRegisteredFeature = false,
                    IsRegisteredImageEmpty = true
                };

                // Without occupancy data Details is left unset; each of the first two lines ends
                // with a space before the line break.
                if (alarmSearch.Occupancy != null)
                    _alarmItem.Details = $"{Resources.OccupancyCountTitle}: {alarmSearch.Occupancy.Count} {Environment.NewLine}" +
                                         $"{Resources.OccupancyThresholdTitle}: {alarmSearch.Occupancy.Threshold} {Environment.NewLine}" +
                                         $"{Resources.OccupancyAreaTitle}:{alarmSearch.AreaID}";

                return _alarmItem;
            }
            catch (Exception exc)
            {
                // Only the exception message is logged here, and the caller gets null.
                Utilities.WriteLogException(exc.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        #endregion

    }
}
