/*
 * Holds the state of a date-and-time range filter: start and end dates, the selected calendar
 * dates, start and end times of day, and a quick range choice among none, past 24 hours, past week
 * and past month. Setters raise PropertyChanged, and the date setters and the time-slot box also
 * raise the parameterless events declared here, so listeners react as values change. DateDisplay
 * and TimeDisplay ignore what is assigned and rebuild their text from the backing fields, using
 * the resource culture with Hijri-based calendars swapped for Gregorian. UpdateCurrentTime slides
 * a quick range forward to the current time. ApplyFilterSearch copies the chosen dates and times
 * into SelectedDates and the time spans, then raises its event.
 */
using System;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System.Collections.ObjectModel;
using System.Globalization;
using DraroDex.Plugins.Logic.Common.Properties;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class DateTimeViewModel : ViewModelBase, IDisposable
    {
        #region Delegate Type
        public delegate void OnHandleFilterItemSelectionChangedEventHandler();

        public delegate void OnHandleApplayFilterSearchEventHandler();

        public delegate void CalendarDisplayLoaderEventHandler();

        public delegate void OnHandleTimeSlotOnCheckedEventHandler();

        public delegate void OnHandleDateChangedEventHandler();
        #endregion

        #region EventHandle Declaration
        /// <summary>
        /// Raised by the DateFrom and DateTo setters after every accepted change.
        /// </summary>
        public event OnHandleFilterItemSelectionChangedEventHandler OnHandleFilterItemSelectionChanged;

        /// <summary>
        /// Raised at the end of ApplyFilterSearch, once SelectedDates and the time spans hold the
        /// applied range.
        /// </summary>
        public event OnHandleApplayFilterSearchEventHandler OnHandleApplayFilterSearch;

        public event CalendarDisplayLoaderEventHandler CalendarDisplayLoader;

        /// <summary>
        /// Raised by the IsCheckedTimeSlot setter, and only when the box becomes checked.
        /// </summary>
        public event OnHandleTimeSlotOnCheckedEventHandler OnHandleTimeSlotOnChecked;

        /// <summary>
        /// Raised by UpdateCurrentTime after it moves a quick range to the current time.
        /// </summary>
        public event OnHandleDateChangedEventHandler OnHandleDateChanged;
        #endregion

        #region Properties
        private string _SelectedTimeRange;
        private DateTime _DateFrom;
        private DateTime _DateTo;
        private ObservableCollection<DateTime> _SelectedDates;
        private DateTime? _SelectedDate;
        private TimeSpan _StartTimeSpan;
        private TimeSpan _EndTimeSpan;
        private ObservableCollection<string> _TimeRanges;
        private bool _IsCheckedTimeSlot;
        private bool _IsVisibilityTimeSlot;
        private bool _IsEnabledTimeRange;
        private string _DateFromConvert;
        private string _DateDisplay;
        private string _TimeDisplay;

        private bool _IsQuickSearchDate = false;
        public bool IsQuickSearchDate
        {
            get { return _IsQuickSearchDate; }
            set
            {
                _IsQuickSearchDate = value;
                OnPropertyChanged(nameof(IsQuickSearchDate));
            }
        }
        /// <summary>
        /// Because of the equality check, assigning the current value raises no PropertyChanged;
        /// UpdateCurrentTime passes through PastNone to force a notification.
        /// </summary>
        public string SelectedTimeRange
        {
            get { return _SelectedTimeRange; }
            set
            {
                if (_SelectedTimeRange != value)
                {
                    _SelectedTimeRange = value;
                    OnPropertyChanged(nameof(SelectedTimeRange));
                }
            }
        }
        public DateTime DateFrom
        {
            get { return _DateFrom; }
            set
            {
                // DateTime.MinValue, which is also default(DateTime), is ignored. Accepted values
                // lose everything below whole seconds but keep their Kind, so 10:15:30.750 becomes
                // 10:15:30. The string handed to DateDisplay is ignored, because its setter
                // rebuilds from both fields.
                if (value != DateTime.MinValue)
                {
                    _DateFrom = new DateTime(value.Year, value.Month, value.Day,
                        value.Hour, value.Minute, value.Second, 0, value.Kind);
                    OnPropertyChanged(nameof(DateFrom));
                    OnHandleFilterItemSelectionChanged?.Invoke();
                    DateDisplay = $"{value}";
                }
            }
        }
        public DateTime DateTo
        {
            get { return _DateTo; }
            set
            {
                // Same rules as DateFrom.
                if (value != DateTime.MinValue)
                {
                    _DateTo = new DateTime(value.Year, value.Month, value.Day,
                        value.Hour, value.Minute, value.Second, 0, value.Kind);
                    OnPropertyChanged(nameof(DateTo));
                    OnHandleFilterItemSelectionChanged?.Invoke();
                    DateDisplay = $"{value}";
                }
            }
        }
        public ObservableCollection<DateTime> SelectedDates
        {
            get { return _SelectedDates; }
            set
            {
                _SelectedDates = value;
                OnPropertyChanged(nameof(SelectedDates));
            }
        }
        public DateTime? SelectedDate
        {
            get { return _SelectedDate; }
            set
            {
                _SelectedDate = value;
                OnPropertyChanged(nameof(SelectedDate));
            }
        }
        public TimeSpan StartTimeSpan
        {
            get { return _StartTimeSpan; }
            set
            {
                _StartTimeSpan = value;
                OnPropertyChanged(nameof(StartTimeSpan));
                // TimeDisplay rebuilds from both backing fields, so while the pair is being
                // updated it shows the new start with the old end until EndTimeSpan is set too.
                TimeDisplay = value.ToString();
            }
        }
        public TimeSpan EndTimeSpan
        {
            get { return _EndTimeSpan; }
            set
            {
                _EndTimeSpan = value;
                OnPropertyChanged(nameof(EndTimeSpan));
                TimeDisplay = value.ToString();
            }
        }
        public ObservableCollection<string> TimeRanges
        {
            get { return _TimeRanges; }
            set
            {
                _TimeRanges = value;
                OnPropertyChanged(nameof(TimeRanges));
            }
        }

        private DayOfWeek _FirstDayOfWeek = DayOfWeek.Monday;
        public DayOfWeek FirstDayOfWeek
        {
            get { return _FirstDayOfWeek; }
            set
            {
                _FirstDayOfWeek = value;
                OnPropertyChanged(nameof(FirstDayOfWeek));
            }
        }

        /// <summary>
        /// Captured once per instance from the resource culture, or from the current culture when
        /// none is set; later culture changes do not reach an existing instance.
        /// </summary>
        private DateTimeFormatInfo _FormatInfo { get; set; } = (Resources.Culture ?? CultureInfo.CurrentCulture).DateTimeFormat;
        public bool IsCheckedTimeSlot
        {
            get { return _IsCheckedTimeSlot; }
            set
            {
                _IsCheckedTimeSlot = value;
                OnPropertyChanged(nameof(IsCheckedTimeSlot));
                // Checking the time-slot box disables the quick range list and clears the range to
                // PastNone before raising OnHandleTimeSlotOnChecked; unchecking re-enables the
                // list and picks Past24Hours.
                IsEnabledTimeRange = !_IsCheckedTimeSlot;
                if (_IsCheckedTimeSlot)
                {
                    SelectedTimeRange = Resources.PastNone;
                    OnHandleTimeSlotOnChecked?.Invoke();
                }
                else
                    SelectedTimeRange = Resources.Past24Hours;
            }
        }
        public bool IsVisibilityTimeSlot
        {
            get { return _IsVisibilityTimeSlot; }
            set
            {
                _IsVisibilityTimeSlot = value;
                OnPropertyChanged(nameof(IsVisibilityTimeSlot));
            }
        }
        public bool IsEnabledTimeRange
        {
            get { return _IsEnabledTimeRange; }
            set
            {
                _IsEnabledTimeRange = value;
                OnPropertyChanged(nameof(IsEnabledTimeRange));
            }
        }
        public string DateDisplay
        {
            get { return _DateDisplay; }
            set
            {
                // The text is the from and to dates joined by " -  " (one space before the dash,
                // two after), each formatted by GetDateDisplay.
                _DateDisplay = $"{GetDateDisplay(_DateFrom)}" + " -  " + GetDateDisplay(_DateTo);
                OnPropertyChanged(nameof(DateDisplay));
            }
        }
        public string TimeDisplay
        {
            get { return _TimeDisplay; }
            set
            {
                // Start and end are joined by " - ", each in the culture's long time pattern.
                _TimeDisplay = $"{GetTimespanDisplay(_StartTimeSpan)}" + " - " + GetTimespanDisplay(_EndTimeSpan);
                OnPropertyChanged(nameof(TimeDisplay));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// DateFrom is set first, so its DateDisplay pass still sees _DateTo at MinValue and
        /// formats it with the invariant fallback; setting DateTo right after rebuilds the text
        /// with both dates. SelectedDates and the time spans are written to their fields directly,
        /// so TimeDisplay stays null until a time span setter runs. No listener can be attached yet
        /// when the events here are raised.
        /// </summary>
        public DateTimeViewModel(bool isVisibleTimeSlot = false)
        {
            DateFrom = DateTime.Now.AddDays(-1);
            DateTo = DateTime.Now;
            _SelectedDates = (new ObservableCollection<DateTime>()
            {
                DateTime.Now.AddDays(-1).Date,
                DateTime.Now.Date
            });
            _StartTimeSpan = DateTime.Now.TimeOfDay;
            _EndTimeSpan = DateTime.Now.TimeOfDay;
            IsVisibilityTimeSlot = isVisibleTimeSlot;
            IsEnabledTimeRange = true;
            SetFirstDayOfWeek();
            InitTimeRanges();
        }

        public void SetFirstDayOfWeek()
        {
            // With no current user, the Monday default stays. The listed languages start the week
            // on Sunday and all others on Monday.
            if (DraroDexFactory.CurrentUser != null)
            {
                switch (DraroDexFactory.CurrentUser.Language)
                {
                    case (int)EnumLanguage.Japanese:
                    case (int)EnumLanguage.CanadianFrench:
                    case (int)EnumLanguage.FrenchGabon:
                    case (int)EnumLanguage.MexicanSpanish:
                    case (int)EnumLanguage.Mexican:
                    case (int)EnumLanguage.BrazilianPortuguese:
                        FirstDayOfWeek = DayOfWeek.Sunday;
                        break;
                    default:
                        FirstDayOfWeek = DayOfWeek.Monday;
                        break;
                }
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Only the three relative ranges are handled; with PastNone or any other value nothing
        /// changes. Example: PastWeek, DateTo set yesterday, time now 08:30. SelectedDates becomes
        /// [today − 7, today], both time spans become 08:30, DateFrom becomes today − 7 at 08:30
        /// and DateTo today at 08:30. A null SelectedTimeRange throws inside the switch and is
        /// caught and logged with this method's name.
        /// </summary>
        public void UpdateCurrentTime()
        {
            try
            {
                var isChangedTimeRange = false;
                DateTime date;
                TimeSpan currentTime = DateTime.Now.TimeOfDay;
                string past24Hours = Resources.Past24Hours;
                string pastWeek = Resources.PastWeek;
                string pastMonth = Resources.PastMonth;
                switch (SelectedTimeRange)
                {
                    case var _ when SelectedTimeRange.Equals(past24Hours):
                        {
                            date = DateTo.Date;
                            // The dates are reset only when DateTo is no longer today, meaning the
                            // day has rolled over since the range was set; the offsets are 1, 7
                            // and 31 days for the three ranges.
                            if (!date.Equals(DateTime.Now.Date))
                            {
                                SelectedDates.Clear();
                                SelectedDates.Add(DateTime.Now.AddDays(-1).Date);
                                SelectedDates.Add(DateTime.Now.Date);
                                isChangedTimeRange = true;
                            }

                            break;
                        }
                    case var _ when SelectedTimeRange.Equals(pastWeek):
                        {
                            date = DateTo.Date;
                            if (!date.Equals(DateTime.Now.Date))
                            {
                                SelectedDates.Clear();
                                SelectedDates.Add(DateTime.Now.AddDays(-7).Date);
                                SelectedDates.Add(DateTime.Now.Date);
                                isChangedTimeRange = true;
                            }

                            break;
                        }
                    case var _ when SelectedTimeRange.Equals(pastMonth):
                        {
                            date = DateTo.Date;
                            if (!date.Equals(DateTime.Now.Date))
                            {
                                SelectedDates.Clear();
                                SelectedDates.Add(DateTime.Now.AddDays(-31).Date);
                                SelectedDates.Add(DateTime.Now.Date);
                                isChangedTimeRange = true;
                            }
                            break;
                        }
                }

                if (SelectedTimeRange.Equals(Resources.Past24Hours) ||
                    SelectedTimeRange.Equals(Resources.PastWeek) ||
                    SelectedTimeRange.Equals(Resources.PastMonth))
                {
                    StartTimeSpan = currentTime;
                    EndTimeSpan = currentTime;
                    // With one stored date, both ends use it; with none, DateFrom and DateTo stay
                    // as they were.
                    if (SelectedDates.Count > 1)
                    {
                        // Both entries are dates at midnight, so adding currentTime sets their
                        // time of day.
                        DateFrom = SelectedDates[0].Add(currentTime);
                        DateTo = SelectedDates[1].Add(currentTime);
                    }
                    else if (SelectedDates.Count == 1)
                    {
                        DateFrom = SelectedDates[0].Add(currentTime);
                        DateTo = SelectedDates[0].Add(currentTime);
                    }

                    OnHandleDateChanged?.Invoke();
                    var timeRange = SelectedTimeRange;
                    // Switching to PastNone and back gets past the setter's equality check twice,
                    // so bindings see a change even though the final range is the same.
                    if (isChangedTimeRange)
                    {
                        if (!string.IsNullOrEmpty(timeRange))
                        {
                            SelectedTimeRange = Resources.PastNone;
                            SelectedTimeRange = timeRange;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region Private
        private void InitTimeRanges()
        {
            TimeRanges = new ObservableCollection<string>()
            {
                Resources.PastNone,
                Resources.Past24Hours,
                Resources.PastWeek,
                Resources.PastMonth,
            };

            SelectedTimeRange = Resources.Past24Hours;
        }


        /// <summary>
        /// Expects SelectedDates to hold at least one entry, because index 0 is written without a
        /// check. The second entry is added or overwritten with DateTo's date, and the times of day
        /// go to StartTimeSpan and EndTimeSpan, which also rebuild TimeDisplay.
        /// </summary>
        public void ApplyFilterSearch()
        {
            _SelectedDates[0] = _DateFrom.Date; //start 

            if (_SelectedDates.Count < 2)
            {
                _SelectedDates.Add(DateTo.Date);
            }
            else
                _SelectedDates[1] = _DateTo.Date;

            StartTimeSpan = _DateFrom.TimeOfDay;
            EndTimeSpan = _DateTo.TimeOfDay;

            OnHandleApplayFilterSearch?.Invoke();
        }

        /// <summary>
        /// Hijri and Um Al Qura calendars are swapped for Gregorian on a clone, which is writable
        /// even when the culture's format info is read-only and leaves the shared _FormatInfo
        /// untouched.
        /// </summary>
        private DateTimeFormatInfo GetSafeFormatInfo()
        {
            if (_FormatInfo.Calendar is UmAlQuraCalendar || _FormatInfo.Calendar is HijriCalendar)
            {
                var format = (DateTimeFormatInfo)_FormatInfo.Clone();
                format.Calendar = new GregorianCalendar();
                return format;
            }

            return _FormatInfo;
        }
        private string GetDateDisplay(DateTime dateTime)
        {
            // MinValue and years outside 1900 to 2077 are formatted with the invariant culture
            // (Gregorian calendar and invariant names) but still with the active short date
            // pattern.
            if (dateTime == DateTime.MinValue || dateTime.Year < 1900 || dateTime.Year > 2077)
            {
                return dateTime.ToString(_FormatInfo.ShortDatePattern, CultureInfo.InvariantCulture);
            }

            return dateTime.ToString(_FormatInfo.ShortDatePattern, GetSafeFormatInfo());
        }

        private string GetTimespanDisplay(TimeSpan timeSpan)
        {
            // The time span is placed on today's date only so it can be formatted; 25 hours lands
            // on tomorrow at 01:00 and shows as that time of day.
            var date = DateTime.Today.Add(timeSpan);

            return date.ToString(_FormatInfo.LongTimePattern, GetSafeFormatInfo());
        }

        #endregion

        #region Dispose
        private bool _DisposedValue;
        /// <summary>
        /// _DisposedValue is set on every call, so later calls skip the reset.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DateFrom = default;
                    DateTo = default;
                }
            }

            _DisposedValue = true;
        }
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
