/*
 * Turns mouse and keyboard input on result thumbnails into selection, image saving, context menus,
 * a detail and playback panel, and research or registration requests, which it forwards to the
 * ThumbnailSearchViewModel in DataContext. Ctrl and Shift clicks build a multi-selection in
 * _BaseThumbnails and an index range in _RangeSelected, and saving, the context menu and opening a
 * detail item each read or reset them. Opening a thumbnail closes the previous detail item,
 * decides its action buttons, then hands camera and time data to DraroDexFactory for playback. In
 * timeline mode three scroll viewers move together, and reaching the right edge loads more results
 * while the offset is held. CallBack subscriptions follow visibility; Dispose detaches them and
 * releases thumbnail-held elements.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common.Logs;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using ComboBoxItem = System.Windows.Controls.ComboBoxItem;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using ListView = System.Windows.Controls.ListView;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using UserControl = System.Windows.Controls.UserControl;
using Logger = DraroDex.Plugins.Logic.Common.Common.Logs.Logger;
using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;

namespace DraroDex.Plugins.UI.Common.Views
{
    using Properties = DraroDex.Plugins.Logic.Common.Properties;

    public partial class ResultThumbnailSearchView : UserControl, IDisposable
    {
        /// <summary>
        /// Thumbnails in the current multi-selection. The list is created lazily on the first Ctrl,
        /// Shift or open action, so it can be null. ClearExportThumbnailImage empties it,
        /// SaveThumbnailMenu_Click saves from it, and the context menu hands this same list object
        /// to its menu items, so clearing it later also empties what those items see.
        /// </summary>
        private List<BaseThumbnail> _BaseThumbnails;
        /// <summary>
        /// Holds at most two keys, "StartIndex" and "EndIndex": the ItemIndex bounds of the current
        /// Shift range. It is cleared rather than set to null after saving, closing or opening a
        /// detail item, and an empty dictionary makes the next Shift click anchor a new range at
        /// the clicked item.
        /// </summary>
        private Dictionary<string, int> _RangeSelected;
        /// <summary>
        /// Fallback view model returned by GetThumbnailSearchViewModel when DataContext does not
        /// hold a ThumbnailSearchViewModel; set to null in Dispose.
        /// </summary>
        private ThumbnailSearchViewModel _ViewModel;
        /// <summary>
        /// Latest image handed to OnReceiveImage. This view owns it: the image is disposed when a
        /// different one replaces it and again in Dispose.
        /// </summary>
        private System.Drawing.Image _imageFromCamera;
        /// <summary>
        /// Set once by Dispose. After that the visibility handler returns at once, so a disposed
        /// view never subscribes to the CallBack events again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Guards the CallBack subscriptions so they are added at most once. The constructor and
        /// each visibility change both call AttachGlobalCallbacks, and without this flag every call
        /// would add another handler, making each event run the handler several times.
        /// </summary>
        private bool _isGlobalCallbackAttached;
        /// <summary>
        /// True from the moment a right-edge horizontal scroll starts a timeline load until
        /// ScrollAndLoadMoreAsync finishes. While it is set, further scrolling at the edge does not
        /// start a second load.
        /// </summary>
        private bool _isTimelineScrollLoading;
        /// <summary>
        /// True while ScrollAndLoadMoreAsync holds the horizontal position. During that time
        /// scrollViewCam_ScrollChanged snaps the view back to _targetScrollOffset, and the header
        /// scroll viewers are not synchronized.
        /// </summary>
        private bool _isRestoringScrollPosition;
        /// <summary>
        /// Horizontal offset the timeline is held at during a load: a little short of the old right
        /// edge, or 0 when the view model asks to scroll to the top.
        /// </summary>
        private double _targetScrollOffset;
        /// <summary>
        /// Set to true for the duration of Slider_ValueChanged, so that the three scroll handlers
        /// mark their events handled and ignore the offset changes caused by rescaling.
        /// </summary>
        public bool IsZoomThumbnail { get; set; } = false;
        /// <summary>
        /// Subscribes to the CallBack events right away. IsVisibleChanged then detaches them while
        /// the view is hidden and attaches them again when it is shown.
        /// </summary>
        public ResultThumbnailSearchView()
        {
            InitializeComponent();
            AttachGlobalCallbacks();
            IsVisibleChanged += ResultThumbnailSearchView_IsVisibleChanged;
        }

        private void ResultThumbnailSearchView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            // While hidden the view neither rescales the timeline nor clears the selection on
            // CallBack requests; showing it again restores both handlers. Both helpers are
            // idempotent, so repeated visibility changes stay balanced.
            if (IsVisible)
            {
                AttachGlobalCallbacks();
            }
            else
            {
                // detach khi invisible
                DetachGlobalCallbacks();
            }
        }

        /// <summary>
        /// Adds the timeline-layout and clear-selection handlers to CallBack. Returns early when
        /// they are already attached, so calling it again costs nothing.
        /// </summary>
        private void AttachGlobalCallbacks()
        {
            if (_isGlobalCallbackAttached)
            {
                return;
            }

            CallBack.SearchTimelineLayoutChange += SearchTimelineLayoutChange;
            CallBack.OnhandleClearExportThumbnailImage += OnClearExportThumbnailImage;

            _isGlobalCallbackAttached = true;
        }

        /// <summary>
        /// Removes both handlers. Returns early when nothing is attached, so a second call, for
        /// example a hide followed by Dispose, does not try to remove handlers twice.
        /// </summary>
        private void DetachGlobalCallbacks()
        {
            if (!_isGlobalCallbackAttached)
            {
                return;
            }

            CallBack.SearchTimelineLayoutChange -= SearchTimelineLayoutChange;
            CallBack.OnhandleClearExportThumbnailImage -= OnClearExportThumbnailImage;

            _isGlobalCallbackAttached = false;
        }

        /// <summary>
        /// Returns DataContext when it is a ThumbnailSearchViewModel, otherwise the stored field.
        /// Callers must handle null, which occurs when neither is set.
        /// </summary>
        private ThumbnailSearchViewModel GetThumbnailSearchViewModel()
        {
            return DataContext as ThumbnailSearchViewModel ?? _ViewModel;
        }

        /// <summary>
        /// Cuts the links from one thumbnail to the UI elements it carries: the analysis control,
        /// the video workspace element and the open research popup. A null thumbnail is ignored.
        /// </summary>
        private void ReleaseThumbnailItemReferences(BaseThumbnail thumbnail)
        {
            if (thumbnail == null)
            {
                return;
            }

            // The analysis control's DataContext is cleared before the reference is dropped, so
            // the control no longer binds to anything.
            if (thumbnail.AnalysisItem is FrameworkElement analysisItem)
            {
                analysisItem.DataContext = null;
            }

            thumbnail.AnalysisItem = null;
            thumbnail.VideoWorkspaceItem = null;
            thumbnail.IsOpenResearchPopup = false;
        }

        /// <summary>
        /// Called from Dispose while DataContext is still set. Does nothing when no view model can
        /// be found.
        /// </summary>
        private void ReleaseResultViewReferences()
        {
            ThumbnailSearchViewModel viewModel = GetThumbnailSearchViewModel();
            if (viewModel == null)
            {
                return;
            }

            // Closes the export popup, detaches the playback panel and closes any open detail item
            // with both flags false, so the result lists stay intact and only the detail state is
            // reset before the lists are walked.
            ExportPopup.IsOpen = false;
            PlaybackPanel.DataContext = null;
            CloseDetailThumbnailItem(selectOtherThubmnail: false, clearAllData: false);

            if (viewModel.ResultSearch?.ListThumbnailResult != null)
            {
                // Both the outer group list and each group are copied with ToList before the loop,
                // so a change to a collection during release cannot break the enumeration. Null
                // groups are skipped.
                foreach (ObservableCollection<BaseThumbnail> group in viewModel.ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail).ToList())
                {
                    if (group == null)
                    {
                        continue;
                    }

                    foreach (BaseThumbnail thumbnail in group.ToList())
                    {
                        ReleaseThumbnailItemReferences(thumbnail);
                    }
                }
            }

            // The final result groups are walked the same way, so thumbnails that appear only
            // there are released as well.
            if (viewModel.ResultSearch?.ListFinalThumbnailResult != null)
            {
                foreach (ObservableCollection<BaseThumbnail> group in viewModel.ResultSearch.ListFinalThumbnailResult.Select(x => x.ListThumbnail).ToList())
                {
                    if (group == null)
                    {
                        continue;
                    }

                    foreach (BaseThumbnail thumbnail in group.ToList())
                    {
                        ReleaseThumbnailItemReferences(thumbnail);
                    }
                }
            }

            // CloseDetailThumbnailItem above already sets the detail item to null when it
            // completes, so this branch runs only if that call stopped early and logged an
            // exception. The item is still released and cleared here.
            if (viewModel.ResultSearch?.DetailThumbnailSelectedItem != null)
            {
                ReleaseThumbnailItemReferences(viewModel.ResultSearch.DetailThumbnailSelectedItem);
                viewModel.ResultSearch.DetailThumbnailSelectedItem = null;
            }
        }

        /// <summary>
        /// Safe to call more than once: later calls return at the first check. The view is marked
        /// disposed first, callbacks are detached, references are released while DataContext can
        /// still be read, and only then are fields and DataContext cleared.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            DetachGlobalCallbacks();
            // Must run before DataContext is set to null, because it looks up the view model
            // through DataContext.
            ReleaseResultViewReferences();

            _imageFromCamera?.Dispose();
            _imageFromCamera = null;
            _BaseThumbnails?.Clear();
            _BaseThumbnails = null;
            _RangeSelected?.Clear();
            _RangeSelected = null;
            DataContext = null;
            _ViewModel = null;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// DrawingRectangleBorder sets the popup's screen offsets from the export button's current
        /// placement, so the popup opens in the right place. After opening, the view model builds
        /// the export filter, but only when DataContext is a ThumbnailSearchViewModel.
        /// </summary>
        private void ExportResults_Click(object sender, RoutedEventArgs e)
        {
            // Order is important. Don't change
            DrawingRectangleBorder();
            ExportPopup.IsOpen = true;
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                var viewModel = (ThumbnailSearchViewModel)DataContext;
                viewModel.CreateExportFilter();
            }
        }

        /// <summary>
        /// Closes the export popup before the save dialog appears. The suggested name is
        /// "RecordedThumbnail_" followed by the current time in yyyyMMddHHmmss form plus ".html".
        /// Only an OK result exports, and the export is awaited.
        /// </summary>
        private async void ExportHTML_Click(object sender, RoutedEventArgs e)
        {
            ExportPopup.IsOpen = false;
            using (var fileDialog = new System.Windows.Forms.SaveFileDialog
            {
                RestoreDirectory = true,
                Filter = "HTML|*.html",
                FileName = $"{"RecordedThumbnail"}_{DateTime.Now:yyyyMMddHHmmss}.html"
            })
            {
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var recordingSearchViewModel = (ThumbnailSearchViewModel)DataContext;
                    await recordingSearchViewModel.ExportHTML(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Resets the result list's foreground, background and border brushes to "#000000" whenever
        /// the pointer leaves the list.
        /// </summary>
        private void ListResult_MouseLeave(object sender, MouseEventArgs e)
        {
            ListResult.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
            ListResult.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
            ListResult.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
        }

        #region Event for select thumbnail item

        /// <summary>
        /// Chooses one of three paths by the modifier keys held: Ctrl makes the clicked thumbnail
        /// the only selection, Shift widens the index range, and a plain right click resets the
        /// selection unless the clicked item is already selected. Any exception is logged by
        /// Utilities.WriteLogException and not rethrown.
        /// </summary>
        private void BorderImage_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Ctrl with the right button: every item in ListThumbnailResult is deselected
                // first. Because of that, the clicked item, if it belongs to those groups, passes
                // the IsSelectedItem check below and ends up as the only entry in _BaseThumbnails.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (DataContext != null && DataContext is ThumbnailSearchViewModel && e.RightButton == MouseButtonState.Pressed)
                    {
                        Border border = (Border)sender;
                        if (border is { } && border.DataContext is BaseThumbnail thumbnailItem)
                        {
                            if (_BaseThumbnails == null)
                            {
                                _BaseThumbnails = new List<BaseThumbnail>();
                            }

                            _BaseThumbnails.Clear();
                            var viewModel = (ThumbnailSearchViewModel)DataContext;
                            if (viewModel.ResultSearch.ListThumbnailResult != null)
                            {
                                foreach (var thumbnailList in viewModel.ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail).ToList())
                                {
                                    if (thumbnailList == null)
                                    {
                                        continue;
                                    }

                                    foreach (var thumbnail in thumbnailList.ToList())
                                    {
                                        thumbnail.IsSelectedItem = false;
                                        // "#212228" is the border value for an unselected item
                                        // throughout this view, and "#6266e6" the value for a
                                        // selected one.
                                        thumbnail.SelectedBorder = "#212228";
                                    }
                                }
                            }

                            if (thumbnailItem.IsSelectedItem == false)
                            {
                                _BaseThumbnails.Add(thumbnailItem);
                                thumbnailItem.IsSelectedItem = true;
                                thumbnailItem.SelectedBorder = "#6266e6";
                            }


                        }
                    }


                    // Return here so the Ctrl path never reaches the plain-click reset at the end
                    // of the method.
                    return;
                }
                else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (DataContext != null && DataContext is ThumbnailSearchViewModel && e.RightButton == MouseButtonState.Pressed)
                    {
                        Border border = (Border)sender;
                        if (border is { } && border.DataContext is BaseThumbnail thumbnailItem)
                        {
                            if (_RangeSelected == null)
                            {
                                _RangeSelected = new Dictionary<string, int>();
                            }
                            var item = thumbnailItem.ItemIndex;

                            // The first Shift click on an empty range anchors both bounds at the
                            // clicked item's index. For example, a click on index 4 gives 4..4.
                            if (!_RangeSelected.ContainsKey("StartIndex") && !_RangeSelected.ContainsKey("EndIndex"))
                            {
                                _RangeSelected.Add("StartIndex", item);
                                _RangeSelected.Add("EndIndex", item);
                            }
                            else
                            {

                                // With the right button a Shift click can only widen the range.
                                // For example, with the range 3..8, a click on 1 gives 1..8, a
                                // click on 10 gives 3..10, and a click on 5 leaves 3..8.
                                var start = _RangeSelected["StartIndex"];
                                var end = _RangeSelected["EndIndex"];
                                if (item < start)
                                {
                                    _RangeSelected["StartIndex"] = item;
                                }
                                else if (end < item)
                                {
                                    _RangeSelected["EndIndex"] = item;
                                }
                            }

                            var i = _RangeSelected["StartIndex"];
                            var j = _RangeSelected["EndIndex"];

                            if (_BaseThumbnails == null)
                            {
                                _BaseThumbnails = new List<BaseThumbnail>();
                            }

                            // _BaseThumbnails was just made non-null because
                            // ClearExportThumbnailImage returns without doing anything when the
                            // list is null. The call empties the list and deselects every item, so
                            // the loop below rebuilds the selection from the range alone.
                            ClearExportThumbnailImage();
                            var viewModel = (ThumbnailSearchViewModel)DataContext;

                            if (_RangeSelected == null)
                            {
                                return;
                            }

                            // For each index from start to end, all groups are scanned, and every
                            // thumbnail whose ItemIndex matches is selected and added. For
                            // example, a range of 3..5 selects the items with index 3, 4 and 5.
                            // The cost grows with the range length times the number of items.
                            for (var k = i; k <= j; k++)
                            {
                                if (viewModel.ResultSearch.ListThumbnailResult != null)
                                {
                                    foreach (var thumbnailList in viewModel.ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail).ToList())
                                    {
                                        if (thumbnailList == null)
                                        {
                                            continue;
                                        }

                                        foreach (var thumbnail in thumbnailList.ToList())
                                        {
                                            if (thumbnail.ItemIndex == k)
                                            {
                                                thumbnail.IsSelectedItem = true;
                                                thumbnail.SelectedBorder = "#6266e6";
                                                _BaseThumbnails.Add(thumbnail);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    return;
                }

                // A plain right click on an item that is not selected resets the selection and the
                // range, so the context menu that follows sees at most one selected item. A right
                // click on a selected item keeps the multi-selection for the menu.
                if (DataContext != null && DataContext is ThumbnailSearchViewModel && e.RightButton == MouseButtonState.Pressed)
                {
                    Border border = (Border)sender;
                    if (border is { } && border.DataContext is BaseThumbnail thumbnailItem && !thumbnailItem.IsSelectedItem)
                    {
                        ClearExportThumbnailImage();
                        _RangeSelected?.Clear();
                    }
                }

            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Ctrl and Shift are handled by two separate checks rather than an if-else, so with both
        /// keys held the Ctrl toggle runs first and the Shift range rebuild runs after it. Without
        /// a modifier the method changes nothing. Exceptions are logged by
        /// Utilities.WriteLogException.
        /// </summary>
        private void BorderImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                #region Ctrl

                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && DataContext != null &&
                    DataContext is ThumbnailSearchViewModel && e.LeftButton == MouseButtonState.Pressed)
                {
                    Border border = (Border)sender;
                    if (border is { } && border.DataContext is BaseThumbnail thumbnailItem)
                    {
                        if (_BaseThumbnails == null)
                        {
                            _BaseThumbnails = new List<BaseThumbnail>();
                        }

                        // List membership is toggled with Contains, and the IsSelectedItem flag
                        // and border are toggled on their own below. Each flips from its current
                        // state.
                        if (_BaseThumbnails.Contains(thumbnailItem))
                        {
                            _BaseThumbnails.Remove(thumbnailItem);

                        }
                        else
                        {
                            _BaseThumbnails.Add(thumbnailItem);
                        }

                        if (thumbnailItem.IsSelectedItem)
                        {
                            thumbnailItem.IsSelectedItem = false;
                            thumbnailItem.SelectedBorder = "#212228";
                        }
                        else
                        {
                            thumbnailItem.IsSelectedItem = true;
                            thumbnailItem.SelectedBorder = "#6266e6";
                        }
                    }
                }

                #endregion

                #region Select row in best match mode

                if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && DataContext != null &&
                    DataContext is ThumbnailSearchViewModel && e.LeftButton == MouseButtonState.Pressed)
                {

                    Border border = (Border)sender;
                    if (border is { } && border.DataContext is BaseThumbnail thumbnailItem)
                    {
                        if (_RangeSelected == null)
                        {
                            _RangeSelected = new Dictionary<string, int>();
                        }
                        var item = thumbnailItem.ItemIndex;

                        // Same anchoring as the right-click path: on an empty range both bounds
                        // become the clicked index.
                        if (!_RangeSelected.ContainsKey("StartIndex") && !_RangeSelected.ContainsKey("EndIndex"))
                        {
                            _RangeSelected.Add("StartIndex", item);
                            _RangeSelected.Add("EndIndex", item);
                        }
                        else
                        {

                            // With the left button a click below the start moves the start, and
                            // any other click sets the end, so the range can shrink. For example,
                            // 3..8 followed by a click on 5 gives 3..5, and then a click on 1
                            // gives 1..5.
                            var start = _RangeSelected["StartIndex"];
                            if (item < start)
                            {
                                _RangeSelected["StartIndex"] = item;
                            }
                            else
                            {
                                _RangeSelected["EndIndex"] = item;
                            }

                        }

                        var i = _RangeSelected["StartIndex"];
                        var j = _RangeSelected["EndIndex"];

                        if (_BaseThumbnails == null)
                        {
                            _BaseThumbnails = new List<BaseThumbnail>();
                        }

                        // The selection is cleared before the range is applied again, so items
                        // that dropped out of a shrunk range lose their selection.
                        ClearExportThumbnailImage();
                        var viewModel = (ThumbnailSearchViewModel)DataContext;

                        if (_RangeSelected == null)
                        {
                            return;
                        }

                        for (var k = i; k <= j; k++)
                        {
                            if (viewModel.ResultSearch.ListThumbnailResult != null)
                            {
                                foreach (var thumbnailList in viewModel.ResultSearch.ListThumbnailResult.Select(x => x.ListThumbnail).ToList())
                                {
                                    if (thumbnailList == null)
                                    {
                                        continue;
                                    }

                                    foreach (var thumbnail in thumbnailList.ToList())
                                    {
                                        if (thumbnail.ItemIndex == k)
                                        {
                                            thumbnail.IsSelectedItem = true;
                                            thumbnail.SelectedBorder = "#6266e6";
                                            _BaseThumbnails.Add(thumbnail);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

                #endregion
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Shows the hover border "#a4a3a1". Skipped while Ctrl or Shift is held, for the item open
        /// in detail, and for selected items, so their borders are not overwritten. It also marks
        /// the item as hovered and lets its picture be dragged out.
        /// </summary>
        private void BorderImage_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.LeftShift) ||
                    Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    return;
                }

                if (DataContext == null || DataContext is not ThumbnailSearchViewModel)
                {
                    return;
                }

                var border = sender as Border;
                if (border is not { } || border.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                if (thumbnailItem.Equals(((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem))
                {
                    return;
                }

                if (thumbnailItem.IsSelectedItem)
                {
                    return;
                }

                thumbnailItem.SelectedBorder = "#a4a3a1";
                thumbnailItem.IsMouseMove = true;
                thumbnailItem.IsCanSaveThumbnail = true;
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// The pointer is on a thumbnail picture: the picture may be dragged out as a file (see
        /// ListViewExpandItem), whether or not the item is selected or open.
        /// </summary>
        private void ImageViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is BaseThumbnail thumbnailItem)
            {
                thumbnailItem.IsCanSaveThumbnail = true;
            }
        }

        /// <summary>
        /// The pointer is on the open detail panel (playback, buttons): pressing and moving there
        /// must not start a file drag of the open thumbnail.
        /// </summary>
        private void MainDetail_MouseMove(object sender, MouseEventArgs e)
        {
            // Only the item currently open in detail is changed. The sender itself is not
            // inspected.
            if (DataContext is ThumbnailSearchViewModel viewModel && viewModel.ResultSearch?.DetailThumbnailSelectedItem is BaseThumbnail detailItem)
            {
                detailItem.IsCanSaveThumbnail = false;
            }
        }

        /// <summary>
        /// Mirrors BorderImage_MouseMove under the same skip rules: it restores the unselected
        /// border and clears the hover flag. IsCanSaveThumbnail stays true.
        /// </summary>
        private void BorderImage_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.LeftShift) ||
                    Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    return;
                }

                if (DataContext == null || DataContext is not ThumbnailSearchViewModel)
                {
                    return;
                }

                var border = sender as Border;
                if (border is not { } || border.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                if (thumbnailItem.Equals(((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem))
                {
                    return;
                }

                if (thumbnailItem.IsSelectedItem)
                {
                    return;
                }

                thumbnailItem.SelectedBorder = "#212228";
                thumbnailItem.IsMouseMove = false;
                thumbnailItem.IsCanSaveThumbnail = true;
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        #endregion

        #region Save image

        /// <summary>
        /// On a selected thumbnail, every selected item is saved into one folder chosen in a save
        /// dialog, up to a configured limit. On an unselected thumbnail, only that image is handed
        /// to Utilities.SaveImage. Either way the selection and range are reset at the end, unless
        /// the dialog itself throws.
        /// </summary>
        private void SaveThumbnailMenu_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                MenuItem menuItem = (MenuItem)sender;
                if (menuItem is not { } || menuItem.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                if (thumbnailItem.IsSelectedItem)
                {
                    // If the selection is larger than the limit returned by GetMaxImageExport, a
                    // message with the limit is shown, the selection is cleared, and nothing is
                    // saved. For example, with a limit of 10, eleven selected items are refused,
                    // while ten are saved.
                    int countMax = DraroDex.Plugins.Logic.Common.Utilities.GetMaxImageExport();
                    if (_BaseThumbnails.Count > countMax)
                    {
                        string error = string.Format(Properties.Resources.LimitImageSave, countMax);
                        MessageBoxHub.ShowDialog(error, "");
                        ClearExportThumbnailImage();
                        _RangeSelected?.Clear();
                        return;
                    }

                    // The suggested file name comes from the date of the first selected item, in
                    // the form yyyyMMdd_HH_mm_ss.bmp. When no selected item exists, a default
                    // DateTime is used.
                    var item = _BaseThumbnails.FirstOrDefault(x => x.IsSelectedItem == true)?.DateThumbnailItem ?? new DateTime();
                    var dateThumbnailItem = item;
                    Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
                    {
                        FileName = String.Format("{0}{1}", dateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss"), ".bmp"),
                        DefaultExt = "bmp",
                        ValidateNames = true,
                        Filter = "Bitmap Image (.bmp)|*.bmp|Gif Image (.gif)|*.gif |JPEG Image (.jpeg)|*.jpeg |Png Image (.png)|*.png"
                    };

                    // Kept so the code can tell whether the user accepted the suggested name or
                    // typed another one. The chosen name's extension is ignored in that
                    // comparison.
                    string originalName = dateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss");

                    Nullable<bool> result = saveFileDialog.ShowDialog();
                    if (result == true)
                    {
                        var directoryPath = "";
                        var fileNameReceive = "";
                        var fileName = "";
                        
                        // Only the folder and the base name of the chosen path are used. Each
                        // image gets its own file name built below.
                        directoryPath = Path.GetDirectoryName(saveFileDialog.FileName);
                        fileNameReceive = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
                        var count = 0;
                        foreach (var baseThumbnail in _BaseThumbnails)
                        {
                            if (baseThumbnail.IsSelectedItem && count < countMax)
                            {
                                // With a typed name such as "case", each file becomes "case_" plus
                                // that item's yyyyMMdd_HH_mm_ss stamp plus ".bmp". With the
                                // suggested name kept, each file is named by its own stamp alone.
                                if (!originalName.Equals(fileNameReceive))
                                {
                                    fileName = $"{fileNameReceive}_{baseThumbnail.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss")}{".bmp"}";
                                }
                                else
                                {
                                    fileName = $"{baseThumbnail.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss")}{".bmp"}";

                                }
                                var mergePath = Path.Combine(directoryPath, fileName);
                                // When the name is taken, the suffixes "_1" up to "_50" are tried
                                // in order, and the first free one is used. If all fifty are
                                // taken, the path stays on the "_50" candidate.
                                if (File.Exists(mergePath))
                                {
                                    for (int i = 1; i <= 50; i++)
                                    {
                                        if (!originalName.Equals(fileNameReceive))
                                        {
                                            fileName = $"{fileNameReceive}_{baseThumbnail.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss")}_{i.ToString()}{".bmp"}";
                                        }
                                        else
                                        {
                                            fileName = $"{baseThumbnail.DateThumbnailItem.ToString("yyyyMMdd_HH_mm_ss")}_{i.ToString()}{".bmp"}";
                                        }

                                        mergePath = Path.Combine(directoryPath, fileName);
                                        if (File.Exists(mergePath)) continue;
                                        break;
                                    }
                                }
                                // Writes the item's image, converted to BitmapSource, together
                                // with its date to the path built above. count then stops the loop
                                // once the limit is reached.
                                Utilities.SaveImageThumbnail(baseThumbnail.DateThumbnailItem, baseThumbnail.ThumbnailImage as BitmapSource, mergePath);
                                count = count + 1;

                            }
                        }
                    }
                    
                }
                else if (thumbnailItem != null)
                {
                    // Single-image path: no dialog is shown here; the date and image go to
                    // Utilities.SaveImage.
                    Utilities.SaveImage(thumbnailItem.DateThumbnailItem, thumbnailItem.ThumbnailImage as BitmapSource);
                }

                ClearExportThumbnailImage();
                _RangeSelected?.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Runs before a sort item click takes effect. Marking the preview mouse-up as handled
        /// stops the click, so the combo box keeps its current sort. The checks run in order and
        /// the first one that fails decides the outcome.
        /// </summary>
        private void PreviewMouseUpSortItem(object sender, MouseButtonEventArgs e)
        {
            ComboBoxItem comboBoxItem = (ComboBoxItem)sender;
            if (comboBoxItem is not { })
            {
                return;
            }

            var viewModel = (ThumbnailSearchViewModel)this.DataContext;
            SortItem itemSelected = (SortItem)comboBoxItem.DataContext;
            // The view model's own request check fails, so the click is blocked without a message
            // here.
            if (!viewModel.IsValidCameraSearchRequest())
            {
                e.Handled = true;
                return;
            }

            // Only hour, minute and second are kept, so with time slots a from and to value that
            // share the same clock time are rejected below, even on different days.
            TimeSpan timeStart = new TimeSpan(viewModel.DateSearch.DateFrom.Hour, viewModel.DateSearch.DateFrom.Minute,
                viewModel.DateSearch.DateFrom.Second);
            TimeSpan timeEnd = new TimeSpan(viewModel.DateSearch.DateTo.Hour, viewModel.DateSearch.DateTo.Minute,
                viewModel.DateSearch.DateTo.Second);
            var isSameTime = Utilities.CompareTimeSpan(timeStart, timeEnd) == 0;
            var isSameDate = viewModel.DateSearch.DateFrom == viewModel.DateSearch.DateTo;

            if (viewModel.DateSearch.IsCheckedTimeSlot & isSameTime)
            {
                MessageBoxHub.Show(Properties.Resources.TimeSlotSameTimeMessage, string.Empty);
                e.Handled = true;
            }
            else if ((viewModel.DateSearch.DateTo - viewModel.DateSearch.DateFrom).TotalDays > 31)
            {
                MessageBoxHub.ShowBasicDialog(Properties.Resources.InvalidTimeRange, string.Empty);
                e.Handled = true;
            }
            else if (viewModel.DateSearch.DateFrom > viewModel.DateSearch.DateTo)
            {
                MessageBoxHub.Show(Properties.Resources.StartTimeLessThanEndTimeMessage, string.Empty);
                e.Handled = true;
            }
            else if (viewModel.PeopleSearchModel != null && viewModel.PeopleSearchModel.IsOnFilterItem &&
                     viewModel.PeopleSearchModel.SelectedTab == SelectedTabPeopleSearch.Option2 &&
                     !viewModel.ValidWordAndPhrase(SystemType.People))
            {
                e.Handled = true;
            }
            else if (viewModel.VehicleSearchModel != null && viewModel.VehicleSearchModel.IsOnFilterItem &&
                     viewModel.VehicleSearchModel.SelectedTab == SelectedTabVehicleSearch.Option2 &&
                     !viewModel.ValidWordAndPhrase(SystemType.Vehicle))
            {
                e.Handled = true;
            }
            else if (viewModel.FreeTextSearchModel != null && viewModel.FreeTextSearchModel.IsOnFilterItem &&
                     !viewModel.ValidWordAndPhrase(SystemType.FreeText))
            {
                e.Handled = true;
            }
            else if (itemSelected != null && itemSelected.SortType.Equals(SortType.Relevance) &&
                !((ThumbnailSearchViewModel)this.DataContext).ValidSortItemSelected(false, itemSelected.SortType))
            {
                var result = MessageBoxHub.ShowDialog(string.Format(Properties.Resources.OnlyHighRelevanceMessage1, Environment.NewLine), "").GetValueOrDefault();
                if (result)
                {
                    viewModel.ResultSearch.SortItemSelected = viewModel.ResultSearch.ListSortItems.FirstOrDefault();
                }
                else
                {
                    e.Handled = true;
                }
            }
            else if (itemSelected != null && itemSelected.SortType.Equals(SortType.Relevance) &&
                     !((ThumbnailSearchViewModel)this.DataContext).ValidLimitTimeOfFaceRelevance())
            {
                var messages = string.Format(Properties.Resources.SearchRelevanceLimit24Hours, Environment.NewLine);
                bool? result2 = MessageBoxHub.ShowDialog(messages, "");
                if (result2.GetValueOrDefault())
                {
                    viewModel.ResultSearch.SortItemSelected = viewModel.ResultSearch.ListSortItems.FirstOrDefault();
                }
                else
                {
                    e.Handled = true;
                }
            }
          
        }

        /// <summary>
        /// Closes the detail item and resets highlight state. With selectOtherThubmnail true, only
        /// the current detail item in the lists is reset, and the others keep their state. With
        /// clearAllData true, every group and the outer list are emptied instead, and the detail
        /// item is dropped without its playback close call. The playback panel is hidden only when
        /// the result list exists. Exceptions are logged by Utilities.WriteLogException.
        /// </summary>
        public void CloseDetailThumbnailItem(bool selectOtherThubmnail, bool clearAllData = false)
        {
            try
            {
                if (((ThumbnailSearchViewModel)DataContext).ResultSearch.ListThumbnailResult != null)
                {
                    ((ThumbnailSearchViewModel)DataContext).IsVisiblePlaybackPanel = false;
                    foreach (var list in ((ThumbnailSearchViewModel)DataContext).ResultSearch.ListThumbnailResult
                                 .Select(x => x.ListThumbnail).ToList())
                    {
                        if (list == null)
                        {
                            continue;
                        }

                        if (clearAllData)
                        {
                            list.Clear();
                            continue;
                        }
                        foreach (var thumbnail in list.ToList())
                        {
                            // This is the mode used when another item is being opened: only the
                            // previously opened item loses its open highlight, so hover and
                            // selection marks on other items survive.
                            if (selectOtherThubmnail && !thumbnail.Equals(((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem))
                            {
                                continue;
                            }

                            // The border is reset and then set back to the selected value for
                            // multi-selected items, so closing the detail view does not visually
                            // drop them from the selection.
                            thumbnail.SelectedBorder = "#212228";
                            thumbnail.IsSelected = false;

                            if (thumbnail.IsSelectedItem)
                            {
                                thumbnail.SelectedBorder = "#6266e6";
                            }
                        }


                    }

                    // The outer list is emptied only after each group was cleared inside the loop.
                    if (clearAllData)
                    {
                        ((ThumbnailSearchViewModel)DataContext).ResultSearch.ListThumbnailResult.Clear();
                    }
                }

                if (((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem != null)
                {
                    // The video player of the detail item is closed through the factory before its
                    // flags are reset and the reference is dropped.
                    DraroDexFactory.CloseVideoPlayerCB(((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem.VideoWorkspaceItem);
                    ((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem.IsOpened = false;
                    if (!clearAllData)
                    {
                        ((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem.IsSelected = false;
                        ((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem.ClosePlaybackDetailThumbnailItem();
                        ((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem = null;
                    }
                    else
                    {
                        ((ThumbnailSearchViewModel)DataContext).ResultSearch.DetailThumbnailSelectedItem = null;
                    }
                }

                _RangeSelected?.Clear();

            }
            catch (Exception e)
            {
                Utilities.WriteLogException(e.Message, MethodBase.GetCurrentMethod().Name);
            }


        }

        /// <summary>
        /// Called directly by the selection, save and open handlers, and through CallBack via
        /// OnClearExportThumbnailImage. When _BaseThumbnails is null nothing happens, not even
        /// resetting borders. Otherwise every item in ListThumbnailResult is deselected, not only
        /// the ones in the list.
        /// </summary>
        public void ClearExportThumbnailImage()
        {
            if (_BaseThumbnails != null)
            {
                _BaseThumbnails.Clear();

                if (((ThumbnailSearchViewModel)DataContext).ResultSearch.ListThumbnailResult != null)
                {
                    foreach (var listThumbnail in ((ThumbnailSearchViewModel)DataContext).ResultSearch.ListThumbnailResult
                                 .Select(x => x.ListThumbnail).ToList())
                    {
                        if (listThumbnail == null)
                        {
                            continue;
                        }

                        foreach (var thumbnail in listThumbnail.ToList())
                        {
                            thumbnail.SelectedBorder = "#212228";
                            thumbnail.IsSelectedItem = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forces a layout pass on the export button so its screen placement is current, then
        /// places the popup under it with its right edge aligned to the button's right edge.
        /// BorderCommon is then sized to span from the button down to the popup.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            ExportButtonBorder.InvalidateMeasure();
            ExportButtonBorder.InvalidateArrange();
            ExportButtonBorder.InvalidateVisual();
            ExportButtonBorder.UpdateLayout();

            var rectExportButton = Utilities.GetAbsolutePlacement(ExportButtonBorder as FrameworkElement);
            var topButtonExport = rectExportButton.Top + (double)39 + ExportButtonBorder.MinHeight;
            var screen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            var spaceBottomScreen = screen.Bounds.Height - topButtonExport - ExportPopup.ActualHeight;

            // If the popup would cross the bottom of the screen, it is moved up so its bottom
            // meets the screen edge. For example, on a screen 1080 high with top 900 and a popup
            // 300 high, 1200 is more than 1080, so the offset becomes 1080 minus 300, which is
            // 780.
            ExportPopup.VerticalOffset = topButtonExport + ExportPopup.Height > screen.Bounds.Height
                ? topButtonExport + spaceBottomScreen
                : topButtonExport;
            ExportPopup.HorizontalOffset = rectExportButton.Right - ExportPopup.Width;
            double marginMul = 2;
            int heightBorderCommon = (int)(ExportPopup.VerticalOffset - rectExportButton.Top - 39);
            // Example: a button at left 500 with width 100 and a popup width of 250 give a
            // HorizontalOffset of 350, a left margin of 500 minus 350 plus 2, which is 152, and a
            // border width of 96. Without the bottom shift, the top margin equals the button's
            // MinHeight.
            int widthMargin = (int)(rectExportButton.Left - ExportPopup.HorizontalOffset + marginMul);

            BorderCommon.Margin = new Thickness(widthMargin, heightBorderCommon, 0, 0);
            BorderCommon.Width = rectExportButton.Width - (marginMul * 2);
        }

        #region Commond

        /// <summary>
        /// True when both values agree in year, month, day, hour, minute and second. Fractions of a
        /// second and DateTimeKind are ignored, so 10:00:05.1 and 10:00:05.9 compare equal.
        /// </summary>
        public static bool EqualsUpToSeconds(DateTime dt1, DateTime dt2)
        {
            return dt1.Year == dt2.Year &&
                   dt1.Month == dt2.Month &&
                   dt1.Day == dt2.Day &&
                   dt1.Hour == dt2.Hour &&
                   dt1.Minute == dt2.Minute &&
                   dt1.Second == dt2.Second;
        }

        /// <summary>
        /// Lists the names of servers that have at least one camera whose Capability contains
        /// "face", the lowercased Face enum name. A server that appears twice is listed twice. Any
        /// exception is logged and an empty list is returned.
        /// </summary>
        private List<string> GetMultiAIServerSupportFace()
        {
            var aiServerSupportFaceSearch = new List<string>();
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    var viewModel = (ThumbnailSearchViewModel)DataContext;
                    var allCameraList = viewModel.GetAllCameraItem();
                    if (allCameraList != null)
                    {
                        foreach (var serverViewModel in allCameraList)
                        {
                            bool hasFaceMatchApi = serverViewModel.CameraInfo.Any(x => x.Capability.Contains(SystemType.Face.ToString().ToLower()));
                            if (hasFaceMatchApi)
                            {
                                aiServerSupportFaceSearch.Add(serverViewModel.ServerName);
                            }

                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.ToString(), MethodBase.GetCurrentMethod().Name);
                aiServerSupportFaceSearch.Clear();
            }

            return aiServerSupportFaceSearch;
        }

        /// <summary>
        /// The default research uses all attributes, and option 2 uses the subset chosen by
        /// GetAttributesSimilarLessMissResult. The popup and the detail item are closed first. The
        /// gender flag passed to ResearchPeople is true only for option 2.
        /// </summary>
        private void ResearchPeopleByOption(PeopleThumbnail peopleThumbnail, bool isDefaultResearch = true)
        {
            List<HighScoreAttribute> attributes;
            if (isDefaultResearch)
            {
                attributes = peopleThumbnail.Attributes;
            }
            else
            {
                attributes = ResponseWrapper.GetAttributesSimilarLessMissResult(peopleThumbnail.Attributes);
            }

            peopleThumbnail.IsOpenResearchPopup = false;
            CloseDetailThumbnailItem(false, false);

            var GenderRecognition = !isDefaultResearch;

            var viewModel = (ThumbnailSearchViewModel)DataContext;
            viewModel.ResearchPeople(attributes, SystemType.People, GenderRecognition, string.Empty);
        }

        /// <summary>
        /// Sets IsZoomThumbnail while rescaling, so the scroll handlers ignore the offset jumps
        /// this causes. Timeline mode scales the timeline panel; other modes store the zoom in the
        /// view model, let it resize the list, and move the detail panel if playback is open.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {

                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                    IsZoomThumbnail = true;
                    if (viewModel.ResultSearch?.ModeDisplayItemSelected.ModeDisplayType == ModeDisplayType.Timeline)
                    {
                        // Scale is the slider value divided by 8.5 on both axes. For example, 17
                        // gives 2.0, and 7 gives about 0.82, the same factor
                        // SearchTimelineLayoutChange uses when no view model is present.
                        var sizeWidth = Convert.ToDouble(SliderImage.Value) / 8.5;
                        var sizeHeight = Convert.ToDouble(SliderImage.Value) / 8.5;
                        DockPanelTimeline.LayoutTransform = new ScaleTransform(sizeWidth, sizeHeight);
                    }
                    else
                    {
                        if (viewModel.ResultSearch != null)
                        {
                            viewModel.ResultSearch.ZoomValue = (int)SliderImage.Value;
                            // ZoomValue keeps the integer slider value and ZoomImage the value
                            // divided by 10. For example, 7 gives 0.7.
                            viewModel.ResultSearch.ZoomImage = Convert.ToDouble(SliderImage.Value) / 10;
                        }

                        viewModel.AutoResponsiveListView();
                        var playbackVideoControl = ((ThumbnailSearchViewModel)DataContext)
                            .GetVIPlaybackVideoControl();
                        if (playbackVideoControl != null)
                        {
                            // The list is measured and arranged before the detail panel is moved,
                            // so the item's position read in MainDetailPositionChanged reflects
                            // the new zoom.
                            ListResult.InvalidateArrange();
                            ListResult.InvalidateMeasure();
                            ListResult.InvalidateVisual();
                            ListResult.UpdateLayout();
                            MainDetailPositionChanged(playbackVideoControl);
                        }
                    }

                    IsZoomThumbnail = false;
                }

            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Finds, from the playback control upward, the grid named "GridDetail", the item container
        /// and the expand list. It then shifts the grid left by the item's X position plus 10, so
        /// the panel lines up with the list's left edge. For example, an item at X 320 gives a
        /// translation of -330. Nothing changes unless all three are found and the grid already has
        /// a TranslateTransform.
        /// </summary>
        private void MainDetailPositionChanged(object sender)
        {
            var mainDetail = Utilities.FindVisualParent<Grid>(sender as DependencyObject, "GridDetail");
            var currentItemControl = Utilities.FindVisualParent<ListViewExpandItem>(sender as DependencyObject);
            var listViewExpand = Utilities.FindVisualParent<ListViewExpand>(sender as DependencyObject);

            if (mainDetail is { } && currentItemControl is { } && listViewExpand is { })
            {
                Point controlPosition = currentItemControl.TranslatePoint(new Point(0, 0), listViewExpand);
                double valueChanged = 0 - controlPosition.X - 10;

                if (mainDetail.RenderTransform is TranslateTransform translateTransform)
                {
                    TranslateTransform trans = new TranslateTransform
                    {
                        X = valueChanged
                    };
                    mainDetail.RenderTransform = trans;
                }
            }
        }

        private void AnalysisImageButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                    // Asks for an image from the camera of the item open in detail. A missing
                    // detail item throws and is logged.
                    CallBack.RaiseGetImageByCamera(viewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo.CameraID);
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Acts only when Utilities.IsWindowActivated reports a ThumbnailDetailView. Clicks are
        /// ignored while results load or when the already-open item is clicked again. The new item
        /// is marked open without starting playback, after the previous one has been closed.
        /// </summary>
        private void ViewDetailThumbnail_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Utilities.IsWindowActivated<ThumbnailDetailView>() && DataContext != null &&
                    DataContext is ThumbnailSearchViewModel)
                {
                    var viewModel = (ThumbnailSearchViewModel)this.DataContext;
                    if (viewModel.ResultSearch.IsLoadingSearchData)
                    {
                        e.Handled = true;
                        return;
                    }

                    ListViewExpand listView = (ListViewExpand)sender;
                    if (listView == null || listView.SelectedIndex < 0 || listView.SelectedItem == null)
                    {
                        return;
                    }

                    BaseThumbnail baseThumbnail = (BaseThumbnail)listView.SelectedItem;
                    if (baseThumbnail.Equals(viewModel.ResultSearch.DetailThumbnailSelectedItem))
                    {
                        return;
                    }

                    CloseDetailThumbnailItem(true);

                    Point curContentMousePoint = default;
                    var totalWidth = ResultViewer.ActualWidth / 2;
                    curContentMousePoint.X = e.GetPosition(sender as IInputElement).X;
                    // The click's X position within the list is compared with half the viewer's
                    // width. A click on the right half scrolls the viewer down by 100.
                    if (curContentMousePoint.X > totalWidth)
                    {
                        ResultViewer.ScrollToVerticalOffset(ResultViewer.VerticalOffset + 100);
                    }

                    baseThumbnail.IsMouseMove = false;
                    baseThumbnail.SelectedBorder = "#6266e6";
                    baseThumbnail.IsSelected = true;

                }
            }
            catch (Exception exception)
            {
                Logger.WriteException(exception, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Opens the clicked thumbnail in the detail panel and starts its playback. Clicks with
        /// Ctrl or Shift return at once, because the selection handlers own those clicks. The
        /// selection is reset, then the previous detail item is closed, the action buttons and
        /// analysis panel are set up, the playback data goes to DraroDexFactory, and the video is
        /// shown in a window or in the panel. Exceptions are logged.
        /// </summary>
        private void OpenDetailThumbnail_Click(object sender, MouseButtonEventArgs e)
        {
            var isCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            var isShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            if (isCtrl | isShift)
            {
                return;
            }

            try
            {
                ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                if (viewModel is not { })
                {
                    return;
                }

                ClearExportThumbnailImage();
                _RangeSelected?.Clear();
                if (viewModel.ResultSearch.IsLoadingSearchData)
                {
                    e.Handled = true;
                    return;
                }

                ListView listView;
                // The sender is cast to a plain ListView in timeline mode and to ListViewExpand
                // otherwise. A sender of the other type throws and the exception is logged.
                if (viewModel.ResultSearch.ModeDisplayItemSelected.ModeDisplayType == ModeDisplayType.Timeline)
                {
                    listView = (ListView)sender;
                }
                else
                {
                    listView = (ListViewExpand)sender;
                }

                if (listView == null || listView.SelectedIndex < 0 || listView.SelectedItem == null)
                {
                    return;
                }


                BaseThumbnail baseThumbnail = (BaseThumbnail)listView.SelectedItem;
                if (baseThumbnail.Equals(viewModel.ResultSearch.DetailThumbnailSelectedItem))
                {
                    return;
                }



                CloseDetailThumbnailItem(true);

                Point curContentMousePoint = new Point();
                var totalWidth = ResultViewer.ActualHeight / 2;
                curContentMousePoint.Y = e.GetPosition(sender as IInputElement).Y;
                // Here the click's Y position is compared with half the viewer's height; a click
                // in the lower half scrolls down by 100.
                if (curContentMousePoint.Y > totalWidth)
                {
                    ResultViewer.ScrollToVerticalOffset(ResultViewer.VerticalOffset + 100);
                }

                // Both texts are built from the current user's OCR code display name before the
                // panel binds to the item.
                baseThumbnail.OCRTitleDisplay = string.Format(Properties.Resources.RegisterOCRTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);
                baseThumbnail.DisplayTextResearchOCR = string.Format(Properties.Resources.DisplayTextResearchOCR, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

                PlaybackPanel.DataContext = baseThumbnail;
                baseThumbnail.IsMouseMove = false;
                baseThumbnail.SelectedBorder = "#6266e6";
                baseThumbnail.IsSelected = true;
                var analysisActualHeight = 0d;
                // Fills the action-button flags and returns, through the ref parameter, the
                // analysis panel height used just below: 189 when action buttons show, 219 when
                // they are collapsed.
                SettingDetailThumbnailItem(baseThumbnail, ref analysisActualHeight);

                if (baseThumbnail.CameraInfo != null)
                {
                    // Runs on the UI thread. The handler is already on that thread, so the
                    // analysis control is built before the following steps.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        baseThumbnail.AnalysisItem = Utilities.LoadAnalysisInformation(baseThumbnail.CameraInfo,
                            baseThumbnail.ThumbnailResponseData, baseThumbnail.SourceType,
                            analysisActualHeight);
                        // When the selected analysis index, as text, parses as a
                        // PluginWorkspaceType, the object-info tab is shown, with the FreeText
                        // type for free-text sources and Undefined for every other source.
                        if (Enum.TryParse<PluginWorkspaceType>(
                                viewModel.ResultSearch.AnalysisIndexSelected.ToString(),
                                out var analysisActiveTabIndex))
                        {
                            if (baseThumbnail.SourceType == SystemType.FreeText.ToString().ToLower())
                                ((AnalysisInformationControl)baseThumbnail.AnalysisItem)
                                    .SetDisplayDetectedInfoTab(PluginWorkspaceType.AnalysisItem, EventMonitorTabSelected.ObjectInfo, SystemType.FreeText);
                            else
                                ((AnalysisInformationControl)baseThumbnail.AnalysisItem)
                                    .SetDisplayDetectedInfoTab(PluginWorkspaceType.AnalysisItem, EventMonitorTabSelected.ObjectInfo, SystemType.Undefined);
                        }
                    });

                    var playbackTime = DraroDexFactory.CurrentUser.StartPlaybackTime;

                    // Playback starts StartPlaybackTime seconds before the item, or at the item
                    // itself when the plugin setting disables that offset. For example, an item at
                    // 10:00:30 with 5 seconds starts at 10:00:25, then converted from server time
                    // to UTC.
                    if (!DraroDex.Plugins.Logic.Common.Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig)
                    {
                        playbackTime = 0;
                    }

                    DateTime playDate = baseThumbnail.DateThumbnailItem.AddSeconds(playbackTime * -1)
                        .ConvertServerTimeToUTCTime();
                    MediaInfo mediaInfo = new MediaInfo
                    {
                        CameraID = baseThumbnail.CameraInfo.CameraID.PadLeft(32, '0'),
                        CameraIP = baseThumbnail.CameraInfo.CameraIP,
                        PlayDate = playDate,
                        ItemDate = baseThumbnail.DateThumbnailItem.ConvertServerTimeToUTCTime(),
                        ThumbnailImage = baseThumbnail.ThumbnailImage
                    };

                    DateTime dt = baseThumbnail.DateThumbnailItem.ConvertServerTimeToUTCTime();
                    DateTime localTime = dt.ConvertUTCTimeToLocalTime();
                    DateTime serverTime = dt.ConvertUTCTimeToServerTime();
                    var timeLogMessage = $"Local time :{localTime} & Server time {serverTime} & Utc time : {dt}";
                    Logger.WriteDebug(timeLogMessage);

                    // The media data and current thumbnail are stored on DraroDexFactory before
                    // OpenPlaybackCB is called.
                    DraroDexFactory.MediaInfo = mediaInfo;
                    DraroDexFactory.CurrentThumb = baseThumbnail;

                    DraroDexFactory.OpenPlaybackCB();

                    viewModel.ResultSearch.DetailThumbnailSelectedItem = baseThumbnail;

                    if (_BaseThumbnails == null)
                    {
                        _BaseThumbnails = new List<BaseThumbnail>();
                    }

                    // The opened item joins the selection, which was just cleared, so it becomes
                    // the single selected item for saving and for the context menu.
                    if (!baseThumbnail.IsSelectedItem)
                    {
                        _BaseThumbnails.Add(baseThumbnail);
                        baseThumbnail.IsSelectedItem = true;
                    }

                    // With PlaybackDisplay set to 1, a ThumbnailDetailView is opened unless one is
                    // already active. Otherwise the next element is taken from the MediaElement
                    // queue into the detail panel; if the queue is empty, the element is null.
                    if (DraroDex.Plugins.Logic.Common.Utilities.GetDraroDexPluginSetting().PlaybackDisplay == 1)
                    {
                        if (!Utilities.IsWindowActivated<ThumbnailDetailView>())
                        {
                            ThumbnailDetailView thumbnailDetailView = new ThumbnailDetailView(baseThumbnail, viewModel)
                            {
                                ShowInTaskbar = false
                            };
                            Utilities.ShowDialog(thumbnailDetailView);
                        }
                    }
                    else
                    {
                        DraroDexFactory.MediaElement.TryDequeue(out UIElement item);
                        baseThumbnail.VideoWorkspaceItem = item;
                        viewModel.IsVisiblePlaybackPanel = true;
                    }

                    // Blocks the UI thread for 500 milliseconds before AddPlaybackDemoCB is
                    // raised.
                    Thread.Sleep(500);

                    CallBack.AddPlaybackDemoCB();
                }
            }
            catch (Exception exception)
            {
                Logger.WriteException(exception, MethodBase.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Decides which action buttons and registration options the detail panel shows for one
        /// thumbnail, and the analysis panel height to use. Permissions are read from the view
        /// model after it refreshes them. Every flag is reset, then source-type rules set them,
        /// later rules override earlier ones, and IsVisibleAnalysisActionButton has the last word.
        /// </summary>
        private void SettingDetailThumbnailItem(BaseThumbnail baseThumbnail, ref double analysisActualHeight)
        {
            var allowPermissionFacewatchlist = false;
            var allowPermissionPeoplewatchlist = false;
            var allowPermissionVehiclewatchlist = false;
            var allowPermissionLPRwatchlist = false;
            var allowPermissionOCRwatchlist = false;
            var allowPermissionContainerwatchlist = false;

            ThumbnailSearchViewModel viewModel = default;
            if (DataContext != null)
            {
                viewModel = (ThumbnailSearchViewModel)DataContext;
                viewModel.GetUserPermision();
                allowPermissionFacewatchlist = viewModel.HasFacewatchlistPermission;
                allowPermissionPeoplewatchlist = viewModel.HasPeoplewatchlistPermission;
                allowPermissionVehiclewatchlist = viewModel.HasVehiclewatchlistPermission;
                allowPermissionLPRwatchlist = viewModel.HasLPRWatchlistPermission;
                allowPermissionOCRwatchlist = viewModel.HasOCRWatchlistPermission;
                allowPermissionContainerwatchlist = viewModel.HasContainerWatchlistPermission;
            }

            baseThumbnail.IsPeopleThumbnail = false;
            baseThumbnail.IsFaceThumbnail = false;
            baseThumbnail.IsVehicleThumbnail = false;
            baseThumbnail.IsLPRThumbnail = false;
            baseThumbnail.IsContainerThumbnail = false;
            baseThumbnail.IsOCRThumbnail = false;
            baseThumbnail.IsFaceRegistered = false;
            baseThumbnail.IsPeopleRegistered = false;
            baseThumbnail.IsVehicleRegistered = false;
            baseThumbnail.IsLPRRegistered = false;
            baseThumbnail.IsLPRResearch = false;
            baseThumbnail.IsContainerResearch = false;
            baseThumbnail.IsContainerRegistered = false;
            baseThumbnail.IsOCRResearch = false;
            baseThumbnail.IsOCRRegistered = false;
            baseThumbnail.HasAttributes = false;
            baseThumbnail.HasAttributesVehicle = false;
            baseThumbnail.HasVisibleActionButtonPeople = false;
            var cameraSearchViewModel = viewModel.CameraSearchModel;
            baseThumbnail.HasCameraSupportPhoto =
                cameraSearchViewModel.GetSupportPhotoByCameraId(baseThumbnail.CameraInfo.CameraID, baseThumbnail.SourceType);
            baseThumbnail.IsVisibleAnalysisActionButton = viewModel.IsVisibleAnalysisActionButton;

            // Source types are compared by lowercasing both sides, so "People" and "people" match.
            // A people item gets its similar-face, attribute, registration and photo-search
            // options here; exact-photo search also needs a camera that supports photos.
            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()))
            {
                baseThumbnail.IsPeopleThumbnail = true;
                baseThumbnail.IsAllowSearchSimilarFace = SettingFaceSearchButton(baseThumbnail);
                baseThumbnail.HasAttributes = baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any();
                baseThumbnail.HasPeopleSearch = baseThumbnail.IsAllowSearchSimilarFace || baseThumbnail.HasAttributes;

                baseThumbnail.IsPeopleRegistered =
                    SettingPeopleRegistrationButton(baseThumbnail, allowPermissionPeoplewatchlist);

                baseThumbnail.IsPeopleSearchExactlyPhoto =
                    baseThumbnail.HasCameraSupportPhoto && SettingPeopleSearchExactlyPhotoButton(baseThumbnail);

                baseThumbnail.IsPeopleSearchPhoto = baseThumbnail.IsPeopleSearchExactlyPhoto;

                baseThumbnail.IsPeopleSearchAttribute = SettingPeopleSearchAttributeButton(baseThumbnail);
                baseThumbnail.PeopleSearchAttributeTitle = baseThumbnail.IsPeopleSearchPhoto
                    ? Properties.Resources.DisplayPeopleSearchAttributeV2
                    : Properties.Resources.DisplayPeopleSearchAttribute;
                // The separator border shows only when both the exact-photo search and the
                // attribute search are available.
                baseThumbnail.IsVisibleBoder = baseThumbnail.IsPeopleSearchExactlyPhoto
                                               && baseThumbnail.IsPeopleSearchAttribute;
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Vehicle.ToString().ToLower()))
            {
                baseThumbnail.IsVehicleThumbnail = true;
                baseThumbnail.HasAttributesVehicle = baseThumbnail.Attributes != null &&
                                                     baseThumbnail.Attributes.Any();
                baseThumbnail.IsVehicleRegistered =
                    allowPermissionVehiclewatchlist && baseThumbnail.HasAttributesVehicle;
            }

            // Face registration and similar-face search are computed for every source type. For
            // people items this repeats the value set in the people branch.
            baseThumbnail.IsFaceRegistered = SettingFaceRegistrationButton(baseThumbnail, allowPermissionFacewatchlist);
            baseThumbnail.IsAllowSearchSimilarFace = SettingFaceSearchButton(baseThumbnail);

            // LPR, OCR and container items allow research only when the thumbnail has a plate
            // number. Their registration helpers check the same condition together with
            // permission.
            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.LPR.ToString().ToLower()))
            {
                baseThumbnail.IsLPRThumbnail = true;
                baseThumbnail.IsLPRResearch = true;
                baseThumbnail.IsLPRRegistered =
                    SettingLPRRegistrationButton(baseThumbnail, allowPermissionLPRwatchlist);
                if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                {
                    baseThumbnail.IsLPRResearch = false;
                }
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Face.ToString().ToLower()))
            {
                baseThumbnail.IsFaceThumbnail = true;
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.OCR.ToString().ToLower()))
            {
                baseThumbnail.IsOCRThumbnail = true;
                baseThumbnail.IsOCRResearch = true;
                baseThumbnail.IsOCRRegistered =
                    SettingOCRRegistrationButton(baseThumbnail, allowPermissionOCRwatchlist);
                if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                {
                    baseThumbnail.IsOCRResearch = false;
                }
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Container.ToString().ToLower()))
            {
                baseThumbnail.IsContainerThumbnail = true;
                baseThumbnail.IsContainerResearch = true;
                baseThumbnail.IsContainerRegistered =
                    SettingContainerRegistrationButton(baseThumbnail, allowPermissionContainerwatchlist);
                if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                {
                    baseThumbnail.IsContainerResearch = false;
                }

            }

            // Read as: show the action row with a height of 189 when any of these flags is set or
            // the item is free text, and collapse it to 219 otherwise. The per-type checks below
            // can still change the result.
            if (!(!baseThumbnail.IsPeopleRegistered && !baseThumbnail.IsPeopleThumbnail &&
                !baseThumbnail.IsVehicleThumbnail &&
                !baseThumbnail.IsLPRResearch && !baseThumbnail.IsLPRRegistered &&
                !baseThumbnail.IsOCRResearch && !baseThumbnail.IsOCRRegistered &&
                !baseThumbnail.IsFaceThumbnail && !baseThumbnail.IsFaceRegistered &&
                !baseThumbnail.IsContainerResearch && !baseThumbnail.IsContainerRegistered) ||
                baseThumbnail.IsFreeTextThumbnail)
            {
                baseThumbnail.IsCollapsedFurtherAction = false;
                analysisActualHeight = 189;
                baseThumbnail.HasVisibleActionButton = true;
            }
            else
            {
                baseThumbnail.IsCollapsedFurtherAction = true;
                analysisActualHeight = 219;
                baseThumbnail.HasVisibleActionButton = false;
            }

            baseThumbnail.IsAllowResearchPeopleOption2 = false;
            // The second people research option is offered only when the filtered attribute list
            // is not empty.
            if (ResponseWrapper.GetAttributesSimilarLessMissResult(baseThumbnail.Attributes).Count > 0)
            {
                baseThumbnail.IsAllowResearchPeopleOption2 = true;
            }

            if (baseThumbnail.ThumbnailResponseData != null && baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.Face))
            {
                // The face research option is set when the response's Face field equals "yes",
                // ignoring case.
                if (baseThumbnail.ThumbnailResponseData.ResultBody.Face.ToLower().Equals("yes"))
                {
                    baseThumbnail.IsAllowResearchFaceOption = true;
                }
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()))
            {
                // For people items the action row depends only on the three people search options,
                // replacing the decision above.
                baseThumbnail.HasVisibleActionButtonPeople = baseThumbnail.IsPeopleSearchExactlyPhoto ||
                                                             baseThumbnail.IsPeopleSearchAttribute ||
                                                             baseThumbnail.IsAllowSearchSimilarFace;
                baseThumbnail.HasVisibleActionButton = baseThumbnail.HasVisibleActionButtonPeople;
            }

            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Vehicle.ToString().ToLower()))
            {
                // A vehicle item without attributes ends up with IsVehicleThumbnail false, and its
                // action row then depends only on the registration option.
                baseThumbnail.IsVehicleThumbnail = baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any();
                baseThumbnail.HasVisibleActionButton = baseThumbnail.IsVehicleThumbnail ||
                                                       baseThumbnail.IsVehicleRegistered;
            }

            // Free-text example: the general rule first shows the row at 189, this line hides the
            // buttons, and the check that follows collapses the row to 219, unless the view model
            // forces action buttons on.
            if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.FreeText.ToString().ToLower()))
            {
                baseThumbnail.HasVisibleActionButton = false;
            }

            if (!baseThumbnail.HasVisibleActionButton)
            {
                analysisActualHeight = 219;
                baseThumbnail.IsCollapsedFurtherAction = true;
            }

            // When the view model shows analysis action buttons, the row is always expanded at
            // height 189, whatever the rules above decided.
            if (viewModel.IsVisibleAnalysisActionButton)
            {
                baseThumbnail.IsCollapsedFurtherAction = false;
                analysisActualHeight = 189;
                baseThumbnail.HasVisibleActionButton = true;
            }
        }

        /// <summary>
        /// True only with LPR watchlist permission, an LPR source and a plate number that is not
        /// empty.
        /// </summary>
        private bool SettingLPRRegistrationButton(BaseThumbnail baseThumbnail, bool allowPermissionLPRwatchlist)
        {
            bool result = false;
            if (allowPermissionLPRwatchlist &&
                baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.LPR.ToString().ToLower()))
            {
                result = true;
            }

            if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same rule for OCR: permission, OCR source and a plate number that is not empty.
        /// </summary>
        private bool SettingOCRRegistrationButton(BaseThumbnail baseThumbnail, bool allowPermissionOCRwatchlist)
        {
            bool result = false;
            if (allowPermissionOCRwatchlist &&
                baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.OCR.ToString().ToLower()))
                result = true;
            if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                result = false;
            return result;
        }

        /// <summary>
        /// Same rule for containers: permission, container source and a plate number that is not
        /// empty.
        /// </summary>
        private bool SettingContainerRegistrationButton(BaseThumbnail baseThumbnail, bool allowPermissionContainerwatchlist)
        {
            bool result = false;
            if (allowPermissionContainerwatchlist &&
                baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Container.ToString().ToLower()))
                result = true;
            if (string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                result = false;
            return result;
        }

        /// <summary>
        /// The result depends only on the vehicle watchlist permission. The thumbnail is not
        /// inspected.
        /// </summary>
        private bool SettingVehicleRegistrationButton(BaseThumbnail baseThumbnail,
            bool allowPermissionVehiclewatchlist)
        {
            bool result = false;
            if (allowPermissionVehiclewatchlist)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True when the user has people watchlist permission, the item has attributes and is a
        /// people item, and the response marks either the whole body or the upper body "yes",
        /// ignoring case.
        /// </summary>
        private bool SettingPeopleRegistrationButton(BaseThumbnail baseThumbnail,
            bool allowPermissionPeoplewatchlist)
        {
            bool result;
            var isPeopleThumbnail =
                baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()) &&
                baseThumbnail.ThumbnailResponseData != null &&
                baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody) &&
                baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody.ToLower().Equals("yes");

            var isPeopleUpperThumbnail =
                baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()) &&
                baseThumbnail.ThumbnailResponseData != null &&
                baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody) &&
                baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody.ToLower().Equals("yes");

            var hasAttributes = baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any();

            result = allowPermissionPeoplewatchlist && hasAttributes && (isPeopleThumbnail || isPeopleUpperThumbnail);
            return result;
        }

        /// <summary>
        /// Only the exact runtime types count, because the check is GetType equality, not a
        /// subclass test. A FaceThumbnail needs permission and a face source. A PeopleThumbnail
        /// also needs upper body exactly "yes" and a face box with X and Y of 0 or more and width
        /// and height above 0, so "10","20","0","40" fails. A face value that cannot be parsed
        /// throws, is logged, and gives false.
        /// </summary>
        private bool SettingFaceRegistrationButton(BaseThumbnail baseThumbnail, bool allowPermissionFaceWatchlist)
        {
            bool result = false;
            try
            {
                if (baseThumbnail.GetType() == typeof(FaceThumbnail))
                {
                    if (allowPermissionFaceWatchlist &&
                        baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Face.ToString().ToLower()))
                    {
                        result = true;
                    }
                }
                else if (baseThumbnail.GetType() == typeof(PeopleThumbnail) &&
                    allowPermissionFaceWatchlist &&
                    baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()) &&
                    baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody != null &&
                    baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody.Equals("yes") &&
                    Convert.ToInt32(baseThumbnail.FaceCoordinateXStr) >= 0 &&
                    Convert.ToInt32(baseThumbnail.FaceCoordinateYStr) >= 0 &&
                    Convert.ToInt32(baseThumbnail.FaceWidthStr) > 0 && Convert.ToInt32(baseThumbnail.FaceHeightStr) > 0)
                {
                    result = true;
                }
            }
            catch (Exception exception)
            {
                WriteLogFile.LogError(exception.ToString());
            }


            return result;
        }

        /// <summary>
        /// A FaceThumbnail with a face source always qualifies. A PeopleThumbnail needs at least
        /// one server whose cameras report face capability, plus the same upper-body and face-box
        /// rules as face registration. Parse errors are logged and give false.
        /// </summary>
        private bool SettingFaceSearchButton(BaseThumbnail baseThumbnail)
        {
            bool result = false;
            try
            {
                if (baseThumbnail.GetType() == typeof(FaceThumbnail))
                {
                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Face.ToString().ToLower()))
                    {
                         result = true;
                    }
                }
                else if (baseThumbnail.GetType() == typeof(PeopleThumbnail))
                {
                    List<string> aiServerSupportFaceSearch = GetMultiAIServerSupportFace();
                    if (
                        aiServerSupportFaceSearch != null && aiServerSupportFaceSearch.Count > 0 &&
                        baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()) &&
                        baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody != null &&
                        baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody.Equals("yes") &&
                        Convert.ToInt32(baseThumbnail.FaceCoordinateXStr) >= 0 &&
                        Convert.ToInt32(baseThumbnail.FaceCoordinateYStr) >= 0 &&
                        Convert.ToInt32(baseThumbnail.FaceWidthStr) > 0 &&
                        Convert.ToInt32(baseThumbnail.FaceHeightStr) > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                WriteLogFile.LogError(exception.ToString());
            }

            return result;

        }

        /// <summary>
        /// Opens the research popup of the item shown in detail. If that throws, the error is
        /// logged and the view model's IsResearch is set to false.
        /// </summary>
        private void ResearchPeopleButton_Click(object sender, RoutedEventArgs e)
        {
            ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
            if (viewModel is not { })
            {
                return;
            }

            try
            {
                if (viewModel.ResultSearch != null)
                {
                    if (viewModel.ResultSearch.DetailThumbnailSelectedItem != null)
                    {
                        viewModel.ResultSearch.DetailThumbnailSelectedItem.IsOpenResearchPopup = true;
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
                viewModel.IsResearch = false;
            }
        }

        /// <summary>
        /// Builds the people watchlist registration control from all cameras, the item's base64
        /// image, its attributes and its day or night value. The control is shown only when its
        /// CheckWatchlistItem returns true.
        /// </summary>
        private void RegistrationPeopleButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                Button button = (Button)sender;
                if (button is not { } || button.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                var dayNight = thumbnailItem.ThumbnailResponseData.ResultBody.Daynight;

                RegistrationWatchlistControl registrationWatchlistControl =
                    new RegistrationWatchlistControl(((ThumbnailSearchViewModel)DataContext).GetAllCameraItem(),
                        thumbnailItem.ThumbnailBase64, thumbnailItem.Attributes, dayNight);
                if (registrationWatchlistControl.CheckWatchlistItem())
                {
                    Utilities.ShowDialog(registrationWatchlistControl);
                }
            }
        }

        private void VehicleSearch_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                Button button = (Button)sender;
                if (button is not { } || button.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                ((ThumbnailSearchViewModel)DataContext).ResearchVehicle(thumbnailItem.Attributes, SystemType.Vehicle);
            }
        }

        /// <summary>
        /// Uses the view model's own list of face-capable servers. The initial camera ID stays
        /// empty when the detail item has no camera info. Errors while creating or showing the
        /// window are logged.
        /// </summary>
        private void OpenFaceRegistrationWindow(object sender, RoutedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }

            ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
            List<string> aiServerSupportFaceSearch = viewModel.GetMultiAIServerSupportFace();
            try
            {
                var initCameraId = string.Empty;
                if (viewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo != null)
                {
                    initCameraId = viewModel.ResultSearch.DetailThumbnailSelectedItem.CameraInfo.CameraID;
                }
                FaceRegistrationControl faceRegistrationControl = new FaceRegistrationControl(initCameraId,
                    viewModel.ResultSearch.DetailThumbnailSelectedItem, aiServerSupportFaceSearch)
                {
                    ShowInTaskbar = false
                };
                Utilities.ShowDialog(faceRegistrationControl);
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only an exact PeopleThumbnail starts the research, with all of its attributes. Other
        /// data contexts do nothing, and exceptions are logged.
        /// </summary>
        private void ResearchPeopleOption1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    var peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                    if (peopleThumbnail != null)
                    {
                        ResearchPeopleByOption(peopleThumbnail);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same as option 1, but with the filtered attributes and the gender flag set.
        /// </summary>
        private void ResearchPeopleOption2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    var peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                    if (peopleThumbnail != null)
                    {
                        ResearchPeopleByOption(peopleThumbnail, false);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void CloseDetailThumbnailButton_Click(object sender, RoutedEventArgs e)
        {
            CloseDetailThumbnailItem(false);
        }

        /// <summary>
        /// Closes the popup, then starts a face research only when the face option was enabled by
        /// SettingDetailThumbnailItem.
        /// </summary>
        private void ResearchFaceOption_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button.DataContext.GetType() == typeof(PeopleThumbnail))
                {
                    var peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                    if (peopleThumbnail != null)
                    {
                        peopleThumbnail.IsOpenResearchPopup = false;

                        if (peopleThumbnail.IsAllowResearchFaceOption)
                        {
                            ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                            viewModel.ResearchFace(peopleThumbnail);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Works for any BaseThumbnail. On an error the exception is logged and IsResearch is set
        /// to false.
        /// </summary>
        private void FaceSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button is { })
                {
                    BaseThumbnail baseThumbnail = (BaseThumbnail)button.DataContext;
                    if (baseThumbnail is { })
                    {
                        baseThumbnail.IsOpenResearchPopup = false;
                        ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                        viewModel.ResearchFace(baseThumbnail);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
                ((ThumbnailSearchViewModel)DataContext).IsResearch = false;
            }
        }

        /// <summary>
        /// Vehicle counterpart of RegistrationPeopleButton_Click, with the same inputs and the same
        /// CheckWatchlistItem gate.
        /// </summary>
        private void RegistrationVehicleButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                Button button = (Button)sender;
                if (button is not { } || button.DataContext is not BaseThumbnail thumbnailItem)
                {
                    return;
                }

                var dayNight = thumbnailItem.ThumbnailResponseData.ResultBody.Daynight;

                RegistrationVehicleWatchlistControl vehicleWatchlistControl =
                    new RegistrationVehicleWatchlistControl(((ThumbnailSearchViewModel)DataContext).GetAllCameraItem(),
                        thumbnailItem.ThumbnailBase64, thumbnailItem.Attributes, dayNight);
                if (vehicleWatchlistControl.CheckWatchlistItem())
                {
                    Utilities.ShowDialog(vehicleWatchlistControl);
                }
            }
        }

        /// <summary>
        /// Passes the raw response data of the clicked thumbnail to the view model's container
        /// research. Errors are logged.
        /// </summary>
        private void ContainerResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button is { })
                {
                    BaseThumbnail baseThumbnail = (BaseThumbnail)button.DataContext;
                    if (baseThumbnail is { })
                    {
                        ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                        viewModel.ResearchContainer(baseThumbnail.ThumbnailResponseData);
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same pattern for LPR research.
        /// </summary>
        private void LPRResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button is { })
                {
                    BaseThumbnail baseThumbnail = (BaseThumbnail)button.DataContext;
                    if (baseThumbnail is { })
                    {
                        ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                        viewModel.ResearchLPR(baseThumbnail.ThumbnailResponseData);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Prepares a new license plate entry for the clicked LPR thumbnail and opens the edit
        /// window with it. The thumbnail's plate is replaced by the response's plate when one is
        /// present. The image is copied only when the owner field is visible. The country is
        /// matched ignoring case, and the state only for country codes listed in
        /// AppConstant.CountryCodeSupport.
        /// </summary>
        private void LPRRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    Button button = (Button)sender;
                    if (button is { } && button.DataContext is LPRThumbnail baseThumbnail)
                    {
                        LicensePlateListViewModel licensePlateListViewModel = new LicensePlateListViewModel(GetMultiAIServerSupport(SystemType.LPR));
                        licensePlateListViewModel.LicensePlateItemSelected = new LicensePlateItem();
                        licensePlateListViewModel.LicensePlateItemSelected.ModifiedTextType = ModifiedType.AddNew.ToString();
                        licensePlateListViewModel.LicensePlateItemSelected.LicensePlateNumber = baseThumbnail.PlateNumber;
                        if (baseThumbnail.ThumbnailResponseData != null && baseThumbnail.ThumbnailResponseData.ResultBody != null
                                                                         && baseThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                        {

                            var thumbnailResponse = baseThumbnail.ThumbnailResponseData.ResultBody;
                            licensePlateListViewModel.LicensePlateItemSelected.LicensePlateNumber
                                = thumbnailResponse.LicensePlateNumber.PlateNumber;

                            if (licensePlateListViewModel.IsVisibleOwner
                                && !string.IsNullOrEmpty(baseThumbnail.ThumbnailBase64))
                            {
                                licensePlateListViewModel.LicensePlateItemSelected.Image =
                                    baseThumbnail.ThumbnailBase64;
                            }

                            if (licensePlateListViewModel.IsVisibleCountry &&
                                thumbnailResponse.LicensePlateCountry != null && !string.IsNullOrEmpty(thumbnailResponse.LicensePlateCountry.CountryCode))
                            {

                                licensePlateListViewModel.SelectedCountry = licensePlateListViewModel.Countries
                                    .FirstOrDefault(x => x.ValueText.ToLower()
                                        .Equals(thumbnailResponse.LicensePlateCountry.CountryCode.ToLower()));

                                if (thumbnailResponse.LicensePlateState != null &&
                                    !string.IsNullOrEmpty(thumbnailResponse.LicensePlateState.State))
                                {
                                    if (AppConstant.CountryCodeSupport.Any(x =>
                                            x.Equals(thumbnailResponse.LicensePlateCountry.CountryCode.ToLower())))
                                    {
                                        // The state is matched by its display text with an exact,
                                        // case-sensitive comparison; when nothing matches, it
                                        // becomes null.
                                        licensePlateListViewModel.SelectedState = licensePlateListViewModel.States
                                            .FirstOrDefault(x => x.DisplayText
                                                .Equals(thumbnailResponse.LicensePlateState.State));
                                    }

                                }
                            }

                        }


                        licensePlateListViewModel.AIServerSelectedItem = baseThumbnail.CameraInfo.AIServerName;
                        licensePlateListViewModel.IsNotPopup = false;
                        licensePlateListViewModel.IsLicensePlateListScreen = true;
                        ServiceHub.ShowLicensePlateEditWindow(licensePlateListViewModel);
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Same as GetMultiAIServerSupportFace, but for any capability named by the given type in
        /// lowercase, for example "lpr" or "ocr". Returns an empty list on error.
        /// </summary>
        private List<string> GetMultiAIServerSupport(SystemType systemType)
        {
            var aiServerSupportFaceSearch = new List<string>();
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    var viewModel = (ThumbnailSearchViewModel)DataContext;
                    var allCameraList = viewModel.GetAllCameraItem();
                    if (allCameraList != null)
                    {
                        foreach (var serverViewModel in allCameraList)
                        {
                            bool hasFaceMatchApi = serverViewModel.CameraInfo.Where(x => x.Capability.Contains(systemType.ToString().ToLower())).Any();
                            if (hasFaceMatchApi)
                            {
                                aiServerSupportFaceSearch.Add(serverViewModel.ServerName);
                            }

                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.ToString(), MethodBase.GetCurrentMethod().Name);
                aiServerSupportFaceSearch.Clear();
            }

            return aiServerSupportFaceSearch;
        }

        private void OCRResearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                if (button is not { })
                {
                    return;
                }

                BaseThumbnail baseThumbnail = (BaseThumbnail)button.DataContext;
                if (baseThumbnail is not { })
                {
                    return;
                }
                ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                viewModel.ResearchOCR(baseThumbnail.ThumbnailResponseData);

            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds a new OCR code entry, reusing LicensePlateItem, limited to servers with OCR
        /// capability. The response's plate number replaces the thumbnail's when present.
        /// </summary>
        private void OCRRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    Button button = (Button)sender;
                    if (button is not { } || button.DataContext is not OCRThumbnail baseThumbnail)
                    {
                        return;
                    }

                    var supportedServers = GetMultiAIServerSupport(SystemType.OCR);
                    OCRCodeListViewModel ocrCodeListViewModel = new OCRCodeListViewModel(supportedServers);
                    ocrCodeListViewModel.OCRCodeItemSelected = new LicensePlateItem();
                    ocrCodeListViewModel.OCRCodeItemSelected.ModifiedTextType = ModifiedType.AddNew.ToString();
                    ocrCodeListViewModel.OCRCodeItemSelected.LicensePlateNumber = baseThumbnail.PlateNumber;

                    if (baseThumbnail.ThumbnailResponseData != null && baseThumbnail.ThumbnailResponseData.ResultBody != null && baseThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                    {
                        var thumbnailResponse = baseThumbnail.ThumbnailResponseData.ResultBody;
                        ocrCodeListViewModel.OCRCodeItemSelected.LicensePlateNumber = thumbnailResponse.LicensePlateNumber.PlateNumber;
                    }

                    ocrCodeListViewModel.AIServerSelectedItem = baseThumbnail.CameraInfo.AIServerName;
                    ocrCodeListViewModel.IsNotPopup = false;
                    ocrCodeListViewModel.IsOCRCodeListScreen = true;
                    ServiceHub.ShowOCRCodeEditWindow(ocrCodeListViewModel);

                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Builds a new container code entry. When response data exists, it fills in the code, the
        /// country, matched by exact country code among the countries from
        /// ContainerMapHelper.GetCountriesExceptADR, the owner city and company, and the size code
        /// before the edit window opens.
        /// </summary>
        private void ContainerRegistrationButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext is ThumbnailSearchViewModel)
                {
                    Button button = (Button)sender;
                    if (button is not { } || button.DataContext is not ContainerThumbnail baseThumbnail)
                    {
                        return;
                    }

                    var supportedServers = GetMultiAIServerSupport(SystemType.Container);
                    var cvm = new ContainerCodeListViewModel(supportedServers)
                    {
                        ContainerCodeItemSelected = new LicensePlateItem
                        {
                            ModifiedTextType = ModifiedType.AddNew.ToString(),
                            LicensePlateNumber = baseThumbnail.PlateNumber
                        },
                        AIServerSelectedItem = baseThumbnail.CameraInfo.AIServerName,
                        IsNotPopup = false,
                        IsContainerListScreen = Visibility.Visible
                    };

                    if (baseThumbnail.ThumbnailResponseData?.ResultBody != null)
                    {
                        var thumbnailResponse = baseThumbnail.ThumbnailResponseData.ResultBody;
                        if (baseThumbnail.ThumbnailResponseData.ResultBody.LicensePlateNumber != null)
                            cvm.ContainerCodeItemSelected.LicensePlateNumber =
                                thumbnailResponse.LicensePlateNumber.PlateNumber;

                        var country = ContainerMapHelper.GetCountriesExceptADR()
                            .Where(x => x.CountryCode == thumbnailResponse.CountryCode)
                            .FirstOrDefault();
                        if (country != null)
                            cvm.ContainerCodeItemSelected.CountryName = country.DisplayText;

                        cvm.ContainerCodeItemSelected.OwnerCity = thumbnailResponse.OwnerCity;
                        cvm.ContainerCodeItemSelected.OwnerCompany = thumbnailResponse.OwnerCompany;
                        cvm.ContainerCodeItemSelected.SizeCode = thumbnailResponse.SizeCode;
                    }

                    ServiceHub.ShowContainerCodeEditWindow(cvm);
                }
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Event for scroll result

        /// <summary>
        /// Handler of the CallBack timeline layout event. It applies the stored zoom divided by 8.5
        /// again, for example 17 gives 2.0, or 7 divided by 8.5, about 0.82, when no view model is
        /// present.
        /// </summary>
        private void SearchTimelineLayoutChange()
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                var sizeWidth = Convert.ToDouble(viewModel.ResultSearch.ZoomValue) / 8.5;
                var sizeHeight = Convert.ToDouble(viewModel.ResultSearch.ZoomValue) / 8.5;
                DockPanelTimeline.LayoutTransform = new ScaleTransform(sizeWidth, sizeHeight);
            }
            else
            {
                var sizeWidth = 7 / 8.5;
                var sizeHeight = 7 / 8.5;
                DockPanelTimeline.LayoutTransform = new ScaleTransform(sizeWidth, sizeHeight);
            }
        }

        /// <summary>
        /// Builds the thumbnail's context menu just before it opens. It starts from the item's root
        /// menu items, adds save and export entries that carry the current selection, and adds
        /// type-specific research and registration entries only when at most one item is selected.
        /// Exceptions are logged.
        /// </summary>
        private async void ThumbnailContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                if (DataContext == null || DataContext is not ThumbnailSearchViewModel)
                {
                    return;
                }

                var viewModel = (ThumbnailSearchViewModel)DataContext;
                viewModel.GetUserPermision();
                // The sender can be a Border, Image, Grid or Button. An unknown kind, or a sender
                // with no thumbnail as its data context, leaves the menu unchanged.
                var objectType = Utilities.GetObjectType(sender);
                if (objectType == ObjectType.Unknow)
                {
                    return;
                }

                BaseThumbnail baseThumbnail = null;
                switch (objectType)
                {
                    case ObjectType.Border:
                        Border border = (Border)sender;
                        if (border is { })
                        {
                            baseThumbnail = (BaseThumbnail)border.DataContext;
                        }

                        break;
                    case ObjectType.Image:
                        Image image = (Image)sender;
                        if (image is { })
                        {
                            baseThumbnail = (BaseThumbnail)image.DataContext;
                        }

                        break;
                    case ObjectType.Grid:
                        Grid grid = (Grid)sender;
                        if (grid is { })
                        {
                            baseThumbnail = (BaseThumbnail)grid.DataContext;
                        }

                        break;
                    case ObjectType.Button:
                        Button button = (Button)sender;
                        if (button is { })
                        {
                            baseThumbnail = (BaseThumbnail)button.DataContext;
                        }

                        break;
                }

                if (baseThumbnail is null)
                {
                    return;
                }

                var listMenu = new List<MenuItemViewModel>();
                listMenu.AddRange(baseThumbnail.MenuItemRoot);

                // The save entry is found by comparing its header with the localized "save the
                // image" text. It receives the selection list itself, so later changes to the
                // selection are seen through it, and it gets null when no selection exists yet.
                var saveImageMenu = listMenu.FirstOrDefault(x => string.Equals(x.Header?.ToString(), Properties.Resources.DisplayTextSaveTheImage));
                if (saveImageMenu != null)
                {
                    saveImageMenu.BaseThumbnails = _BaseThumbnails;
                }

                if (!DraroDexFactory.UseSharedSave)
                {
                    var menuItemExportVideo = new MenuItemViewModel
                    {
                        Header = Properties.Resources.ExportVideoClip,
                        RecordingSearchViewModel = viewModel,
                        BaseThumbnails = _BaseThumbnails,
                        BaseThumbnailItem = baseThumbnail
                    };

                    listMenu.Add(menuItemExportVideo);
                }

                if (DraroDexFactory.HasDisplaySaveTheWholeImage)
                {
                    var mnuSaveWholeImage = new MenuItemViewModel
                    {
                        Header = Properties.Resources.DisplayTextSaveTheWholeImage,
                        RecordingSearchViewModel = viewModel,
                        BaseThumbnails = _BaseThumbnails,
                        BaseThumbnailItem = baseThumbnail
                    };

                    listMenu.Add(mnuSaveWholeImage);
                }

                // Equivalent to: no selection list, or one holding at most one item. With several
                // selected items only the shared entries are offered.
                if (_BaseThumbnails == null
                    || (_BaseThumbnails != null && !(_BaseThumbnails.Count > 1)))
                {
                    var cameraSearchViewModel = viewModel.CameraSearchModel;
                    baseThumbnail.HasCameraSupportPhoto =
                        cameraSearchViewModel.GetSupportPhotoByCameraId(baseThumbnail.CameraInfo?.CameraID, baseThumbnail.SourceType);

                    // People entries are added in this order: people registration, face
                    // registration, the exact-photo and photo search pair, similar-face search,
                    // then attribute search, marked with a border when exact-photo search is also
                    // available.
                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.People.ToString().ToLower()))
                    {
                        baseThumbnail.HasAttributes = baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any();
                        var isPeopleRegisted = SettingPeopleRegistrationButton(baseThumbnail,
                            viewModel.HasPeoplewatchlistPermission);
                        if (isPeopleRegisted)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextPeopleRegistration,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        var _isFaceRegistered =
                            SettingFaceRegistrationButton(baseThumbnail, viewModel.HasFacewatchlistPermission);
                        if (_isFaceRegistered)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextFaceRegistration,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        var isPeopleSearchExactlyPhoto = baseThumbnail.HasCameraSupportPhoto &&
                                                         SettingPeopleSearchExactlyPhotoButton(baseThumbnail);
                        if (isPeopleSearchExactlyPhoto)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayPeopleSearchExactlyPhoto,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);

                            var menuItem1 = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayPeopleSearchPhoto,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem1);
                        }

                        var isAllowSearchSimilarFace = SettingFaceSearchButton(baseThumbnail);
                        if (isAllowSearchSimilarFace)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.SearchForSimilarFace,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        var peopleSearchAttributeTitle = isPeopleSearchExactlyPhoto
                            ? Properties.Resources.DisplayPeopleSearchAttributeV2
                            : Properties.Resources.DisplayPeopleSearchAttribute;
                        var isPeopleSearchAttribute = SettingPeopleSearchAttributeButton(baseThumbnail);
                        var isVisibleBoder = isPeopleSearchExactlyPhoto && isPeopleSearchAttribute;
                        if (isVisibleBoder)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = peopleSearchAttributeTitle,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail,
                                IsVisibleBoder = true
                            };
                            listMenu.Add(menuItem);
                        }
                        else if (isPeopleSearchAttribute)
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = peopleSearchAttributeTitle,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail,
                                IsVisibleBoder = false
                            };
                            listMenu.Add(menuItem);
                        }

                        baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                    }

                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Vehicle.ToString().ToLower()))
                    {
                        if (baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any())
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextResearchSimilar,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);

                            var _isVehicleRegistered =
                                SettingVehicleRegistrationButton(baseThumbnail,
                                    viewModel.HasVehiclewatchlistPermission);
                            if (_isVehicleRegistered)
                            {
                                var menuItemRegisted = new MenuItemViewModel
                                {
                                    Header = Properties.Resources.DisplayTextVehicleRegistration,
                                    RecordingSearchViewModel = viewModel,
                                    BaseThumbnailItem = baseThumbnail
                                };
                                listMenu.Add(menuItemRegisted);
                            }
                        }

                        baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                    }

                    // Face items always offer similar-face search. Face registration is added when
                    // SettingFaceRegistrationButton allows it.
                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Face.ToString().ToLower()))
                    {
                        var menuItem = new MenuItemViewModel
                        {
                            Header = Properties.Resources.SearchForSimilarFace,
                            RecordingSearchViewModel = viewModel,
                            BaseThumbnailItem = baseThumbnail
                        };
                        listMenu.Add(menuItem);

                        var _isFaceRegistered =
                            SettingFaceRegistrationButton(baseThumbnail, viewModel.HasFacewatchlistPermission);
                        if (_isFaceRegistered)
                        {
                            var menuItemFaceRegisted = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextFaceRegistration,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItemFaceRegisted);
                        }

                        baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                    }

                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.LPR.ToString().ToLower()))
                    {
                        if (!string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextResearchLPR,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        if (viewModel.HasLPRWatchlistPermission && !string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItemRegisted = new MenuItemViewModel
                            {
                                Header = Properties.Resources.RegisterPlateTitle,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItemRegisted);
                        }

                        baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                    }

                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.OCR.ToString().ToLower()))
                    {
                        // Falls back to the generic OCR title when the user has no OCR code
                        // display name.
                        var ocrCodeDisplayName =
                            string.IsNullOrEmpty(DraroDexFactory.CurrentUser.OCRCodeDisplayName) ? Properties.Resources.OCRCodeTitle : DraroDexFactory.CurrentUser.OCRCodeDisplayName;
                        if (!string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = string.Format(Properties.Resources.DisplayTextResearchOCR, ocrCodeDisplayName),
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        if (viewModel.HasOCRWatchlistPermission && !string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItemRegisted = new MenuItemViewModel
                            {
                                Header = string.Format(Properties.Resources.RegisterOCRTitle, ocrCodeDisplayName),
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItemRegisted);
                        }

                        baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                    }

                    if (baseThumbnail.SourceType.ToString().ToLower().Equals(SystemType.Container.ToString().ToLower()))
                    {
                        if (!string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItem = new MenuItemViewModel
                            {
                                Header = Properties.Resources.DisplayTextResearchContainer,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItem);
                        }

                        if (viewModel.HasContainerWatchlistPermission && !string.IsNullOrEmpty(baseThumbnail.PlateNumber))
                        {
                            var menuItemRegisted = new MenuItemViewModel
                            {
                                Header = Properties.Resources.RegisterCodeTitle,
                                RecordingSearchViewModel = viewModel,
                                BaseThumbnailItem = baseThumbnail
                            };
                            listMenu.Add(menuItemRegisted);
                        }
                    }
                }

                // This final assignment covers every case, including multi-selection, so the menu
                // always reflects the list built here.
                baseThumbnail.MenuItems = new ObservableCollection<MenuItemViewModel>(listMenu);
                await Task.Delay(200);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Resets the timeline list's brushes to "#000000" when the pointer leaves it.
        /// </summary>
        private void ListView_MouseLeave(object sender, MouseEventArgs e)
        {
            ListResultTimeline.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
            ListResultTimeline.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
            ListResultTimeline.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#000000");
        }

        /// <summary>
        /// Scrolls vertically by the raw wheel delta and marks the event handled, so the default
        /// wheel scrolling does not also run. A delta of 120 moves the view up by 120.
        /// </summary>
        private void scrollViewCam_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scr = (ScrollViewer)sender;
            scr.ScrollToVerticalOffset(scr.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// Switches between the default and timeline display modes. It returns when
        /// IsChangeDisplayMode is set, which is how the code's own change of the selected mode
        /// avoids running this handler again. Timeline with relevance sort is refused when the sort
        /// or time checks fail, and the mode is reset to the first entry.
        /// </summary>
        private void ComboBoxModeDisplayItem_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)this.DataContext;
            if ((viewModel?.IsChangeDisplayMode ?? true) || viewModel?.ResultSearch == null) return;
            if (viewModel?.ResultSearch is not { })
            {
                return;
            }

            viewModel.ResultSearch.IsVisibleTimeLabel = false;
            if (ComboBoxModeDisplayItem.SelectedIndex == 0)
            {
                viewModel.ResultSearch.ModeDisplayItemSelected.ModeDisplayType = ModeDisplayType.Default;
                viewModel.IsDisplayModeTimeline = false;
                viewModel.ResultSearch.IsVisibleComboboxSort = true;
                // The load-more button shows only when results are still missing and the search
                // was not cancelled. For example, 100 of 250 results shows it, and 250 of 250 does
                // not.
                if (viewModel.ResultSearch.ResultCount < viewModel.ResultSearch.TotalDataResult &&
                    !viewModel.IsCancelSearchRequest)
                    viewModel.ResultSearch.IsDisplayLoadMoreButtonBottom = true;
                else
                    viewModel.ResultSearch.IsDisplayLoadMoreButtonBottom = false;
            }

            if (ComboBoxModeDisplayItem.SelectedIndex == 1)
            {
                if (viewModel.ResultSearch.SortItemSelected.SortType == SortType.Relevance)
                {
                    if (!viewModel.ValidSortItemSelected(true, SortType.Timeline))
                    {
                        var messageChangeSortItem =
                            string.Format(Properties.Resources.OnlyHighRelevanceMessage1, Environment.NewLine);
                        var isDoneChangeSortItem = MessageBoxHub.ShowBasicDialog(messageChangeSortItem, string.Empty).GetValueOrDefault();
                        if (isDoneChangeSortItem)
                            viewModel.ResultSearch.SortItemSelected = viewModel.ResultSearch.ListSortItems.FirstOrDefault();
                        e.Handled = true;
                        // IsChangeDisplayMode is raised around the programmatic reset, so the
                        // SelectionChanged event raised by the reset returns at the first check
                        // instead of validating again.
                        viewModel.IsChangeDisplayMode = true;
                        viewModel.ResultSearch.ModeDisplayItemSelected = viewModel.ResultSearch.ListModeDisplayItems.FirstOrDefault();
                        viewModel.IsChangeDisplayMode = false;
                        return;
                    }

                    if (!viewModel.ValidLimitTimeOfFaceRelevance())
                    {
                        var megChangeModeDisplay = string.Format(Properties.Resources.SearchRelevanceLimit24Hours, Environment.NewLine);
                        var isDoneChangeModeDisplay = MessageBoxHub.ShowBasicDialog(megChangeModeDisplay, string.Empty).GetValueOrDefault();
                        if (isDoneChangeModeDisplay)
                            viewModel.ResultSearch.SortItemSelected = viewModel.ResultSearch.ListSortItems.FirstOrDefault();
                        e.Handled = true;
                        viewModel.IsChangeDisplayMode = true;
                        viewModel.ResultSearch.ModeDisplayItemSelected = viewModel.ResultSearch.ListModeDisplayItems.FirstOrDefault();
                        viewModel.IsChangeDisplayMode = false;
                        return;
                    }
                }

                viewModel.ResultSearch.ModeDisplayItemSelected.ModeDisplayType = ModeDisplayType.Timeline;
                viewModel.IsDisplayModeTimeline = true;
                viewModel.ResultSearch.IsVisibleComboboxSort = false;
            }

            // Export is allowed only in the first display mode and only when there are results.
            viewModel.AllowExport =
                    viewModel?.ResultSearch?.ModeDisplayItemSelected == viewModel?.ResultSearch?.ListModeDisplayItems[0] && viewModel?.ResultSearch?.ResultCount > 0;

            viewModel?.SearchRecordingByDisplayMode();
        }

        private void ListResultTimeline_OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marks the request as handled, so focusing or selecting an item in the timeline list
            // does not make the enclosing ScrollViewer jump to bring it into view.
            e.Handled = true;
        }

        /// <summary>
        /// Opens playback from a timeline cell button. The button's Tag holds an object array with
        /// the item date first and an optional AICameraInfo second. The matching thumbnail is
        /// looked up in the final result groups by camera name and exact date, then opened the same
        /// way as OpenDetailThumbnail_Click, except that it is marked as opened. Exceptions are
        /// logged.
        /// </summary>
        private void OpenPlaybackForTimeline(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is not Button { Tag: { } } button)
                {
                    return;
                }

                if (button.Tag is not object[] parameters || parameters.Length < 1)
                {
                    return;
                }

                var dateThumbnailItem = (DateTime)parameters[0];
                var cameraInfo = parameters[1] is AICameraInfo ? (AICameraInfo)parameters[1] : null;

                ClearExportThumbnailImage();


                ThumbnailSearchViewModel viewModel = (ThumbnailSearchViewModel)DataContext;
                // The date must match a time header exactly; when none matches, nothing happens.
                var itemSelected = viewModel.ResultSearch.ListTimeHeader
                    .FirstOrDefault(x => x.DateItem == dateThumbnailItem);
                BaseThumbnail baseThumbnail = null;
                if (itemSelected == null) return;
                if (viewModel is { })
                {
                    List<BaseThumbnail> baseThumbnails = new List<BaseThumbnail>();
                    if (viewModel?.ResultSearch?.ListFinalThumbnailResult != null)
                    {
                        if (cameraInfo is not null)
                        {
                            baseThumbnails = viewModel.ResultSearch.ListFinalThumbnailResult
                                .Where(x => x.Camera?.CameraName == cameraInfo.CameraName && x.ListThumbnail != null)
                                .SelectMany(x => x.ListThumbnail)
                                .ToList();
                        }
                        else
                        {
                            // Without camera info, the group whose camera name is null is used, or
                            // an empty list when none exists.
                            baseThumbnails = viewModel.ResultSearch.ListFinalThumbnailResult.FirstOrDefault(x => x.Camera.CameraName == null)?.ListThumbnail?.ToList()
                               ?? new List<BaseThumbnail>();
                        }
                    }

                    if (baseThumbnails.Any())
                    {
                        baseThumbnail = baseThumbnails.FirstOrDefault(x => x.DateThumbnailItem == itemSelected.DateItem);
                    }

                    // Stops when no thumbnail was found, or when its source type, image or camera
                    // info is missing.
                    if (baseThumbnail is not null && baseThumbnail?.SourceType is null || baseThumbnail?.ThumbnailImage is null || baseThumbnail?.CameraInfo is null)
                    {
                        e.Handled = true;
                        return;
                    }

                    // Uses the thumbnail's camera name, or else the name of the first camera in
                    // the result list. When both are null, the open is refused.
                    var cameraname = baseThumbnail?.CameraInfo?.CameraName is null
                        ? viewModel.ResultSearch.ListThumbnailResult?.FirstOrDefault()?.ListThumbnail?.FirstOrDefault()?.CameraInfo?.CameraName
                        : baseThumbnail.CameraInfo.CameraName;

                    if (cameraname is null)
                    {
                        e.Handled = true;
                        return;
                    }

                    if (viewModel.ResultSearch.IsLoadingSearchData)
                    {
                        e.Handled = true;
                        return;
                    }

                    CloseDetailThumbnailItem(true);

                    PlaybackPanel.DataContext = baseThumbnail;
                    baseThumbnail.IsMouseMove = false;
                    baseThumbnail.SelectedBorder = "#6266e6";
                    baseThumbnail.IsSelected = true;
                    baseThumbnail.IsOpened = true;
                    var analysisActualHeight = 0d;
                    SettingDetailThumbnailItem(baseThumbnail, ref analysisActualHeight);

                    if (baseThumbnail.CameraInfo != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {

                            baseThumbnail.AnalysisItem = Utilities.LoadAnalysisInformation(baseThumbnail.CameraInfo,
                                            baseThumbnail.ThumbnailResponseData, baseThumbnail.SourceType,
                                            analysisActualHeight);
                            if (Enum.TryParse<PluginWorkspaceType>(
                                    viewModel.ResultSearch.AnalysisIndexSelected.ToString(),
                                    out var analysisActiveTabIndex))
                            {
                                if (baseThumbnail.SourceType == SystemType.FreeText.ToString().ToLower())
                                    ((AnalysisInformationControl)baseThumbnail.AnalysisItem)
                                        .SetDisplayDetectedInfoTab(PluginWorkspaceType.AnalysisItem, EventMonitorTabSelected.ObjectInfo, SystemType.FreeText);
                                else
                                    ((AnalysisInformationControl)baseThumbnail.AnalysisItem)
                                        .SetDisplayDetectedInfoTab(PluginWorkspaceType.AnalysisItem, EventMonitorTabSelected.ObjectInfo, SystemType.Undefined);
                            }
                        });


                        var playbackTime = DraroDexFactory.CurrentUser.StartPlaybackTime;

                        if (!DraroDex.Plugins.Logic.Common.Utilities.GetDraroDexPluginSetting().UsePlaybacktimeConfig)
                        {
                            playbackTime = 0;
                        }

                        DateTime playDate = baseThumbnail.DateThumbnailItem.AddSeconds(playbackTime * -1)
                            .ConvertServerTimeToUTCTime();
                        MediaInfo mediaInfo = new MediaInfo
                        {
                            CameraID = baseThumbnail.CameraInfo.CameraID.PadLeft(32, '0'),
                            CameraIP = baseThumbnail.CameraInfo.CameraIP,
                            PlayDate = playDate,
                            ItemDate = baseThumbnail.DateThumbnailItem.ConvertServerTimeToUTCTime(),
                            ThumbnailImage = baseThumbnail.ThumbnailImage
                        };

                        DateTime dt = baseThumbnail.DateThumbnailItem.ConvertServerTimeToUTCTime();
                        DateTime localTime = dt.ConvertUTCTimeToLocalTime();
                        DateTime serverTime = dt.ConvertUTCTimeToServerTime();
                        var timeLogMessage = $"Local time :{localTime} & Server time {serverTime} & Utc time : {dt}";
                        Logger.WriteDebug(timeLogMessage);

                        DraroDexFactory.MediaInfo = mediaInfo;
                        DraroDexFactory.CurrentThumb = baseThumbnail;

                        DraroDexFactory.OpenPlaybackCB();

                        viewModel.ResultSearch.DetailThumbnailSelectedItem = baseThumbnail;
                        baseThumbnail.IsOpened = true;

                        if (_BaseThumbnails == null)
                        {
                            _BaseThumbnails = new List<BaseThumbnail>();
                        }

                        if (!baseThumbnail.IsSelectedItem)
                        {
                            _BaseThumbnails.Add(baseThumbnail);
                            baseThumbnail.IsSelectedItem = true;
                        }

                        if (DraroDex.Plugins.Logic.Common.Utilities.GetDraroDexPluginSetting().PlaybackDisplay == 1)
                        {
                            if (!Utilities.IsWindowActivated<ThumbnailDetailView>())
                            {
                                ThumbnailDetailView thumbnailDetailView = new ThumbnailDetailView(baseThumbnail, viewModel)
                                {
                                    ShowInTaskbar = false
                                };
                                Utilities.ShowDialog(thumbnailDetailView);
                            }
                        }
                        else
                        {
                            DraroDexFactory.MediaElement.TryDequeue(out UIElement item);
                            baseThumbnail.VideoWorkspaceItem = item;
                            viewModel.IsVisiblePlaybackPanel = true;
                        }
                        Thread.Sleep(500);

                        CallBack.AddPlaybackDemoCB();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteException(exception, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Closes the research popup on every wheel turn. When the view model does not allow result
        /// scrolling, the wheel event is swallowed.
        /// </summary>
        private void ListResultTimeline_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            CloseResearchPeoplePopup();
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                var viewModel = (ThumbnailSearchViewModel)DataContext;
                if (!viewModel.ResultSearch.IsScrollResult)
                {
                    e.Handled = true;
                }
            }
        }

        private void CloseResearchPeoplePopup()
        {
            if (DataContext != null && DataContext is ThumbnailSearchViewModel)
            {
                var viewModel = (ThumbnailSearchViewModel)DataContext;
                if ((viewModel.ResultSearch != null) && (viewModel.ResultSearch.DetailThumbnailSelectedItem != null))
                    viewModel.ResultSearch.DetailThumbnailSelectedItem.IsOpenResearchPopup = false;
            }
        }

        /// <summary>
        /// Keeps the timeline grid and its two header scroll viewers in step and starts loading
        /// more when the grid is scrolled to its right edge. Returning on zero change also ends the
        /// feedback between the linked viewers once their offsets agree.
        /// </summary>
        private void scrollViewCam_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            if (IsZoomThumbnail)
            {
                e.Handled = true;
                return;
            }

            var scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is not { })
            {
                return;
            }

            if (_isRestoringScrollPosition)
            {
                // While the view is held, any drift of more than one pixel is pulled back, for
                // both the grid and the column header.
                if (Math.Abs(scrollViewer.HorizontalOffset - _targetScrollOffset) > 1)
                {
                    scrollViewer.ScrollToHorizontalOffset(_targetScrollOffset);
                    scrollViewColumnHeader.ScrollToHorizontalOffset(_targetScrollOffset);
                }
            }
            else if (!_isTimelineScrollLoading)
            {
                // The load starts only when there is horizontal room, the offset is within one
                // pixel of the end, and the user is moving right, so scrolling left at the edge
                // does not trigger it.
                if (scrollViewer.ScrollableWidth > 0 &&
                    scrollViewer.HorizontalOffset >= (scrollViewer.ScrollableWidth - 1) &&
                    e.HorizontalChange > 0)
                {
                    _isTimelineScrollLoading = true;

                    // The target is one tenth of a viewport short of the old end, and never below
                    // 0. For example, a scrollable width of 5000 and a viewport of 1200 give 4880.
                    var previousOffset = Math.Max(0, scrollViewer.ScrollableWidth - (scrollViewer.ViewportWidth * 0.1));
                    var viewModel = (ThumbnailSearchViewModel)DataContext;

                    // The task is not awaited; ScrollAndLoadMoreAsync logs its own exceptions and
                    // resets the flags in its finally block.
                    _ = ScrollAndLoadMoreAsync(scrollViewer, viewModel, previousOffset);
                }
            }

            if (!_isRestoringScrollPosition)
            {
                scrollViewRowHeader.ScrollToVerticalOffset(e.VerticalOffset);
                scrollViewColumnHeader.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        private async Task ScrollAndLoadMoreAsync(ScrollViewer scrollViewer, ThumbnailSearchViewModel viewModel, double previousOffset)
        {
            try
            {
                // The target and hold flag are set before the load is awaited, so scroll events
                // raised while new columns arrive snap back to the target.
                _targetScrollOffset = previousOffset;
                _isRestoringScrollPosition = true;
                await viewModel.SearchRecordingByScrollChanged(true);

                if (viewModel.ScrollToTop)
                {
                    _targetScrollOffset = 0;
                }

                int maxWaitMs = 30000;
                int elapsedMs = 0;
                // Polls every 100 milliseconds while results are loading, giving up after 30000
                // milliseconds, which is at most 300 polls.
                while (viewModel.ResultSearch.IsLoadingSearchData && elapsedMs < maxWaitMs)
                {
                    await Task.Delay(100);
                    elapsedMs += 100;
                }

                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Applied at Render priority, so the offset is set once the new content has
                    // been laid out.
                    scrollViewer.ScrollToHorizontalOffset(_targetScrollOffset);
                    scrollViewColumnHeader.ScrollToHorizontalOffset(_targetScrollOffset);
                }, System.Windows.Threading.DispatcherPriority.Render);

                // This empty call at Input priority is awaited so that dispatcher work at higher
                // priority runs first. Scroll events caused by the offset change therefore still
                // see the hold flag before the finally block clears it.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {

                }, System.Windows.Threading.DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                _isRestoringScrollPosition = false;
                _isTimelineScrollLoading = false;
            }
        }

        /// <summary>
        /// Row header scroll: at the bottom while moving down it asks for 100 more pixels, and the
        /// grid always follows its vertical offset.
        /// </summary>
        private void scrollViewRowHeader_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            if (IsZoomThumbnail)
            {
                e.Handled = true;
                return;
            }

            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is not { })
            {
                return;
            }

            if (scrollViewer.VerticalOffset >= (scrollViewer.ScrollableHeight - 1) && e.VerticalChange > 0)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 100);
            scrollViewCam.ScrollToVerticalOffset(e.VerticalOffset);
        }

        /// <summary>
        /// Column header scroll: ignored while the view is held. At the right end while moving
        /// right it asks for 100 more pixels, and the grid always follows its horizontal offset.
        /// </summary>
        private void scrollViewColumnHeader_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange == 0 && e.HorizontalChange == 0) return;
            if (IsZoomThumbnail)
            {
                e.Handled = true;
                return;
            }

            if (_isRestoringScrollPosition) return;

            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer is not { })
            {
                return;
            }

            if (scrollViewer.HorizontalOffset >= (scrollViewer.ScrollableWidth - 1) && e.HorizontalChange > 0)
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 100);
            scrollViewCam.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
        #endregion

        /// <summary>
        /// True when the response marks the whole body "yes", ignoring case.
        /// </summary>
        private bool SettingPeopleSearchExactlyPhotoButton(BaseThumbnail baseThumbnail)
        {
            var isPeopleUpperThumbnail =
                baseThumbnail.ThumbnailResponseData != null &&
                baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody) &&
                baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody.ToLower().Equals("yes");
            return isPeopleUpperThumbnail;
        }

        /// <summary>
        /// The result is true only when the response marks the upper body "yes", ignoring case, and
        /// the item has attributes.
        /// </summary>
        private bool SettingPeopleSearchAttributeButton(BaseThumbnail baseThumbnail)
        {
            var isPeopleUpperThumbnail =
                baseThumbnail.ThumbnailResponseData != null &&
                baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody) &&
                baseThumbnail.ThumbnailResponseData.ResultBody.WholeBody.ToLower().Equals("yes");

            var isPeopleWholeThumbnail =
                            baseThumbnail.ThumbnailResponseData != null &&
                            baseThumbnail.ThumbnailResponseData.ResultBody != null &&
                            !string.IsNullOrEmpty(baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody) &&
                            baseThumbnail.ThumbnailResponseData.ResultBody.UpperBody.ToLower().Equals("yes");

            var hasAttributes = baseThumbnail.Attributes != null && baseThumbnail.Attributes.Any();

            return isPeopleWholeThumbnail && hasAttributes;
        }

        /// <summary>
        /// Accepts a Button or a MenuItem whose data context is a PeopleThumbnail. Another data
        /// context throws on the cast, and the exception is logged. It closes the popup and runs
        /// the default attribute research.
        /// </summary>
        private void ResearchPeopleAttribute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var objectType = Utilities.GetObjectType(sender);

                if (objectType == ObjectType.Unknow)
                {
                    return;
                }

                PeopleThumbnail peopleThumbnail = null;

                switch (objectType)
                {
                    case ObjectType.Button:
                        peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                        break;
                    case ObjectType.MenuItem:
                        peopleThumbnail = (PeopleThumbnail)((MenuItem)sender).DataContext;
                        break;
                }

                if (peopleThumbnail != null)
                {
                    if (peopleThumbnail != null)
                    {
                        peopleThumbnail.IsOpenResearchPopup = false;
                        ResearchPeopleByOption(peopleThumbnail);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Runs the view model's people research with the value 55. Errors are logged and
        /// IsResearch is set to false.
        /// </summary>
        private void ResearchPeopleExactlyPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = (ThumbnailSearchViewModel)DataContext;
                var objectType = Utilities.GetObjectType(sender);

                if (objectType == ObjectType.Unknow)
                {
                    return;
                }

                PeopleThumbnail peopleThumbnail = null;

                switch (objectType)
                {
                    case ObjectType.Button:
                        peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                        break;
                    case ObjectType.MenuItem:
                        peopleThumbnail = (PeopleThumbnail)((MenuItem)sender).DataContext;
                        break;
                }

                if (peopleThumbnail != null)
                {
                    peopleThumbnail.IsOpenResearchPopup = false;
                    viewModel.ReSearchPeopleThumbnail(peopleThumbnail, 55);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                ((ThumbnailSearchViewModel)DataContext).IsResearch = false;
            }
        }

        /// <summary>
        /// Same as the exact-photo handler, but passes the value 44.
        /// </summary>
        private void ResearchPeoplePhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var viewModel = (ThumbnailSearchViewModel)DataContext;
                var objectType = Utilities.GetObjectType(sender);

                if (objectType == ObjectType.Unknow)
                {
                    return;
                }

                PeopleThumbnail peopleThumbnail = null;

                switch (objectType)
                {
                    case ObjectType.Button:
                        peopleThumbnail = (PeopleThumbnail)((Button)sender).DataContext;
                        break;
                    case ObjectType.MenuItem:
                        peopleThumbnail = (PeopleThumbnail)((MenuItem)sender).DataContext;
                        break;
                }

                if (peopleThumbnail != null)
                {
                    peopleThumbnail.IsOpenResearchPopup = false;
                    viewModel.ReSearchPeopleThumbnail(peopleThumbnail, 44);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                ((ThumbnailSearchViewModel)DataContext).IsResearch = false;
            }
        }

        /// <summary>
        /// Handler for the CallBack request to clear the selection.
        /// </summary>
        private void OnClearExportThumbnailImage()
        {
            ClearExportThumbnailImage();
        }

        #region Save image from camera

        /// <summary>
        /// Takes ownership of the new image and disposes the previous one, unless it is the same
        /// object. A null argument disposes the old image and leaves the field null.
        /// </summary>
        private void OnReceiveImage(System.Drawing.Image obj)
        {
            if (!ReferenceEquals(_imageFromCamera, obj))
            {
                _imageFromCamera?.Dispose();
            }

            _imageFromCamera = obj;
        }
        #endregion

        /// <summary>
        /// Drag thumb of a scroll bar inside ResultViewer. It is looked up once and then kept, so
        /// its drag handlers are attached a single time.
        /// </summary>
        private Thumb _thumb;


        /// <summary>
        /// Tells the view model that a scroll bar drag began. Does nothing when no view model is
        /// available.
        /// </summary>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var viewModel = GetThumbnailSearchViewModel();
            if (viewModel == null)
            {
                return;
            }

            viewModel.ResultSearch.ThumbDragStarted = true;
        }

        /// <summary>
        /// Tells the view model that the drag ended. Neither handler sets these flags back to
        /// false.
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var viewModel = GetThumbnailSearchViewModel();
            if (viewModel == null)
            {
                return;
            }

            viewModel.ResultSearch.ThumbDragCompleted = true;
        }

        /// <summary>
        /// Searches for the thumb on each size change until one is found. Before the scroll bar
        /// exists, it returns and tries again on the next change. The handlers are removed before
        /// they are added, so one thumb never gets them twice.
        /// </summary>
        private void ListResult_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_thumb != null) return;

            var scrollBar = ResultViewer.FindVisualChild<ScrollBar>();
            if (scrollBar == null) return;

            _thumb = scrollBar.FindVisualChild<Thumb>();
            if (_thumb == null) return;

            _thumb.DragStarted -= Thumb_DragStarted;
            _thumb.DragCompleted -= Thumb_DragCompleted;

            _thumb.DragStarted += Thumb_DragStarted;
            _thumb.DragCompleted += Thumb_DragCompleted;
        }
    }

    #endregion

}
