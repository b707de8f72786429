/*
 * Drives the past-event alarm results view as the code-behind of a WPF UserControl whose
 * DataContext is a PastEventResultViewModel. The constructor attaches grid, scroll-viewer and
 * filter handlers, and subscribes to static CallBack and DraroDexFactory events; Dispose removes
 * the static ones. Row buttons and context menus feed the view model in several ways: status
 * changes sent to selected alarms, re-search requests through CallBack.ResearchThumbnailCB keyed
 * by the Guid held in Tag, registration windows, playback opening, and CSV or HTML export.
 * Whenever the visible list is rebuilt from ClonedAlarmResults using SelectedStatus,
 * OnUpdateResultSearchContent is raised so the filter section shows the new counts. Layout code
 * sizes the grid from the height left after the search rows and the playback panel, and keeps
 * three timeline scroll viewers in step, asking for more results at their scroll ends.
 */
using DraroDex.Plugins.Logic.Common.Common.Logs;
using CallBack = DraroDex.Plugins.Logic.Common.CallBack;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.Common;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.Models;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views.Controls;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ServiceHub = DraroDex.Plugins.Logic.Common.Common.Utitlity.ServiceHub;
using MessageBoxHub = DraroDex.Plugins.Logic.Common.Common.Utitlity.MessageBoxHub;
using Resources = DraroDex.Plugins.Logic.Common.Properties.Resources;
using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;

namespace DraroDex.Plugins.UI.Common.EventMonitorPlugin.Views
{
    /// <summary>
    /// Interaction logic for PastEventResultControl.xaml
    /// </summary>
    public partial class PastEventResultControl : UserControl, IDisposable
    {
        /// <summary>
        /// Status filter shown as the header of grid column 6. Its DataContext is expected to be a
        /// FilterStatusViewModel, which RefreshFilterStatusControl and FilterAlarmByStatus both
        /// cast to.
        /// </summary>
        public FilterStatusControl FilterStatusControl = new FilterStatusControl();
        /// <summary>
        /// Limit enforced by txtComment_TextChanged: longer text triggers a message and is cut to
        /// this many characters.
        /// </summary>
        private const int CommentMaxLength = 64;
        /// <summary>
        /// Handler shape for OnFaceWatchlistDataChanged, which is raised only through
        /// FaceWatchlistDataChanged.
        /// </summary>
        public delegate void OnFaceWatchlistDataChangedEventHandler(String matchingListId, String serverName);
        /// <summary>
        /// resultCount is the number of rows left after status filtering; totalResultCount is the
        /// view model's TotalResultCount, passed through unchanged.
        /// </summary>
        public delegate void OnUpdateResultSearchContentEventHandler(int resultCount, int totalResultCount);
        public event OnFaceWatchlistDataChangedEventHandler OnFaceWatchlistDataChanged;
        /// <summary>
        /// The constructor subscribes UpdateResultSearchContent here, so every raise also updates
        /// the filter section view model, in addition to any outside subscribers.
        /// </summary>
        public event OnUpdateResultSearchContentEventHandler OnUpdateResultSearchContent;
        /// <summary>
        /// Static, so handlers attached here belong to the type and are shared by every instance of
        /// the control.
        /// </summary>
        public static event Action<System.Drawing.Image> RequestImageEvent;
        private Controls.ImageAnalyticControl _ImageAnalyticControl;

