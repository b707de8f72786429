/*
 * A WPF user control for picking a date from a calendar and a time from hour, minute and second
 * lists, plus AM/PM on 12-hour cultures, combined into a nullable SelectedDate. The hour, minute,
 * second and designator properties write into the SelectedTime dependency property, and its setter
 * rebuilds SelectedDate from the calendar's day and the chosen time. When SelectedDate changes,
 * OnSelectedDateChanged pushes its time of day back into SelectedTime and the calendar. It raises
 * the static IsNotUpdateSelectedDate flag meanwhile, so those writes do not rebuild SelectedDate
 * again. The text box follows DateFormat, which must survive a format-and-parse round trip under
 * the current culture.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Markup;


namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for DateTimePickerNew.xaml
    /// </summary>
    public partial class DateTimePickerNew : UserControl, INotifyPropertyChanged
    {
        private enum Direction
        {
            Previous = -1,
            Next = 1
        }

        private const int FormatLengthOfLast = 2;
        /// <summary>
        /// Static, so every instance of the control shares one flag; while it is true,
        /// SelectedTime's setter skips rebuilding SelectedDate and SelectedHour's setter skips
        /// writing SelectedTime.
        /// </summary>
        private static bool IsNotUpdateSelectedDate;
        /// <summary>
        /// Read from the current culture once per instance; used both to fill Designators and to
        /// compare against SelectedDesignator.
        /// </summary>
        private readonly string PMDesignator = DateTimeFormatInfo.CurrentInfo.PMDesignator;
        private readonly string AMDesignator = DateTimeFormatInfo.CurrentInfo.AMDesignator;
        private bool _IsShowSelectedDate;
        private string _SelectedDesignator;
        private bool _IsVisibleDesignator;

        public event PropertyChangedEventHandler PropertyChanged;

        //Implement IPropertyChange interface
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        public ObservableCollection<int> Hours { set; get; } = new ObservableCollection<int>();
        public ObservableCollection<int> Minutes { set; get; } = new ObservableCollection<int>();
        public ObservableCollection<int> Seconds { set; get; } = new ObservableCollection<int>();
        public ObservableCollection<string> Designators { set; get; } = new ObservableCollection<string>();

        public DateTimePickerNew()
        {
            InitializeComponent();
            InitTime();
        }

        /// <summary>
        /// Fills the picker lists by culture: hours 0-23 with the designator hidden, or 1-12 with
        /// the AM and PM strings offered; minutes and seconds run 0-59 in both cases.
        /// </summary>
        private void InitTime()
        {
            if (Is24Hour())
            {
                for (int i = 0; i <= 23; i++) Hours.Add(i);
                IsVisibleDesignator = false;
            }
            else
            {
                for (int i = 1; i <= 12; i++) Hours.Add(i);
                Designators.Add(AMDesignator);
                Designators.Add(PMDesignator);
                IsVisibleDesignator = true;
            }
            for (int k = 0; k <= 59; k++)
            {
                Minutes.Add(k);
                Seconds.Add(k);
            }
            IsShowSelectedDate = true;
        }

        /// <summary>
        /// Decided by whether the current culture's long time pattern contains the tt specifier;
        /// for example, a pattern of h:mm:ss tt yields false.
        /// </summary>
        public static bool Is24Hour()
        {
            return !DateTimeFormatInfo.CurrentInfo.LongTimePattern.Contains("tt");
        }

        /// <summary>
        /// Returns only the designator for SelectedTime's hour: hours 0-11 give AM and 12-23 give
        /// PM, so 0 gives AM and 12 gives PM.
        /// </summary>
        public string Get12HourFormat()
        {
            string s = AMDesignator;
            int h = SelectedTime.Hours;

            if (h == 0)
            {
                h = 12;
            }
            else if (h == 12)
            {
                s = PMDesignator;
            }
            else if (h > 12)
            {
                h -= 12;
                s = PMDesignator;
            }
            return s;
        }

        /// <summary>
        /// Maps SelectedTime's 24-hour value onto a 12-hour clock face: 0 becomes 12, 13 becomes 1,
        /// and 1-12 are kept.
        /// </summary>
        public int GetSelectedHourBy12HourFormat()
        {
            int h = SelectedTime.Hours;
            if (h == 0) h = 12;
            else if (h > 12) h -= 12;
            return h;
        }

        /// <summary>
        /// Turns the picked hour back into 24-hour form. In 12-hour mode PM wraps 12 to 0 before
        /// adding 12, so 12 PM gives 12 and 3 PM gives 15; AM values pass through unchanged,
        /// including 12, which the caller turns into midnight.
        /// </summary>
        private int GetNewHours()
        {
            int newHours = SelectedHour;
            if (!Is24Hour())
            {
                newHours = Selected12Hour;

                if (PMDesignator.Equals(SelectedDesignator))
                {
                    newHours = (newHours % 12) + 12;
                }
            }
            return newHours;
        }

        /// <summary>
        /// Builds SelectedDate from the calendar's selected day, or today if none is selected, plus
        /// the chosen hour, minute and second.
        /// </summary>
        private void DateTimePickerNew_SelectedDateUpdate()
        {
            DateTime dt = CalDisplay.SelectedDate ?? DateTime.Now;
            GregorianCalendar gCalendar = new GregorianCalendar();
            DateTime newDateTime = new DateTime(gCalendar.GetYear(dt), gCalendar.GetMonth(dt), gCalendar.GetDayOfMonth(dt),
                           GetNewHours(), SelectedMinute, SelectedSecond);

            // 12 AM is midnight, so hour 12 with the AM designator is rebuilt with hour 0; for
            // example, 12:30 AM becomes 00:30.
            if (!Is24Hour() && GetNewHours() == 12 && AMDesignator.Equals(SelectedDesignator))
            {
                newDateTime = new DateTime(gCalendar.GetYear(dt), gCalendar.GetMonth(dt), gCalendar.GetDayOfMonth(dt),
                           0, SelectedMinute, SelectedSecond);
            }

            SelectedDate = newDateTime;
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set
            {
                // SetValue runs CoerceDate first and, when the value really changes,
                // OnSelectedDateChanged, which updates SelectedTime, the calendar and the text
                // box.
                SetValue(SelectedDateProperty, value);
                OnPropertyChanged("SelectedDate");
            }
        }

        public string DateFormat
        {
            get { return (string)GetValue(DateFormatProperty); }
            set { SetValue(DateFormatProperty, value); }
        }

        public bool HasSecondFormat
        {
            get { return (bool)GetValue(HasSecondFormatProperty); }
            set { SetValue(HasSecondFormatProperty, value); }
        }

        public TimeSpan SelectedTime
        {
            get { return (TimeSpan)GetValue(SelectedTimeProperty); }
            set
            {
                SetValue(SelectedTimeProperty, value);
                // Every time part and the designator are read from SelectedTime, so all of them
                // are announced as changed.
                OnPropertyChanged("SelectedHour");
                OnPropertyChanged("SelectedMinute");
                OnPropertyChanged("SelectedSecond");
                OnPropertyChanged("SelectedDesignator");
                if (IsNotUpdateSelectedDate) return;
                DateTimePickerNew_SelectedDateUpdate();
            }
        }

        /// <summary>
        /// Holds the hour last given to SelectedHour, which in 12-hour mode is the 1-12 value that
        /// GetNewHours reads.
        /// </summary>
        public int Selected12Hour { set; get; }

        public bool IsShowSelectedDate
        {
            get { return _IsShowSelectedDate; }
            set
            {
                _IsShowSelectedDate = value;
                OnPropertyChanged("IsShowSelectedDate");
            }
        }

        public int SelectedHour
        {
            get { return Is24Hour() ? SelectedTime.Hours : Selected12Hour; }
            // In 12-hour mode the raw 1-12 value lands in SelectedTime first. For example, picking
            // 3 with PM stores 3, the rebuild uses GetNewHours and sets SelectedDate to 15:00, and
            // OnSelectedDateChanged then writes 15:00 back into SelectedTime.
            set
            {
                Selected12Hour = value;
                if (!IsNotUpdateSelectedDate)
                {
                    SelectedTime = new TimeSpan(value, SelectedTime.Minutes, SelectedTime.Seconds);
                }
                OnPropertyChanged("SelectedTime");
            }
        }

        public int SelectedMinute
        {
            get { return SelectedTime.Minutes; }
            set
            {
                // Replaces only the minute; SelectedTime's setter then rebuilds SelectedDate with
                // it.
                SelectedTime = new TimeSpan(SelectedTime.Hours, value, SelectedTime.Seconds);
                OnPropertyChanged("SelectedTime");
            }
        }

        public int SelectedSecond
        {
            get { return SelectedTime.Seconds; }
            set
            {
                int second = value;
                // When seconds are not part of the format, any picked second is stored as 0.
                if (!HasSecondFormat) second = 0;
                SelectedTime = new TimeSpan(SelectedTime.Hours, SelectedTime.Minutes, second);
                OnPropertyChanged("SelectedTime");
            }
        }

        public string SelectedDesignator
        {
            get { return _SelectedDesignator; }
            set
            {
                _SelectedDesignator = value;

                // Rewriting SelectedTime makes the rebuild of SelectedDate pick up the new AM or
                // PM; skipped while SelectedDate is null.
                if (SelectedDate != null)
                {
                    SelectedTime = new TimeSpan(Selected12Hour, SelectedTime.Minutes, SelectedTime.Seconds);
                }

                OnPropertyChanged("SelectedDesignator");
            }
        }

        public bool IsVisibleDesignator
        {
            get { return _IsVisibleDesignator; }
            set
            {
                _IsVisibleDesignator = value;
                OnPropertyChanged("IsVisibleDesignator");
            }
        }

        private static object CoerceDate(DependencyObject d, object value)
        {
            // Treats DateTime's minimum value, January 1 of year 1, as no date, so a default
            // DateTime becomes null.
            if (value != null && (DateTime)value == new DateTime(1, 1, 1)) return null;
            return value;
        }

        /// <summary>
        /// The default time is taken once, when the type's static fields are initialised, not per
        /// instance.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register("SelectedTime",
            typeof(TimeSpan),
            typeof(DateTimePickerNew),
            new FrameworkPropertyMetadata(DateTime.Now.TimeOfDay, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The validate callback makes assigning a format that fails ValidateDateFormat throw
        /// instead of storing it.
        /// </summary>
        public static readonly DependencyProperty DateFormatProperty =
            DependencyProperty.Register("DateFormat", typeof(string), typeof(DateTimePickerNew),
            new FrameworkPropertyMetadata(OnDateFormatChanged), ValidateDateFormat);

        /// <summary>
        /// Values pass through CoerceDate; the default, like SelectedTime's, is taken once for the
        /// type.
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate",
            typeof(DateTime?),
            typeof(DateTimePickerNew),
            new FrameworkPropertyMetadata(DateTime.Now,
                OnSelectedDateChanged, CoerceDate));

        public static readonly DependencyProperty HasSecondFormatProperty =
            DependencyProperty.Register("HasSecondFormat",
            typeof(bool),
            typeof(DateTimePickerNew),
            new FrameworkPropertyMetadata(true,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Re-renders the text box with the new format; a null SelectedDate leaves the text null.
        /// </summary>
        public static void OnDateFormatChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            DateTimePickerNew userControl = (DateTimePickerNew)obj;
            userControl.DateDisplay.Text = userControl.SelectedDate?.ToString(userControl.DateFormat);
        }

        public static void OnSelectedDateChanged(DependencyObject obj,
            DependencyPropertyChangedEventArgs args)
        {
            DateTimePickerNew userControl = (DateTimePickerNew)obj;
            // A null date shows the format string itself in the text box as a placeholder.
            if (args.NewValue == null)
            {
                userControl.DateDisplay.Text = userControl.DateFormat;
            }
            else
            {
                DateTime result = (DateTime)args.NewValue;
                // Raised so the writes to SelectedTime and the calendar below do not rebuild
                // SelectedDate from them, and cleared before the text is rendered.
                IsNotUpdateSelectedDate = true;
                userControl.SelectedTime = result.TimeOfDay;
                userControl.CalDisplay.SelectedDate = result;
                IsNotUpdateSelectedDate = false;
                userControl.DateDisplay.Text = result.ToString(userControl.DateFormat);
            }
        }

        public static bool ValidateDateFormat(object par)
        {
            string dateFormat = (string)par;
            DateTime dt;
            // A format is accepted only if the current time, rendered with it, parses back with the
            // same format under the current culture. A null format renders with the default pattern.
            return string.IsNullOrEmpty(dateFormat)
                ? DateTime.TryParse(DateTime.Now.ToString(dateFormat), out dt)
                : DateTime.TryParseExact(DateTime.Now.ToString(dateFormat), dateFormat,
                       CultureInfo.CurrentCulture, DateTimeStyles.None, out dt);
        }

        /// <summary>
        /// Selects the whole run of the format character found at the given position, using
        /// DateFormat's indices in the text box. For example, with dd/MM/yyyy and position 4 the
        /// character is M, IndexOf gives 3 and LastIndexOf gives 4, so MM at 3 with length 2 is
        /// selected; positions past the end are clamped to the last character.
        /// </summary>
        private void FocusOnDatePart(int selstart)
        {
            if (selstart > DateFormat.Length - 1) selstart = DateFormat.Length - 1;

            char currentChar = DateFormat[selstart];

            selstart = DateFormat.IndexOf(currentChar);

            //find the length of the text to select
            int sellength = Math.Abs(selstart - (DateFormat.LastIndexOf(currentChar) + 1));

            DateDisplay.Focus();

            DateDisplay.Select(selstart, sellength);
        }

        /// <summary>
        /// Round-trips SelectedDate through DateFormat under the invariant culture, so only the
        /// parts the format shows survive; with dd/MM/yyyy the time becomes midnight. A null date
        /// or failed parse opens the popup without resyncing.
        /// </summary>
        private void OpenCalendarPopup(object sender, RoutedEventArgs e)
        {
            string strDateTime = SelectedDate?.ToString(DateFormat, CultureInfo.InvariantCulture);
            if (DateTime.TryParseExact(strDateTime, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
            {
                IsNotUpdateSelectedDate = true;
                CalDisplay.SelectedDate = dt;
                if (CalDisplay.SelectedDate.HasValue)
                {
                    CalDisplay.DisplayDate = dt;
                    SelectedTime = dt.TimeOfDay;
                    // The flag is still raised here, so in 12-hour mode the hour and designator
                    // are set from the parsed time, and SelectedDesignator's write of the 1-12
                    // hour into SelectedTime does not rebuild SelectedDate.
                    if (!Is24Hour() && IsNotUpdateSelectedDate)
                    {
                        Selected12Hour = GetSelectedHourBy12HourFormat();
                        SelectedDesignator = Get12HourFormat();
                    }
                }
                // Cleared only on the parse-success path, which is the only path that raised it.
                IsNotUpdateSelectedDate = false;
            }
            CalendarPopup.IsOpen = true;
        }
    }
}
