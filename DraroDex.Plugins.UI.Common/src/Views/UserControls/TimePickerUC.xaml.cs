/*
 * Hosts a time picker whose value is held as culture-formatted text in CurrentTime and shown as
 * hour, minute and second lists, plus an AM/PM list when the resource culture uses a 12-hour
 * clock. Each CurrentTime assignment through the property re-parses the text into the selection
 * fields and raises OnHandlerDateTimeChanged with a 24-hour TimeSpan. On load the lists are
 * rebuilt and the value is normalised. Opening the popup copies the parsed fields into the lists.
 * Confirming reads the lists back and writes a new CurrentTime. The thread culture is set from the
 * resource culture so that designators and ToLongTimeString output agree.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CultureResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for TimePickerUC.xaml
    /// </summary>
    public partial class TimePickerUC : UserControl, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region Event
        /// <summary>
        /// Event PropertyChanged Notify
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// function thực hiện thay đổi biến
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Emits an event whenever the DateTime value is changed
        /// </summary>
        public event Action<TimeSpan, bool, bool> OnHandlerDateTimeChanged;

        #endregion

        #region Properties

        /// <summary>
        /// This is the DependencyProperty that is bound to the time value.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register("CurrentTime", typeof(string), typeof(TimePickerUC),
            new FrameworkPropertyMetadata("00:00:00", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// This is the DependencyProperty that holds the hour format.
        /// </summary>
        public static readonly DependencyProperty FormatHourValueProperty = DependencyProperty.Register("Is24HourFormat", typeof(bool), typeof(CustomListViewControlViewModel),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// This is the DependencyProperty that holds the corner radius of the box.
        /// </summary>
        public static readonly DependencyProperty BoxCornerRadiusProperty = DependencyProperty.Register("BoxCornerRadius", typeof(CornerRadius), typeof(TimePickerUC),
            new FrameworkPropertyMetadata(new CornerRadius(0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Only assignments through this property notify listeners and raise the time event. WPF
        /// bindings and direct SetValue calls write the dependency property without running this
        /// setter.
        /// </summary>
        public string CurrentTime
        {
            get
            {
                // Interpolation turns a null value into an empty string, which the empty check in
                // OnLoaded relies on.
                return $"{GetValue(CurrentTimeProperty)}";
            }
            set
            {
                SetValue(CurrentTimeProperty, value);
                OnPropertyChanged(nameof(CurrentTime));
                // Runs after the value is stored because RaiseEventDateChanged re-parses
                // CurrentTime to build the TimeSpan.
                RaiseEventDateChanged();
            }
        }

        public bool Is24HourFormat
        {
            get
            {
                // Reading this property also sets the current thread culture to the resource
                // culture as a side effect.
                var Culture = CultureResources.Culture;
                System.Threading.Thread.CurrentThread.CurrentCulture = Culture;
                // The "tt" specifier marks an AM/PM pattern, so "h:mm:ss tt" gives false and
                // "HH:mm:ss" gives true. The result comes only from the culture.
                return Culture.DateTimeFormat.LongTimePattern.Contains("tt") ? false : true;
            }
            set
            {
                
                SetValue(FormatHourValueProperty, value);
            }
        }

        /// <summary>
        /// The four selection properties are two-way bound to the lists' SelectedValue, so a list
        /// selection writes them and raises PropertyChanged. Code in this class often writes the
        /// backing fields directly, which raises no notification.
        /// </summary>
        public string SelectedHour { get { return _SelectedHour; } set { _SelectedHour = value; OnPropertyChanged(nameof(SelectedHour)); } }
        public string SelectedMin { get { return _SelectedMin; } set { _SelectedMin = value; OnPropertyChanged(nameof(SelectedMin)); } }
        public string SelectedSec { get { return _SelectedSec; } set { _SelectedSec = value; OnPropertyChanged(nameof(SelectedSec)); } }
        public string SelectedTT { get { return _SelectedTT; } set { _SelectedTT = value; OnPropertyChanged(nameof(SelectedTT)); } }

        public CornerRadius BoxCornerRadius
        {
            get { return (CornerRadius)GetValue(BoxCornerRadiusProperty); }
            set { SetValue(BoxCornerRadiusProperty, value); }
        }
        #endregion

        #region Private field
        private string _SelectedHour;
        private string _SelectedMin;
        private string _SelectedSec;
        private string _SelectedTT;
        /// <summary>
        /// Set only while the confirm handler assigns CurrentTime, and passed to listeners as the
        /// second event argument.
        /// </summary>
        private bool _IsDateSelectChange = false;
        /// <summary>
        /// Set only while OnLoaded runs, and passed as the third event argument so listeners can
        /// tell load-time normalisation apart.
        /// </summary>
        private bool _IsOnLoader = false;
        /// <summary>
        /// Rebuilt on every load by LoadSettingListView. lvTimeTT is only created for a 12-hour
        /// culture.
        /// </summary>
        private CustomListViewControlViewModel lvHour;
        private CustomListViewControlViewModel lvMin;
        private CustomListViewControlViewModel lvSecond;
        private CustomListViewControlViewModel lvTimeTT;

        #endregion

        #region fild
        private bool _DisposedValue = false;
#endregion
        #region Function

        #region Common
         
        /// <summary>
        /// Initializes a new instance of the TimePickerUC class.
        /// </summary>
        /// 
         
        public TimePickerUC()
        {
            // Setting the culture before InitializeComponent makes DateTimeFormatInfo.CurrentInfo
            // and ToLongTimeString follow the resource culture.
            var Culture = CultureResources.Culture;
            System.Threading.Thread.CurrentThread.CurrentCulture = Culture;

            this.InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the lists, parses CurrentTime into the fields, then rewrites CurrentTime in the
        /// culture's long time format. That assignment raises the event with the loader flag true.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _IsOnLoader = true;
            LoadSettingListView();

            if (string.IsNullOrEmpty(CurrentTime))
                CurrentTime = DateTime.Now.ToLongTimeString();
            SetCurrentTime(CurrentTime);
            // int.Parse throws FormatException if any part is not numeric.
            var timeSpan = new TimeSpan(int.Parse(_SelectedHour), int.Parse(_SelectedMin), int.Parse(_SelectedSec));

            if (!Is24HourFormat)
            {

                // Hour 12 maps to 0 so the AM/PM offset below is correct. For example "3:05:09 PM"
                // becomes 3:05:09, then 15:05:09 after adding 12 hours.
                timeSpan = new TimeSpan(int.Parse(_SelectedHour) % 12, int.Parse(_SelectedMin), int.Parse(_SelectedSec));
                // This falls back to the AM/PM list, which LoadSettingListView creates only on a
                // 12-hour culture.
                _SelectedTT = _SelectedTT ?? $"{lvTimeTT.SelectedItem}";
                var Culture = CultureResources.Culture;
                System.Threading.Thread.CurrentThread.CurrentCulture = Culture;
                if (_SelectedTT.Contains(Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator))
                {
                    CurrentTime = DateTime.Today.Add(timeSpan).AddHours(12).ToLongTimeString();
                }
                else
                {
                    CurrentTime = DateTime.Today.Add(timeSpan).ToLongTimeString();
                }
            }
            else
            {
                CurrentTime = DateTime.Today.Add(timeSpan).ToLongTimeString();
            }
            _IsOnLoader = false;
        }

        /// <summary>
        /// Change the value of the hour and date by the string value of the time
        /// </summary>
        /// <param name="currentTime"></param>
        public void ChangeCurrentTime(string currentTime)
        {
            // The setter already parses the text through RaiseEventDateChanged. The explicit call
            // parses it again with the same result.
            CurrentTime = currentTime;
            SetCurrentTime(currentTime);
        }

        /// <summary>
        /// Splits the text into hour, minute and second fields after removing the AM/PM designator.
        /// Errors are logged rather than thrown.
        /// </summary>
        private void SetCurrentTime(string currentTime)
        {

            try
            {
                string tt_AM = DateTimeFormatInfo.CurrentInfo.AMDesignator;
                string tt_PM = DateTimeFormatInfo.CurrentInfo.PMDesignator;
                if (!Is24HourFormat)
                {
                    // In a 12-hour culture, any text without the AM designator counts as PM.
                    if (currentTime.Contains(tt_AM))
                        _SelectedTT = tt_AM;
                    else
                        _SelectedTT = tt_PM;
                }
                    
                // For example, "3:05:09 PM" with PM selected becomes "3:05:09 " and splits into
                // "3", "05", "09 ". Trim then removes the trailing space.
                var timeValue = _SelectedTT != null ? currentTime.Replace(_SelectedTT, "").Split(':') : currentTime.Split(':');
                // Hours and minutes only give zero seconds. If the text does not split into two or
                // three parts, the previous hour, minute and second are kept and no error is raised.
                if (timeValue != null && (timeValue.Length == 3 || timeValue.Length == 2))
                {
                    _SelectedHour = timeValue[0]?.Trim();
                    _SelectedMin = timeValue[1]?.Trim();
                    _SelectedSec = timeValue.Length == 3 ? timeValue[2]?.Trim() : "00";
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }



        /// <summary>
        /// Clearing stpSetupTime first keeps repeated loads from adding duplicate lists. The add
        /// order fixes the column order: hour, minute, second, then AM/PM.
        /// </summary>
        private void LoadSettingListView()
        {
            lvHour = new CustomListViewControlViewModel(Is24HourFormat);
            lvMin = new CustomListViewControlViewModel();
            lvSecond = new CustomListViewControlViewModel();
            stpSetupTime.Children.Clear();

            
            // The hour list gets 24 or 12 items, and the minute and second lists get 60. The
            // fourth argument is stored as each list's FixedIndex.
            SetUpListView(ref lvHour, Is24HourFormat ? 24 : 12, 4, CustomListViewControlViewModel.DataTypeEnums.Hour);
            SetUpBindingProperty(lvHour, nameof(SelectedHour));
            lvHour.Is24HourFormatValue = Is24HourFormat;
            SetUpListView(ref lvMin, 60, 4, CustomListViewControlViewModel.DataTypeEnums.OtherDate);
            SetUpBindingProperty(lvMin, nameof(SelectedMin));
            SetUpListView(ref lvSecond, 60, 4, CustomListViewControlViewModel.DataTypeEnums.OtherDate);
            SetUpBindingProperty(lvSecond, nameof(SelectedSec));

            stpSetupTime.Children.Add(lvHour);
            stpSetupTime.Children.Add(lvMin);
            stpSetupTime.Children.Add(lvSecond);
            // The AM/PM list has two items and is added last, with its own height and top margin
            // to centre it beside the other lists.
            if (!Is24HourFormat)
            {
                lvTimeTT = new CustomListViewControlViewModel();
                SetUpListView(ref lvTimeTT, 2, 0, CustomListViewControlViewModel.DataTypeEnums.TT);
                SetUpBindingProperty(lvTimeTT, nameof(SelectedTT));
                stpSetupTime.Children.Add(lvTimeTT);
                lvTimeTT.VerticalAlignment = VerticalAlignment.Center;
                lvTimeTT.Height = 50;
                lvTimeTT.Margin = new Thickness(0, 12, 0, 0);
            }
        }

        /// <summary>
        /// Binds the list's SelectedValue two-way to the named property of this control, so the
        /// list and the Selected properties stay in step.
        /// </summary>
        private void SetUpBindingProperty(CustomListViewControlViewModel listView, string bindingName)
        {
            Binding bindingHour = new Binding(bindingName);
            bindingHour.Source = this;
            bindingHour.Mode = BindingMode.TwoWay;
            BindingOperations.SetBinding(listView, Selector.SelectedValueProperty, bindingHour);
        }

        #endregion

        #region Button Event

        /// <summary>
        /// Reads the list selections directly rather than the bound properties, builds a time and
        /// writes CurrentTime, which raises the event with the select flag true.
        /// </summary>
        private void btnConfirmTimeSetup_Click(object sender, RoutedEventArgs e)
        {
            _SelectedHour = $"{lvHour.SelectedItem}";
            _SelectedMin = $"{lvMin.SelectedItem}";
            _SelectedSec = $"{lvSecond.SelectedItem}";
            _IsDateSelectChange = true;
            var timeSpan = new TimeSpan(int.Parse(_SelectedHour), int.Parse(_SelectedMin), int.Parse(_SelectedSec));
            if (!Is24HourFormat)
            {
                // Hour 12 maps to 0, so 12 AM gives 00:00 and 12 PM gives 12:00 after the 12-hour
                // addition.
                timeSpan = new TimeSpan(int.Parse(_SelectedHour) % 12, int.Parse(_SelectedMin), int.Parse(_SelectedSec));
                _SelectedTT = $"{lvTimeTT.SelectedItem}";


                if (_SelectedTT.Contains(DateTimeFormatInfo.CurrentInfo.PMDesignator))
                {
                    CurrentTime = DateTime.Today.Add(timeSpan).AddHours(12).ToLongTimeString();
                }
                else
                {
                    CurrentTime = DateTime.Today.Add(timeSpan).ToLongTimeString();
                }
            }
            else
            {
                CurrentTime = DateTime.Today.Add(timeSpan).ToLongTimeString();
            }
            // Reset before closing so later CurrentTime changes are not reported as user
            // selections.
            _IsDateSelectChange = false;

            PopupSettingTime.IsOpen = false;
        }

        #endregion

        #region Event và func
        private void PopupSettingTime_Closed(object sender, EventArgs e)
        {
            // A zero-length animation snaps the rotation straight from 180 back to 0 degrees when
            // the popup closes.
            rotateTransform.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty,
                       new DoubleAnimation(180, 0, TimeSpan.FromSeconds(0)));
        }

        private void PopupSettingTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Space closes the popup and moves focus to it.
            if (e.Key == Key.Space)
            {
                PopupSettingTime.IsOpen = false;
                PopupSettingTime.Focus();
            }
        }

        /// <summary>
        /// Only sets properties on the passed list. The style comes from the "iAGListViewStyle"
        /// resource of this control.
        /// </summary>
        private void SetUpListView(ref CustomListViewControlViewModel listView, int ItemCount, int fixedIndex, CustomListViewControlViewModel.DataTypeEnums DataType)
        {
            listView.Style = (Style)this.Resources["iAGListViewStyle"];
            listView.ItemCount = ItemCount;
            listView.FixedIndex = fixedIndex;
            listView.DataType = DataType;
        }

        /// <summary>
        /// Opens the popup and syncs the lists from the text by re-parsing CurrentTime and copying
        /// the fields into each list's SelectedItem.
        /// </summary>
        private void spnTimeData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                PopupSettingTime.IsOpen = true;
                if (CurrentTime != null)
                {
                    SetCurrentTime(CurrentTime);
                }
                if (lvHour != null && !String.IsNullOrEmpty(_SelectedHour))
                {
                    Int32.TryParse(_SelectedHour, out int value);
                    // Formats the hour with two digits, so "7" becomes "07". Minutes and seconds
                    // are passed as parsed text. If parsing fails, value stays 0 and "00" is
                    // selected.
                    lvHour.SelectedItem = value.ToString("D2");
                }
                if (lvMin != null && !String.IsNullOrEmpty(_SelectedMin))
                {
                    lvMin.SelectedItem = _SelectedMin;
                }
                if (lvSecond != null && !String.IsNullOrEmpty(_SelectedSec))
                {
                    lvSecond.SelectedItem = _SelectedSec;
                }
                if (lvTimeTT != null && _SelectedTT != null)
                    lvTimeTT.SelectedItem = _SelectedTT;
                // Rotates the indicator to 180 degrees immediately, matching the reset in
                // PopupSettingTime_Closed.
                rotateTransform.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty,
                    new DoubleAnimation(0, 180, TimeSpan.FromSeconds(0)));
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Converts the text to a 24-hour TimeSpan. In a 12-hour culture, "12:30:00 AM" gives
        /// 00:30, "12:30:00 PM" gives 12:30 and "1:00:00 PM" gives 13:00.
        /// </summary>
        private void RaiseEventDateChanged()
        {
            SetCurrentTime(CurrentTime);
            var DateValue = new TimeSpan(int.Parse(_SelectedHour), int.Parse(_SelectedMin), int.Parse(_SelectedSec));
            if (!Is24HourFormat)
            {
                DateValue = new TimeSpan(int.Parse(_SelectedHour) % 12, int.Parse(_SelectedMin), int.Parse(_SelectedSec));
                if (_SelectedTT.Contains(DateTimeFormatInfo.CurrentInfo.PMDesignator))
                    DateValue = new TimeSpan(int.Parse(_SelectedHour) % 12 + 12, int.Parse(_SelectedMin), int.Parse(_SelectedSec));
            }    
            // Listeners receive the time, whether the confirm button caused the change, and
            // whether OnLoaded did.
            OnHandlerDateTimeChanged?.Invoke(DateValue, _IsDateSelectChange, _IsOnLoader);
        }

        #region Dispose
        /// <summary>
        /// Releases the selected values
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    // Only the four selection strings are cleared. The lists and bindings are left
                    // as they are.
                    _SelectedHour = null;
                    _SelectedMin = null;
                    _SelectedSec = null;
                    _SelectedTT = null;
                }

                this._DisposedValue = true;

            }
        }


        /// <summary>
        /// Releases the control
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

		#endregion

		#endregion
	}
}