        private bool _IsContinueSearch = false;
        /// <summary>
        /// Using Filter result window control
        /// </summary>
        public PastEventResultControl()
        {
            // Must run before any other line here, because gridAlarmResult, the scroll viewers and
            // the grid columns are created by the XAML load. Touching them earlier would throw a
            // NullReferenceException.
            InitializeComponent();
            // Assumes the XAML grid defines at least seven columns. The seventh column's header is
            // replaced by the filter control, so the status column header doubles as the status
            // filter.
            gridAlarmResult.Columns[6].Header = FilterStatusControl;
            // Selecting or clearing statuses in the header filter calls FilterAlarmByStatus, which
            // rebuilds AlarmResults.
            FilterStatusControl.OnFilterAlarmByStatus += FilterAlarmByStatus;
            // Self-subscription. Raising OnUpdateResultSearchContent anywhere in this class pushes
            // the counts to the filter section view model.
            OnUpdateResultSearchContent += UpdateResultSearchContent;
            // The handlers subscribed here to static CallBack and DraroDexFactory events keep this
            // control alive until Dispose removes them.
            CallBack.OnRefreshFilterStatusControlEvent += RefreshFilterStatusControl;
            // Lets other code ask this control to recompute the grid height, for example after an
            // outside layout change.
            CallBack.PastEventAlarmResultSizeChanged += AlarmResultSizeChanged;
            // The three timeline scroll viewers mirror each other's offsets: row header
            // vertically, column header horizontally, camera body both ways. Each handler also
            // loads more data at its scroll end.
            scrollViewRowHeader.ScrollChanged += scrollViewRowHeader_ScrollChanged;
            scrollViewColumnHeader.ScrollChanged += scrollViewColumnHeader_ScrollChanged;
            scrollViewCam.ScrollChanged += scrollViewCam_ScrollChanged;
            // OnReceiveImage keeps the latest image from this static event in _currentImage.
            DraroDexFactory.RequestImageEvent += OnReceiveImage;
            // The callback hands over a view model, and SetAnalysisInformationEventHandler
            // attaches LoadAnalysisInformationEventHandler to it.
            CallBack.OnhandleLoadAnalysisInformation += SetAnalysisInformationEventHandler;
        }
        /// <summary>
        /// Marks every status in the header filter as selected, leaving already-selected ones
        /// untouched. It is reached through the static CallBack.OnRefreshFilterStatusControlEvent.
        /// </summary>
        private void RefreshFilterStatusControl()
        {
            // Direct cast: a DataContext of another type throws InvalidCastException, and a null
            // one throws NullReferenceException at StatusList.
            var vm = (FilterStatusViewModel)FilterStatusControl.DataContext;
            foreach (var alarmStatus in vm.StatusList)
            {
                // Only entries that are currently cleared are written, so selected entries receive
                // no assignment.
                if (!alarmStatus.IsSelected)
                {
                    alarmStatus.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Forwards the counts to the filter section view model. It runs on every raise of
        /// OnUpdateResultSearchContent.
        /// </summary>
        private void UpdateResultSearchContent(int resultCount, int totalResultCount)
        {
            // Unchecked cast. It only works while DataContext is a PastEventResultViewModel, so
            // raising the event after Dispose has set DataContext to null throws.
            var viewModel = (PastEventResultViewModel)DataContext;
            viewModel._PastEventFilterSectionViewModel.UpdateResultSearchContent(resultCount, totalResultCount);
        }

        /// <summary>
        /// Filter alarm results by the selected status
        /// </summary>
        private void FilterAlarmByStatus()
        {
            // Applies the header filter. It shares the filter view model with the page view model,
            // records the selected status names, and rebuilds the visible list from the full
            // clone.
            var vm = (PastEventResultViewModel)DataContext;
            // Storing the filter view model on the page view model lets the later status actions
            // and CloseDetailAlarmItem_Clicked rebuild the list with the same SelectedStatus.
            vm.FilterStatusModel = (FilterStatusViewModel)FilterStatusControl.DataContext;
            // SelectedStatus holds the Name of each selected entry. For example, entries New,
            // Viewed and Dismissed with only New selected give a one-element list containing New.
            vm.SelectedStatus = ((PastEventResultViewModel)DataContext).FilterStatusModel.StatusList.Where(a => a.IsSelected).Select(a => a.Name).ToList();
            // The source is ClonedAlarmResults, not the current AlarmResults, so clearing a status
            // and selecting it again brings its rows back. Items with IsUnknownStatus are always
            // kept. Example: 10 cloned items, 4 New, 5 Viewed and 1 unknown, with only New
            // selected, give 5 rows.
            vm.AlarmResults = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(vm.ClonedAlarmResults.Where(a => a.IsUnknownStatus || vm.SelectedStatus.Contains(a.Status)));
            // In the example above this raises (5, TotalResultCount), so the shown count follows
            // the filter while the total stays the search total.
            OnUpdateResultSearchContent?.Invoke(vm.AlarmResults.Count, vm.TotalResultCount);
        }
        /// <summary>
        /// Sizes the alarm grid to the space left in GridResult. Available height = GridResult
        /// height − playback panel − row 0 − row 3 (row 3 is skipped when the search button is
        /// centred). The grid's inner ScrollViewer is then given the same height.
        /// </summary>
        public void AlarmResultSizeChanged()
        {
            try
            {
                // Exact type match: a subclass of PastEventResultViewModel is not accepted, and
                // nothing is resized.
                if (DataContext != null && DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    // Row 0 holds the search options and row 3 the extra part that is removed
                    // unless the search button is centred.
                    var actualHeight = GridResult.ActualHeight;
                    var searchOptionActualHeight = GridResult.RowDefinitions[0].ActualHeight;
                    var searchOptionActualHeightToRemove = GridResult.RowDefinitions[3].ActualHeight;
                    // Before the first layout pass ActualHeight is 0, so 55 is used as the row 0
                    // height to avoid oversizing the grid.
                    if (searchOptionActualHeight == 0)
                        searchOptionActualHeight = 55;
                    // With the search button centred, row 3 is not subtracted.
                    if (((PastEventResultViewModel)DataContext).ShowSearchButtonCenter)
                        searchOptionActualHeightToRemove = 0;
                    double playbackPanelHeight = 0;
                    // The playback panel only takes space while IsVisiblePlaybackPanel is true.
                    if (((PastEventResultViewModel)DataContext).IsVisiblePlaybackPanel)
                    {
                        // A panel that was just made visible can still report ActualHeight 0, so
                        // 425 is assumed until it has been measured.
                        playbackPanelHeight =
                            PlaybackPanel.ActualHeight == 0 ? 425 : PlaybackPanel.ActualHeight;
                    }
                    // Example: GridResult 900, row 0 at 55, row 3 at 40, playback at 425 gives 900
                    // − 425 − 55 − 40 = 380. If the parts add up to more than the total, the
                    // negative Height is rejected by WPF with an ArgumentException, which the
                    // catch below logs.
                    gridAlarmResult.Height = actualHeight - playbackPanelHeight - searchOptionActualHeight - searchOptionActualHeightToRemove;
                    // The invalidate and UpdateLayout calls force a synchronous layout pass, so
                    // the template's ScrollViewer exists and reflects the new height before it is
                    // looked up.
                    gridAlarmResult.InvalidateArrange();
                    gridAlarmResult.InvalidateMeasure();
                    gridAlarmResult.InvalidateVisual();
                    gridAlarmResult.UpdateLayout();
                    // The DataGrid's own ScrollViewer from its template. It is null if the
                    // template has not been applied yet, and then only the grid is resized.
                    var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridAlarmResult);
                    if (scrollViewer is not null)
                    {
                        // Matching the inner viewer to the grid height keeps its vertical
                        // scrollbar inside the visible area.
                        scrollViewer.Height = gridAlarmResult.Height;
                        // Refreshes extent and viewport so the scrollbar range matches the new
                        // height straight away.
                        scrollViewer.InvalidateScrollInfo();
                        scrollViewer.InvalidateArrange();
                        scrollViewer.InvalidateMeasure();
                        scrollViewer.InvalidateVisual();
                        scrollViewer.UpdateLayout();
                    }
                }
            }
            catch (Exception exception)
            {
                // Layout errors are logged with the method name and swallowed, so a failed resize
                // never breaks the caller, such as a playback open.
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }
        /// <summary>
        /// Places ExportPopup just below ExportButtonBorder, moves it up when it would run off the
        /// bottom of the screen, and right-aligns it with the button. BorderCommon is then
        /// positioned so it lines up with the button's outline.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            // Forces a layout pass so the placement read next reflects the button's current size
            // and position.
            ExportButtonBorder.InvalidateMeasure();
            ExportButtonBorder.InvalidateArrange();
            ExportButtonBorder.InvalidateVisual();
            ExportButtonBorder.UpdateLayout();
            // Rectangle of the button as returned by Utilities.GetAbsolutePlacement; its Top,
            // Left, Right and Width drive all offsets below.
            var absolutePlacement = Utilities.GetAbsolutePlacement(ExportButtonBorder, true);

            // Popup top = button top + 35 + MinHeight. For example, top 200 and MinHeight 30 give
            // 265.
            var verticalOffset = absolutePlacement.Top + 35 + ExportButtonBorder.MinHeight;

            // Screen bounds come from the screen holding the main window, so the overflow test
            // below is per monitor.
            var screen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            // Space left under the popup. It is negative when the popup would cross the bottom
            // edge.
            var logout = screen.Bounds.Height - verticalOffset - ExportPopup.ActualHeight;
            // On overflow the popup is moved up by that amount. Example: screen height 1080,
            // offset 900, popup height 300: 1200 > 1080, logout = 1080 − 900 − 300 = −120, new
            // offset 780. The test uses Height while the shift uses ActualHeight.
            ExportPopup.VerticalOffset = verticalOffset + ExportPopup.Height > screen.Bounds.Height ? verticalOffset + logout : verticalOffset;
            // The popup's right edge is aligned with the button's right edge.
            ExportPopup.HorizontalOffset = absolutePlacement.Right - ExportPopup.Width;

            // BorderCommon is inset by this many pixels on each side, so its width is the button
            // width minus 4.
            var borderMarginRightRect = 2;
            // Without a shift this equals the button's MinHeight, for example 30. With the 120
            // pixel shift above it becomes −90, so the border stays level with the button.
            int borderMarginTop = (int)(ExportPopup.VerticalOffset - absolutePlacement.Top - 35);
            // Horizontal distance from the popup's left edge to the button, plus the 2 pixel
            // inset.
            int borderMarginLeft = (int)(absolutePlacement.Left - ExportPopup.HorizontalOffset + borderMarginRightRect);
            BorderCommon.Margin = new Thickness(borderMarginLeft, borderMarginTop, 0, 0);
            BorderCommon.Width = absolutePlacement.Width - (borderMarginRightRect * 2); ;
        }
        /// <summary>
        /// The popup is positioned before IsOpen is set, so it opens in its final place.
        /// </summary>
        private void ExportResults_Click(object sender, RoutedEventArgs e)
        {
            DrawingRectangleBorder();
            ExportPopup.IsOpen = true;
        }

        /// <summary>
        /// Exports the currently shown rows to a CSV file chosen by the user.
        /// </summary>
        private async void ExportCSV_Click(object sender, RoutedEventArgs e)
        {
            // The popup is closed first so it does not sit over the save dialog.
            ExportPopup.IsOpen = false;

            // WinForms save dialog. The default file name carries a yyyyMMddHHmmss stamp of the
            // local time, and RestoreDirectory restores the process working directory after the
            // dialog closes.
            var fileDialog = new System.Windows.Forms.SaveFileDialog
            {
                RestoreDirectory = true,
                Filter = "CSV|*.csv",
                FileName = $"PastEvent_{DateTime.Now:yyyyMMddHHmmss}.csv"
            };

            // Cancel leaves everything as it was.
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var pastEventViewModel = (PastEventResultViewModel)DataContext;
                // Passes AlarmResults, the status-filtered list, not ClonedAlarmResults, so the
                // file holds only what the grid shows.
                await pastEventViewModel.ExportCSV(fileDialog.FileName, pastEventViewModel.AlarmResults);
            }
        }

        /// <summary>
        /// HTML export. Unlike CSV, no list is passed, so the view model decides what to write.
        /// </summary>
        private void ExportHtml_Click(object sender, RoutedEventArgs e)
        {
            ExportPopup.IsOpen = false;

            var fileDialog = new System.Windows.Forms.SaveFileDialog
            {
                RestoreDirectory = true,
                Filter = "HTML|*.html",
                FileName = $"PastEvent_{DateTime.Now:yyyyMMddHHmmss}.html"
            };

            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PastEventResultViewModel viewModel = (PastEventResultViewModel)DataContext;
                // Called without await from a synchronous handler.
                viewModel.ExportHtml(fileDialog.FileName);
            }
        }

        /// <summary>
        /// Public relay: other code calls this, and it raises OnFaceWatchlistDataChanged with the
        /// same arguments. It does nothing when there are no subscribers.
        /// </summary>
        public void FaceWatchlistDataChanged(String matchingListId, String serverName)
        {
            OnFaceWatchlistDataChanged?.Invoke(matchingListId, serverName);
        }

