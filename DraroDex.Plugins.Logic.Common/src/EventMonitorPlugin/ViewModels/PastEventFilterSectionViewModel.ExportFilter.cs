/*
 * Two parts of the past-event filter view model. The first checks, during a search, whether the
 * result count has reached the configured maximum and asks the user whether to go on. The second
 * writes the active filters out as an indented text block for export. When the user goes on, the
 * shown results are cleared on the UI dispatcher, keeping the selected alarm, and their items are
 * disposed on a background task. The grid is then refreshed and scrolled to the top. The search
 * check shares _NumberMaxResultConfig, _ExceedSearchResultConfig and _IsContinueSearch with the
 * rest of the class, and the export text is stored in PastEventResultModel.ExportHtmlFilter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels;
using DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using TextModeration;
using File = System.IO.File;
using Color = System.Windows.Media.Color;
using ColumnDefinition = System.Windows.Controls.ColumnDefinition;
using ComboBox = System.Windows.Controls.ComboBox;
using DataGrid = System.Windows.Controls.DataGrid;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels
{
    public partial class PastEventFilterSectionViewModel : AIPluginViewModel, IDisposable
    {
        #region private method

        /// <summary>
        /// Returns true when the user declines to go past the limit, or the dialog gives no answer,
        /// so the caller should stop. Returns false when no prompt is needed, when the user chooses
        /// to continue, or when an exception was logged.
        /// </summary>
        private async Task<bool> SearchAlarmExceedMaxConfigAsync(DataGrid dataGrid)
        {
            try
            {
                // A value of zero or less means the limit has not been loaded yet. It is then read
                // once from configuration and kept in the field for later calls.
                if (_NumberMaxResultConfig <= 0)
                {
                    _NumberMaxResultConfig = Utilities.GetMaxResultSearchConfig();
                }

                var resultCount = PastEventResultModel.ResultCount;
                // The exceed flag is never reset in this method, so later calls keep treating the
                // limit as crossed.
                if (resultCount >= _NumberMaxResultConfig)
                {
                    _ExceedSearchResultConfig = true;
                }

                // The parallel degree is used only as the width of the repeat-prompt window below.
                var maxParallelThread = Utilities.GetMaxDegreeOfParallelThread();

                // A prompt is shown when the limit is crossed and the user has not yet agreed to
                // continue. It is also shown whenever the count sits within the parallel degree of
                // a multiple of the limit. For example, with a limit of 1000 and 4 threads, counts
                // 1000–1003 and 2000–2003 prompt, but 1004 does not.
                if ((_ExceedSearchResultConfig && !_IsContinueSearch) ||
                    (resultCount >= _NumberMaxResultConfig && resultCount % _NumberMaxResultConfig < maxParallelThread))
                {
                    var messageWarning = string.Format(DraroDex.Plugins.Logic.Common.Properties.Resources.MaximumSearchResult,
                        _NumberMaxResultConfig);
                    // The loading flag is raised and the Yes/No dialog is shown on the UI thread.
                    // A null dialog result becomes false, which counts as declining.
                    _IsContinueSearch = await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        PastEventResultModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = true;

                        return MessageBoxHub.ShowBasicDialog(messageWarning, string.Empty,
                               Constants.MessageLayoutType.YesNoLayout).GetValueOrDefault();
                    });

                    if (_IsContinueSearch)
                    {
                        _IsContinueSearchTimeline = true;
                        // The results are copied to an array before the collections are cleared,
                        // so the background disposal works on a fixed list.
                        var itemsToDispose = PastEventResultModel.AlarmResults.ToArray();

                        // Pre-snapshot selected alarm for safe rehydrate after clear
                        var selectedAlarm = PastEventResultModel.AlarmItemSelected;
                        // A selected alarm is kept only if it still reports IsSelect. Such an
                        // alarm is skipped by disposal and added back after the clear, so it
                        // survives the reset.
                        var hasSelectedAlarm = selectedAlarm != null && selectedAlarm.IsSelect;

                        // Snapshot UI state flags BEFORE cleanup to avoid reads during cleanup
                        var isTimelineMode = PastEventResultModel.ModeDisplayItemSelected.ModeDisplayType == Constants.ModeDisplayType.TimeLine
                                             && PastEventResultModel.IsEnabledDisplayMode;
                        // Load-more is shown only outside timeline mode, when some but not all
                        // results are loaded and no cancel is pending. For example, 200 loaded of
                        // 500 gives true, while 500 of 500 gives false.
                        var showLoadMore = !isTimelineMode
                                           && PastEventResultModel.ResultCount > 0
                                           && PastEventResultModel.ResultCount < PastEventResultModel.TotalResultCount
                                           && !IsCancelRequestSearch;

                        if (itemsToDispose.Length != 0)
                        {
                            // Disposal starts on the thread pool and is not awaited. Each Dispose
                            // has its own empty catch, so one failing item does not stop the rest.
                            Task.Run(() =>
                            {
                                Parallel.ForEach(itemsToDispose, item =>
                                {
                                    if (hasSelectedAlarm && ReferenceEquals(item, selectedAlarm)) return;
                                    try { item.Dispose(); } catch { }
                                });
                            });
                        }

                        // Clearing runs at Send priority, ahead of other queued dispatcher work.
                        // It is awaited, so the collections are empty before the grid refresh is
                        // queued.
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            try
                            {
                                PastEventResultModel.IsDisplayLoadMoreButton = !isTimelineMode && showLoadMore;

                                // The displayed list and its clone are cleared together, and the
                                // kept selected alarm is added to both, so they stay in step.
                                PastEventResultModel.AlarmResults.Clear();
                                PastEventResultModel.ClonedAlarmResults.Clear();

                                if (hasSelectedAlarm)
                                {
                                    PastEventResultModel.AlarmResults.Add(selectedAlarm);
                                    PastEventResultModel.ClonedAlarmResults.Add(selectedAlarm);
                                }

                                if (PastEventResultModel.ListTimeHeader != null && PastEventResultModel.ListTimeHeader.Any())
                                    PastEventResultModel.ListTimeHeader.Clear();

                                if (PastEventResultModel.ListAlarmModelResult != null && PastEventResultModel.ListAlarmModelResult.Any())
                                    PastEventResultModel.ListAlarmModelResult.Clear();
                            }
                            finally
                            {
                                // The loading flag raised before the dialog is lowered here even
                                // if clearing throws.
                                PastEventResultModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = false;
                            }
                        }, DispatcherPriority.Send);

                        // This work is queued at Background priority and not awaited. The view
                        // refresh and scroll to the top run after the clear, once higher-priority
                        // UI work is done.
                        Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            if (dataGrid?.ItemsSource != null)
                                CollectionViewSource.GetDefaultView(dataGrid.ItemsSource)?.Refresh();
                            var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(dataGrid);
                            scrollViewer?.ScrollToHome();
                        }, DispatcherPriority.Background);
                    }
                    else
                    {
                        // When the user declines, only the loading flag is lowered and the results
                        // stay as they are.
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            PastEventResultModel._PastEventFilterSectionViewModel.IsLoadingDataPastEventTab = false;
                        });
                    }

                    // The flag is inverted so that a declined prompt returns true.
                    return !_IsContinueSearch;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the method name and control falls through to return
                // false.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // This runs on every exit path, including the return after the prompt and the path
                // where no prompt is needed.
                ReduceMemoryFootprint();
            }

            return false;
        }
        #endregion

        #region Export

        /// <summary>
        /// Writes one line for the date range, one for the camera count, then a heading for each
        /// enabled filter model followed by its checked event names. Indentation uses HTML
        /// non-breaking spaces, because plain runs of spaces collapse when rendered as HTML. On any
        /// exception the error is logged and ExportHtmlFilter keeps its previous value.
        /// </summary>
        public virtual void CreateExportFilterPastEvent()
        {
            try
            {
                var space1 = "&nbsp;&nbsp;&nbsp;";
                var sb = new StringBuilder();

                // The format is the current culture's short date followed by its long time, e.g.
                // "M/d/yyyy h:mm:ss tt" under en-US.
                var shortDate = string.Intern(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                    CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
                string date;
                // A quick search covers from the start of the selected time range up to the
                // current time. Otherwise the explicit From and To dates are used.
                if (IsQuickSearchDate)
                    date = $" {Utilities.GetStartDateByTimeRange(SelectedTimeRange).ToString(shortDate)} - {DateTime.Now.ToString(shortDate)}";
                else
                    date = $" {SearchTimePastEventModel.DateFrom.ToString(shortDate)} - {SearchTimePastEventModel.DateTo.ToString(shortDate)}";

                sb.AppendLine(Resources.DateTimeTitle + " " + date);
                // The Cameras resource is used both as the label and as the unit after the count.
                sb.AppendLine(string.Format("{0}: {1} {2}", Resources.Cameras, CameraSearchModel.TotalCameraSelected,
                    Resources.Cameras));

                #region Face

                if (FacePastEventModel != null && FacePastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.Face + ": ");
                    // Tab 0 exports the face image built from the stored Base64 string, and only
                    // when that string is non-empty. Any other tab exports the checked face event
                    // names instead.
                    if (FacePastEventModel.SelectedFaceAlarmTab == 0)
                    {
                        if (!string.IsNullOrEmpty(FacePastEventModel.CurrentBase64String))
                            sb.AppendLine(space1 + " " +
                                          ReportUtils.CreateFaceFilterImage(FacePastEventModel.CurrentBase64String));
                    }
                    else
                    {
                        if (FacePastEventModel.AlarmEventList != null)
                        {
                            List<string> eventListName = FacePastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                                .Select(x => x.EventItemName).ToList();

                            if (eventListName != null && eventListName.Any())
                                sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                        }
                    }
                }

                #endregion

                #region People

                if (PeoplePastEventModel != null && PeoplePastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.People + ": ");
                    // This section follows the same pattern as the others: a heading, then the
                    // checked names joined with commas on one indented line. When nothing is
                    // checked, only the heading is written.
                    List<string> eventListName = PeoplePastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region Vehicle

                if (VehiclePastEventModel != null && VehiclePastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.Vehicle + ": ");
                    List<string> eventListName = VehiclePastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region FREETEXT

                if (FreeTextPastEventModel != null && FreeTextPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.AIFreeTextTitle + ": ");
                    // Entries whose AlarmType is FreeText are left out. The rest are split by the
                    // case-sensitive "Include" or "Exclude" text in IdentifierText, and an entry
                    // holding both appears in both lists.
                    List<string> eventListName = FreeTextPastEventModel.AlarmEventList
                        .Where(x => !x.AlarmType.Equals(Constants.SystemType.FreeText) && x.IsCheckedEvent && x.IdentifierText.Contains("Include")).Select(x => x.EventItemName).ToList();

                    List<string> eventListName2 = FreeTextPastEventModel.AlarmEventList.Where(x => !x.AlarmType.Equals(Constants.SystemType.FreeText) && x.IsCheckedEvent && x.IdentifierText.Contains("Exclude"))
                      .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                    {
                        // Each name goes on its own double-indented line under its sub-heading,
                        // instead of being joined with commas.
                        sb.AppendLine(space1 + Resources.FreeTextIncludeTitle + ":");
                        foreach (var eventName in eventListName)
                            sb.AppendLine(space1 + space1 + eventName);
                    }

                    if (eventListName2 != null && eventListName2.Any())
                    {
                        sb.AppendLine(space1 + Resources.FreeTextExcludeTitle + ":");
                        foreach (var eventName in eventListName2)
                            sb.AppendLine(space1 + space1 + eventName);
                    }
                }

                #endregion

                #region AIVMD

                if (AIVMDPastEventModel != null && AIVMDPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.AIVMDEventControlTitle + ": ");

                    // AIVMD entries are split by AlarmType. Entries of the Aivmd type are listed
                    // as detected types and all others as object types, and each group is preceded
                    // by an extra blank line.
                    List<string> eventRuleAIVMDName = AIVMDPastEventModel.AlarmEventList.Where(x => x.AlarmType.Equals(Constants.SystemType.Aivmd) && x.IsCheckedEvent).Select(x => x.EventItemName).ToList();
                    if (eventRuleAIVMDName != null && eventRuleAIVMDName.Any())
                    {
                        sb.Append(Environment.NewLine);
                        sb.AppendLine(space1 + Resources.DetectedType + ": " + string.Join(", ", eventRuleAIVMDName));
                    }

                    List<string> eventListName = AIVMDPastEventModel.AlarmEventList.Where(x => !x.AlarmType.Equals(Constants.SystemType.Aivmd) && x.IsCheckedEvent).Select(x => x.EventItemName).ToList();
                    if (eventListName != null && eventListName.Any())
                    {
                        sb.Append(Environment.NewLine);
                        sb.AppendLine(space1 + Resources.AIVMDObjectType + ": " + string.Join(", ", eventListName));
                    }
                }

                #endregion

                #region Sound

                if (SoundPastEventModel != null && SoundPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.SoundEventControlTitle + ": ");
                    List<string> eventListName = SoundPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region LPR

                if (LPRPastEventModel != null && LPRPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.LPRTitle + ": ");
                    List<string> eventListName = LPRPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region Anomaly

                if (AnomalyPastEventModel != null && AnomalyPastEventModel.IsOnFilter)
                {
                    // Only the heading is written for anomaly; no event names follow it.
                    sb.AppendLine(Resources.AnomalyEventControlTitle + ": ");
                }

                #endregion

                #region Custom

                if (CustomPastEventModel != null && CustomPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.CustomEventControlTitle + ": ");
                    List<string> eventListName = CustomPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region OCR

                if (OCRPastEventModel != null && OCRPastEventModel.IsOnFilter)
                {
                    // The OCR heading comes from the current user's display name rather than from
                    // a resource string.
                    sb.AppendLine(DraroDexFactory.CurrentUser.OCRFilterDisplayName + ": ");
                    List<string> eventListName = OCRPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion

                #region Container

                if (ContainerPastEventModel != null && ContainerPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.Container + ": ");
                    List<string> eventListName = ContainerPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion Container

                #region Occupancy

                if (OccupancyPastEventModel != null && OccupancyPastEventModel.IsOnFilter)
                {
                    sb.AppendLine(Resources.OccupancyTitle + ": ");
                    List<string> eventListName = OccupancyPastEventModel.AlarmEventList.Where(x => x.IsCheckedEvent)
                        .Select(x => x.EventItemName).ToList();

                    if (eventListName != null && eventListName.Any())
                        sb.AppendLine(space1 + " " + string.Join(", ", eventListName));
                }

                #endregion Occupancy

                // The text is stored only after every section has been appended. An exception
                // earlier in the method skips this assignment.
                PastEventResultModel.ExportHtmlFilter = sb.ToString();
            }
            catch (Exception e)
            {
                WriteLogFile.LogError(e.ToString());
            }
        }

        #endregion
    }
}
