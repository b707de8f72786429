/*
 * Builds and fills the view model for a people alarm shown in the event monitor's past-event list.
 * The static CreateAlarmPastEventTab copies fields from an AlarmItemResult into a new instance.
 * Later, SetDetailPeopleAlarmItem passes a detail event item through CreateDetailAlarmItem to get
 * a remarks string, then sets the registered-match flags on the view model it is given. Popup and
 * research-option flags raise property-change notifications for binding, and Dispose clears the
 * attribute list once.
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
    public class PeopleAlarmViewModel : AlarmItemViewModel
    {
        private bool _IsOpenResearchPopup;
        /// <summary>
        /// The setter raises OnPropertyChanged on every assignment, even when the value is
        /// unchanged, so bound views refresh each time.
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

        private bool _IsAllowResearchPeopleOption2;
        public bool IsAllowResearchPeopleOption2
        {
            get { return _IsAllowResearchPeopleOption2; }
            set
            {
                _IsAllowResearchPeopleOption2 = value;
                OnPropertyChanged(nameof(IsAllowResearchPeopleOption2));
            }
        }

        private bool _IsAllowResearchPeopleOption1;
        /// <summary>
        /// Its backing field is not set in the constructor, so it starts at the bool default,
        /// false.
        /// </summary>
        public bool IsAllowResearchPeopleOption1
        {
            get { return _IsAllowResearchPeopleOption1; }
            set
            {
                _IsAllowResearchPeopleOption1 = value;
                OnPropertyChanged(nameof(IsAllowResearchPeopleOption1));
            }
        }

        /// <summary>
        /// Starts as an empty list; Dispose(true) clears it and sets it to null, so code that reads
        /// it after disposal must handle null.
        /// </summary>
        public List<HighScoreAttribute> PeopleAttributes { get; set; }
        public PeopleAlarmViewModel()
        {
            _IsOpenResearchPopup = false;
            _IsAllowResearchPeopleOption2 = false;
            PeopleAttributes = new List<HighScoreAttribute>();
        }

        /// <summary>
        /// Returns object, so callers cast the result. Any exception, including a
        /// NullReferenceException from a null alarmSearch, is logged and yields null.
        /// </summary>
        public static object CreateAlarmPastEventTab(Constants.SystemType eventType, AlarmItemResult alarmSearch, DateTime alarmDefaultDate)
        {
            PeopleAlarmViewModel item = new PeopleAlarmViewModel();
            try
            {
                {
                    item.DateItem = alarmDefaultDate;
                    item.EventName = Resources.PeopleEventControlTitle;
                    item.EventType = eventType;
                    item.DetectedThumbnailKey = alarmSearch.DetectedThumbnail;
                    item.MatchingListId = alarmSearch.MatchingListId;
                    // When alarmSearch.People is null, the conditional access leaves ObjectID null
                    // instead of throwing.
                    item.ObjectID = alarmSearch.People?.ObjectID;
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
        /// Fills the alarmItem argument, not this instance, and only when the detail item is a
        /// PeopleAlarmEventItem; any other type leaves alarmItem unchanged.
        /// </summary>
        public void SetDetailPeopleAlarmItem(PeopleAlarmViewModel alarmItem, AlarmEventItem peopleDetailAlarmItem)
        {
            if (peopleDetailAlarmItem is PeopleAlarmEventItem)
            {
                PeopleAlarmEventItem matchingAlarmItem = peopleDetailAlarmItem as PeopleAlarmEventItem;
                if (matchingAlarmItem != null)
                {
                    DetailMatching detailMatching = alarmItem.CreateDetailAlarmItem(matchingAlarmItem);
                    // Details is overwritten only when a DetailMatching comes back, but the
                    // registered text and flags below are set either way, marking a feature match
                    // with no image.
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
        /// Returns null for a null item or when building fails. Otherwise it returns the matching
        /// list id plus a remarks line; e.g. Remarks "red bag" gives the DisplayTextRemarks label,
        /// a colon, a space, then "red bag".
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
                result.DetailString = string.Format("{0}: {1}", Resources.DisplayTextRemarks, item.Remarks);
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
        /// _DisposedValue turns repeated calls into no-ops; the list is released only on the
        /// disposing path, which the public Dispose always takes.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (PeopleAttributes != null)
                    {
                        PeopleAttributes.Clear();
                        PeopleAttributes = null;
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