        /// <summary>
        /// Context-menu action that sets every selected alarm whose Status is not already New to
        /// "unchecked", one at a time. The list is then refiltered if New is hidden by the status
        /// filter.
        /// </summary>
        private async void New_Click(object sender, RoutedEventArgs e)
        {
            // Read outside the try so the finally block can reset the same view model. A
            // DataContext of another type throws here, before the try.
            var viewModel = (PastEventResultViewModel)DataContext;
            try
            {
                // Only acts when the click came from a MenuItem bound to a row. The finally block
                // still runs on every path, clearing the selection and re-enabling the grid.
                if (e.OriginalSource is MenuItem mnuItem && mnuItem.DataContext != null)
                {
                    // Maximum number of alarms one update may touch, read from settings. A larger
                    // selection only shows the formatted limit message.
                    var maxAlarmSelect = Logic.Common.Utilities.GetMaxAlarmSelectToUpdate();
                    if (gridAlarmResult.SelectedItems.Count > maxAlarmSelect)
                    {
                        MessageBoxHub.ShowBasicDialog(string.Format(Logic.Common.Properties.Resources.LimitAlarmSelectMessage, maxAlarmSelect), String.Empty, MessageLayoutType.Ok, null, true);
                        // The return is inside the try, so the finally block still clears the
                        // selection and restores the flags.
                        return;
                    }

                    // The loading flag is on, IsAlarmUpdateInProgress is off and the grid is
                    // disabled for the whole loop. The selection cannot change while SelectedItems
                    // is enumerated across the awaits.
                    viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;
                    viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = false;
                    gridAlarmResult.IsEnabled = false;

                    // Each selected row is cast to AlarmItemViewModel. Unknown-status rows cannot
                    // be here, because gridAlarmResult_SelectionChanged removes them from the
                    // selection.
                    foreach (AlarmItemViewModel alarmItem in gridAlarmResult.SelectedItems)
                    {
                        // Rows already in the New state are skipped, so they cause neither an
                        // update nor a delay.
                        if (alarmItem is not null && !Logic.Common.Properties.Resources.AlarmStatusNew.Equals(alarmItem.Status))
                        {
                            // "unchecked" is the value this view sends for the New status.
                            alarmItem.UpdateAlarm("unchecked");
                            // 200 ms pause after each update. For example, 5 rows needing a change
                            // take about one second.
                            await Task.Delay(200);
                        }
                    }

                    // When New is not among the filtered statuses, the updated rows no longer
                    // match the filter. The list is rebuilt from ClonedAlarmResults using each
                    // item's current Status. A null SelectedStatus means no header filter has been
                    // applied, and the list is kept.
                    if (viewModel.SelectedStatus is not null && !viewModel.SelectedStatus.Contains(Logic.Common.Properties.Resources.AlarmStatusNew))
                    {
                        viewModel.AlarmResults = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(viewModel.ClonedAlarmResults.Where(a => a.IsUnknownStatus || viewModel.SelectedStatus.Contains(a.Status)));
                        OnUpdateResultSearchContent?.Invoke(viewModel.AlarmResults.Count, viewModel.TotalResultCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with their message only and not rethrown.
                WriteLogFile.LogError(ex.Message);
            }
            finally
            {
                // Always runs: clears the loading flag, sets IsAlarmUpdateInProgress back to true,
                // deselects all rows (SelectedIndex −1) and re-enables the grid.
                viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = false;
                viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = true;
                gridAlarmResult.SelectedIndex = -1;
                gridAlarmResult.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same sequence as New_Click, but it targets the Viewed status and sends "viewed" for each
        /// selected row not already Viewed.
        /// </summary>
        private async void Viewed_Click(object sender, RoutedEventArgs e)
        {
            // Read outside the try so the finally block can always restore this view model's
            // flags.
            var viewModel = (PastEventResultViewModel)DataContext;
            try
            {
                if (e.OriginalSource is MenuItem mnuItem && mnuItem.DataContext != null)
                {
                    // The same settings limit as the other status actions. Exceeding it shows the
                    // message and changes nothing.
                    var maxAlarmSelect = Logic.Common.Utilities.GetMaxAlarmSelectToUpdate();
                    if (gridAlarmResult.SelectedItems.Count > maxAlarmSelect)
                    {
                        MessageBoxHub.ShowBasicDialog(string.Format(Logic.Common.Properties.Resources.LimitAlarmSelectMessage, maxAlarmSelect), String.Empty, MessageLayoutType.Ok, null, true);
                        return;
                    }

                    // Blocks the grid and marks loading for the sequential updates below.
                    viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;
                    viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = false;
                    gridAlarmResult.IsEnabled = false;

                    foreach (AlarmItemViewModel alarmItem in gridAlarmResult.SelectedItems)
                    {
                        // Rows whose Status already equals the Viewed resource are skipped.
                        if (alarmItem is not null && !Logic.Common.Properties.Resources.Viewed.Equals(alarmItem.Status))
                        {
                            // Each update is followed by a 200 ms pause, so the requests go out
                            // one after another.
                            alarmItem.UpdateAlarm("viewed");
                            await Task.Delay(200);
                        }
                    }

                    // Rebuilds only when Viewed is not among the filtered statuses, removing rows
                    // that just became Viewed.
                    if (viewModel.SelectedStatus is not null && !viewModel.SelectedStatus.Contains(Logic.Common.Properties.Resources.Viewed))
                    {
                        viewModel.AlarmResults = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(viewModel.ClonedAlarmResults.Where(a => a.IsUnknownStatus || viewModel.SelectedStatus.Contains(a.Status)));
                        OnUpdateResultSearchContent?.Invoke(viewModel.AlarmResults.Count, viewModel.TotalResultCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The finally block still unlocks the grid.
                WriteLogFile.LogError(ex.Message);
            }
            finally
            {
                // Restores the loading flags, clears the selection and re-enables the grid,
                // whatever path was taken.
                viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = false;
                viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = true;
                gridAlarmResult.SelectedIndex = -1;
                gridAlarmResult.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same sequence as New_Click for the Dismissed status. Dismissed is sent to UpdateAlarm as
        /// "checked".
        /// </summary>
        private async void Dismissed_Click(object sender, RoutedEventArgs e)
        {
            // Taken before the try so the finally block can reach it.
            var viewModel = (PastEventResultViewModel)DataContext;
            try
            {
                if (e.OriginalSource is MenuItem mnuItem && mnuItem.DataContext != null)
                {
                    // Selections over the configured maximum are refused with the limit message.
                    var maxAlarmSelect = Logic.Common.Utilities.GetMaxAlarmSelectToUpdate();
                    if (gridAlarmResult.SelectedItems.Count > maxAlarmSelect)
                    {
                        MessageBoxHub.ShowBasicDialog(string.Format(Logic.Common.Properties.Resources.LimitAlarmSelectMessage, maxAlarmSelect), String.Empty, MessageLayoutType.Ok, null, true);
                        return;
                    }

                    // The loading flag is on and the grid disabled until the finally block.
                    viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;
                    viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = false;
                    gridAlarmResult.IsEnabled = false;

                    foreach (AlarmItemViewModel alarmItem in gridAlarmResult.SelectedItems)
                    {
                        // Rows already Dismissed are skipped and get no delay.
                        if (alarmItem is not null && !Logic.Common.Properties.Resources.Dismissed.Equals(alarmItem.Status))
                        {
                            // "checked" is the value this view sends for the Dismissed status.
                            alarmItem.UpdateAlarm("checked");
                            await Task.Delay(200);
                        }
                    }

                    // Rebuilds the visible list when Dismissed rows are filtered out.
                    if (viewModel.SelectedStatus is not null && !viewModel.SelectedStatus.Contains(Logic.Common.Properties.Resources.Dismissed))
                    {
                        viewModel.AlarmResults = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(viewModel.ClonedAlarmResults.Where(a => a.IsUnknownStatus || viewModel.SelectedStatus.Contains(a.Status)));
                        OnUpdateResultSearchContent?.Invoke(viewModel.AlarmResults.Count, viewModel.TotalResultCount);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not shown to the user.
                WriteLogFile.LogError(ex.Message);
            }
            finally
            {
                // Clears the selection and re-enables the grid on every path.
                viewModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = false;
                viewModel._PastEventFilterSectionViewModel.IsAlarmUpdateInProgress = true;
                gridAlarmResult.SelectedIndex = -1;
                gridAlarmResult.IsEnabled = true;
            }
        }

        /// <summary>
        /// Keeps rows with IsUnknownStatus out of the selection, so the status actions and the
        /// context-menu selection count never include them.
        /// </summary>
        private void gridAlarmResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // An empty or missing selection needs no work.
                if (gridAlarmResult.SelectedItems != null
                && gridAlarmResult.SelectedItems.Count > 0)
                {
                    // Delete item SelectedItems if UnknowStatus is item status.
                    foreach (AlarmItemViewModel alar in gridAlarmResult.SelectedItems)
                    {
                        // Null entries are passed over, and only unknown-status rows are removed
                        // from the selection.
                        if (alar != null && alar.IsUnknownStatus)
                        {
                            gridAlarmResult.SelectedItems.Remove(alar);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged with the message only.
                WriteLogFile.LogError(ex.Message);
            }

        }

        /// <summary>
        /// Opens the licence plate edit window prefilled from an alarm. A MenuItem sender first
        /// makes its row the AlarmItemSelected; a Button sender uses the AlarmItemSelected already
        /// set.
        /// </summary>
        private void LPRRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an exact PastEventResultViewModel is handled; otherwise the click does
                // nothing.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewmodel = (PastEventResultViewModel)this.DataContext;
                    var sourceType = Utilities.GetObjectType(sender);

                    // Any other source type leaves AlarmItemSelected unchanged.
                    switch (sourceType)
                    {
                        case ObjectType.Button:
                            break;
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            viewmodel.AlarmItemSelected = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                    }

                    var alarmItemSelected = viewmodel.AlarmItemSelected;
                    // With no alarm selected, no window is opened.
                    if (alarmItemSelected == null)
                    {
                        return;
                    }

                    // AI servers that support LPR are passed to the plate list view model.
                    var lstAISupport = viewmodel.GetMultiAIServerSupport(SystemType.LPR);
                    var viewmode = new LicensePlateListViewModel(lstAISupport);
                    // A fresh item marked as coming from a past-event preview. Its plate starts
                    // from the alarm's PlateNumber.
                    viewmode.LicensePlateItemSelected = new Logic.Common.Models.Class.LicensePlateItem();
                    viewmode.LicensePlateItemSelected.ModifiedTextType = ModifiedType.FromPreviewPastEvent.ToString();
                    viewmode.LicensePlateItemSelected.LicensePlateNumber = alarmItemSelected.PlateNumber;

                    // When the thumbnail response carries a plate object, its PlateNumber replaces
                    // the value from the alarm.
                    if (
                        alarmItemSelected.ThumbnailResponseData is not null
                        && alarmItemSelected.ThumbnailResponseData.ResultBody is not null
                        && alarmItemSelected.ThumbnailResponseData.ResultBody.LicensePlateNumber is not null
                        )
                    {
                        var thumbnailResponseBodyDetail = alarmItemSelected.ThumbnailResponseData.ResultBody;
                        viewmode.LicensePlateItemSelected.LicensePlateNumber = thumbnailResponseBodyDetail.LicensePlateNumber.PlateNumber;
                        // The detection image is copied only when the owner field is shown and the
                        // Base64 string is not empty.
                        if (viewmode.IsVisibleOwner && !string.IsNullOrEmpty(alarmItemSelected.Base64Detection))
                        {
                            viewmode.LicensePlateItemSelected.Image = alarmItemSelected.Base64Detection;
                        }
                        // The country is matched case-insensitively against each entry's
                        // ValueText. When nothing matches, FirstOrDefault gives null and no
                        // country is selected.
                        if (viewmode.IsVisibleCountry && thumbnailResponseBodyDetail.LicensePlateCountry is not null && !string.IsNullOrEmpty(thumbnailResponseBodyDetail.LicensePlateCountry.CountryCode))
                        {
                            viewmode.SelectedCountry = viewmode.Countries.FirstOrDefault(x => x.ValueText.ToLower().Equals(thumbnailResponseBodyDetail.LicensePlateCountry.CountryCode.ToLower()));
                            // A state is considered only when the response carries a non-empty
                            // State value.
                            if (thumbnailResponseBodyDetail.LicensePlateState is not null && !string.IsNullOrEmpty(thumbnailResponseBodyDetail.LicensePlateState.State))
                            {
                                // States are set only for country codes listed in
                                // CountryCodeSupport. The code is lowercased before the
                                // comparison, so list entries match only in lowercase.
                                if (Logic.Common.AppConstant.CountryCodeSupport.Any(x => x.Equals(thumbnailResponseBodyDetail.LicensePlateCountry.CountryCode.ToLower())))
                                {
                                    // The state is matched by exact, case-sensitive DisplayText.
                                    // No match leaves SelectedState null.
                                    viewmode.SelectedState = viewmode.States.FirstOrDefault(x => x.DisplayText.Equals(thumbnailResponseBodyDetail.LicensePlateState.State));
                                }
                            }
                        }
                    }

                    // The AI server is preselected from the alarm's camera, and the flags mark
                    // this as the list-screen variant rather than a popup.
                    viewmode.AIServerSelectedItem = alarmItemSelected.CameraInfo.AIServerName;
                    viewmode.IsNotPopup = false;
                    viewmode.IsLicensePlateListScreen = true;
                    ServiceHub.ShowLicensePlateEditWindow(viewmode);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the method name; no window is shown.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Passes the wheel to the grid's inner ScrollViewer when the outer viewer cannot move
        /// further in the wheel's direction, or cannot scroll at all.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewerDataGrid = (ScrollViewer)sender;
            ScrollViewer dataGridBodyScrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridAlarmResult);
            // The outer viewer is scrollable only when its content is taller than the viewport.
            bool isScrollableY = scrollViewerDataGrid.ExtentHeight > scrollViewerDataGrid.ViewportHeight;
            // A negative Delta means the wheel turned towards the user, which scrolls down.
            bool canScrollDown = e.Delta < 0;
            // At the bottom while scrolling down.
            bool isScrollAtBottom = (scrollViewerDataGrid.VerticalOffset >= (scrollViewerDataGrid.ExtentHeight - scrollViewerDataGrid.ViewportHeight)) && canScrollDown;
            // At the top while scrolling up.
            bool isScrollUpAtTopRow = (scrollViewerDataGrid.VerticalOffset == 0) && !canScrollDown;
            if (isScrollAtBottom || isScrollUpAtTopRow || !isScrollableY)
            {
                // New inner offset = inner offset + outer offset − Delta. Example: inner 300,
                // outer 0, Delta −120 gives 420. The event is not marked handled.
                dataGridBodyScrollViewer.ScrollToVerticalOffset(dataGridBodyScrollViewer.VerticalOffset + (scrollViewerDataGrid.VerticalOffset) - e.Delta);
            }
        }

        /// <summary>
        /// Copies CameraSearchModel into CameraSearch and asks DraroDexFactory for the image of the
        /// selected alarm.
        /// </summary>
        private void AnalysisImageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(PastEventResultViewModel))
                {

                    var viewmodel = (PastEventResultViewModel)DataContext;
                    viewmodel.CameraSearch = viewmodel.CameraSearchModel;
                    // AlarmItemSelected must already be set, for example by a registration or
                    // vehicle handler, or by ContextMenu_ContextMenuOpening for vehicles.
                    var alarmItemSelected = (AlarmItemViewModel)viewmodel.AlarmItemSelected;
                    DraroDexFactory.CallGetImageByCamera(alarmItemSelected);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Switches between thumbnail and timeline display and reruns the search in the new mode.
        /// </summary>
        private async void ComboBoxModeDisplayItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is not PastEventResultViewModel vm) return;
            // While IsChangeDisplayMode is set, selection changes here do nothing, so changes made
            // under that flag do not start a search.
            if (vm.IsChangeDisplayMode) return;
            // Index 0 maps to Thumbnail and index 1 to Timeline. Any other index keeps the current
            // type.
            if (ComboBoxModeDisplayItem.SelectedIndex == 0)
            {
                vm.ModeDisplayItemSelected.ModeDisplayType = ModeDisplayType.Thumbnail;
            }
            if (ComboBoxModeDisplayItem.SelectedIndex == 1)
            {
                vm.ModeDisplayItemSelected.ModeDisplayType = ModeDisplayType.Timeline;
            }
            // Export is allowed only in the mode of the first list entry, and only when
            // ResultCount > 0.
            vm.AllowExport = vm.ModeDisplayItemSelected.ModeDisplayType == vm.ListModeDisplayItems[0].ModeDisplayType && vm.ResultCount > 0;
            // The search runs again so the results match the chosen mode.
            await vm.SearchAlarmBySearchButton();
        }


        /// <summary>
        /// Opens playback for a timeline item. The button's Tag is expected to be an object array:
        /// the event DateTime first, then the AICameraInfo.
        /// </summary>
        private void OpenAlarmAtTimeline(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    AlarmItemViewModel itemPlayback = null;
                    var vm = (PastEventResultViewModel)DataContext;
                    var button = sender as Button;

                    // A button without a Tag is ignored.
                    if (button is not null && button.Tag != null)
                    {
                        var tagCoupleValue = button.Tag as object[];
                        if (tagCoupleValue != null && tagCoupleValue.Length >= 1)
                        {
                            // Unboxing cast: the first element must be a DateTime.
                            var currentDate = (DateTime)tagCoupleValue[0];
                            // A second element of another type counts as no camera, and the method
                            // returns.
                            var cameraInfo = tagCoupleValue[1] is AICameraInfo t ? t : null;
                            if (cameraInfo is null) return;
                            // The camera row is found by CameraName, and the first match wins.
                            var eventTimeList = vm.ListAlarmModelResult.FirstOrDefault(x => x.Camera.CameraName == cameraInfo.CameraName);
                            // The alarm is picked by exact DateItem equality with the tag's date.
                            itemPlayback = eventTimeList.ListAlarm.FirstOrDefault(x => x.DateItem == currentDate);
                            if (itemPlayback is not null)
                            {
                                // When UsePlaybacktimeConfig is off, playback starts at the event
                                // itself.
                                var startPlaybackTime = DraroDexFactory.CurrentUser.StartPlaybackTime;
                                if (!Logic.Common.Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig)
                                {
                                    startPlaybackTime = 0;
                                }
                                // Playback starts StartPlaybackTime seconds before the event,
                                // computed in server time and then converted to UTC. Example:
                                // event at 10:00:30 server time with a 10 second setting plays
                                // from 10:00:20, in UTC.
                                var originalUTCTime = itemPlayback.DateItem.AddSeconds(startPlaybackTime * -1).ConvertServerTimeToUTCTime();

                                // CameraID is left-padded with '0' to 32 characters; for example
                                // "1A" becomes 30 zeros followed by "1A". Longer IDs are kept
                                // unchanged.
                                var mediaInfo = new Logic.Common.Models.MediaInfo()
                                {
                                    CameraID = itemPlayback.CameraInfo.CameraID.PadLeft(32, '0'),
                                    CameraIP = itemPlayback.CameraInfo.CameraIP,
                                    PlayDate = originalUTCTime,
                                    ItemDate = itemPlayback.DateItem.ConvertServerTimeToUTCTime(),
                                    ThumbnailImage = itemPlayback.BitmapDetection
                                };
                                // The event time is logged in local, server and UTC form at debug
                                // level.
                                var dateItem = itemPlayback.DateItem.ConvertServerTimeToUTCTime();
                                var utcTime = dateItem.ConvertUTCTimeToLocalTime();
                                var utcToServerTime = dateItem.ConvertUTCTimeToServerTime();
                                var timeLog = $"Local time :{utcTime} & Server time {utcToServerTime} & Utc time : {dateItem}";
                                Logic.Common.Common.Logs.Logger.WriteDebug(timeLog);
                                // MediaInfo must be set before OpenPlaybackCB, and the video
                                // element is taken from MediaElement only afterwards.
                                DraroDex.Plugins.Logic.Common.Common.Utitlity.DraroDexFactory.MediaInfo = mediaInfo;
                                DraroDex.Plugins.Logic.Common.Common.Utitlity.DraroDexFactory.OpenPlaybackCB();
                                UIElement videoElement = null;
                                // If MediaElement yields nothing, videoElement stays null. The
                                // detail close on the next line runs before the new element is
                                // attached.
                                DraroDex.Plugins.Logic.Common.Common.Utitlity.DraroDexFactory.MediaElement.TryDequeue(out videoElement);
                                ((PastEventResultViewModel)DataContext).CloseDetailAlarmItem(false);
                                // The item owns the dequeued video element for its detail view.
                                itemPlayback.VideoWorkspaceItem = videoElement;

                                // Falls back to the OCRCodeTitle resource when the user has no OCR
                                // display name.
                                var ocrCodeDisplayName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ?
                                    Logic.Common.Properties.Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
                                itemPlayback.OCRTitleDisplay = string.Format(Logic.Common.Properties.Resources.RegisterOCRTitle, ocrCodeDisplayName);
                                itemPlayback.DisplayTextResearchOCR = string.Format(Logic.Common.Properties.Resources.DisplayTextResearchOCR, ocrCodeDisplayName);

                                // The panel is bound to the item before OpenDetailAlarmItem and
                                // before the panel is shown.
                                PlaybackPanel.DataContext = itemPlayback;
                                ((PastEventResultViewModel)DataContext).OpenDetailAlarmItem(itemPlayback, EventMonitorTabSelected.History, gridAlarmResult, PlaybackPanel);
                                ((PastEventResultViewModel)DataContext).IsVisiblePlaybackPanel = true;
                                // Showing the panel changes the available height, so the grid is
                                // resized. The 425 fallback covers a panel that has not been
                                // measured yet.
                                AlarmResultSizeChanged();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Camera body viewer. At the right end it nudges further and requests more results, then
        /// copies its offsets to the row header (vertical) and column header (horizontal).
        /// </summary>
        private async void scrollViewCam_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Changes to extent or viewport only are ignored. Mirrored offsets that are already
            // equal produce zero change, which keeps the viewers from looping.
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is null) return;
            // scroll right
            if (scrollViewer.HorizontalOffset == scrollViewer.ScrollableWidth && e.HorizontalChange > 0)
            {
                // Pushes 100 past the end and awaits SearchAlarmByScrollChanged, so new columns
                // load.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 100);
                // Unchecked cast; DataContext must still be the page view model.
                var vm = (PastEventResultViewModel)DataContext;
                await vm._PastEventFilterSectionViewModel.SearchAlarmByScrollChanged(gridAlarmResult);
            }
            // scroll down
            scrollViewRowHeader.ScrollToVerticalOffset(e.VerticalOffset);
            // scroll left to right
            scrollViewColumnHeader.ScrollToHorizontalOffset(e.HorizontalOffset);
            // Marked handled so outer ScrollViewers do not react to this change.
            e.Handled = true;
        }
        /// <summary>
        /// Row header viewer. At the bottom while scrolling down it requests more rows, then
        /// mirrors its vertical offset to the camera body.
        /// </summary>
        private async void scrollViewRowHeader_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only real offset changes are processed.
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is null) return;
            // scroll down
            if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight && e.VerticalChange > 0)
            {
                // Pushes 100 past the bottom and awaits the extra search.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 100);
                var vm = (PastEventResultViewModel)DataContext;
                await vm._PastEventFilterSectionViewModel.SearchAlarmByScrollChanged(gridAlarmResult);
            }
            // Vertical offset only; the row header has no horizontal role.
            scrollViewCam.ScrollToVerticalOffset(e.VerticalOffset);
            // Stops the change from bubbling further.
            e.Handled = true;
        }
        /// <summary>
        /// Column header viewer. At the right end it requests more results, then mirrors its
        /// horizontal offset to the camera body.
        /// </summary>
        private void scrollViewColumnHeader_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Ignores events without an offset change.
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is null) return;
            // scroll right
            if (scrollViewer.HorizontalOffset == scrollViewer.ScrollableWidth && e.HorizontalChange > 0)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 100);
                var vm = (PastEventResultViewModel)DataContext;
                // Called without await, so the offset copy below runs at once while the search
                // continues.
                vm._PastEventFilterSectionViewModel.SearchAlarmByScrollChanged(gridAlarmResult);
            }
            // horizontal scroll down
            scrollViewCam.ScrollToHorizontalOffset(e.HorizontalOffset);
            // Handled to stop bubbling.
            e.Handled = true;
        }
        /// <summary>
        /// Scrolls the timeline list by the full wheel Delta: Delta −120 moves down 120 pixels.
        /// Handled stops the inner controls from scrolling as well.
        /// </summary>
        private void ListResultTimeline_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        /// <summary>
        /// show registration ocr window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OCRRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            // Same flow as LPRRegistrationButton_Click, but it fills an OCR code item with the
            // plate text only; there is no image, country or state.
            try
            {
                // Only an exact PastEventResultViewModel is handled.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewmodel = (PastEventResultViewModel)this.DataContext;
                    var sourceType = Utilities.GetObjectType(sender);

                    // A MenuItem sender makes its row the selected alarm; a Button sender relies
                    // on AlarmItemSelected already being set.
                    switch (sourceType)
                    {
                        case ObjectType.Button:
                            break;
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            viewmodel.AlarmItemSelected = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                    }

                    var alarmItemSelected = viewmodel.AlarmItemSelected;
                    // No selected alarm means no window.
                    if (alarmItemSelected == null)
                    {
                        return;
                    }

                    // AI servers that support OCR are offered.
                    var lstAISupport = viewmodel.GetMultiAIServerSupport(SystemType.OCR);
                    var viewmode = new OCRCodeListViewModel(lstAISupport)
                    {
                        OCRCodeItemSelected = new Logic.Common.Models.Class.LicensePlateItem()
                    };
                    viewmode.OCRCodeItemSelected.ModifiedTextType = ModifiedType.FromPreviewPastEvent.ToString();
                    // The alarm's PlateNumber is the starting value, replaced by the thumbnail's
                    // plate when one exists.
                    viewmode.OCRCodeItemSelected.LicensePlateNumber = alarmItemSelected.PlateNumber;

                    if (
                        alarmItemSelected.ThumbnailResponseData is not null
                        && alarmItemSelected.ThumbnailResponseData.ResultBody is not null
                        && alarmItemSelected.ThumbnailResponseData.ResultBody.LicensePlateNumber is not null
                        )
                    {
                        var thumbnailResponseBodyDetail = alarmItemSelected.ThumbnailResponseData.ResultBody;
                        viewmode.OCRCodeItemSelected.LicensePlateNumber = thumbnailResponseBodyDetail.LicensePlateNumber.PlateNumber;
                    }

                    // The AI server is preselected from the camera, and the window opens in
                    // list-screen mode, not as a popup.
                    viewmode.AIServerSelectedItem = alarmItemSelected.CameraInfo.AIServerName;
                    viewmode.IsNotPopup = false;
                    viewmode.IsOCRCodeListScreen = true;
                    ServiceHub.ShowOCRCodeEditWindow(viewmode);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged; no window is shown.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Opens the container code edit window prefilled from an alarm, with the same sender
        /// handling as the other registration buttons.
        /// </summary>
        private void ContainerRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewmodel = (PastEventResultViewModel)this.DataContext;
                    var sourceType = Utilities.GetObjectType(sender);
                    // A MenuItem sender sets AlarmItemSelected from its row; a Button sender uses
                    // the existing one.
                    switch (sourceType)
                    {
                        case ObjectType.Button:
                            break;
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            viewmodel.AlarmItemSelected = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                    }
                    var itemSelected = viewmodel.AlarmItemSelected;
                    // Nothing opens without a selected alarm.
                    if (itemSelected == null)
                    {
                        return;
                    }
                    // AI servers that support containers are offered.
                    var lstAISupport = viewmodel.GetMultiAIServerSupport(SystemType.Container);
                    var viewmode = new ContainerCodeListViewModel(lstAISupport)
                    {
                        ContainerCodeItemSelected = new Logic.Common.Models.Class.LicensePlateItem()
                    };
                    viewmode.ContainerCodeItemSelected.ModifiedTextType = ModifiedType.FromPreviewPastEvent.ToString();
                    // The plate from the alarm is the fallback when the thumbnail has no plate
                    // object.
                    viewmode.ContainerCodeItemSelected.LicensePlateNumber = itemSelected.PlateNumber;
                    if (
                        itemSelected.ThumbnailResponseData is not null
                        && itemSelected.ThumbnailResponseData.ResultBody is not null
                        )
                    {
                        var thumbnailResponseBodyDetail = itemSelected.ThumbnailResponseData.ResultBody;
                        // Country, owner city, owner company and size code are copied only when
                        // the response also has a plate object.
                        if (itemSelected.ThumbnailResponseData.ResultBody.LicensePlateNumber is not null)
                        {
                            viewmode.ContainerCodeItemSelected.LicensePlateNumber = thumbnailResponseBodyDetail.LicensePlateNumber.PlateNumber;
                            // The country is looked up by exact CountryCode in the list from
                            // GetCountriesExceptADR. No match leaves CountryName unset.
                            var selectedCountry = ContainerMapHelper.GetCountriesExceptADR().Where(x => x.CountryCode == itemSelected.ThumbnailResponseData.ResultBody.CountryCode).FirstOrDefault();
                            if (selectedCountry is not null)
                            {
                                viewmode.ContainerCodeItemSelected.CountryName = selectedCountry.DisplayText;
                            }
                            viewmode.ContainerCodeItemSelected.OwnerCity = itemSelected.ThumbnailResponseData.ResultBody.OwnerCity;
                            viewmode.ContainerCodeItemSelected.OwnerCompany = itemSelected.ThumbnailResponseData.ResultBody.OwnerCompany;
                            viewmode.ContainerCodeItemSelected.SizeCode = itemSelected.ThumbnailResponseData.ResultBody.SizeCode;
                        }
                    }
                    // The AI server is preselected, and IsContainerListScreen is a Visibility
                    // value here, not a bool.
                    viewmode.AIServerSelectedItem = itemSelected.CameraInfo.AIServerName;
                    viewmode.IsNotPopup = false;
                    viewmode.IsContainerListScreen = Visibility.Visible;
                    ServiceHub.ShowContainerCodeEditWindow(viewmode);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged; no window is shown.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Opens playback when the press lands on a Border named "PlayIcon" in a result row. It is
        /// a Preview handler, so it runs before the list's own handling, and it does not mark the
        /// event handled.
        /// </summary>
        private void ListAlarmResult_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                AlarmItemViewModel item = null;
                // Exact type test: only a Border itself qualifies, not a subclass.
                if (e.OriginalSource.GetType().Equals(typeof(Border)))
                {
                    if (((Border)e.OriginalSource).Name.Equals("PlayIcon"))
                    {
                        Border playIcon = (Border)e.OriginalSource;
                        if (playIcon is not null)
                        {
                            // The row's AlarmItemViewModel comes from the icon's DataContext.
                            item = (AlarmItemViewModel)playIcon.DataContext;
                        }
                    }
                }

                if (item is not null)
                {
                    ((PastEventResultViewModel)DataContext).CloseDetailAlarmItem(false);
                    // Same timing rule as OpenAlarmAtTimeline: subtract StartPlaybackTime seconds,
                    // or 0 when the setting is off, then convert to UTC.
                    var startPlaybackTime = DraroDexFactory.CurrentUser.StartPlaybackTime;
                    if (!Logic.Common.Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig)
                    {
                        startPlaybackTime = 0;
                    }
                    var originalUTCTime = item.DateItem.AddSeconds(startPlaybackTime * -1).ConvertServerTimeToUTCTime();
                    // CameraID is padded to 32 characters with '0'. PlayDate is the shifted start
                    // and ItemDate the event time in UTC.
                    Logic.Common.Models.MediaInfo mediaInfo = new Logic.Common.Models.MediaInfo()
                    {
                        CameraID = item.CameraInfo.CameraID.PadLeft(32, '0'),
                        CameraIP = item.CameraInfo.CameraIP,
                        PlayDate = originalUTCTime,
                        ItemDate = item.DateItem.ConvertServerTimeToUTCTime(),
                        ThumbnailImage = item.BitmapDetection
                    };
                    // Event time is logged as local, server and UTC at debug level.
                    var dateItem = item.DateItem.ConvertServerTimeToUTCTime();
                    var utcTime = dateItem.ConvertUTCTimeToLocalTime();
                    var utcToServerTime = dateItem.ConvertUTCTimeToServerTime();
                    var timeLog = $"Local time :{utcTime} & Server time {utcToServerTime} & Utc time : {dateItem}";
                    Logic.Common.Common.Logs.Logger.WriteDebug(timeLog);
                    // MediaInfo is set before OpenPlaybackCB. Here the previous detail was closed
                    // before MediaInfo was built, not after the dequeue as in OpenAlarmAtTimeline.
                    DraroDexFactory.MediaInfo = mediaInfo;
                    DraroDexFactory.OpenPlaybackCB();
                    UIElement videoElement = null;
                    // An empty MediaElement leaves videoElement null.
                    DraroDexFactory.MediaElement.TryDequeue(out videoElement);
                    item.VideoWorkspaceItem = videoElement;
                    // Empty OCRCodeDisplayName falls back to the OCRCodeTitle resource.
                    var ocrCodeDisplayName = string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ?
                                    Logic.Common.Properties.Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
                    item.OCRTitleDisplay = string.Format(Logic.Common.Properties.Resources.RegisterOCRTitle, ocrCodeDisplayName);
                    item.DisplayTextResearchOCR = string.Format(Logic.Common.Properties.Resources.DisplayTextResearchOCR, ocrCodeDisplayName);
                    // The panel is bound to the item before the detail opens and the panel is
                    // shown.
                    PlaybackPanel.DataContext = item;
                    ((PastEventResultViewModel)DataContext).OpenDetailAlarmItem(item, EventMonitorTabSelected.History, gridAlarmResult, PlaybackPanel);
                    ((PastEventResultViewModel)DataContext).IsVisiblePlaybackPanel = true;
                    // The grid is resized now that the playback panel takes space.
                    AlarmResultSizeChanged();
                }
            }
        }
        /// <summary>
        /// Hides the playback panel, closes the detail, refilters the list and resizes the grid.
        /// </summary>
        private void CloseDetailAlarmItem_Clicked(object sender, RoutedEventArgs e)
        {
            // Only an exact PastEventResultViewModel is handled.
            if (DataContext != null && DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                ((PastEventResultViewModel)DataContext).IsVisiblePlaybackPanel = false;
                ((PastEventResultViewModel)DataContext).CloseDetailAlarmItem(false);

                // Restore alarm results filtered by the selected status
                var pastEventResultViewModel = (PastEventResultViewModel)DataContext;
                // Rebuilds only when Viewed is not a selected status, so rows whose Status is
                // Viewed drop out of AlarmResults. A null SelectedStatus keeps the list as it is.
                if (pastEventResultViewModel.SelectedStatus is not null && !pastEventResultViewModel.SelectedStatus.Contains(Logic.Common.Properties.Resources.Viewed))
                {
                    pastEventResultViewModel.AlarmResults = new System.Collections.ObjectModel.ObservableCollection<AlarmItemViewModel>(pastEventResultViewModel.ClonedAlarmResults.Where(a => a.IsUnknownStatus || pastEventResultViewModel.SelectedStatus.Contains(a.Status)));
                    OnUpdateResultSearchContent?.Invoke(pastEventResultViewModel.AlarmResults.Count, pastEventResultViewModel.TotalResultCount);
                }

                // With the panel hidden, its height is no longer subtracted from the grid.
                AlarmResultSizeChanged();
            }
        }

        /// <summary>
        /// Grid scroll handler. At the bottom it loads the next results and keeps the view where it
        /// was.
        /// </summary>
        private async void ListAlarmResult_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                // Calls from another thread are re-posted to the UI thread with the same
                // arguments, and this call returns.
                if (!Dispatcher.CheckAccess())
                {
                    await Dispatcher.BeginInvoke(new Action(() => ListAlarmResult_ScrollChanged(sender, e)));
                    return;
                }

                if (this.DataContext is not null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewModel = (PastEventResultViewModel)DataContext;

                    // The sender is the DataGrid; its template ScrollViewer holds the offsets.
                    var dataGrid = (DataGrid)sender;

                    if (dataGrid is not null)
                    {
                        var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(dataGrid);
                        // Triggers only at the bottom, while moving down, and when the viewport
                        // did not shrink, so a resize alone does not load data.
                        if (scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight && e.VerticalChange > 0 && e.ViewportHeightChange >= 0)
                        {
                            // The offset is saved, results are appended, layout is forced and the
                            // offset restored, so new rows added below do not move the view.
                            double currentScrollOffset = scrollViewer.VerticalOffset;
                            await viewModel.SearchAlarmByScrollChangedAsync(this.gridAlarmResult);
                            scrollViewer.UpdateLayout();
                            scrollViewer.ScrollToVerticalOffset(currentScrollOffset);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including a missing ScrollViewer, are logged.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Asks the view model to open the people search options. It reads DataContext's type
        /// directly.
        /// </summary>
        private void ResearchPeopleButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                var viewModel = (PastEventResultViewModel)this.DataContext;
                viewModel.OpenPeopleSearchOption();
            }
        }

        /// <summary>
        /// People re-search for a row, passing true as ResearchThumbnailCB's fourth argument.
        /// ResearchPeopleOption2_Click omits that argument.
        /// </summary>
        private void ResearchPeopleOption1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no DataContext the click is ignored.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // Unknown sources are ignored; Button and MenuItem give the row through
                        // their DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }

                            if (itemAlarm is not null)
                            {
                                // Tag must hold a Guid string that identifies the workspace tab.
                                // Otherwise Guid.Parse throws FormatException, which the catch
                                // logs.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                // People search with the extra true argument.
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.People, true);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same as ResearchPeopleOption1_Click, but ResearchThumbnailCB gets no fourth argument.
        /// </summary>
        private void ResearchPeopleOption2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // Row taken from a Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }

                            if (itemAlarm is not null)
                            {
                                // The workspace Guid is parsed from Tag. A bad value throws, and
                                // the catch logs it.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.People);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Photo-based people re-search with isResearchPhoto set. It differs from
        /// ResearchPeoplePhoto_Click only in the SimilarityPhotoSearch value, 55 here.
        /// </summary>
        private void ResearchPeopleExactlyPhoto_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                // Unknown senders are ignored; MenuItem and Button give the row.
                var sourceType = Utilities.GetObjectType(sender);
                if (sourceType is not ObjectType.Unknown)
                {
                    AlarmItemViewModel itemAlarm = null;
                    switch (sourceType)
                    {
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                        case ObjectType.Button:
                            var alarmButtonDataContext = (Button)sender;
                            itemAlarm = (AlarmItemViewModel)alarmButtonDataContext.DataContext;
                            break;
                    }
                    if (itemAlarm is not null)
                    {
                        var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                        // Stored on the item before the callback, so the search reads this value
                        // from the item.
                        itemAlarm.SimilarityPhotoSearch = 55;
                        CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.People, isResearchPhoto: true);
                    }
                }
            }
        }

        /// <summary>
        /// Photo-based people re-search with SimilarityPhotoSearch 44, otherwise the same as
        /// ResearchPeopleExactlyPhoto_Click.
        /// </summary>
        private void ResearchPeoplePhoto_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                // The row comes from a MenuItem or Button DataContext.
                var sourceType = Utilities.GetObjectType(sender);
                if (sourceType is not ObjectType.Unknown)
                {
                    AlarmItemViewModel itemAlarm = null;
                    switch (sourceType)
                    {
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                        case ObjectType.Button:
                            var alarmButtonDataContext = (Button)sender;
                            itemAlarm = (AlarmItemViewModel)alarmButtonDataContext.DataContext;
                            break;
                    }
                    if (itemAlarm is not null)
                    {
                        var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                        // The value is written to the item before the callback reads it.
                        itemAlarm.SimilarityPhotoSearch = 44;
                        CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.People, isResearchPhoto: true);
                    }
                }
            }

        }

