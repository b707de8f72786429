/*
 * Builds and fills the view model for a vehicle alarm in the event monitor's past-event list.
 * CreateAlarmPastEventTab copies the date, title, type, detected and registered thumbnails and
 * matching list id from an AlarmItemResult. SetDetailVehicleAlarmItem later applies a
 * VehicleAlarmEventItem through CreateDetailAlarmItem, setting the remarks text and the
 * registered-feature flags on the view model passed in. Flag properties notify bindings on every
 * set, and Dispose releases the attribute list once.
 */
using DraroDex.Plugins.Logic.Common.Domain.Response.AlarmResponse;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public class VehicleAlarmViewModel : AlarmItemViewModel
    {
        private bool _IsOpenResearchPopup;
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
        /// Raises OnPropertyChanged on each assignment, equal values included.
        /// </summary>
        private bool _IsAllowResearchVehicleOption2;
        public bool IsAllowResearchVehicleOption2
        {
            get { return _IsAllowResearchVehicleOption2; }
            set
            {
                _IsAllowResearchVehicleOption2 = value;
                OnPropertyChanged(nameof(IsAllowResearchVehicleOption2));
            }
        }

        /// <summary>
        /// Created empty; Dispose(true) clears and nulls it, so code running after disposal sees
        /// null.
        /// </summary>
        public List<HighScoreAttribute> VehicleAttributes { get; set; }

        public VehicleAlarmViewModel()
        {
            _IsOpenResearchPopup = false;
            _IsAllowResearchVehicleOption2 = false;
            VehicleAttributes = new List<HighScoreAttribute>();
        }

        /// <summary>
        /// Any exception, e.g. from a null alarmSearch, is logged under this method's name and null
        /// is returned; a successful result must be cast from object.
        /// </summary>
        public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            VehicleAlarmViewModel item = new VehicleAlarmViewModel();
            try
            {
                {
                    item.DateItem = alarmDefaultDate;
                    item.EventName = Resources.VehicleEventControlTitle;
                    item.EventType = eventType;
                    item.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                    item.MatchingListId = alarmSearch.MatchingListId;
                    // The registered thumbnail is copied as given, and no ObjectID is set, unlike
                    // the people alarm.
                    item.Base64Registered = alarmSearch.RegisteredThumbnail;
                };
                return item;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            return null;
        }

        /// <summary>
        /// Acts on alarmItem rather than this, and only for a VehicleAlarmEventItem; other detail
        /// types change nothing.
        /// </summary>
        public void SetDetailVehicleAlarmItem(VehicleAlarmViewModel alarmItem, AlarmEventItem vehicleDetailAlarmItem)
        {
            if (vehicleDetailAlarmItem is VehicleAlarmEventItem)
            {
                VehicleAlarmEventItem matchingAlarmItem = vehicleDetailAlarmItem as VehicleAlarmEventItem;
                if (matchingAlarmItem != null)
                {
                    DetailMatching detailMatching = alarmItem.CreateDetailAlarmItem(matchingAlarmItem);
                    // A null result from CreateDetailAlarmItem keeps the existing Details, while
                    // the registered name and flags are still applied.
                    if (detailMatching != null)
                        alarmItem.Details = detailMatching.DetailString;

                    alarmItem.RegisteredText = matchingAlarmItem.MatchingListName;
                    alarmItem.IsRegisteredImage = false;
                    alarmItem.IsRegisteredFeature = true;
                    alarmItem.IsRegisteredImageEmpty = false;
                }
            }
        }

        /// <summary>
        /// A null item or a caught exception yields null. Otherwise the result pairs the matching
        /// list id with "&lt;DisplayTextRemarks&gt;: &lt;Remarks&gt;", and a null Remarks gives an
        /// empty tail.
        /// </summary>
        public DetailMatching CreateDetailAlarmItem(AlarmEventItem item)
        {
            DetailMatching result = null;
            try
            {
                if (item == null)
                    return result;

                result = new DetailMatching();
                result.MatchingListID = item.MatchingListId;
                result.DetailString = $"{Resources.DisplayTextRemarks}: {item.Remarks}";
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                return null;
            }
            return result;
        }

        #region IDisposable Support

        private bool _DisposedValue = false;

        /// <summary>
        /// Guarded by _DisposedValue, so a second Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (VehicleAttributes != null)
                    {
                        VehicleAttributes.Clear();
                        VehicleAttributes = null;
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
