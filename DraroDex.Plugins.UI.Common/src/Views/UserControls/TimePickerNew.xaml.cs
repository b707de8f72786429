/*
 * Implements a WPF time-entry control that keeps a TimeSpan dependency property and its
 * culture-formatted text in step, and offers a popup of scrolling lists for hours, minutes,
 * seconds and, in 12-hour cultures, an AM/PM designator. The text box handlers filter each
 * keystroke before it lands and clamp or extend the text after it. A change to TimeSpanText runs
 * ValidateAndUpdateTimeSpan to parse it into TimeSpanValue, and a change to TimeSpanValue runs
 * UpdateTextFromTimeSpan to write the text back. The _IsUpdating and _IsProgrammaticChange flags
 * are shared by all these paths so that a write in one direction does not set off the other.
 * Culture settings must be read first, because the 24-hour flag shapes parsing, clamping and the
 * hour list.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for TimePickerNew.xaml
    /// </summary>
    public partial class TimePickerNew : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region Dependency Properties

        /// <summary>
        /// Binds two-way by default, so a plain binding in XAML writes popup and typed changes back
        /// to the source. The callback re-formats the text when the value changes from outside the
        /// control.
        /// </summary>
        public static readonly DependencyProperty TimeSpanValueProperty =
            DependencyProperty.Register(
                "TimeSpanValue",
                typeof(TimeSpan),
                typeof(TimePickerNew),
                new FrameworkPropertyMetadata(
                    TimeSpan.Zero,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnTimeSpanValueChanged));

        /// <summary>
        /// Holds the displayed time text. Its callback parses user edits back into TimeSpanValue,
        /// but skips edits the control makes itself.
        /// </summary>
        public static readonly DependencyProperty TimeSpanTextProperty =
            DependencyProperty.Register(
                "TimeSpanText",
                typeof(string),
                typeof(TimePickerNew),
                new FrameworkPropertyMetadata("00:00:00",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnTimeSpanTextChanged));

        /// <summary>
        /// The constructor overwrites this default with the resource culture's long time pattern,
        /// so the registered default only applies before construction completes.
        /// </summary>
        public static readonly DependencyProperty TimeFormatProperty =
            DependencyProperty.Register("TimeFormat", typeof(string), typeof(TimePickerNew),
                new PropertyMetadata("HH:mm:ss"));

        /// <summary>
        /// The default brushes and radius below are fixed metadata values, shared by every instance
        /// that does not set them.
        /// </summary>
        public static readonly DependencyProperty BackgroundColorProperty =
            DependencyProperty.Register("BackgroundColor", typeof(Brush), typeof(TimePickerNew),
                new PropertyMetadata(new BrushConverter().ConvertFrom("#444445")));

        public static readonly DependencyProperty ForegroundColorProperty =
            DependencyProperty.Register("ForegroundColor", typeof(Brush), typeof(TimePickerNew),
                new PropertyMetadata(new BrushConverter().ConvertFrom("#FFFFFF")));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(TimePickerNew),
                new PropertyMetadata(new CornerRadius(0)));

        public static readonly DependencyProperty BorderColorProperty =
            DependencyProperty.Register("BorderColor", typeof(Brush), typeof(TimePickerNew),
                new PropertyMetadata(new BrushConverter().ConvertFrom("#111")));

        public static readonly DependencyProperty FontSizeValueProperty =
            DependencyProperty.Register("FontSizeValue", typeof(double), typeof(TimePickerNew),
                new PropertyMetadata(12d));

        #endregion

        #region Properties

        /// <summary>
        /// Setting the value through this wrapper also raises OnHandlerDateTimeChanged. WPF
        /// bindings and direct SetValue calls go straight to the dependency property and do not
        /// pass through here.
        /// </summary>
        public TimeSpan TimeSpanValue
        {
            get { return (TimeSpan)GetValue(TimeSpanValueProperty); }
            set
            {
                SetValue(TimeSpanValueProperty, value);
                // The second argument is _IsUpdating. It is true when the assignment comes from
                // ValidateAndUpdateTimeSpan or from the popup's set button, and false for an
                // assignment made from outside.
                OnHandlerDateTimeChanged?.Invoke(TimeSpanValue, _IsUpdating);
            }
        }

        public string TimeSpanText
        {
            // Convert.ToString turns a null value into an empty string, so callers never receive
            // null from this getter.
            get { return Convert.ToString(GetValue(TimeSpanTextProperty)); }
            set { SetValue(TimeSpanTextProperty, value); }
        }

        public string TimeFormat
        {
            get { return Convert.ToString(GetValue(TimeFormatProperty)); }
            set { SetValue(TimeFormatProperty, value); }
        }

        public Brush BackgroundColor
        {
            get { return (Brush)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        public Brush ForegroundColor
        {
            get { return (Brush)GetValue(ForegroundColorProperty); }
            set { SetValue(ForegroundColorProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public Brush BorderColor
        {
            get { return (Brush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double FontSizeValue
        {
            get { return Convert.ToDouble(GetValue(FontSizeValueProperty)); }
            set { SetValue(FontSizeValueProperty, value); }
        }

        #endregion

        #region Backing Fields

        /// <summary>
        /// True while the value and text are being synchronised; both property callbacks return
        /// early while it is set, which breaks the value-to-text-to-value loop.
        /// </summary>
        private bool _IsUpdating = false;
        /// <summary>
        /// Lets TimeSpan_TextChanged and the text callback tell the control's own text writes from
        /// typing, so those writes are not re-clamped or re-parsed.
        /// </summary>
        private bool _IsProgrammaticChange = false; // Separate flag for programmatic text changes
        /// <summary>
        /// Rollback target: in 24-hour mode, text that contains an AM/PM designator is replaced
        /// with this last text that parsed successfully.
        /// </summary>
        private string _PreviousValidText = "00:00:00"; // To store last known good text input
        private DateTimeFormatInfo _FormatInfo;
        private string _TimeSeparator;
        private string _LongTimePattern;
        /// <summary>
        /// Chosen once from the culture's long time pattern. It decides the hour range, whether a
        /// designator is accepted, whether separators are auto-inserted, and whether the AM/PM list
        /// is built.
        /// </summary>
        private bool _Is24HourFormat;
        private string _SelectedHour;
        private string _SelectedMin;
        private string _SelectedSec;
        private string _SelectedTT;
        private bool _IsDateSelectChange = false;
        /// <summary>
        /// Popup list controls created in LoadSettingListView. lvTimeTT stays null in 24-hour
        /// cultures, which is why it is null-checked wherever it is used.
        /// </summary>
        private CustomListViewControlViewModel lvHour;
        private CustomListViewControlViewModel lvMin;
        private CustomListViewControlViewModel lvSecond;
        private CustomListViewControlViewModel lvTimeTT;

        #endregion

        #region Constructor

        /// <summary>
        /// The order matters here. InitializeComponent creates txtTimeSpan and stpSetupTime.
        /// Culture settings must exist before UpdateTextFromTimeSpan, which returns early without
        /// _FormatInfo. LoadSettingListView needs _Is24HourFormat to size the hour list.
        /// </summary>
        public TimePickerNew()
        {
            InitializeComponent();
            InitializeCultureSettings();
            UpdateTextFromTimeSpan();
            LoadSettingListView();
            
            // Subscribe to LostFocus to format/clean up text when user leaves
            this.txtTimeSpan.LostFocus += TimeSpan_LostFocus;
        }

        private void InitializeCultureSettings()
        {
            // The format comes from the resource culture rather than the thread culture, so the
            // displayed text, parsing and designators all follow the resources' language.
            _FormatInfo = Logic.Common.Properties.Resources.Culture.DateTimeFormat;
            _TimeSeparator = _FormatInfo.TimeSeparator;
            _LongTimePattern = _FormatInfo.LongTimePattern;
            // A capital H in the pattern means a 0 to 23 hour field. For example, "HH:mm:ss" gives
            // 24-hour mode, while "h:mm:ss tt" gives 12-hour mode.
            _Is24HourFormat = _LongTimePattern.Contains("H");
            TimeFormat = _LongTimePattern;
        }

        #endregion

        #region Dependency Property Callbacks

        /// <summary>
        /// The _FormatInfo check skips any value change that arrives before
        /// InitializeCultureSettings has run.
        /// </summary>
        private static void OnTimeSpanValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timePicker = (TimePickerNew)d;
            // Always update text regardless of focus, if the change isn't from the text itself
            if (!timePicker._IsUpdating && timePicker._FormatInfo != null)
            {
                timePicker.UpdateTextFromTimeSpan();
            }
        }

        /// <summary>
        /// Only changes made by the user reach parsing. UpdateTextFromTimeSpan and the rollback in
        /// ValidateAndUpdateTimeSpan set the flags that stop this callback.
        /// </summary>
        private static void OnTimeSpanTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var timePicker = (TimePickerNew)d;
            // We only want to update TimeSpan from text if the change wasn't programmatic, 
            // and avoid infinite loops.
            if (!timePicker._IsUpdating && !timePicker._IsProgrammaticChange && timePicker._FormatInfo != null)
            {
                timePicker.ValidateAndUpdateTimeSpan();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
        }

        #endregion

        #region Text Update/Validation

        /// <summary>
        /// Formats the current value through today's date, so only the time of day shows. For
        /// example, a 25:30:00 span formats as 01:30:00 in a 24-hour pattern. Both flags are set so
        /// that neither the text callback nor TimeSpan_TextChanged reacts to this write, and the
        /// finally block clears them even if formatting throws.
        /// </summary>
        private void UpdateTextFromTimeSpan()
        {
            if (_FormatInfo == null) return;

            _IsUpdating = true;
            _IsProgrammaticChange = true; // Indicate programmatic change
            try
            {
                DateTime dateTime = DateTime.Today.Add(TimeSpanValue);
                TimeSpanText = dateTime.ToString(_LongTimePattern, _FormatInfo);
                // Reads the text back after the write, so the rollback target is the formatted
                // form, not the raw value.
                _PreviousValidText = TimeSpanText; // Store the newly formatted text as valid
            }
            finally
            {
                _IsProgrammaticChange = false;
                _IsUpdating = false;
            }
        }

        /// <summary>
        /// Parses user text into TimeSpanValue. Because _IsUpdating is true while TimeSpanValue is
        /// assigned here, OnTimeSpanValueChanged does not re-format the text under the user's
        /// caret; the text is normalised later on LostFocus. Text that cannot be parsed leaves the
        /// value unchanged.
        /// </summary>
        private void ValidateAndUpdateTimeSpan()
        {
            if (_FormatInfo == null) return;

            _IsUpdating = true;
            // We don't set _IsProgrammaticChange = true here because we want TimeSpan_TextChanged
            // to correctly modify the text if the user is actively typing.
            // When TimeSpanText is updated by user typing, TimeSpan_TextChanged will run.
            // If we are programmatically setting TimeSpanText here, we need to prevent TimeSpan_TextChanged
            // from interfering. _IsUpdating is often sufficient for this.
            try
            {
                // Empty or whitespace-only text returns straight away and keeps the previous
                // value; the finally block still clears _IsUpdating.
                if (string.IsNullOrWhiteSpace(TimeSpanText)) return;
                // Try to parse the fully typed string first
                if (DateTime.TryParse(TimeSpanText, _FormatInfo, DateTimeStyles.NoCurrentDateDefault, out DateTime parsedDateTime))
                {
                    TimeSpanValue = parsedDateTime.TimeOfDay;
                    _PreviousValidText = TimeSpanText;
                }
                else
                {
                    string input = TimeSpanText.Trim();

                    // In a 24-hour culture, a designator in the text is rejected by restoring the
                    // last good text instead of trying to interpret it.
                    if (_Is24HourFormat && ((!string.IsNullOrEmpty(_FormatInfo.AMDesignator) && input.ToUpper().Contains(_FormatInfo.AMDesignator.ToUpper())) ||
                        (!string.IsNullOrEmpty(_FormatInfo.PMDesignator) && input.ToUpper().Contains(_FormatInfo.PMDesignator.ToUpper()))))
                    {
                        // The flag keeps the text callback from re-entering this method for the
                        // restored text.
                        _IsProgrammaticChange = true; // Temporarily set to prevent recursion
                        TimeSpanText = _PreviousValidText;
                        _IsProgrammaticChange = false;
                        return;
                    }

                    // Fallback parse for 12-hour text the culture parser refused. Once the
                    // designator is found and stripped, the rest is split into numbers by hand.
                    bool isAM = true;
                    bool hasDesignator = false;
                    if (!string.IsNullOrEmpty(_FormatInfo.AMDesignator) && input.ToUpper().Contains(_FormatInfo.AMDesignator.ToUpper()))
                    {
                        input = input.Replace(_FormatInfo.AMDesignator, "").Trim();
                        isAM = true;
                        hasDesignator = true;
                    }
                    else if (!string.IsNullOrEmpty(_FormatInfo.PMDesignator) && input.ToUpper().Contains(_FormatInfo.PMDesignator.ToUpper()))
                    {
                        input = input.Replace(_FormatInfo.PMDesignator, "").Trim();
                        isAM = false;
                        hasDesignator = true;
                    }

                    // If it's not a 24-hour format and no AM/PM designator was found (meaning it's a 12-hour native parse failed)
                    // then we just won't update the time span.
                    if (!_Is24HourFormat && !hasDesignator) return;

                    // The split accepts the culture separator, a colon or a period, so "7.05.09
                    // PM" and "7:05:09 PM" split the same way. Parts after the third are ignored.
                    string[] parts = input.Split(new char[] { _TimeSeparator[0], ':', '.' }, StringSplitOptions.RemoveEmptyEntries);

                    // Need at least H M S
                    if (parts.Length < 3) return;

                    if (int.TryParse(parts[0], out int h) &&
                        int.TryParse(parts[1], out int m) &&
                        int.TryParse(parts[2], out int s))
                    {

                        bool isValid = true;
                        // 24-hour input must fall in the range 0 to 23. 12-hour input must fall in
                        // the range 1 to 12 and is mapped to 24-hour time. For example, 12 AM
                        // becomes 0, 12 PM stays 12, and 7 PM becomes 19.
                        if (_Is24HourFormat)
                        {
                            if (h < 0 || h > 23) isValid = false;
                        }
                        else
                        {
                            if (h < 1 || h > 12) isValid = false;
                            else
                            {
                                if (h == 12) h = isAM ? 0 : 12;
                                else h = isAM ? h : h + 12;
                            }
                        }

                        // Minutes and seconds out of range leave the value unchanged; no clamping
                        // happens in this method.
                        if (m < 0 || m > 59 || s < 0 || s > 59) isValid = false;
                        if (isValid)
                        {
                            TimeSpanValue = new TimeSpan(h, m, s);
                            _PreviousValidText = TimeSpanText;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during parsing is logged and swallowed, so a bad keystroke never
                // escapes to the UI.
                Logic.Common.Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                _IsUpdating = false;
            }
        }

        #endregion

        #region Event Triggers

        /// <summary>
        /// Raised by the TimeSpanValue setter with the new value and the _IsUpdating flag at the
        /// time of the assignment.
        /// </summary>
        public delegate void OnHandlerDateTimeChangedEventHandler(TimeSpan currentDate, bool isDateSelectChange);
        public event OnHandlerDateTimeChangedEventHandler OnHandlerDateTimeChanged;

        /// <summary>
        /// Auto adjusts text input.
        /// Whenever a user enters a wrong text such as 00:00:73, this should get auto
        /// adjusted as  00:00:59
        /// This applies on every keystroke.
        /// </summary>
        private void TimeSpan_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Returns at once for writes the control makes itself, including the re-entrant call
            // caused by setting textBox.Text below.
            if (_IsUpdating || _IsProgrammaticChange || _FormatInfo == null) return;

            TextBox textBox = (TextBox)sender;
            string text = textBox.Text;
            int caretIndex = textBox.CaretIndex;

            _IsProgrammaticChange = true;
            try
            {
                // Only the first space separates the time part from the designator part, so
                // anything after the first space is treated as the designator.
                string[] parts = text.Split(new char[] { ' ' }, 2);
                string timePart = parts[0];
                string designatorPart = parts.Length > 1 ? parts[1] : "";
                // Each separator-delimited segment is reduced to its digits and cut to two digits.
                // For example, "1a23" becomes "12".
                string[] segments = timePart.Split(_TimeSeparator[0]);
                bool textChanged = false;

                List<string> cleanedSegments = new List<string>();
                for (int i = 0; i <= segments.Length - 1; i++)
                {
                    string seg = segments[i].Trim();
                    string onlyNumbers = Regex.Replace(seg, "[^0-9]", "");

                    if (onlyNumbers.Length > 2)
                    {
                        onlyNumbers = onlyNumbers.Substring(0, 2);
                        textChanged = true;
                    }

                    if (onlyNumbers.Length > 0)
                    {
                        int numMax = int.Parse(onlyNumbers);
                        switch (i)
                        {
                            // Only complete two-digit values are clamped, so a single digit can
                            // still be followed by another. In 24-hour mode "27" becomes "23"; in
                            // 12-hour mode "13" or "00" becomes "12".
                            case 0: // Hours
                                if (_Is24HourFormat)
                                {
                                    if (onlyNumbers.Length == 2 && numMax > 23) { onlyNumbers = "23"; textChanged = true; }
                                }
                                else
                                {
                                    if (onlyNumbers.Length == 2 && (numMax > 12 || numMax < 1)) { onlyNumbers = "12"; textChanged = true; }
                                }
                                break;
                            case 1: // Minutes
                            // For example, "00:00:73" becomes "00:00:59".
                            case 2: // Seconds
                                if (onlyNumbers.Length == 2 && numMax > 59) { onlyNumbers = "59"; textChanged = true; }
                                break;
                        }
                    }
                    cleanedSegments.Add(onlyNumbers);
                }

                // Keeps the longest leading run of characters that, ignoring case, starts the AM
                // or PM designator. Typing stops at the first character that breaks the match;
                // with designators AM and PM, "PX" becomes "P".
                string cleanedDesignator = "";
                if (!_Is24HourFormat && designatorPart.Length > 0)
                {
                    designatorPart = designatorPart.Trim();
                    for (int i = 0; i <= designatorPart.Length - 1; i++)
                    {
                        char c = designatorPart[i];
                        string testDesignator = cleanedDesignator + c.ToString();

                        bool isValidAM = _FormatInfo.AMDesignator.StartsWith(testDesignator, StringComparison.OrdinalIgnoreCase);
                        bool isValidPM = _FormatInfo.PMDesignator.StartsWith(testDesignator, StringComparison.OrdinalIgnoreCase);

                        if (isValidAM || isValidPM) cleanedDesignator = testDesignator;
                        else
                        {
                            textChanged = true;
                            break;
                        }
                    }

                    // Keeps the designator no longer than the longer of the two culture
                    // designators.
                    int maxDesignatorLength = Math.Max(_FormatInfo.AMDesignator.Length, _FormatInfo.PMDesignator.Length);
                    if (cleanedDesignator.Length > maxDesignatorLength) { cleanedDesignator = cleanedDesignator.Substring(0, maxDesignatorLength); textChanged = true; }
                }

                // The text box is rewritten only when something was cut or clamped. This keeps the
                // caret in place during normal typing, and the caret is clamped to the new length
                // when the text gets shorter.
                if (textChanged) // Only modify if something needed cleaning
                {
                    string newText = string.Join(_TimeSeparator, cleanedSegments);
                    // A space is written back whenever the user had typed one, even if no valid
                    // designator character remained, so the user can keep typing the designator.
                    if (!_Is24HourFormat && (cleanedDesignator.Length > 0 || designatorPart.Length > 0)) newText += " " + cleanedDesignator;

                    textBox.Text = newText;
                    textBox.CaretIndex = Math.Min(caretIndex, newText.Length); // Adjust caret if text changed
                }
            }
            finally
            {
                _IsProgrammaticChange = false;
            }

            // Auto-add separators (only for 24h format)
            if (_Is24HourFormat && caretIndex > 0 && !_IsProgrammaticChange)
            {
                int dotCount = text.Split(_TimeSeparator[0]).Length - 1;
                string currentSegmentText = caretIndex <= text.Length ? text.Substring(0, caretIndex) : text;
                string[] currentSegments = currentSegmentText.Split(_TimeSeparator[0]);

                _IsProgrammaticChange = true; // Prevent recursion after separator insertion
                try
                {
                    // In 24-hour mode, typing the second hour digit at the end adds a separator.
                    // For example, "12" with the caret at 2 becomes "12:" with the caret at 3.
                    if (dotCount == 0 && currentSegments.Length == 1 && currentSegments[0].Length == 2 && caretIndex == 2)
                    {
                        textBox.Text = text.Insert(caretIndex, _TimeSeparator);
                        textBox.CaretIndex = caretIndex + 1;
                    }
                    else if (dotCount == 1 && currentSegments.Length == 2 && currentSegments[1].Length == 2 && caretIndex == currentSegments[0].Length + 1 + 2)
                    {
                        textBox.Text = text.Insert(caretIndex, _TimeSeparator);
                        textBox.CaretIndex = caretIndex + 1;
                    }
                }
                finally
                {
                    _IsProgrammaticChange = false;
                }
            }
        }

        /// <summary>
        /// Runs before composed text reaches the text box. Setting e.Handled to true rejects the
        /// keystroke, so the checks work out what the text would become and refuse input that
        /// cannot lead to a valid time.
        /// </summary>
        private void TimeValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Until culture settings exist, all input is refused.
            if (_FormatInfo == null) { e.Handled = true; return; }

            TextBox textBox = (TextBox)sender;
            string text = textBox.Text;
            int selectionStart = textBox.SelectionStart;
            int selectionLength = textBox.SelectionLength;

            // Get the text before and after the insertion point
            string textBeforeSelection = selectionStart > 0 ? text.Substring(0, selectionStart) : "";
            string textAfterSelection = selectionStart < text.Length ? text.Substring(selectionStart) : "";

            // Look for a space separator - indicates AM/PM section
            int spacePos = text.LastIndexOf(" ");
            // The caret is in the designator section only if it is past the last space. In 24-hour
            // mode this branch is skipped and the input is checked as time.
            bool isAmPmSection = spacePos >= 0 && selectionStart > spacePos;

            if (!_Is24HourFormat && isAmPmSection)
            {
                // We're editing the AM/PM part
                int designatorStart = spacePos + 1;
                string currentAmPmPart = "";

                if (spacePos >= 0 && spacePos < text.Length - 1)
                    currentAmPmPart = text.Substring(spacePos + 1);

                // If text is selected, prepare to replace it
                string resultDesignator = "";
                // A selection inside the designator is replaced by the typed text; otherwise the
                // text is inserted at the caret's offset within the designator.
                if (selectionLength > 0)
                {
                    int adjustedSelStart = Math.Max(0, selectionStart - designatorStart);
                    string beforeSelection = (adjustedSelStart > 0 && adjustedSelStart <= currentAmPmPart.Length) ? currentAmPmPart.Substring(0, adjustedSelStart) : "";
                    int adjustedSelEnd = adjustedSelStart + selectionLength;
                    string afterSelection = (adjustedSelEnd < currentAmPmPart.Length) ? currentAmPmPart.Substring(adjustedSelEnd) : "";

                    resultDesignator = beforeSelection + e.Text + afterSelection;
                }
                else
                {
                    // Simple insertion
                    int insertPos = selectionStart - designatorStart;
                    if (insertPos >= 0 && insertPos <= currentAmPmPart.Length)
                        resultDesignator = currentAmPmPart.Insert(insertPos, e.Text);
                    else
                        resultDesignator = currentAmPmPart + e.Text;
                }

                resultDesignator = resultDesignator.Trim();

                // Validate if the result could be a valid start of AM or PM
                if (resultDesignator.Length > 0)
                {
                    // The result must be a case-insensitive prefix of either designator and no
                    // longer than the longer one. With designators AM and PM, "p" and "PM" pass
                    // while "PA" is refused.
                    bool validStartChar = _FormatInfo.AMDesignator.StartsWith(resultDesignator, StringComparison.OrdinalIgnoreCase) ||
                              _FormatInfo.PMDesignator.StartsWith(resultDesignator, StringComparison.OrdinalIgnoreCase);

                    // Also limit the total length to avoid unreasonable AM/PM strings
                    int maxLength = Math.Max(_FormatInfo.AMDesignator.Length, _FormatInfo.PMDesignator.Length);

                    if (!validStartChar || resultDesignator.Length > maxLength)
                        e.Handled = true;
                }
            }
            else
            {
                // We're in the time section
                int colonCount = textBeforeSelection.Split(_TimeSeparator[0]).Length - 1;

                // Get current segment content
                string[] segments = null;
                if (!string.IsNullOrWhiteSpace(text) && !string.IsNullOrEmpty(_TimeSeparator))
                {
                    // Only the text before the first space is split into segments, so the
                    // designator does not count as a segment.
                    string currentText = text.Split(new char[] { ' ' }, 2)[0]; // Focus on the time part only for segment splitting
                    segments = currentText.Split(_TimeSeparator[0]);
                }
                // Check if we're in the middle of a segment (not at the end)
                if (colonCount < 3 && segments != null && segments.Length > colonCount)
                {
                    string currentSegment = Regex.Replace(segments[colonCount], "[^0-9]", "");

                    // If segment already has two digits, prevent additional digits ONLY if no selection
                    if (currentSegment.Length >= 2 && textBox.SelectionLength == 0)
                    {
                        string invalidCharsPattern = Regex.Escape(_TimeSeparator) + " "; // Allow space for AM/PM transition
                        Regex invalidChars = new Regex("[^" + invalidCharsPattern + "]");
                        e.Handled = invalidChars.IsMatch(e.Text);
                        return;
                    }
                    else if (Regex.IsMatch(e.Text, "[0-9]"))
                    {
                        // Check range constraints
                        string possibleNewSegment = currentSegment + e.Text;
                        if (possibleNewSegment.Length <= 2) // Only check if segment would be 2 digits
                        {
                            // Digits are refused early when no valid two-digit value could follow.
                            // For example, in 24-hour mode a first hour digit of 3 is refused, and
                            // "2" followed by "4" is refused. In 12-hour mode, a value of 0 or one
                            // above 12 is refused.
                            int segmentValue = int.Parse(possibleNewSegment);

                            switch (colonCount)
                            {
                                case 0: // Hours
                                    if (_Is24HourFormat)
                                    {
                                        if (currentSegment.Length == 0 && segmentValue > 2) { e.Handled = true; return; }
                                        if (currentSegment.Length == 1 && currentSegment == "2" && segmentValue > 23) { e.Handled = true; return; }
                                    }
                                    else if (segmentValue == 0 || segmentValue > 12) { e.Handled = true; return; }
                                    break;
                                case 1: // Minutes
                                case 2: // Seconds
                                    // A first minute or second digit above 5 is refused, since no
                                    // valid value could start with it.
                                    if (currentSegment.Length == 0 && segmentValue > 5) { e.Handled = true; return; }
                                    if (currentSegment.Length == 1 && currentSegment == "5" && segmentValue > 59) { e.Handled = true; return; }
                                    break;
                            }
                        }
                    }
                }

                // General validation for allowed characters
                string validationPattern = "0-9" + Regex.Escape(_TimeSeparator);
                if (!_Is24HourFormat) validationPattern += @" A-Za-z"; // Allow space and letters for AM/PM

                Regex regex = new Regex("[^" + validationPattern + "]+");
                e.Handled = regex.IsMatch(e.Text);
            }
        }

        /// <summary>
        /// This event is triggered whenever a user selects outside
        /// the text.
        /// Use to reformat text whenever a user loses focus on the
        /// TimePicker text box.
        /// </summary>
        private void TimeSpan_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            { 
                // Re-formats from the parsed value, so partial or clamped text is replaced by the
                // full culture format when the user leaves the box.
                UpdateTextFromTimeSpan(); 
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// This is the event trigger of the popup
        /// button upon clicking.
        /// </summary>
        private void BtnTimePopup_Click(object sender, RoutedEventArgs e)
        {
            // The list selections are seeded from the current value each time the popup opens this
            // way.
            PopupSettingTime.IsOpen = true;
            PopupSettingTime.Focus();

            _SelectedHour = TimeSpanValue.Hours.ToString("D2");
            if (!_Is24HourFormat)
            {
                int hour24 = TimeSpanValue.Hours;
                // Converts the 24-hour hour for the 12-hour list. For example, 0 shows as 12, 13
                // shows as 01, and 12 stays 12.
                int displayHour = hour24 == 0 ? 12 : (hour24 > 12 ? hour24 - 12 : hour24);
                _SelectedHour = displayHour.ToString("D2");
            }
            // List items are two-digit strings, so the selection is written in the same "D2" form.
            lvHour.SelectedItem = int.Parse(_SelectedHour).ToString("D2");

            _SelectedMin = TimeSpanValue.Minutes.ToString("D2");
            lvMin.SelectedItem = _SelectedMin;

            _SelectedSec = TimeSpanValue.Seconds.ToString("D2");
            lvSecond.SelectedItem = _SelectedSec;

            if (!string.IsNullOrEmpty(TimeSpanText))
            {
                string timeText = TimeSpanText.Trim();
                
                // The designator is taken from the displayed text, not from the value. Text
                // without the PM designator selects AM. If the text is empty, the previous
                // _SelectedTT is kept.
                if (timeText.ToUpper().Contains(_FormatInfo.PMDesignator.ToUpper()))
                    _SelectedTT = _FormatInfo.PMDesignator;
                else
                    _SelectedTT = _FormatInfo.AMDesignator;
            }
            
            if(lvTimeTT != null)
            {
                lvTimeTT.SelectedItem = _SelectedTT;
            }
        }

        /// <summary>
        /// Bound two-way to each list's SelectedValue by SetUpBindingProperty, so these properties
        /// follow the list selections.
        /// </summary>
        public string SelectedHour
        {
            get { return _SelectedHour; }
            set
            {
                _SelectedHour = value;
                OnPropertyChanged("SelectedHour");
            }
        }
        public string SelectedMin
        {
            get { return _SelectedMin; }
            set
            {
                _SelectedMin = value;
                OnPropertyChanged("SelectedMin");

            }
        }
        public string SelectedSec
        {
            get { return _SelectedSec; }
            set
            {
                _SelectedSec = value;
                OnPropertyChanged("SelectedSec");
            }
        }
        public string SelectedTT
        {
            get { return _SelectedTT; }
            set
            {
                _SelectedTT = value;
                OnPropertyChanged("SelectedTT");
            }
        }
        /// <summary>
        /// Rebuilds the popup lists from scratch in hour, minute, second order, then adds the AM/PM
        /// list only in 12-hour cultures. The hour list has 24 items in 24-hour mode and 12
        /// otherwise, and the minute and second lists have 60 each.
        /// </summary>
        private void LoadSettingListView()
        {
            lvHour = new CustomListViewControlViewModel(_Is24HourFormat);
            lvMin = new CustomListViewControlViewModel();
            lvSecond = new CustomListViewControlViewModel();

            stpSetupTime.Children.Clear();

            SetUpListView(ref lvHour, _Is24HourFormat ? 24 : 12, 4, CustomListViewControlViewModel.DataTypeEnums.Hour);
            SetUpBindingProperty(lvHour, "SelectedHour");
            lvHour.Is24HourFormatValue = _Is24HourFormat;

            SetUpListView(ref lvMin, 60, 4, CustomListViewControlViewModel.DataTypeEnums.MinSec);
            SetUpBindingProperty(lvMin, "SelectedMin");

            SetUpListView(ref lvSecond, 60, 4, CustomListViewControlViewModel.DataTypeEnums.MinSec);
            SetUpBindingProperty(lvSecond, "SelectedSec");


            stpSetupTime.Children.Add(lvHour);
            stpSetupTime.Children.Add(lvMin);
            stpSetupTime.Children.Add(lvSecond);

            // The designator list has two items, is bound to SelectedTT, and is given its own
            // height and margin so it lines up beside the number lists.
            if (!_Is24HourFormat)
            {
                lvTimeTT = new CustomListViewControlViewModel();
                SetUpListView(ref lvTimeTT, 2, 0, CustomListViewControlViewModel.DataTypeEnums.TT);
                SetUpBindingProperty(lvTimeTT, "SelectedTT");
                stpSetupTime.Children.Add(lvTimeTT);
                lvTimeTT.VerticalAlignment = VerticalAlignment.Center;
                lvTimeTT.Height = 50;
                lvTimeTT.Margin = new Thickness(0, 12, 0, 0);
            }


        }

        /// <summary>
        /// Binds the list's SelectedValue two-way to the named property on this control, so picking
        /// an item writes into the matching Selected property.
        /// </summary>
        private void SetUpBindingProperty(CustomListViewControlViewModel customListView, string bindingName)
        {
            var binding = new Binding(bindingName);
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            var bindingDateTimeChange = BindingOperations.SetBinding(customListView, CustomListViewControlViewModel.SelectedValueProperty, binding);
        }

        /// <summary>
        /// Builds the value from the list selections. Both flags are set so the resulting text
        /// writes are not parsed back. Because OnTimeSpanValueChanged skips while _IsUpdating is
        /// true, the text is formatted explicitly afterwards.
        /// </summary>
        private void btnSetTimeSpan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _IsUpdating = true;
                _IsProgrammaticChange = true; // Prevent text changed from interfering with ListView selection changes

                _SelectedHour = (string)lvHour.SelectedItem;
                _SelectedMin = (string)lvMin.SelectedItem;
                _SelectedSec = (string)lvSecond.SelectedItem;
                _IsDateSelectChange = true;
                // If any list has no selection, int.Parse fails. The catch below logs the failure,
                // and the popup stays open.
                TimeSpan newTimeSpan = new TimeSpan(int.Parse(_SelectedHour), int.Parse(_SelectedMin), int.Parse(_SelectedSec));

                // If the time is 12-Hour format, then take about the AM PM business.
                if (!_Is24HourFormat)
                {
                    // For 12-hour lists, the hour is taken modulo 12, then 12 is added when the
                    // designator contains PM. For example, 12 AM becomes 0, 12 PM becomes 12, and
                    // 07 PM becomes 19.
                    newTimeSpan = new TimeSpan(int.Parse(_SelectedHour) % 12, // turns 12 into 0 and 13 into 1
                    int.Parse(_SelectedMin), int.Parse(_SelectedSec));

                    if(lvTimeTT != null)
                    {
                        _SelectedTT = (string)lvTimeTT.SelectedItem;
                        // PM is recognised by the resources culture's designator, the same one the
                        // list and the text use.
                        if (_SelectedTT.Contains(_FormatInfo.PMDesignator)) newTimeSpan = new TimeSpan(int.Parse(_SelectedHour) % 12 + 12,
                            int.Parse(_SelectedMin), int.Parse(_SelectedSec));
                    }                  
                }

                // Assigning through the wrapper raises OnHandlerDateTimeChanged with true, since
                // _IsUpdating is set.
                TimeSpanValue = newTimeSpan;
                // UpdateTextFromTimeSpan clears both flags in its own finally block, so the flags
                // are already false before this method's finally runs.
                UpdateTextFromTimeSpan();
                _IsDateSelectChange = false;
                PopupSettingTime.IsOpen = false;
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                _IsUpdating = false;
                _IsProgrammaticChange = false; // Reset
            }
        }

        private void PopupSettingTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Space closes the popup and moves focus back to it.
            if (e.Key == Key.Space)
            {
                PopupSettingTime.IsOpen = false;
                PopupSettingTime.Focus();
            }
        }

        private void btnClosePopupSettingTime_Click(object sender, EventArgs e)
        {
            PopupSettingTime.IsOpen = false;
        }

        /// <summary>
        /// Applies the shared list style from this control's resources, then sets how many items
        /// the list shows, the FixedIndex value passed in, and whether it lists hours,
        /// minutes/seconds or designators.
        /// </summary>
        private void SetUpListView(ref CustomListViewControlViewModel listView, int ItemCount, int fixedIndex, CustomListViewControlViewModel.DataTypeEnums DataType)
        {
            listView.Style = (Style)Resources["iAGListViewStyle"];
            listView.ItemCount = ItemCount;
            listView.FixedIndex = fixedIndex;
            listView.DataType = DataType;
        }

        private void spnTimeData_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The first click seeds the selections from the value through BtnTimePopup_Click.
            // Later clicks reopen the lists at the selections last stored in the fields rather
            // than recomputing them from TimeSpanValue.
            if (_SelectedHour == null) { BtnTimePopup_Click(sender, e); return; }
            PopupSettingTime.IsOpen = true;
            lvHour.SelectedItem = int.Parse(_SelectedHour).ToString("D2");
            lvMin.SelectedItem = _SelectedMin;
            lvSecond.SelectedItem = _SelectedSec;
            if (_SelectedTT != null && lvTimeTT != null)
                lvTimeTT.SelectedItem = _SelectedTT;
        }

        /// <summary>
        /// Removes the LostFocus handler attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            this.txtTimeSpan.LostFocus -= TimeSpan_LostFocus;
        }

        #endregion
    }
}