        /// <summary>
        /// Attribute-based people re-search. It sends the same arguments as
        /// ResearchPeopleOption1_Click.
        /// </summary>
        private void ResearchPeopleAttribute_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                // Unknown senders are ignored.
                var sourceType = Utilities.GetObjectType(sender);
                if (sourceType is not ObjectType.Unknown)
                {
                    AlarmItemViewModel itemAlarm = null;
                    switch (sourceType)
                    {
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                        case ObjectType.Button:
                            var alarmButtonDataContext = (Button)sender;
                            itemAlarm = (AlarmItemViewModel)alarmButtonDataContext.DataContext;
                            break;
                    }
                    if (itemAlarm is not null)
                    {
                        // The Guid in Tag identifies the target workspace. This handler has no
                        // try/catch around the parse.
                        var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                        CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.People, true);
                    }
                }
            }
        }

        /// <summary>
        /// Face re-search for a row through ResearchThumbnailCB with SystemType.Face.
        /// </summary>
        private void FaceSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // The row comes from a Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }

                            if (itemAlarm is not null)
                            {
                                // A Tag that is not a Guid string throws here and is logged by the
                                // catch.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.Face);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Vehicle re-search. The high-score vehicle attributes are stored on the item before the
        /// callback.
        /// </summary>
        private void VehicleSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {
                        // The row comes from the Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }

                            if (itemAlarm is not null)
                            {
                                var viewModel = (PastEventResultViewModel)this.DataContext;
                                // AlarmItemSelected is set before GetHighScoreAttributesVehicle,
                                // which takes no argument. ContextMenu_ContextMenuOpening uses the
                                // same order.
                                viewModel.AlarmItemSelected = itemAlarm;
                                var highScoreAttributes = viewModel.GetHighScoreAttributesVehicle();
                                // A row that is not a VehicleAlarmViewModel throws
                                // InvalidCastException. The catch logs it and no search starts.
                                var vehicleItemAlarm = (VehicleAlarmViewModel)itemAlarm;
                                vehicleItemAlarm.VehicleAttributes = highScoreAttributes;
                                // Workspace Guid from Tag.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());

                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.Vehicle);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// LPR re-search for a row through ResearchThumbnailCB with SystemType.LPR.
        /// </summary>
        private void LPRResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // The row comes from a Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }
                            if (itemAlarm is not null)
                            {
                                // A bad Tag throws FormatException, which is logged.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.LPR);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }
        /// <summary>
        /// Container re-search for a row through ResearchThumbnailCB with SystemType.Container.
        /// </summary>
        private void ContainerResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // The row comes from a Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }
                            if (itemAlarm is not null)
                            {
                                // Workspace Guid from Tag; a parse failure is logged.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.Container);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// OCR re-search for a row through ResearchThumbnailCB with SystemType.OCR.
        /// </summary>
        private void OCRResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Ignored without a DataContext.
                if (this.DataContext is null) return;

                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                    {

                        // The row comes from a Button or MenuItem DataContext.
                        var sourceType = Utilities.GetObjectType(sender);
                        if (sourceType is not ObjectType.Unknown)
                        {
                            AlarmItemViewModel itemAlarm = null;
                            switch (sourceType)
                            {
                                case ObjectType.Button:
                                    var button = (Button)sender;
                                    if (button is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)button.DataContext;
                                    }
                                    break;
                                case ObjectType.MenuItem:
                                    var alarmMenuItemDataContext = (MenuItem)sender;
                                    if (alarmMenuItemDataContext is not null)
                                    {
                                        itemAlarm = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                                    }
                                    break;
                            }
                            if (itemAlarm is not null)
                            {
                                // Workspace Guid from Tag; a parse failure is logged.
                                var tabWorkspaceID = Guid.Parse(this.Tag.ToString());
                                CallBack.ResearchThumbnailCB(tabWorkspaceID, itemAlarm, SystemType.OCR);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// show the registration face control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FaceRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            // Builds a face thumbnail from the selected alarm and shows a FaceRegistrationControl
            // for its camera through Utilities.ShowDialog.
            try
            {
                // Only checks for null. Any other DataContext type fails at the cast below and is
                // logged.
                if (this.DataContext is not null)
                {
                    var viewmodel = (PastEventResultViewModel)this.DataContext;
                    var sourceType = Utilities.GetObjectType(sender);

                    // A MenuItem sender makes its row the selected alarm; a Button sender uses
                    // AlarmItemSelected as already set.
                    switch (sourceType)
                    {
                        case ObjectType.Button:
                            break;
                        case ObjectType.MenuItem:
                            var alarmMenuItemDataContext = (MenuItem)sender;
                            viewmodel.AlarmItemSelected = (AlarmItemViewModel)alarmMenuItemDataContext.DataContext;
                            break;
                    }

                    var alarmItemSelected = viewmodel.AlarmItemSelected;
                    // No window opens without a selected alarm.
                    if (alarmItemSelected == null)
                    {
                        return;
                    }

                    // AI servers that support faces are offered to the registration control.
                    var lstAISupport = viewmodel.GetMultiAIServerSupport(SystemType.Face);

                    // The thumbnail carries the Base64 detection image and the raw response of the
                    // alarm.
                    var thumbnail = new Logic.Common.Domain.Models.FaceThumbnail()
                        {
                            ThumbnailBase64 = alarmItemSelected.Base64Detection,
                            ThumbnailResponseData = alarmItemSelected.ThumbnailResponseData
                        };
                    // The camera ID is passed as stored, without the 32-character padding used for
                    // playback. ShowInTaskbar is off.
                    var viewControll = new FaceRegistrationControl(alarmItemSelected.CameraInfo.CameraID, thumbnail, lstAISupport) { ShowInTaskbar = false };

                    Utilities.ShowDialog(viewControll);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged; no window is shown.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Saves the thumbnail of the row behind the context menu item.
        /// </summary>
        private void SaveThumbnailMenu_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
            {
                // The sender is cast directly to MenuItem; only a row bound to an
                // AlarmItemViewModel is saved.
                var dataContext = (MenuItem)sender;
                if (dataContext is not null && dataContext.DataContext != null && dataContext.DataContext is AlarmItemViewModel)
                {
                    ((PastEventResultViewModel)DataContext).SaveThumbnailFromMenu((AlarmItemViewModel)dataContext.DataContext);
                }
            }
        }

        /// <summary>
        /// Enforces CommentMaxLength on the comment box. Assigning Text raises TextChanged again,
        /// but the trimmed text is exactly 64 characters long, so the second pass shows no message.
        /// </summary>
        private void txtComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtviewModel = sender as TextBox;
            if (txtviewModel is not null)
            {
                // Example: 65 characters, typed or pasted, show the message and keep only the
                // first 64.
                if (txtviewModel.Text.Length > CommentMaxLength)
                {
                    // The message box is started without await, so the text is trimmed while it is
                    // still opening.
                    MessageBoxHub.ShowMessageBoxAsync(Logic.Common.Properties.Resources.CommentInvalidMaxLenght, Logic.Common.Properties.Resources.TitleComment, MessageLayoutType.Ok, null, true);
                    // trim comment
                    txtviewModel.Text = txtviewModel.Text.Substring(0, CommentMaxLength);
                }
            }
        }

        /// <summary>
        /// Scrolls the grid's inner ScrollViewer back to the first row; does nothing if the
        /// template has no viewer yet.
        /// </summary>
        private void ListAlarmResult_ScrollTop()
        {
            var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridAlarmResult);
            if (scrollViewer is not null)
            {
                scrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Listview is left aligned when playback is opening, eliminate horizontal scrollbar when playback panel is close.
        /// This function scrolls from left to center when playback is closing.
        /// </summary>
        private void ListTimeline_ScrollToCenter()
        {
            // Centre offset = (extent − viewport) / 2. For example, extent 1600 and viewport 1000
            // give 300.
            var scrollViewer = scrollViewCam;
            if (scrollViewer is not null)
                scrollViewer.ScrollToHorizontalOffset((scrollViewer.ExtentWidth - scrollViewer.ViewportWidth) / 2);
        }

        /// <summary>
        /// When the grid is scrolled to the bottom, steps it back up by 100 pixels.
        /// </summary>
        private void MoveScrollViewerToUp()
        {
            var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridAlarmResult);
            // At the bottom the offset is at least extent − viewport; the grid's ScrollViewer must
            // exist here.
            if (scrollViewer.VerticalOffset >= (scrollViewer.ExtentHeight - scrollViewer.ViewportHeight))
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 100);
            }
        }

        /// <summary>
        /// Prepares the menu of a row before it opens. It refreshes permissions, sets per-type
        /// registration flags, works out which people and vehicle search entries apply, and records
        /// whether the row is the only target.
        /// </summary>
        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewmodel = (PastEventResultViewModel)this.DataContext;
                    // Permissions are reloaded on each opening, so changes take effect without a
                    // new search.
                    viewmodel._PastEventFilterSectionViewModel.GetUserPermision();
                    // The row comes from a Button or Grid DataContext; other senders give no item.
                    var sourceType = Utilities.GetObjectType(sender);
                    if (sourceType is not ObjectType.Unknown)
                    {
                        AlarmItemViewModel item = null;
                        switch (sourceType)
                        {
                            case ObjectType.Button:
                                var button = (Button)sender;
                                if (button is not null)
                                {
                                    item = (AlarmItemViewModel)button.DataContext;
                                }
                                break;
                            case ObjectType.Grid:
                                var grid = (Grid)sender;
                                if (grid is not null)
                                {
                                    item = (AlarmItemViewModel)grid.DataContext;
                                }
                                break;
                        }
                        if (item is not null)
                        {
                            // Only the flag for the item's own EventType is set, from the matching
                            // watchlist permission. Other types set nothing.
                            switch (item.EventType)
                            {
                                case SystemType.People:
                                    item.IsPeopleRegistered = viewmodel._PastEventFilterSectionViewModel.HasPeoplewatchlistPermission;
                                    break;
                                case SystemType.Face:
                                    item.IsFaceRegistered = viewmodel._PastEventFilterSectionViewModel.HasFacewatchlistPermission;
                                    break;
                                case SystemType.Vehicle:
                                    item.IsVehicleRegistered = viewmodel._PastEventFilterSectionViewModel.HasVehiclewatchlistPermission;
                                    break;
                                case SystemType.LPR:
                                    item.IsLPRRegistered = viewmodel._PastEventFilterSectionViewModel.HasLPRWatchlistPermission;
                                    break;
                                case SystemType.OCR:
                                    item.IsOCRRegistered = viewmodel._PastEventFilterSectionViewModel.HasOCRWatchlistPermission;
                                    break;
                                case SystemType.Container:
                                    item.IsContainerRegistered = viewmodel._PastEventFilterSectionViewModel.HasContainerWatchlistPermission;
                                    break;
                            }

                            if (item is PeopleAlarmViewModel)
                            {
                                // The people attributes with high scores are stored on the item
                                // for the menu.
                                var peopleAttributes = viewmodel.GetHighScoreAttributes(item);
                                ((PeopleAlarmViewModel)item).PeopleAttributes = peopleAttributes;

                                ((PeopleAlarmViewModel)item).IsAllowResearchPeopleOption2 = false;
                                // Option 2 needs a checked attribute setting of Type 0 named "top"
                                // or "bottom", plus at least one entry from
                                // GetAttributesSimilarLessMissResult.
                                bool containsTop = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "top".Equals(x.Name) && x.IsChecked);
                                bool containsBottom = AIPluginViewModel.AttributeSettings.Any(x => x.Type == 0 && "bottom".Equals(x.Name) && x.IsChecked);
                                if ((containsTop || containsBottom) && Logic.Common.Models.Class.ResponseWrapper.GetAttributesSimilarLessMissResult(peopleAttributes).Any())
                                {
                                    ((PeopleAlarmViewModel)item).IsAllowResearchPeopleOption2 = true;
                                }
                                ((PeopleAlarmViewModel)item).IsAllowResearchPeopleOption1 = peopleAttributes is not null && peopleAttributes.Any();
                                ((PeopleAlarmViewModel)item).IsPeopleSearchAttribute = SettingPeopleSearchAttributeButton(((PeopleAlarmViewModel)item).ThumbnailResponseData) && ((PeopleAlarmViewModel)item).IsAllowResearchPeopleOption1;
                            }

                            // With two or more rows selected, the item is not the only target.
                            if (this.gridAlarmResult.SelectedItems.Count > 1)
                            {
                                item.IsOnlySelected = false;
                            }
                            else if (this.gridAlarmResult.SelectedItems.Count == 1)
                            {
                                // With exactly one row selected and Ctrl held, the item counts as
                                // the only target only if it is that selected row. Without Ctrl,
                                // or with nothing selected, it counts.
                                var inputControlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                                if (inputControlDown)
                                {
                                    if (gridAlarmResult.SelectedItems.Contains(item))
                                    {
                                        item.IsOnlySelected = true;
                                    }
                                    else
                                    {
                                        item.IsOnlySelected = false;
                                    }
                                }
                                else
                                {
                                    item.IsOnlySelected = true;
                                }
                            }
                            else
                            {
                                item.IsOnlySelected = true;
                            }

                            // The people menu part applies when either photo or attribute search
                            // applies; the border shows only when both do.
                            if (item is PeopleAlarmViewModel)
                            {
                                var itemPeople = (PeopleAlarmViewModel)item;
                                item.IsPeopleAlarmItem = itemPeople.IsPeopleSearchExactlyPhoto || itemPeople.IsPeopleSearchAttribute;
                                item.IsVisibleBoder = itemPeople.IsPeopleSearchExactlyPhoto && itemPeople.IsPeopleSearchAttribute;
                            }

                            // Vehicle items need AlarmItemSelected set first; the vehicle entry
                            // applies when high-score attributes exist.
                            if (item is VehicleAlarmViewModel)
                            {
                                ((PastEventResultViewModel)DataContext).AlarmItemSelected = item;
                                var highScoreAttributes = ((PastEventResultViewModel)this.DataContext).GetHighScoreAttributesVehicle();
                                item.IsVehicleAlarmItem = highScoreAttributes is not null && highScoreAttributes.Any();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marking the request handled stops the timeline list from scrolling an element into view
        /// when it asks for it, such as when it takes focus.
        /// </summary>
        private void ListResultTimeline_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// True only when the response, its body and UpperBody are present, and UpperBody equals
        /// "yes" in any letter case.
        /// </summary>
        private bool SettingPeopleSearchAttributeButton(ThumbnailResponse thumbnailResponse)
        {
            return thumbnailResponse is not null && thumbnailResponse.ResultBody is not null && !string.IsNullOrEmpty(thumbnailResponse.ResultBody.UpperBody) && thumbnailResponse.ResultBody.UpperBody.ToLower().Equals("yes");
        }

        /// <summary>
        /// Exports video for the row behind the context menu item through the view model.
        /// </summary>
        private void ExportVideoPlayerMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    // Only a MenuItem bound to an AlarmItemViewModel triggers the export.
                    var menuItem = sender as MenuItem;
                    if (menuItem is not null && menuItem.DataContext != null && menuItem.DataContext is AlarmItemViewModel)
                    {
                        ((PastEventResultViewModel)DataContext).ExportVideoPlayerFromMenu((AlarmItemViewModel)menuItem.DataContext);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Cancels the status context menu when it is opened on a row that is not selected.
        /// </summary>
        private void Status_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Walks up the visual tree from the clicked element to its DataGridRow. If no row is
            // found, the menu opens as usual.
            var element = e.OriginalSource as DependencyObject;
            while (element is not null && element is not DataGridRow)
            {
                element = VisualTreeHelper.GetParent(element);
            }
            if (element is DataGridRow row)
            {
                // Handling ContextMenuOpening cancels the menu, so status actions only open over
                // selected rows.
                if (!row.IsSelected) e.Handled = true;
            }
        }
        #region IDisposable Support

        /// <summary>
        /// Set after the first cleanup, so later calls to Dispose do nothing.
        /// </summary>
        private bool _DisposedValue = false;  // To detect redundant calls

        /// <summary>
        /// The same cleanup runs whatever disposing is.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                // Only an exact PastEventResultViewModel is disposed. Clearing DataContext then
                // releases the bindings to it.
                if (DataContext is not null && DataContext.GetType() == typeof(PastEventResultViewModel))
                {
                    var viewModel = (PastEventResultViewModel)DataContext;
                    viewModel.Dispose();
                    DataContext = null;
                }
                // Removes the subscriptions to static events and scroll viewers that the
                // constructor added. The FilterStatusControl and OnUpdateResultSearchContent
                // subscriptions point back into this control and are left in place.
                CallBack.OnRefreshFilterStatusControlEvent -= RefreshFilterStatusControl;
                scrollViewRowHeader.ScrollChanged -= scrollViewRowHeader_ScrollChanged;
                scrollViewColumnHeader.ScrollChanged -= scrollViewColumnHeader_ScrollChanged;
                scrollViewCam.ScrollChanged -= scrollViewCam_ScrollChanged;
                CallBack.PastEventAlarmResultSizeChanged -= AlarmResultSizeChanged;
                DraroDexFactory.RequestImageEvent -= OnReceiveImage;
                CallBack.OnhandleLoadAnalysisInformation -= SetAnalysisInformationEventHandler;
            }
            // Set even after a repeated call, so the flag only ever goes from false to true.
            _DisposedValue = true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Forces a full garbage collection on every call to Dispose.
            GC.Collect();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Attaches LoadAnalysisInformationEventHandler to the given view model, which arrives
        /// through CallBack.OnhandleLoadAnalysisInformation.
        /// </summary>
        private void SetAnalysisInformationEventHandler(PastEventResultViewModel pastEventResultViewModel)
        {
            if (pastEventResultViewModel is not null)
            {
                // Remove-then-add keeps exactly one subscription from this control, even when the
                // same view model is passed several times. Removing an absent handler is a no-op.
                pastEventResultViewModel.LoadAnalysisInformationEventHandler -= LoadAnalysisInformationEventHandler;
                pastEventResultViewModel.LoadAnalysisInformationEventHandler += LoadAnalysisInformationEventHandler;
            }
        }

        /// <summary>
        /// Builds the analysis panel for the selected alarm at the given height and sets which
        /// detection tab it shows. The sender must be a PastEventResultViewModel with
        /// AlarmItemSelected set.
        /// </summary>
        private void LoadAnalysisInformationEventHandler(object sender, double analyisActualHeight, EventMonitorTabSelected selectedTab)
        {
            var vm = sender as PastEventResultViewModel;
            // The event type is passed as a lowercase string. The result must be an
            // AnalysisInformationControl, because the next line casts it.
            vm.AlarmItemSelected.AnalysisItem = (System.Windows.UIElement)Utilities.LoadAnalysisInformation(vm.AlarmItemSelected.CameraInfo, vm.AlarmItemSelected.ThumbnailResponseData, vm.AlarmItemSelected.EventType.ToString().ToLower(), analyisActualHeight);
            ((AnalysisInformationControl)vm.AlarmItemSelected.AnalysisItem).SetDisplayDetectedInfoTab(PluginWorkspaceType.EventSearch, selectedTab, vm.AlarmItemSelected.EventType);
        }

        /// <summary>
        /// Latest image received from DraroDexFactory.RequestImageEvent.
        /// </summary>
        private System.Drawing.Image _currentImage = null;
        private void OnReceiveImage(System.Drawing.Image obj)
        {
            // Each call overwrites the reference, so only the most recent image is kept.
            _currentImage = obj;
        }
        #endregion
    }
}
