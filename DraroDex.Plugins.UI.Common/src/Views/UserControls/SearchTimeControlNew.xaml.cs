/*
 * Lets the user pick a search date range on a calendar plus start and end times, and keeps a
 * DateTimeViewModel's SelectedDates, StartTimeSpan, EndTimeSpan, DateFrom and DateTo in step with
 * those choices. The view model comes from DataContext and is held in _SearchTimeViewModel once
 * SearchTimeDisplayByWorkspace or AddEventLoader runs; until then nearly every handler returns
 * early. Calendar clicks, the time-range combo box and the two time pickers each update
 * SelectedDates or the time spans, then call UpdateTimeSearch to rebuild DateFrom and DateTo.
 * After each change the day-button highlight is repainted by queuing ResetStyleCalendarDayButton
 * and then SetStyleCalendarDayButton on the dispatcher. A popup that holds the calendar is toggled
 * by a button and synced to the current range each time it opens.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.Class;
using LogicResources = DraroDex.Plugins.Logic.Common.Properties.Resources;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
  /// <summary>
  /// Interaction logic for SearchTimeControlNew.xaml
  /// </summary>
  public partial class SearchTimeControlNew : UserControl, IDisposable
  {
    /// <summary>
    /// Shared view model that every handler reads and writes; it stays null until
    /// SearchTimeDisplayByWorkspace or AddEventLoader assigns it from DataContext, and Dispose sets
    /// it back to null.
    /// </summary>
    public DateTimeViewModel _SearchTimeViewModel = null;
    /// <summary>
    /// Tracks whether the last button click opened the popup, so the next click closes it;
    /// DateTimeFilterPopup_Closed clears it when the popup closes by other means.
    /// </summary>
    private bool _IsPreviousOpen = false;
    /// <summary>
    /// Set when StartTimeChanged has just shown the same-time message for a change not caused by a
    /// date selection; EndTimeChanged consumes it to skip showing that message a second time.
    /// </summary>
    private bool _IsTimeSlotShowMessageAfterLoaded { get; set; } = false;
    /// <summary>
    /// True only while cmbTimeRange_SelectionChanged writes the picker values, so the picker
    /// handlers do not reset SelectedTimeRange to PastNone during that write.
    /// </summary>
    private bool _IsTimeRangeSelectionChanged = false;
    public SearchTimeControlNew()
    {
      InitializeComponent();
      CultureInfo culture = LogicResources.Culture;
      // For these two cultures the calendar is switched to that of a fresh DateTimeFormatInfo,
      // which is Gregorian, so the calendar control and date arithmetic use Gregorian dates.
      if (culture.Name == "ar-SA" || culture.Name == "th-TH")
      {
        UpdateCultureInfo(ref culture);
      }
      // Applies the culture to the current thread and as the default for new threads, so parsing
      // and formatting in this control follow the resource culture.
      Thread.CurrentThread.CurrentCulture = culture;
      Thread.CurrentThread.CurrentUICulture = culture;
      CultureInfo.DefaultThreadCurrentCulture = culture;
      CalDisplay.Language = XmlLanguage.GetLanguage(culture.IetfLanguageTag);
      // When no DataContext is present yet, a default view model covering yesterday through today
      // is created; e.g. at 10:00 on the 15th the dates are the 14th and the 15th, both at
      // midnight.
      var viewModel = (DateTimeViewModel)DataContext;
      if (viewModel == null)
      {
        viewModel = new DateTimeViewModel(false);
        viewModel.SelectedDates = new ObservableCollection<DateTime>()
        {
          DateTime.Now.AddDays(-1).Date,
          DateTime.Now.Date
        };
        DataContext = viewModel;
      }
      // DisplayDateChanged fires when the user moves to another month, and the day buttons are
      // rebuilt then, so the highlight must be painted again.
      CalDisplay.DisplayDateChanged += CalendarDateChanged;
      CalDisplay.PreviewMouseUp += CalendarPreviewMouseUp;
      // Static callback event; Dispose removes this subscription so the static event does not keep
      // the control alive.
      CallBack.OnHandleStartUpCalendarEvent += StartUpCalendar;
    }
    /// <summary>
    /// Repaints the day-button highlight for the current range when the static start-up callback
    /// fires; it does nothing if there is no view model or no selected date.
    /// </summary>
    public void StartUpCalendar()
    {
      if (_SearchTimeViewModel != null && _SearchTimeViewModel.SelectedDates.Count > 0)
      {
        SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
      }

    }

    /// <summary>
    /// Public entry point that repeats the steps of a display-date change: clear the old highlight,
    /// paint the current range, rebuild DateFrom/DateTo and release any mouse capture.
    /// </summary>
    public void InitializeSelectedDates()
    {
      try
      {
        if (_SearchTimeViewModel == null)
          return;

        ResetStyleCalendarDayButton();
        if (_SearchTimeViewModel.SelectedDates.Count > 0)
        {
          SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
        }
        UpdateTimeSearch();

        Mouse.Capture(null);
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
    }
    public void InitializeTimeRange()
    {
      // Selects the second entry of the time-range list; a change of index raises
      // SelectionChanged, which recomputes the range from that entry.
      cmbTimeRange.SelectedIndex = 1;
    }
    private void CalendarDateChanged(object sender, RoutedEventArgs e)
    {
      try
      {
        if (_SearchTimeViewModel == null)
          return;

        // Reset and set are both queued at Background priority, so the reset runs first and the
        // set then paints over it.
        ResetStyleCalendarDayButton();
        if (_SearchTimeViewModel.SelectedDates.Count > 0)
        {
          SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
        }
        UpdateTimeSearch();

        // Releases any mouse capture left on the calendar, so the next click elsewhere in the
        // window is handled normally.
        Mouse.Capture(null);
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
    }
    private void CalendarPreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (_SearchTimeViewModel == null)
          return;

        // The calendar has already updated SelectedDate by the time the mouse is released;
        // DateTime.MinValue stands in when nothing is selected.
        DateTime selectedDateItem = CalDisplay.SelectedDate ?? DateTime.MinValue;

        // Walks up the visual tree from the clicked element, so the date range changes only when
        // the click landed on a day button and not on the header or the month arrows.
        var selectedCalendarDayButton = Utilities.FindVisualParent<System.Windows.Controls.Primitives.CalendarDayButton>(e.OriginalSource as DependencyObject, null);
        if (selectedCalendarDayButton != null)
        {
          SetSelectedDatesSearch(selectedDateItem);
          // Marks the range as user-chosen, so the combo box shows no preset;
          // cmbTimeRange_SelectionChanged ignores this value.
          _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;
        }
        ResetStyleCalendarDayButton();
        if (_SearchTimeViewModel.SelectedDates.Count > 0)
        {
          SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
        }
        UpdateTimeSearch();
        if (selectedCalendarDayButton != null)
        {
          // Marking the event handled and dropping capture stops the calendar from keeping the
          // mouse after a day click.
          e.Handled = true;
          Mouse.Capture(null);
        }
      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }
    }
    /// <summary>
    /// Rebuilds the range from a preset: start is the date that Utilities.GetStartDateByTimeRange
    /// gives for the chosen item, end is today, and both times become the current time of day. The
    /// PastNone item is skipped, since it is assigned whenever dates are picked by hand.
    /// </summary>
    private void cmbTimeRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        if (_SearchTimeViewModel == null)
          return;

        string selectedItem = (sender as ComboBox)?.SelectedItem as string;
        if (selectedItem != null && selectedItem.Equals(LogicResources.PastNone))
          return;
        var culture = LogicResources.Culture;
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = culture;

        // The list is cleared and refilled in start, end order, because UpdateTimeSearch and the
        // styling code read index 0 as start and index 1 as end.
        _SearchTimeViewModel.SelectedDates.Clear();
        _SearchTimeViewModel.SelectedDates.Add(Utilities.GetStartDateByTimeRange(selectedItem).Date);
        _SearchTimeViewModel.SelectedDates.Add(DateTime.Now.Date);
        _SearchTimeViewModel.StartTimeSpan = DateTime.Now.TimeOfDay;
        _SearchTimeViewModel.EndTimeSpan = DateTime.Now.TimeOfDay;
        // The flag is raised only around the picker writes, so any picker change handler they
        // trigger leaves SelectedTimeRange as the preset.
        _IsTimeRangeSelectionChanged = true;
        StartTime.TimeSpanValue = DateTime.Now.TimeOfDay;
        EndTime.TimeSpanValue = DateTime.Now.TimeOfDay;
        _IsTimeRangeSelectionChanged = false;
        //Update selected date
        CalDisplay.SelectedDate = _SearchTimeViewModel.SelectedDates[1];
        ResetStyleCalendarDayButton();
        SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
        UpdateTimeSearch();

        if (!AIPluginViewModel.IsInitializeModel)
        {
          // Signals that a time range has been applied; SearchTimeDisplayByWorkspace sets this
          // back to false.
          AIPluginViewModel.IsInitializeModel = true;
        }

      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }

    }
    /// <summary>
    /// Assign list of selected datetime
    /// </summary>
    /// <param name="selectedDateItem"></param>
    private void SetSelectedDatesSearch(DateTime selectedDateItem)
    {
      try
      {
        if (_SearchTimeViewModel.SelectedDates.Count == 2)
        {
          _SearchTimeViewModel.SelectedDates.Clear();
          _SearchTimeViewModel.SelectedDates.Add(selectedDateItem);
        }
        else
        if (_SearchTimeViewModel.SelectedDates.Count == 1)
        {
          if (_SearchTimeViewModel.SelectedDates[0] < selectedDateItem)
          {
            _SearchTimeViewModel.SelectedDates.Add(selectedDateItem);
          }
          else
          {
            _SearchTimeViewModel.SelectedDates[0] = selectedDateItem;
          }
        }
      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }
    }
    /// <summary>
    /// Validate entry format Timestamp
    /// </summary>
    private bool ValidateTimeSpanFormat(object par)
    {
      // The tt patterns use the current culture's AM/PM designators, and the plain hhmm/hmm
      // patterns accept digits with no separator, such as "0930".
      string[] formats1 = { "hhmm", "hmm", "h:mm", @"hh\:mm", @"h\:mm tt", @"hh\:mm tt", @"h\:mm\:ss", @"h\:mm\:ss tt", @"hh\:mm\:ss tt", @"H\:mm", @"HH\:mm", @"H\:mm\:ss", @"HH\:mm\:ss" };
      bool isEndTimeSpan = DateTime.TryParseExact(par.ToString(), formats1, CultureInfo.CurrentCulture, DateTimeStyles.None, out _);
      return isEndTimeSpan;
    }
    /// <summary>
    /// Parses text with the current culture's long time pattern; if parsing fails the current time
    /// of day is returned. E.g. with pattern "h:mm:ss tt", "2:05:00 PM" gives 14:05:00.
    /// </summary>
    private TimeSpan ConvertToTimeSpan(string timeConvert)
    {
      try
      {
        DateTimeFormatInfo dateInfo = CultureInfo.CurrentCulture.DateTimeFormat;
        bool isEndTimeSpan = DateTime.TryParseExact(timeConvert, dateInfo.LongTimePattern, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime timeResult);
        if (isEndTimeSpan)
        {
          //Convert String To TimeSpan
          return timeResult.TimeOfDay;
        }
        else
        {
          return DateTime.Now.TimeOfDay;
        }
      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
        return DateTime.Now.TimeOfDay;
      }

    }
    // update on datetime change
    private void UpdateTimeSearch()
    {
      try
      {
        // Combines the start and end dates with the start and end times of day; e.g. dates [1st,
        // 3rd] with 08:00 and 20:00 give DateFrom 1st 08:00 and DateTo 3rd 20:00. With a single
        // date both ends use that date; with no dates DateFrom and DateTo keep their values.
        if (_SearchTimeViewModel.SelectedDates.Count > 1)
        {
          _SearchTimeViewModel.DateFrom = _SearchTimeViewModel.SelectedDates[0].Add(_SearchTimeViewModel.StartTimeSpan);
          _SearchTimeViewModel.DateTo = _SearchTimeViewModel.SelectedDates[1].Add(_SearchTimeViewModel.EndTimeSpan);
        }
        else
        if (_SearchTimeViewModel.SelectedDates.Count == 1)
        {
          _SearchTimeViewModel.DateFrom = _SearchTimeViewModel.SelectedDates[0].Add(_SearchTimeViewModel.StartTimeSpan);
          _SearchTimeViewModel.DateTo = _SearchTimeViewModel.SelectedDates[0].Add(_SearchTimeViewModel.EndTimeSpan);
        }
      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }
    }
    private void ResetStyleCalendarDayButton()
    {
      // Runs at Background priority so the calendar has finished building its day buttons before
      // they are searched.
      Application.Current.Dispatcher.BeginInvoke(
          DispatcherPriority.Background,
          new Action(() =>
          {
            if (_SearchTimeViewModel == null)
              return;

            DateTime startDate,
            endDate;
            if (_SearchTimeViewModel.SelectedDates.Count > 1)
            {
              startDate = _SearchTimeViewModel.SelectedDates[0];
              endDate = _SearchTimeViewModel.SelectedDates[1];
            }
            else
            {
              startDate = _SearchTimeViewModel.SelectedDates[0];
              endDate = _SearchTimeViewModel.SelectedDates[0];
            }



            var calendarDayButtons = Utilities.FindVisualChildren<System.Windows.Controls.Primitives.CalendarDayButton>(CalDisplay).Where(x => (x.DataContext != null && (DateTime)x.DataContext < startDate) || (DateTime)x.DataContext > endDate).ToList();
            foreach (var dayButton in calendarDayButtons)
            {
              // Only Border elements with a string Tag are looked at; the three tags below name
              // the start/end highlight, the range fill and the today marker inside the day
              // button's template.
              var borderControls = Utilities.FindVisualChildren<Border>(dayButton).Where(x => x.Tag != null && x.Tag.GetType() == typeof(System.String)).ToList();
              if (borderControls != null)
              {
                var selectedBG = borderControls.Where(x => x.Tag.ToString() == "CalendarSelectDateButton").FirstOrDefault();
                if (selectedBG != null)
                {
                  // Opacity 0 hides the border while it stays in the layout, so the day button
                  // keeps its size.
                  selectedBG.Opacity = 0;
                }
                var selectSearchByDateBG = borderControls.Where(x => x.Tag.ToString() == "CalendarSelectDateSearchButton").FirstOrDefault();
                if (selectSearchByDateBG != null)
                {
                  selectSearchByDateBG.Opacity = 0;
                }

                var todayButton = borderControls.Where(x => x.Tag.ToString() == "CalendarTodayButton").FirstOrDefault();
                if (todayButton != null)
                {
                  todayButton.Opacity = 0;
                }
              }
            }

          }));
    }
    /// <summary>
    /// Paints the range on the calendar's day buttons. The list is copied by the callers before
    /// queuing, so later edits to SelectedDates do not change a paint already queued. With one
    /// date, start and end are the same day.
    /// </summary>
    private void SetStyleCalendarDayButton(List<DateTime> selectedDates)
    {
      try
      {

        // The outer try only covers queuing the work; the lambda runs later on the dispatcher, so
        // it needs its own try to log failures.
        Application.Current.Dispatcher.BeginInvoke(
           DispatcherPriority.Background,
           new Action(() =>
           {
             try
             {
               DateTime startDate,
               endDate;
               if (selectedDates.Count > 1)
               {
                 startDate = selectedDates[0];
                 endDate = selectedDates[1];
               }
               else
               {
                 startDate = selectedDates[0];
                 endDate = selectedDates[0];
               }

               // When today is outside the range, its day button still gets the today marker so
               // the current date stays visible.
               if (!(DateTime.Now.Date >= startDate && DateTime.Now.Date <= endDate))
               {
                 var todayButton = Utilities.FindVisualChildren<System.Windows.Controls.Primitives.CalendarDayButton>(CalDisplay).Where(x => x.DataContext != null && ((DateTime)x.DataContext).Date == DateTime.Now.Date).FirstOrDefault();
                 if (todayButton != null)
                 {
                   var borderControls = Utilities.FindVisualChildren<Border>(todayButton).Where(x => x.Tag != null && x.Tag.GetType() == typeof(System.String)).ToList();
                   if (borderControls != null)
                   {
                     var borderToDay = borderControls.Where(x => x.Tag.ToString() == "CalendarTodayButton").FirstOrDefault();
                     if (borderToDay != null)
                     {
                       borderToDay.Opacity = 1;
                     }
                   }
                 }
               }
               // Each day button's DataContext holds its date, so this picks the buttons from
               // start through end, both included.
               var calendarDayButtons = Utilities.FindVisualChildren<System.Windows.Controls.Primitives.CalendarDayButton>(CalDisplay).Where(x => x.DataContext != null && (DateTime)x.DataContext >= startDate && (DateTime)x.DataContext <= endDate).ToList();
               foreach (var dayButton in calendarDayButtons)
               {
                 var currentDate = (DateTime)dayButton.DataContext;
                 var borderControls = Utilities.FindVisualChildren<Border>(dayButton).Where(x => x.Tag != null && x.Tag.GetType() == typeof(System.String)).ToList();
                 var selectedBG = borderControls.Where(x => x.Tag.ToString() == "CalendarSelectDateButton").FirstOrDefault();
                 var selectSearchByDateBG = borderControls.Where(x => x.Tag.ToString() == "CalendarSelectDateSearchButton").FirstOrDefault();
                 var todayButton = borderControls.Where(x => x.Tag.ToString() == "CalendarTodayButton").FirstOrDefault();
                 bool isToday = currentDate.Date == DateTime.Now.Date;
                 //Selected only one date
                 if (currentDate == startDate && currentDate == endDate)
                 {
                   selectedBG.CornerRadius = new CornerRadius(16);
                   selectedBG.Opacity = 1;
                   selectSearchByDateBG.Opacity = 1;
                   todayButton.Opacity = 0;
                 }
                 else
                 if (currentDate == startDate)
                 {
                   selectedBG.CornerRadius = new CornerRadius(16, 0, 0, 16);
                   selectedBG.Opacity = 1;
                   selectSearchByDateBG.Opacity = 1;
                   todayButton.Opacity = 0;
                 }
                 else
                 if (currentDate == endDate)
                 {
                   selectedBG.CornerRadius = new CornerRadius(0, 16, 16, 0);
                   selectedBG.Opacity = 1;
                   selectSearchByDateBG.Opacity = 1;
                   todayButton.Opacity = 0;
                 }
                 else
                if (startDate < currentDate && currentDate < endDate)
                 {
                   selectedBG.CornerRadius = new CornerRadius(0);
                   selectedBG.Opacity = 1;
                   selectSearchByDateBG.Opacity = 0;
                   // Today inside the range shows only the today marker, and the range fill is
                   // hidden on that day.
                   if (isToday)
                   {
                     todayButton.Opacity = 1;
                     selectedBG.Opacity = 0;
                     selectSearchByDateBG.Opacity = 0;
                   }
                 }
                 else
                 {
                   selectedBG.CornerRadius = new CornerRadius(0);
                   selectedBG.Opacity = 0;
                   selectSearchByDateBG.Opacity = 0;
                   if (isToday)
                   {
                     todayButton.Opacity = 1;
                   }
                 }
               }

             }
             catch (Exception ex)
             {
               Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
             }
           }));


      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }
    }

    /// <summary>
    /// Takes the view model from DataContext and, for the attribute and image search workspaces,
    /// sizes the calendar and panel and subscribes to the view model's filter, time-slot and
    /// date-change events; other workspace types only get the view model assigned.
    /// </summary>
    public void SearchTimeDisplayByWorkspace(PluginWorkspaceType pluginWorkspaceType)
    {
      if (DataContext != null)
      {
        // Cleared here and set again when a preset range is chosen in
        // cmbTimeRange_SelectionChanged.
        AIPluginViewModel.IsInitializeModel = false;
        _SearchTimeViewModel = DataContext as DateTimeViewModel;
        switch (pluginWorkspaceType)
        {
          case PluginWorkspaceType.AttributeSearch:
          case PluginWorkspaceType.ImageSearch:
            CalDisplay.Width = 219;
            CalDisplay.Height = 219;
            pnSearchTime.Width = 94;
            pnSearchTime.Margin = new Thickness(10, 0, 0, 0);
            if (_SearchTimeViewModel.SelectedDates.Count > 0)
            {
              SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
            }
            _SearchTimeViewModel.OnHandleApplayFilterSearch += ApplyFilterSearch;
            _SearchTimeViewModel.OnHandleTimeSlotOnChecked += OnHandleTimeSlotOnChecked;
            _SearchTimeViewModel.OnHandleDateChanged += ApplyOnDateChange;
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Sets a fixed 08:00 to 20:00 slot on both the view model and the two pickers, so the stored
    /// and displayed times match.
    /// </summary>
    private void OnHandleTimeSlotOnChecked()
    {
      _SearchTimeViewModel.StartTimeSpan = new TimeSpan(8, 0, 0);
      _SearchTimeViewModel.EndTimeSpan = new TimeSpan(20, 0, 0);
      StartTime.TimeSpanValue = new TimeSpan(8, 0, 0);
      EndTime.TimeSpanValue = new TimeSpan(20, 0, 0);
    }

    /// <summary>
    /// Shows the view model's range on the calendar after a filter is applied. It needs at least
    /// two selected dates, since it reads index 1; with fewer the exception is caught and logged.
    /// </summary>
    public void ApplyFilterSearch()
    {
      try
      {
        if (_SearchTimeViewModel == null)
          return;

        CalDisplay.SelectedDate = _SearchTimeViewModel.SelectedDates[1];
        _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;
        ResetStyleCalendarDayButton();
        SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());
      }
      catch (Exception ex)
      {
        Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
      }
    }
    public void ApplyOnDateChange()
    {
      if (_SearchTimeViewModel == null)
        return;
    }
    /// <summary>
    /// Use when change thread culture info related with Calendar
    /// </summary>
    /// <param name="cultureInfo"></param>
    private void UpdateCultureInfo(ref CultureInfo cultureInfo)
    {
      // A new DateTimeFormatInfo is culture-independent, and its Calendar is the Gregorian
      // calendar.
      var dtf = new DateTimeFormatInfo();
      cultureInfo.DateTimeFormat.Calendar = dtf.Calendar;
    }

    /// <summary>
    /// Each new DataContext is set up again for the workspace type held in
    /// Utilities.PluginWorkspaceType.
    /// </summary>
    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      SearchTimeDisplayByWorkspace(Utilities.PluginWorkspaceType);
    }

    /// <summary>
    /// The direct cast requires DataContext to be a DateTimeViewModel; any other type throws
    /// InvalidCastException.
    /// </summary>
    public void AddEventLoader()
    {
      if (DataContext != null)
      {
        _SearchTimeViewModel = (DateTimeViewModel)DataContext;
        _SearchTimeViewModel.CalendarDisplayLoader += CalendarDisplayLoader;
        _SearchTimeViewModel.OnHandleApplayFilterSearch += ApplyFilterSearch;
      }
    }
    /// <summary>
    /// Repaints the range when the view model raises CalendarDisplayLoader; it does nothing with no
    /// view model or no dates.
    /// </summary>
    public void CalendarDisplayLoader()
    {
      if (_SearchTimeViewModel == null)
        return;

      if (_SearchTimeViewModel.SelectedDates.Count > 0)
        SetStyleCalendarDayButton(_SearchTimeViewModel.SelectedDates.ToList());

    }
    public void AddHanlerEventChangeDatetime()
    {
      if (_SearchTimeViewModel != null)
      {
        DateTime timeStart = DateTime.Today.Add(TimeSpan.Parse(_SearchTimeViewModel.StartTimeSpan.ToString()));
        // Connects the two time pickers to the view model; StartTimeChanged and EndTimeChanged do
        // nothing until this has run.
        StartTime.OnHandlerDateTimeChanged += StartTimeChanged;
        EndTime.OnHandlerDateTimeChanged += EndTimeChanged;
        // Passing each time span through text and DateTime.Today keeps only its time of day, so it
        // lands in the range 00:00 to 24:00; e.g. 1.01:00:00 (25 hours) becomes 01:00:00.
        DateTime timeStartDateTime = DateTime.Today.Add(TimeSpan.Parse(_SearchTimeViewModel.StartTimeSpan.ToString()));
        DateTime timeEndDateTime = DateTime.Today.Add(TimeSpan.Parse(_SearchTimeViewModel.EndTimeSpan.ToString()));
        _SearchTimeViewModel.StartTimeSpan = timeStartDateTime.TimeOfDay;
        _SearchTimeViewModel.EndTimeSpan = timeEndDateTime.TimeOfDay;
      }
    }
    /// <summary>
    /// Stores the new start time, rebuilds DateFrom/DateTo and warns about invalid input.
    /// isDateSelectChange marks a change made by the user, which turns the preset off unless the
    /// combo box is the one writing.
    /// </summary>
    private void StartTimeChanged(TimeSpan startTimeSpan, bool isDateSelectChange)
    {
      if (_SearchTimeViewModel != null)
      {
        if (_SearchTimeViewModel.StartTimeSpan != startTimeSpan)
          _SearchTimeViewModel.StartTimeSpan = startTimeSpan;
        if (!_IsTimeRangeSelectionChanged && isDateSelectChange)
          _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;
        UpdateTimeSearch();
        // Read after UpdateTimeSearch, so it compares the dates of the range just rebuilt.
        bool isDateEqualTo = _SearchTimeViewModel.DateFrom.Date == _SearchTimeViewModel.DateTo.Date;
        // A CompareTimeSpan result of 0 is taken as equal times and 1 as the start being after the
        // end.
        bool isEqualTimeEqualTo = Utilities.CompareTimeSpan(startTimeSpan, _SearchTimeViewModel.EndTimeSpan) == 0;
        if (_SearchTimeViewModel.IsCheckedTimeSlot && isEqualTimeEqualTo)
        {
          Utilities.ShowDialog(new MessageBoxView(LogicResources.TimeSlotSameTimeMessage, string.Empty,
                MessageLayoutType.OK));
          // Records that the same-time message was already shown, so the EndTimeChanged call that
          // follows does not show it again.
          if (!isDateSelectChange) _IsTimeSlotShowMessageAfterLoaded = true;
        }
        else
        {
          bool isGreaterThanEndTime = Utilities.CompareTimeSpan(startTimeSpan, _SearchTimeViewModel.EndTimeSpan) == 1;
          // Start after end is only an error when the range is within one day; across days, e.g.
          // 1st 22:00 to 2nd 06:00, it is allowed.
          if (isGreaterThanEndTime && isDateEqualTo)
          {
            Utilities.ShowDialog(new MessageBoxView(LogicResources.StartTimeLessThanEndTimeMessage, string.Empty,
                  MessageLayoutType.OK));
          }
        }
      }

    }
    /// <summary>
    /// Mirror of StartTimeChanged for the end time; the same-time message is skipped once if
    /// StartTimeChanged has just shown it, and that skip is then cleared.
    /// </summary>
    private void EndTimeChanged(TimeSpan endTimeSpan, bool isDateSelectChange)
    {
      if (_SearchTimeViewModel != null)
      {
        if (_SearchTimeViewModel.EndTimeSpan != endTimeSpan)
          _SearchTimeViewModel.EndTimeSpan = endTimeSpan;
        if (!_IsTimeRangeSelectionChanged && isDateSelectChange)
          _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;

        UpdateTimeSearch();
        bool isEqualTimeEqualTo = Utilities.CompareTimeSpan(_SearchTimeViewModel.StartTimeSpan, endTimeSpan) == 0;
        bool isDateEqualTo = _SearchTimeViewModel.DateFrom.Date == _SearchTimeViewModel.DateTo.Date;

        if (_SearchTimeViewModel.IsCheckedTimeSlot && isEqualTimeEqualTo)
        {
          if (!_IsTimeSlotShowMessageAfterLoaded)
            Utilities.ShowDialog(new MessageBoxView(LogicResources.TimeSlotSameTimeMessage, string.Empty,
                MessageLayoutType.OK));
          else
            _IsTimeSlotShowMessageAfterLoaded = false;
        }
        else
        {
          bool isGreaterThanEndTime = Utilities.CompareTimeSpan(_SearchTimeViewModel.StartTimeSpan, endTimeSpan) == 1;
          if (isGreaterThanEndTime && isDateEqualTo)
          {
            Utilities.ShowDialog(new MessageBoxView(LogicResources.StartTimeLessThanEndTimeMessage, string.Empty,
                  MessageLayoutType.OK));
          }
        }
      }
    }
    /// <summary>
    /// Variant taking isLoader: when the picker reports a load, no message is shown. The same-time
    /// message also requires both ends to be on the same date, and messages go through
    /// MessageBoxHub.
    /// </summary>
    private void EndTime_OnHandlerDateTimeChanged(TimeSpan endTimeSpan, bool isDateSelectChange, bool isLoader)
    {
      if (_SearchTimeViewModel != null)
      {
        if (_SearchTimeViewModel.EndTimeSpan != endTimeSpan)
        {
          _SearchTimeViewModel.EndTimeSpan = endTimeSpan;
        }
        if (!_IsTimeRangeSelectionChanged && isDateSelectChange)
        {
          _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;
        }
        UpdateTimeSearch();
        bool isEqualTimeEqualTo = Utilities.CompareTimeSpan(_SearchTimeViewModel.StartTimeSpan, endTimeSpan) == 0;
        bool isDateEqualTo = _SearchTimeViewModel.DateFrom.Date == _SearchTimeViewModel.DateTo.Date;

        if (_SearchTimeViewModel.IsCheckedTimeSlot && isEqualTimeEqualTo && isDateEqualTo && !isLoader)
        {
          MessageBoxHub.Show(LogicResources.TimeSlotSameTimeMessage, string.Empty,
                MessageLayoutType.OK);
        }
        else
        {
          bool isGreaterThanEndTime = Utilities.CompareTimeSpan(_SearchTimeViewModel.StartTimeSpan, endTimeSpan) == 1;
          if (isGreaterThanEndTime && isDateEqualTo && !isLoader)
          {
            MessageBoxHub.Show(LogicResources.TimeSlotSameTimeMessage, string.Empty,
                  MessageLayoutType.OK);
          }
        }
      }
    }
    /// <summary>
    /// Start-time counterpart of the handler above, with the same isLoader, same-date and
    /// MessageBoxHub rules.
    /// </summary>
    private void StartTime_OnHandlerDateTimeChanged(TimeSpan startTimeSpan, bool isDateSelectChange, bool isLoader)
    {
      if (_SearchTimeViewModel != null)
      {
        if (_SearchTimeViewModel.StartTimeSpan != startTimeSpan)
        {
          _SearchTimeViewModel.StartTimeSpan = startTimeSpan;
        }
        if (!_IsTimeRangeSelectionChanged && isDateSelectChange)
        {
          _SearchTimeViewModel.SelectedTimeRange = LogicResources.PastNone;
        }
        UpdateTimeSearch();
        bool isDateEqualTo = _SearchTimeViewModel.DateFrom.Date == _SearchTimeViewModel.DateTo.Date;
        bool isEqualTimeEqualTo = Utilities.CompareTimeSpan(startTimeSpan, _SearchTimeViewModel.EndTimeSpan) == 0;
        if (_SearchTimeViewModel.IsCheckedTimeSlot && isEqualTimeEqualTo && isDateEqualTo && !isLoader)
        {
          MessageBoxHub.Show(LogicResources.TimeSlotSameTimeMessage, string.Empty,
                MessageLayoutType.OK);
        }
        else
        {
          bool isGreaterThanEndTime = Utilities.CompareTimeSpan(startTimeSpan, _SearchTimeViewModel.EndTimeSpan) == 1;
          if (isGreaterThanEndTime && isDateEqualTo && !isLoader)
          {
            MessageBoxHub.Show(LogicResources.StartTimeLessThanEndTimeMessage, string.Empty,
                  MessageLayoutType.OK);
          }
        }
      }
    }
    #region IDisposable Support
    /// <summary>
    /// Makes repeated Dispose calls do nothing after the first.
    /// </summary>
    private bool _DisposedValue = false; // To detect redundant calls
    protected virtual void Dispose(bool disposing)
    {
      if (!_DisposedValue)
      {
        if (disposing)
        {
          // The static callback subscription is removed first, whatever the DataContext holds.
          CallBack.OnHandleStartUpCalendarEvent -= StartUpCalendar;
          // The exact type is compared, so a DataContext of a class derived from DateTimeViewModel
          // skips this unsubscribe and dispose block.
          if (DataContext != null && DataContext.GetType() == typeof(DateTimeViewModel))
          {
            _SearchTimeViewModel.OnHandleApplayFilterSearch -= ApplyFilterSearch;
            CalDisplay.PreviewMouseUp -= CalendarPreviewMouseUp;
            CalDisplay.DisplayDateChanged -= CalendarDateChanged;
            _SearchTimeViewModel.OnHandleTimeSlotOnChecked -= OnHandleTimeSlotOnChecked;
            StartTime.OnHandlerDateTimeChanged -= StartTimeChanged;
            EndTime.OnHandlerDateTimeChanged -= EndTimeChanged;
            CallBack.OnHandleStartUpCalendarEvent -= StartUpCalendar;
            ((DateTimeViewModel)DataContext).Dispose();
            _SearchTimeViewModel.Dispose();
            _SearchTimeViewModel = null;
            DataContext = null;
          }
        }
        _DisposedValue = true;
      }
    }
    public void Dispose()
    {
      Dispose(true);
      // Standard dispose pattern: after explicit disposal the finalizer does not need to run.
      GC.SuppressFinalize(this);
    }
    #endregion
    #region Time Range Filter
    private void lb_TimeRangeFilter_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Clicking the label acts as a click on the filter button.
      DateTimeFilterButton.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
    }
    private void DateTimeFilterButton_Click(object sender, RoutedEventArgs e)
    {
      // Layout is refreshed before the popup opens, so its size and placement are current.
      DrawingRectangleBorder();
      // Toggles on the stored flag rather than IsOpen, since a light-dismissed popup may already
      // be closed by the time the click arrives.
      if (_IsPreviousOpen)
      {
        _IsPreviousOpen = false;
        DateTimeFilterPopup.IsOpen = false;
      }
      else
      {
        DateTimeFilterPopup.IsOpen = true;
        _IsPreviousOpen = true;
      }
    }

    private void DrawingRectangleBorder()
    {
      // Forces measure, arrange and render passes on the popup and its border, so the placement
      // read below uses the current layout.
      DateTimeFilterPopup.InvalidateMeasure();
      DateTimeFilterPopup.InvalidateArrange();
      DateTimeFilterPopup.InvalidateVisual();
      DateTimeFilterPopup.UpdateLayout();
      DateTimeFilterBorder.InvalidateMeasure();
      DateTimeFilterBorder.InvalidateArrange();
      DateTimeFilterBorder.InvalidateVisual();
      DateTimeFilterBorder.UpdateLayout();

      List<CustomScreen> availableScreens = new List<CustomScreen>();
      CustomScreen currentScreen = Utilities.GetCurrenScreen(ref availableScreens);

      // get item border
      Rect absoluteRelativeToTargetControlBounds = Utilities.GetAbsolutePlacement(DateTimeFilterBorder, true);
      // positioning
      var newPositionY = absoluteRelativeToTargetControlBounds.Top + DateTimeFilterBorder.MinHeight - DateTimeFilterPopup.MaxHeight * 0.5;
      if (newPositionY < 0 && (availableScreens.Count == 1 || currentScreen.Primary)) newPositionY = 0;
      var currentScreenHeight = currentScreen.RealResolution.Height / currentScreen.DpiScale.DpiScaleY;
      if (currentScreenHeight < newPositionY + DateTimeFilterPopup.MaxHeight) newPositionY = currentScreenHeight - DateTimeFilterPopup.MaxHeight;

      // Small negative offsets pull the popup up and left over the border, so no gap shows between
      // them.
      DateTimeFilterPopup.VerticalOffset = -2;

      DateTimeFilterPopup.HorizontalOffset = -1;
      var topArea = 2; // border percent (avoid white gap for the first row)
      var minTopArea = absoluteRelativeToTargetControlBounds.Top - DateTimeFilterPopup.VerticalOffset + topArea;
    }
    private void Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Clicking the border also acts as a click on the filter button.
      DateTimeFilterButton.RaiseEvent(new System.Windows.RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
    }


    #endregion

    #region DateTimeFilterPopup
    private void CalDisplay_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
    {
      // Keeps the popup open while the user moves between months.
      DateTimeFilterPopup.StaysOpen = true;
    }

    /// <summary>
    /// Once the popup opens, the calendar is shown at the start month with the current range
    /// selected.
    /// </summary>
    private void DateTimeFilterPopup_Opened(object sender, EventArgs e)
    {
      if (_SearchTimeViewModel != null && DateTimeFilterPopup.IsOpen)
      {
        // Handle after loaded
        // Updates the display date of the Calendar to be the specified date.If the datetime is outside minimum or maximum dates, it will be adjusted to the closest valid date.
        this.Dispatcher.BeginInvoke(new Action(delegate
        {
          // StaysOpen is true while the selection changes, so those changes do not close the
          // popup; it returns to false afterward so an outside click closes it again.
          DateTimeFilterPopup.StaysOpen = true;
          var fromDate = _SearchTimeViewModel.SelectedDates[0];
          DateTime toDate = _SearchTimeViewModel.SelectedDates.Count > 1 ? _SearchTimeViewModel.SelectedDates[1] : fromDate;
          CalDisplay.DisplayDate = fromDate;
          // With one selected date, from and to are the same, so a single day is selected.
          CalDisplay.SelectedDates.AddRange(fromDate, toDate);
          DateTimeFilterPopup.StaysOpen = false;
        }), DispatcherPriority.ContextIdle, Array.Empty<object>());
      }
    }
    private void DateTimeFilterPopup_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        // Escape closes the popup, and focus is then moved to it.
        DateTimeFilterPopup.IsOpen = false;
        DateTimeFilterPopup.Focus();
      }
    }
    private void DateTimeFilterPopup_MouseLeave(object sender, MouseEventArgs e)
    {
      // Deferred so it runs after StaysOpen settings made by other handlers, leaving the popup
      // able to close on the next outside click.
      this.Dispatcher.BeginInvoke(new Action(delegate
      {
        DateTimeFilterPopup.StaysOpen = false;
      }), DispatcherPriority.ContextIdle, Array.Empty<object>());
    }

    private void DateTimeFilterPopup_Closed(object sender, EventArgs e)
    {
      // Clears the toggle flag, so the next button click opens the popup again after it closed on
      // its own.
      if (_IsPreviousOpen)
        _IsPreviousOpen = false;
    }
    #endregion
  }
}
