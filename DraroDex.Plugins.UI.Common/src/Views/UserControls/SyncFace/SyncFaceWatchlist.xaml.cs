/*
 * Code-behind for a borderless window where a user filters registered faces and marks them for
 * copying between a source server and a target server. The constructor binds the window to a
 * SysnFaceWatchlistViewModel and hooks the drag, load and state events. Each filter input funnels
 * into the view model's FilterFaceRegistered. Closing runs Dispose, which unhooks those events,
 * disposes and drops the view model, then trims process memory; handlers that touch the view model
 * must not run after that.
 */
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models.SyncFace;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Services;
using DraroDex.Plugins.UI.Common.Views.UserControls.SyncFace;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls.SyncFace
{
    /// <summary>
    /// Interaction logic for SyncFaceWatchlist.xaml
    /// </summary>
    public partial class SyncFaceWatchlist : Window, IDisposable
    {
        /// <summary>
        /// Win32 call used in Dispose; passing -1 for both sizes asks Windows to trim as many pages
        /// as it can from the process working set.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int SetProcessWorkingSetSize(IntPtr hProcess, int dwMinimumWorkingSetSize, int dwMaximumWorkingSetSize);
        public const int NumberZero = 0;
        public const int NumberOne = 1;
        public const string Comma = ", ";
        public const string DateFormat_yyyyMMdd = "yyyy-MM-dd";
        /// <summary>
        /// Matches one or more non-digit characters; OnPreviewTextInput rejects any typed text it
        /// matches.
        /// </summary>
        public const string RegexExpression = "[^0-9]+";
        private SysnFaceWatchlistViewModel _ViewModel;
        /// <summary>
        /// Guard so that a second Dispose call does nothing.
        /// </summary>
        private bool _Dispose=false;
        private CancellationTokenSource _CancelTokenSource;
        private CancellationTokenSource _CancelGetFaceTokenSource;
        public SyncFaceWatchlist(SysnFaceWatchlistViewModel viewModel)
        {
            InitializeComponent();
            _ViewModel = viewModel;
            this.DataContext = viewModel;
            MouseLeftButtonDown += Window_MouseLeftButtonDown;
            Loaded += Window_Loaded;
            StateChanged += SysnFaceWatchlistView_StateChanged;
        }
        /// <summary>
        /// Handle dragging the window when its form without border
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only presses within the top 40 pixels start a drag, so clicks on the rest of the
                // window reach their controls.
                if (e.GetPosition(this).Y < 40) DragMove();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sets the first server as source and the second as target, so the two start out
                // different; with a single server the target stays unselected.
                if (cbbServerSource.Items.Count > 0) cbbServerSource.SelectedIndex = 0;
                if (cbbServerTarget.Items.Count > 1) cbbServerTarget.SelectedIndex = 1;
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void SysnFaceWatchlistView_StateChanged(object? sender, EventArgs e)
        {
            // Any state other than Normal, maximized or minimized, shows Restore and hides
            // Maximize.
            if (WindowState.Equals(WindowState.Normal))
            {
                RestoreButton.Visibility = Visibility.Collapsed;
                MaximizeButton.Visibility = Visibility.Visible;
            }
            else
            {
                RestoreButton.Visibility = Visibility.Visible;
                MaximizeButton.Visibility = Visibility.Collapsed;
            }
        }
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Keeps every window command that uses this handler enabled.
            e.CanExecute = true;
        }
        private void CommandBinding_Executed_Minimize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MinimizeWindow(this);
        }
        private void CommandBinding_Executed_Maximize(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.MaximizeWindow(this);
        }
        private void CommandBinding_Executed_Restore(object sender, ExecutedRoutedEventArgs e)
        {
            SystemCommands.RestoreWindow(this);
        }
        private void CommandBinding_Executed_Close(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Releases the handlers and the view model before the window closes.
                Dispose();
                SystemCommands.CloseWindow(this);
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void buttonAgeFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.SearchItem.AgeFromItem != null
                && _ViewModel.SearchItem.AgeToItem != null
                && !_ViewModel.SearchItem.AgeFromItem.Equals("-")
                && !_ViewModel.SearchItem.AgeToItem.Equals("-"))
                {
                    // Range check only runs when both ends hold real values; "-" means blank. A
                    // "100+" lower bound skips the check, because int.Parse would throw on it. A
                    // "100+" upper bound cannot occur: the upper list (AgeToList) ends at "99".
                    if (!_ViewModel.SearchItem.AgeFromItem.Equals("100+") && int.Parse(_ViewModel.SearchItem.AgeFromItem) > int.Parse(_ViewModel.SearchItem.AgeToItem))
                    {
                        // Example: from "30" to "20" gives 30 > 20, so the error flag is set and a
                        // message shown, and the return leaves the popup open without filtering.
                        _ViewModel.UIHasError = true;
                        MessageBoxHub.Show(Logic.Common.Properties.Resources.InvalidAgeRangeMessage, string.Empty, MessageLayoutType.Default);
                        return;
                    }
                }
                // Filtering runs before the popup closes, so if FilterFaceRegistered throws, the
                // error is logged and the popup stays open.
                _ViewModel.FilterFaceRegistered();
                _ViewModel.IsOpenPopupAgeFilter = false;
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void OnCheckBoxFilter_Click(object sender, RoutedEventArgs e)
        {
            _ViewModel.FilterFaceRegistered();
        }
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                _ViewModel.FilterFaceRegistered();
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Setting Handled drops the input: "7" passes, while "a" or "7a" is blocked, since
                // one non-digit is enough to match.
                e.Handled = Regex.IsMatch(e.Text, RegexExpression);
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private void OnAgeBlankClick(object sender, RoutedEventArgs e)
        {
            var selectedCheckbox = (CheckBox)sender;
            if (selectedCheckbox != null)
            {
                // Checking Blank sets both ends to "-" and disables them, which also makes
                // buttonAgeFilter_Click skip its range check. Unchecking enables the selectors
                // again but keeps "-" until the user picks values.
                if (selectedCheckbox.IsChecked.Value)
                {
                    _ViewModel.SearchItem.IsActiveAgeToItem = false;
                    _ViewModel.SearchItem.IsActiveAgeFromItem = false;
                    _ViewModel.SearchItem.AgeFromItem = "-";
                    _ViewModel.SearchItem.AgeToItem = "-";
                }
                else
                {
                    _ViewModel.SearchItem.IsActiveAgeToItem = true;
                    _ViewModel.SearchItem.IsActiveAgeFromItem = true;
                }
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!_Dispose)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    MouseLeftButtonDown -= Window_MouseLeftButtonDown;
                    Loaded -= Window_Loaded;
                    StateChanged -= SysnFaceWatchlistView_StateChanged;
                    _ViewModel?.Dispose();
                    _ViewModel = null;
                    // The forced collection and finalizer wait reclaim the released view model
                    // now, so the working-set trim below can hand that memory back to the system.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
                }
                _Dispose = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private async void OnSettingAllItemCanCopy(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.ListFaceRegistered.Count > 0)
                {
                    // Read before dispatching, so the queued action uses the checkbox value from
                    // click time.
                    var isChecked = ((CheckBox)sender).IsChecked.GetValueOrDefault();
                    // Queues the update on the application dispatcher and awaits it, setting
                    // IsSelectToCopy on every listed face to match the checkbox; with an empty
                    // list nothing is queued.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var item in _ViewModel.ListFaceRegistered)
                        {
                            item.IsSelectToCopy = isChecked;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
