/*
 * Builds a plain view model for a past alarm of any other kind, with the raw alarm type as the
 * event name. It also carries a dispose pattern that only records that disposal happened.
 */
namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    using System;
    using System.Reflection;
    using Domain.Response.AlarmResponse;
        
    public class OtherAlarmViewModel : AlarmItemViewModel
    {
        public OtherAlarmViewModel()
        {
        }

        #region PastEventTab

        public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            try
            {
                var _alarmItem = new OtherAlarmViewModel();
                _alarmItem.DateItem = alarmDefaultDate;
                // The alarm type text is shown as it is, without the resource lookup or
                // capitalization the other alarm kinds use.
                _alarmItem.EventName = alarmSearch.AlarmType;
                _alarmItem.EventType = eventType;
                // Category and details are set to empty strings, so the view gets no extra
                // information for this alarm kind.
                _alarmItem.AlarmCategory = string.Empty;
                _alarmItem.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                _alarmItem.IsRegisteredImage = false;
                _alarmItem.IsRegisteredFeature = false;
                _alarmItem.IsRegisteredImageEmpty = true;
                _alarmItem.Details = string.Empty;

                return _alarmItem;
            }
            catch (Exception exc)
            {
                Utilities.WriteLogException(exc.Message, MethodBase.GetCurrentMethod().Name);
            }

            return null;
        }

        #endregion

        #region Dispose

        #region IDisposable Support

        /// <summary>
        /// Set once disposal has run, so later calls to Dispose do nothing.
        /// </summary>
        private bool _DisposedValue;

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
        /// Calls the protected overload with true, which marks the object disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #endregion
    }
}
