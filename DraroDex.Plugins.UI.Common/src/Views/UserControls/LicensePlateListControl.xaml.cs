/*
 * Hosts the license plate watchlist screen as a WPF user control. It builds its
 * LicensePlateListViewModel only after the control loads, then turns clicks into search, import,
 * export, delete, sort and edit actions on that view model. Long actions dim gridBody, show
 * SpWaitLoadingBody and switch the filter button text to Cancel, and IsLoaded tells whether the
 * screen is idle. Search, import, delete and sort each store a fresh CancellationTokenSource in
 * the shared _CancelTokenSource, which the cancel path of SearchLicensePlateData cancels. Server
 * failures surface through the static BaseClientApi.HasExceptionErrorRequest flag, which is reset
 * before a request and read after it.
 */
namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    using System.Windows.Markup;
    using DraroDex.Plugins.Logic.Common.Common.Helper;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WinForms = System.Windows.Forms;

    using DraroDex.Plugins.Logic.Common;
    using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
    using DraroDex.Plugins.Logic.Common.Common.Utitlity;
    using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
    using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
    using DraroDex.Plugins.Logic.Common.Models.Class;
    using DraroDex.Plugins.Logic.Common.ViewModels;
    using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

    using DraroDex.Plugins.UI.Common.Common.Utility;

    using MessageLayoutType = DraroDex.Plugins.Logic.Common.Constants.MessageLayoutType;
    using SystemType = DraroDex.Plugins.Logic.Common.Constants.SystemType;
    using Properties = DraroDex.Plugins.Logic.Common.Properties;
    using Utilities = DraroDex.Plugins.Logic.Common.Utilities;

    using System;
    using System.Threading.Tasks;
    using System.Threading;
    using System.Collections.ObjectModel;
    using System.Reflection;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using System.Linq;
    using System.IO;
    using System.Text;
    using System.Windows.Data;

    public partial class LicensePlateListControl : UserControl, IDisposable
    {
        #region Fields
        /// <summary>
        /// Created in InitializeScreen once the control has loaded, so it is null before then and
        /// again after Dispose; handlers that check it for null do nothing in those windows.
        /// </summary>
        private LicensePlateListViewModel _ViewModel;
        /// <summary>
        /// Supplies the server list that GetMultiAIServerForLPR filters down to LPR-capable
        /// servers, and is handed out by GetCameraSearchViewModel.
        /// </summary>
        private CameraSearchViewModel _CameraLPRWatchlist;
        private UploadPictureControl VehicleFillterControl;
        /// <summary>
        /// Shared by import, delete, search and sort, each of which replaces it with a new source;
        /// the cancel branch of SearchLicensePlateData cancels and disposes whichever one is
        /// current.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;
        /// <summary>
        /// Name of the server that InitializeScreen asks the view model to open by default.
        /// </summary>
        private string _ServerName;
        private LPRGroupViewModel _GroupViewModel;
        /// <summary>
        /// The add or edit overlay currently shown in gridMain, or null when none is open; its
        /// close handler resets this to null.
        /// </summary>
        private LicensePlateEditControl licensePlateEditControl;
        /// <summary>
        /// Set by Dispose(bool) so the view model is released only on the first call.
        /// </summary>
        private bool _DisposedValue = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the watchlist, server name and group view model null, so InitializeScreen later
        /// gets an empty server list and passes a null name to OpenDefaultAIServerSelected.
        /// </summary>
        public LicensePlateListControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only stores its arguments; the view model that uses them is not built until
        /// Window_Loaded runs InitializeScreen.
        /// </summary>
        public LicensePlateListControl(CameraSearchViewModel cameraLPRWatchlist, LPRGroupViewModel groupViewModel, string serverName)
        {
            this.InitializeComponent();
            _CameraLPRWatchlist = cameraLPRWatchlist;
            _ServerName = serverName;
            _GroupViewModel = groupViewModel;
            CalculateAndUpdateLayout();  // 👈 Tính layout ngay lúc rendering
        }

        /// <summary>
        /// Sizes the result list to fill the control below a fixed 35-pixel right header, then
        /// forces an immediate layout pass. Example: with Height 600 the list becomes 565 high;
        /// while Height is unset it is NaN, so the list height is NaN too, which WPF treats as
        /// automatic sizing.
        /// </summary>
        private void CalculateAndUpdateLayout()
        {
            // Runs through the application dispatcher so the sizing also works when called off the
            // UI thread; Invoke is synchronous, so the caller sees the new layout when it returns.
            Application.Current.Dispatcher.Invoke(() =>
            {
                double parentHeight = this.Height;
                double headerHeightRight = 35; // Chiều cao Header phải

                // Áp dụng chiều cao vào ListBox (gridWatchlistResult)
                if (gridWatchlistResult != null)
                {
                    gridWatchlistResult.Height = parentHeight - headerHeightRight;
                    gridWatchlistResult.InvalidateArrange();
                    gridWatchlistResult.InvalidateMeasure();
                    gridWatchlistResult.InvalidateVisual();
                    gridWatchlistResult.UpdateLayout(); // ✅ Buộc WPF cập nhật ngay lập tức

                    // ✅ Điều chỉnh `ScrollViewer` trong ListBox
                    var scrollViewer = gridWatchlistResult.FindVisualChild<ScrollViewer>();
                    // The ScrollViewer comes from the list's visual tree; when none is found, only
                    // the list itself is resized.
                    if (scrollViewer != null)
                    {
                        // Matches the scroll area to the new list height and scrolls back to the
                        // first row, since the visible range changes with the height.
                        scrollViewer.Height = gridWatchlistResult.Height;
                        scrollViewer.ScrollToTop();
                        scrollViewer.InvalidateScrollInfo();
                        scrollViewer.InvalidateArrange();
                        scrollViewer.InvalidateMeasure();
                        scrollViewer.InvalidateVisual();
                        scrollViewer.UpdateLayout(); // ✅ Buộc cập nhật lại

                        // ✅ Đảm bảo margin được giữ nguyên
                        scrollViewer.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            });
        }

        /// <summary>
        /// Defers InitializeScreen to Loaded dispatcher priority so it runs after the loaded pass
        /// finishes, and unhooks itself so a later Loaded event, such as when the control is added
        /// to a visual tree again, does not build a second view model.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                InitializeScreen();
            }));

            this.Loaded -= Window_Loaded;
        }
        #endregion

        /// <summary>
        /// Imports plates from a user-chosen CSV file. The file is checked locally first, then
        /// handed to the view model as a base64 string on a background task while the body is
        /// dimmed. The list is searched again once the import ends, whether it succeeded or not.
        /// </summary>
        private async void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ignores clicks while an import is running; the flag is set just before the
                // background task and cleared in its continuation.
                if (this._ViewModel.IsImporting)
                {
                    return;
                }

                // Fresh source for this import. Its token is checked only by
                // Task.Factory.StartNew, so cancelling can stop the task before it starts but not
                // ImportCSV once it runs.
                this._CancelTokenSource = new CancellationTokenSource();

                WinForms.OpenFileDialog dlg = new WinForms.OpenFileDialog
                {
                    RestoreDirectory = true,
                    Filter = "CSV File (.csv)|*.csv"
                };

                // Filled by the CSV reader with the number of items it found, and shown with
                // loadedLines in the error message.
                int numberOfItemImport = 0;
                if (dlg.ShowDialog(DialogOwner.Of(System.Windows.Application.Current.MainWindow.Owner)) == WinForms.DialogResult.OK)
                {
                    // ReadCSVmportFile reports only through its ref arguments: the error list,
                    // this base64 string later given to the view model, the loaded line count, the
                    // item count and whether the format was empty.
                    string base64 = string.Empty;

                    var lstCSVErrorDetails = new List<CSVErrorDetail>();
                    var loadedLines = 0;

                    var isFormatEmpty = false;

                    // Read header import file.
                    CSVHelper.ReadCSVmportFile("lpr", dlg.FileName, ref lstCSVErrorDetails, ref base64, ref loadedLines, ref numberOfItemImport,
                        ref isFormatEmpty);

                    // Check file format.
                    if (isFormatEmpty)
                    {
                        // An empty format ends the import here with no message, before IsImporting
                        // is set.
                        return;
                    }

                    // Any row-level error stops the whole import, and the notice box lists every
                    // CSVErrorDetail. Example: a file with one bad row among ten shows both counts
                    // and that one detail, and imports nothing.
                    if (lstCSVErrorDetails.Count > 0)
                    {
                        var strMessage = string.Format(Properties.Resources.ImportCSVErrorMessage, loadedLines, numberOfItemImport, Environment.NewLine);
                        var csvNoticeMessageBox = new CSVNoticeMessageBox(strMessage, lstCSVErrorDetails, string.Empty, MessageLayoutType.Message, true);
                        csvNoticeMessageBox.ShowDialogWatchlistOwner();
                        return;
                    }

                    _ViewModel.IsImporting = true;

                    if (this._ViewModel != null)
                    {
                        var imported = false;
                        // TaskScheduler.Current is the default scheduler in this click handler, so
                        // ImportCSV runs on a pool thread; only the dimming is marshalled back to
                        // the UI thread, and the base64 payload is stored on the view model before
                        // the call.
                        await Task.Factory.StartNew(() =>
                        {
                            SpWaitLoadingBody.Dispatcher.Invoke(() =>
                            {
                                gridBody.Opacity = 0.5;
                                gridBody.IsEnabled = false;
                                SpWaitLoadingBody.Visibility = Visibility.Visible;
                                this._ViewModel.IsLoaded = false;
                            });

                            // While the import runs the button reads Cancel, matching the state
                            // that SearchLicensePlateData handles as a cancel because IsLoaded is
                            // false.
                            this._ViewModel.FilterButtonText = Properties.Resources.Cancel;
                            this._ViewModel.LPRCodeCSVFile = base64;
                            imported = this._ViewModel.ImportCSV();

                        }, _CancelTokenSource.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith(t =>
                        {
                            // The continuation runs for every outcome of the task, so the body is
                            // re-enabled, IsImporting cleared and the button text restored whether
                            // the import succeeded, failed or was cancelled.
                            this.Dispatcher.Invoke(() =>
                            {
                                // Clears the item list before the search at the end of this block
                                // fills it again.
                                _ViewModel.LicensePlateItems = null;
                                gridBody.Opacity = 1;
                                gridBody.IsEnabled = true;
                                SpWaitLoadingBody.Visibility = Visibility.Collapsed;

                                this._ViewModel.IsImporting = false; //not loading
                                if (this._ViewModel != null)
                                {
                                    this.DataContext = this._ViewModel;
                                }
                                this._ViewModel.IsLoaded = true;
                                _ViewModel.FilterButtonText = Properties.Resources.Search;

                                // A fault is logged with its full exception text, and a false
                                // result from ImportCSV shows the same failure dialog without a
                                // log entry. Example: a task cancelled before it started leaves
                                // imported false and shows the failure dialog.
                                if (t.IsFaulted || !imported)
                                {
                                    if (t.IsFaulted)
                                        Utilities.WriteLogException(t.Exception.ToString(), MethodBase.GetCurrentMethod().Name);
                                    MessageBoxHub.ShowBasicDialog(string.Format(Properties.Resources.FileImportFailed, string.Empty),
                                           Properties.Resources.ContainerCodeTitle, MessageLayoutType.Warning);
                                }
                                else
                                    MessageBoxHub.ShowBasicDialog(string.Format(Properties.Resources.FileImportSuccessful, string.Empty),
                                           Properties.Resources.ContainerCodeTitle, MessageLayoutType.Warning, Properties.Resources.ReopenDraroDexMessage);

                                // Reloads the list so imported plates appear; IsLoaded was just
                                // set to true, so this takes the search branch rather than the
                                // cancel branch.
                                this.SearchLicensePlateData();
                            });
                        });
                    }

                    lstCSVErrorDetails = null;
                }
                dlg = null;
            }
            catch (Exception ex)
            {
                // Matches the message text of the exception raised when the chosen file is locked
                // by another process and shows a dedicated dialog; every exception is still logged
                // below.
                if (ex.Message.Contains("used by another process"))
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.ShowBasicDialog(Properties.Resources.FileIsUsedByAnotherProcess, string.Empty);
                    });
                }

                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Opens the edit overlay in add mode: clearing LicensePlateItemSelected leaves the overlay
        /// no item to show, and the list screen flag is turned off while it is open.
        /// </summary>
        private void BtnAddNew_Click(object sender, RoutedEventArgs e)
        {
            if (this._ViewModel != null)
            {
                this._ViewModel.LicensePlateItemSelected = null;
                this._ViewModel.IsLicensePlateListScreen = false;
                this._ViewModel.IsNotPopup = true;

                this._ViewModel.RegistrationPlateTitle = Properties.Resources.NewLicensePlateTitle;

                licensePlateEditControl = new LicensePlateEditControl(this._ViewModel);
                licensePlateEditControl.Margin = new Thickness(0, 0, 0, 5);
                // When IsVisibleOwner is false, the photo border and drag area are moved down 20
                // and 40 pixels and the drag area is fixed at 310 high; btnEditLicensePlate_Click
                // applies the same values, so both need to change together.
                if (!_ViewModel.IsVisibleOwner)
                {
                    licensePlateEditControl.bdPhoto.Margin = new Thickness(0, 20, 0, 0);
                    licensePlateEditControl.borderDrag.Margin = new Thickness(0, 40, 0, 0);
                    licensePlateEditControl.borderDrag.Height = 310;
                }
                // The handler removes the overlay from gridMain and drops this reference when the
                // overlay asks to close.
                licensePlateEditControl.CloseRequested += licensePlateEditControl_CloseRequested;
                this.gridMain.Children.Add(licensePlateEditControl);
            }
        }

        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            // Recomputes ExportPopup's offsets from the settings button's current screen position
            // before raising IsOpenSettingPopup; the positioning runs even when the view model is
            // null.
            DrawingRectangleBorder();
            if (this._ViewModel == null) return;
            this._ViewModel.IsOpenSettingPopup = true;
        }

        /// <summary>
        /// DrawingRectangleBorder
        /// </summary>
        public void DrawingRectangleBorder()
        {
            // Forces a layout pass so GetAbsolutePlacement below reads the button's current
            // position rather than a stale one.
            SettingButtonBorder.InvalidateMeasure();
            SettingButtonBorder.InvalidateArrange();
            SettingButtonBorder.InvalidateVisual();
            SettingButtonBorder.UpdateLayout();

            Rect actualRect = this.SettingButtonBorder.GetAbsolutePlacement();
            // Popup top in screen coordinates is the button top plus a fixed 37 pixels plus the
            // border's MinHeight. Example: top 900 and MinHeight 30 give 967.
            double popupOffsetTopMargins = actualRect.Top + 37 + SettingButtonBorder.MinHeight;

            WinForms.Screen screen = Utilities.GetScreenFrom(Application.Current.MainWindow);

            // Space left between the popup bottom and the screen bottom, negative when the popup
            // would overflow. Example: screen height 1080, top 967 and popup ActualHeight 200 give
            // -87.
            var otherContent = screen.Bounds.Height - popupOffsetTopMargins - this.ExportPopup.ActualHeight;

            // On overflow the popup is pulled up so its bottom meets the screen bottom, less 6
            // pixels; with the numbers above that is 967 - 87 - 6 = 874, and without overflow it
            // would be 961.
            if (popupOffsetTopMargins + this.ExportPopup.Height > screen.Bounds.Height)
            {
                ExportPopup.VerticalOffset = popupOffsetTopMargins + otherContent - 6;
            }
            else ExportPopup.VerticalOffset = popupOffsetTopMargins - 6;
            // Right-aligns the popup with the button's right edge.
            ExportPopup.HorizontalOffset = actualRect.Right - ExportPopup.Width;

            double marginPanelLeft = 2;

            // Places BorderCommon inside the popup over the button. The top margin is the gap from
            // the button top to the popup top less 32, and the left margin is the button's left
            // edge relative to the popup plus a 2-pixel panel inset. Example: offset 961 and top
            // 900 give 29.
            int marginBottomBorder = (int)(ExportPopup.VerticalOffset - actualRect.Top - 32);
            int marginLeftBorder = (int)(actualRect.Left - ExportPopup.HorizontalOffset + marginPanelLeft);

            BorderCommon.Margin = new Thickness(marginLeftBorder - 1, marginBottomBorder, 1, 0);

            // Makes the border 2 pixels narrower than the button: the 2-pixel inset is taken off
            // each side and 2 pixels are added back.
            BorderCommon.Width = actualRect.Width - marginPanelLeft * 2 + 2;
        }
        private void OpenFilter_Click(object sender, RoutedEventArgs e)
        {
            if (this._ViewModel != null)
            {
                // Each click flips the filter choice popup between open and closed.
                this._ViewModel.IsOpenChoicePopup = !this._ViewModel.IsOpenChoicePopup;
            }
        }

        private void btnApplyFilter_Click(object sender, RoutedEventArgs e)
        {
            // Starts a search or cancels the running action, depending on IsLoaded inside
            // SearchLicensePlateData.
            SearchLicensePlateData();
        }

        /// <summary>
        /// Asks for confirmation, then awaits the view model's delete on a background task; a
        /// cancelled delete task surfaces here as OperationCanceledException and is only logged.
        /// </summary>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._ViewModel == null)
                    return;

                // Only an explicit true result proceeds; cancel or a null dialog result leaves the
                // list unchanged.
                bool? confirmDialog = MessageBoxHub.Show(Properties.Resources.DeleteLicensePlateConfirmMessage, string.Empty, MessageLayoutType.OkCancel);

                if (confirmDialog == true)
                {
                    _CancelTokenSource = new CancellationTokenSource();
                    this._ViewModel.IsCancelSearchRequest = false;

                    await DeleteLicensePlates(_CancelTokenSource.Token);

                    // DeleteLicensePlates resets this static flag before calling the view model,
                    // so it reflects only this delete run.
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.Show(Properties.Resources.ConnectToServerErrorMessage,
                        string.Empty, MessageLayoutType.Warning, null, true);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// While the list has unsaved changes, CanChangeServer shows a warning and the mouse-up on
        /// a server entry is marked handled, so it does not reach the item.
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanChangeServer())
                e.Handled = true;
        }

        /// <summary>
        /// Applies the style picked by the grid's RowStyleSelector resource whenever a row
        /// container is prepared for an item, so the style follows the item the row currently
        /// shows. If the resource is missing or of another type, rows keep their default style.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var dataGrid = sender as DataGrid;

            if (dataGrid != null)
            {
                var rowStyleSelector = dataGrid.Resources["RowStyleSelector"] as DraroDex.Plugins.Logic.Common.Common.Helper.CustomRowStyleSelector;
                if (rowStyleSelector != null)
                {
                    e.Row.Style = rowStyleSelector.SelectStyle(e.Row.Item, e.Row) as Style;
                }
            }
        }

        /// <summary>
        /// init header panel AIServerList
        /// </summary>
        private void InitializeScreen()
        {
            // The source is local and is not cancelled anywhere, so the task always starts.
            var tokenSource = new CancellationTokenSource();

            // The started task hands its work straight back to the UI thread through
            // Dispatcher.Invoke, so the view model is built on the UI thread while the body shows
            // the loading state.
            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Only servers with an LPR-capable camera are offered to the view model.
                    List<string> AIServerConnecteds = GetMultiAIServerForLPR();
                    this._ViewModel = new LicensePlateListViewModel(AIServerConnecteds);
                    gridBody.Opacity = 0.5;
                    gridBody.IsEnabled = false;
                    SpWaitLoadingBody.Visibility = Visibility.Visible;
                    if (this._ViewModel != null)
                    {
                        this.DataContext = this._ViewModel;
                        this._ViewModel.IsLoaded = false;
                        this._ViewModel.FilterButtonText = Properties.Resources.Search;
                        this._ViewModel.GroupViewModel = _GroupViewModel;
                        // Opens the server named in the constructor after GroupViewModel has been
                        // assigned.
                        this._ViewModel.OpenDefaultAIServerSelected(_ServerName);
                    }
                });
            }, tokenSource.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith(t =>
            {
                // The continuation runs for every outcome of the task, restoring the body and
                // marking the screen idle.
                this.Dispatcher.Invoke(() =>
                {
                    gridBody.Opacity = 1;
                    gridBody.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    _ViewModel.IsLoaded = true;

                });
            });
        }

        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            // Hands out the camera watchlist through the ref parameter; Dispose detaches this
            // method from the view model's OnHandleGetCameraSearchViewModel event.
            cameraSearchModel = _CameraLPRWatchlist;
        }

        public bool CanChangeServer()
        {
            // Returns false after an unsaved-changes warning only when DataContext is exactly a
            // LicensePlateListViewModel, not a subclass, with IsChangedData set; a null or other
            // DataContext allows the change.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(LicensePlateListViewModel))
            {
                if (((LicensePlateListViewModel)this.DataContext).IsChangedData)
                {
                    MessageBoxHub.Show(Properties.Resources.WatchlistUnsavedChanges, string.Empty, MessageLayoutType.Warning, null, true); return false;

                }
            }
            return true;
        }

        /// <summary>
        /// Builds the names of servers that have at least one camera whose Capability contains the
        /// lowercased name of SystemType.LPR. Example: a server with one matching camera is listed
        /// once, and a server with none is skipped.
        /// </summary>
        private List<string> GetMultiAIServerForLPR()
        {
            List<string> AIServerConnecteds = new List<string>();

            bool IsSupport;

            try
            {
                if (_CameraLPRWatchlist != null && _CameraLPRWatchlist.Servers != null)
                {
                    foreach (var objectServer in _CameraLPRWatchlist.Servers)
                    {
                        IsSupport = objectServer.CameraInfo.Any(a => a.Capability.Contains(SystemType.LPR.ToString().ToLower()));

                       
                        if (IsSupport)
                            AIServerConnecteds.Add(objectServer.ServerName);
                    }
                }
               
            }
            catch (Exception ex)
            {
                // Any failure, such as a server with null CameraInfo, discards the partial result,
                // so the caller gets an empty list rather than some of the servers.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                AIServerConnecteds.Clear();
            }

            return AIServerConnecteds;
        }

        /// <summary>
        /// SearchLicensePlateData
        /// </summary>
        private void SearchLicensePlateData()
        {
            // Works as both search and cancel. When IsLoaded is true it validates the filter and
            // loads the list from the server. When IsLoaded is false, as during an import or
            // delete, it cancels the current token and returns the screen to idle.
            try
            {
                if (this._ViewModel.IsLoaded)
                {
                    // Rejects plate filters longer than 32 characters before any request; exactly
                    // 32 is allowed.
                    if (this._ViewModel.FilterLicensePlateVM.LicensePlateNumber != null && this._ViewModel.FilterLicensePlateVM.LicensePlateNumber.Length > 32)
                    {
                        MessageBoxHub.Show(Properties.Resources.LicensePlateNumberExceedMessage,
                                string.Empty, MessageLayoutType.Warning, null, true);
                        return;
                    }

                    // Wildcard syntax is checked only when a plate filter has been entered.
                    if (!string.IsNullOrEmpty(this._ViewModel.FilterLicensePlateVM.LicensePlateNumber) &&
                    !Utilities.IsValidWildcards(this._ViewModel.FilterLicensePlateVM.LicensePlateNumber))
                    {
                        MessageBoxHub.Show(string.Format(Properties.Resources.InValidWildcardsMessage,
                            Properties.Resources.LicensePlateTitle),
                            Properties.Resources.LicensePlateTitle,
                            MessageLayoutType.Warning, null, true);
                        return;
                    }

                    // Owner first and last names are each limited to 256 characters, and the
                    // message names the field that is too long.
                    if (this._ViewModel.FilterLicensePlateVM.OwnerFirstName != null && this._ViewModel.FilterLicensePlateVM.OwnerFirstName.Length > 256)
                    {
                        MessageBoxHub.Show(String.Format(Properties.Resources.OwnerNameExceedMessage, Properties.Resources.OwnerFirstName),
                            string.Empty, MessageLayoutType.Warning, null, true);
                        return;
                    }

                    if (this._ViewModel.FilterLicensePlateVM.OwnerLastName != null && this._ViewModel.FilterLicensePlateVM.OwnerLastName.Length > 256)
                    {
                        MessageBoxHub.Show(String.Format(Properties.Resources.OwnerNameExceedMessage, Properties.Resources.OwnerLastName),
                            string.Empty, MessageLayoutType.Warning, null, true);
                        return;
                    }

                    if (this._ViewModel == null)
                        return;

                    // A fresh source for this search; the cancel branch below cancels whatever
                    // source is stored here.
                    this._CancelTokenSource = new CancellationTokenSource();
                    this._ViewModel.IsCancelSearchRequest = false;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.grdResult.IsEnabled = false;

                        // Empties both the grid's ItemsSource and the view model's collection
                        // before loading, so results from the previous search are not shown while
                        // the new request runs.
                        gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                        this._ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                        if (gridWatchlistResult.ItemsSource != null)
                        {
                            var dataGridView = CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource);
                            dataGridView.Refresh();
                        }

                        // Reset selected item
                        var scrollViewer = gridWatchlistResult.FindVisualChild<ScrollViewer>();
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToTop();
                        }

                        GC.Collect();
                        GC.SuppressFinalize(this);
                        Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                    });

                    // Runs the server request synchronously on the calling thread; the static
                    // error flag is reset inside it and read just after.
                    InitializeSearchLicensePlate(_CancelTokenSource);

                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.ShowMessageBoxAsync(Properties.Resources.ConnectToServerErrorMessage, string.Empty, MessageLayoutType.Warning, null, true);
                    }
                }
                else
                {
                    // Cancel branch: restores the result area and button text, sets
                    // IsCancelSearchRequest, and cancels and disposes the current source.
                    grdResult.Opacity = 1;
                    grdResult.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    _ViewModel.FilterButtonText = Properties.Resources.Search;
                    _ViewModel.IsCancelSearchRequest = true;
                    _ViewModel.IsLoaded = true;

                    // The disposed source stays in the field; the next search, import, delete or
                    // sort replaces it before using a token.
                    if (this._CancelTokenSource != null)
                    {
                        this._CancelTokenSource.Cancel();
                        this._CancelTokenSource.Dispose();
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Runs on every path, including the validation returns, so IsLoaded is true when
                // this method finishes and the next call takes the search branch.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    this._ViewModel.IsLoaded = true;
                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                });
            }
        }

        /// <summary>
        /// Init Serach LPR
        /// </summary>
        /// <param name="tokenSource"></param>
        private void InitializeSearchLicensePlate(CancellationTokenSource tokenSource)
        {
            // Clears the static error flag so that after the request it reports only failures from
            // this search.
            BaseClientApi.HasExceptionErrorRequest = false;
            SearchLicensePlateRequest(tokenSource);
        }

        /// <summary>
        /// DeleteLicensePlates
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task DeleteLicensePlates(CancellationToken token)
        {
            // Started with the caller's token: if that token is already cancelled the task never
            // runs, awaiting it throws OperationCanceledException to DeleteButton_Click, and the
            // restore block at the end is skipped.
            var taskRun = Task.Factory.StartNew(() =>
            {
                // Sets the busy state and the Cancel button text on the UI thread before anything
                // is deleted.
                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel.IsLoaded = false;
                    _ViewModel.IsCancelSearchRequest = false;
                    _ViewModel.FilterButtonText = Properties.Resources.Cancel;
                });

                if (_ViewModel.IsCancelSearchRequest)
                    return;

                BaseClientApi.HasExceptionErrorRequest = false;
                var countSuccess = 0;
                var countFail = 0;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Scrolls the list back to the top on the UI thread before the delete starts.
                    var scrollViewer = gridWatchlistResult.FindVisualChild<ScrollViewer>();
                    scrollViewer.ScrollToTop();
                });

                // The view model reports its results only through the two counters, which the
                // message below uses.
                _ViewModel.DeleteLicensePlates(ref countSuccess, ref countFail, token);

                string strMessage = string.Empty;
                // Builds a success line, a failure line or both. Example: 3 deleted and 1 failed
                // gives two lines, while 0 and 0 gives an empty string and no message box.
                if (countSuccess > 0) strMessage += string.Format(Properties.Resources.DeleteItemsSuccessMessage, countSuccess) + Environment.NewLine;
                if (countFail > 0) strMessage += string.Format(Properties.Resources.DeleteItemsFailureMessage, countFail);
                  
                this.Dispatcher.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(strMessage))
                    {
                        MessageBoxHub.Show(strMessage, string.Empty, MessageLayoutType.Warning, Properties.Resources.ReopenDraroDexMessage);
                    }
                });
               
            }, token);

            await taskRun;

            // Back on the UI thread after the delete, the delete link on the first header item is
            // disabled and the screen returns to idle with the Search button text.
            this.Dispatcher.Invoke(() =>
            {
                if (_ViewModel.HeaderItems != null && _ViewModel.HeaderItems.Any()) _ViewModel.HeaderItems[0].IsEnableLinkDelete = false;
                _ViewModel.FilterButtonText = Properties.Resources.Search;
                _ViewModel.IsLoaded = true;
            });
        }

        /// <summary>
        /// SearchLicensePlateRequest
        /// </summary>
        public void SearchLicensePlateRequest(CancellationTokenSource tokenSource)
        {
            // Returns without a request when the source is already cancelled. Exceptions from the
            // view model are logged and not rethrown, so callers check
            // BaseClientApi.HasExceptionErrorRequest instead.
            try
            {
                if (tokenSource.IsCancellationRequested)
                {
                    return;
                }

                _ViewModel.GetLicensePlateFromServer(tokenSource.Token);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// btnEditLicensePlate_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditLicensePlate_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // The clicked button's DataContext is taken as the plate to edit; a click from any
            // other DataContext is ignored.
            if (button != null && button.DataContext != null && button.DataContext is LicensePlateItem)
            {
                this._ViewModel.IsLicensePlateListScreen = false;
                this._ViewModel.IsNotPopup = true;
                // LicensePlateItemSelected is the same object shown in the list, while
                // LicensePlateItemOld holds the object Utilities.DeepCopy returns for it, keeping
                // the values from before editing apart.
                this._ViewModel.LicensePlateItemSelected = button.DataContext as LicensePlateItem;
                this._ViewModel.LicensePlateItemOld = Utilities.DeepCopy(button.DataContext as LicensePlateItem) as LicensePlateItem;
                this._ViewModel.RegistrationPlateTitle = Properties.Resources.EditLicensePlateTitle;
                licensePlateEditControl = new LicensePlateEditControl(this._ViewModel);
                licensePlateEditControl.Margin = new Thickness(0, 0, 0, 5);
                if (!_ViewModel.IsVisibleOwner)
                {
                    licensePlateEditControl.bdPhoto.Margin = new Thickness(0, 20, 0, 0);
                    licensePlateEditControl.borderDrag.Margin = new Thickness(0, 40, 0, 0);
                    licensePlateEditControl.borderDrag.Height = 310;
                }
                licensePlateEditControl.CloseRequested += licensePlateEditControl_CloseRequested;
                this.gridMain.Children.Add(licensePlateEditControl);
            }
        }

        /// <summary>
        /// Detaches the handler before dropping the reference, so the closed overlay keeps no
        /// delegate back to this control and a repeated close request does nothing.
        /// </summary>
        private void licensePlateEditControl_CloseRequested(object sender, EventArgs e)
        {
            if (licensePlateEditControl != null)
            {
                this.gridMain.Children.Remove(licensePlateEditControl);
                licensePlateEditControl.CloseRequested -= licensePlateEditControl_CloseRequested;
                licensePlateEditControl = null;
            }
        }

        private void BtnManageGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as Button;
                if (btn != null)
                {
                    // Clears the group name and selection so the management window opens with no
                    // group selected.
                    this._ViewModel.GroupViewModel.GroupName = String.Empty;
                    this._ViewModel.GroupViewModel.LPRGroupItemSelected = null;
                    LPRGroupManageWindow lprGroupManageWindow = new LPRGroupManageWindow(this._ViewModel.GroupViewModel,SystemType.LPR.ToString());

                    // Uses an open WatchlistSetupWindow or FaceRegistrationControl window as owner
                    // only when that window itself has an owner; otherwise the main window's owner
                    // is used.
                    var windowOwner = Application.Current.Windows
                       .OfType<Window>().FirstOrDefault(w => w is WatchlistSetupWindow || w is FaceRegistrationControl);

                    if (windowOwner != null && windowOwner.Owner != null)
                    {
                        lprGroupManageWindow.Owner = windowOwner;
                    }
                    else
                    {
                        lprGroupManageWindow.Owner = Application.Current.MainWindow.Owner;
                    }

                    lprGroupManageWindow.Focus();
                    lprGroupManageWindow.Activate();

                    // CenterOwner takes effect because it is set before Utilities.ShowDialog shows
                    // the window.
                    lprGroupManageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    Utilities.ShowDialog(lprGroupManageWindow);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void exFilter_Expanded(object sender, RoutedEventArgs e)
        {
            // Both filter expander events recompute the result list height and scroll it back to
            // the top.
            CalculateAndUpdateLayout();
        }

        private void exFilter_Collapsed(object sender, RoutedEventArgs e)
        {
            CalculateAndUpdateLayout();
        }

        /// <summary>
        /// Expects the parent to be a Grid whose DataContext is an LPRWatchlistViewModel: it
        /// switches that model back to the watchlist panel, removes this control from the grid, and
        /// disposes it, releasing the view model.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            ((LPRWatchlistViewModel)((Grid)this.Parent).DataContext).IsLPRWatchlistPanel = true;
            ((Grid)this.Parent).Children.Remove(this);
            Dispose();
        }

        /// <summary>
        /// Clear Filter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the plate, owner name, group, country and state filters, and sets the
                // expiry date to one month from now converted to server time; no new search starts
                // here.
                this._ViewModel.FilterLicensePlateVM.LicensePlateNumber = null;
                this._ViewModel.FilterLicensePlateVM.OwnerLastName = null;
                this._ViewModel.FilterLicensePlateVM.OwnerFirstName = null;
                this._ViewModel.FilterLicensePlateVM.ExpireDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1));
                this._ViewModel.SelectedGroupFilter = null;
                this._ViewModel.SelectedCountryFilter = null;
                this._ViewModel.SelectedStateFilter = null;

                // Also drops any column sorting applied on the grid.
                gridWatchlistResult.Items.SortDescriptions.Clear();

                ckValidityPeriod.IsChecked = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // On the first call with disposing true, unhooks and disposes the view model and nulls
            // the field; _DisposedValue makes every later call skip this block.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (this._ViewModel != null)
                    {
                        this._ViewModel.OnHandleGetCameraSearchViewModel -= GetCameraSearchViewModel;
                        this._ViewModel.Dispose();
                        this._ViewModel = null;
                    }

                }
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            // Each call also runs GC.Collect and Utilities.SetProcessWorkingSetSize, even when the
            // view model was already released.
            Dispose(disposing: true);
            GC.Collect();
            GC.SuppressFinalize(this);
            Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
        }

        /// <summary>
        /// Export CSV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the export popup before the file dialog appears.
            ExportPopup.IsOpen = false;
            WinForms.SaveFileDialog dlg = new WinForms.SaveFileDialog()
            {
                RestoreDirectory = true,
                Filter = "CSV|*.csv",
                FileName = "license_plate_info.csv"
            };

            // Fetches the CSV for the selected server before asking for a file name, so an empty
            // result is reported without the save dialog. The request is the object from
            // CSVExportRequest.LicensePlateRequest, with its app type and CSV flag set here.
            var viewModel = (LicensePlateListViewModel)this.DataContext;
            GetLicensePlateRequest request = CSVExportRequest.LicensePlateRequest;
            request.AppType = "lpr";
            request.GetCSVFile = "on";

            string strCSV = CSVHelper.ExportCSVFile(request, viewModel.AIServerSelectedItem);
            if (string.IsNullOrEmpty(strCSV))
            {
                MessageBoxHub.ShowBasicDialog(Properties.Resources.NoDataToExport, string.Empty);
                return;
            }

            if (dlg.ShowDialog() == WinForms.DialogResult.OK)
            {
                StreamWriter writer = null;
                try
                {
                    // Writes UTF-8 without a byte order mark and overwrites any existing file.
                    writer = new StreamWriter(dlg.FileName, false, new UTF8Encoding(false));
                    writer.Write(strCSV);
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                finally
                {
                    // Flushing and closing in finally releases the file even when Write throws.
                    if (writer != null)
                    {
                        writer.Flush();
                        writer.Close();

                        MessageBoxHub.ShowBasicDialog(Properties.Resources.ExportDataToCSVSuccessMessage, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Export CSV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ExportCSV_Click(object sender, RoutedEventArgs e)
        {
            // Leaves fetching and writing to the view model's ExportCSV, which gets the chosen
            // path; cancelling the dialog does nothing, and the using block disposes the dialog.
            ExportPopup.IsOpen = false;
            using (System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                RestoreDirectory = true,
                Filter = "CSV|*.csv",
                FileName = "license_plate_info.csv"
            })
            {
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var viewModel = (LicensePlateListViewModel)this.DataContext;
                    await viewModel.ExportCSV(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// ComboBox_SelectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Re-sorts the current results when the sort field changes; with an empty list the
                // event is marked handled and nothing else happens.
                if (!_ViewModel.LicensePlateItems.Any())
                {
                    e.Handled = true;
                    return;
                }
                _CancelTokenSource = new CancellationTokenSource();
                _ViewModel.IsCancelSearchRequest = false;
                ObservableCollection<LicensePlateItem> licensePlates = new ObservableCollection<LicensePlateItem>();
                // Takes the grid's current collection, then empties the grid and the view model so
                // the sorted items can be put back. The cast throws if ItemsSource is another
                // collection type, and the catch logs it.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    licensePlates = (ObservableCollection<LicensePlateItem>)gridWatchlistResult.ItemsSource;
                    this.grdResult.IsEnabled = false;

                    gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                    this._ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                    if (gridWatchlistResult.ItemsSource != null)
                    {
                        var dataGridView = CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource);
                        dataGridView.Refresh();
                    }

                    // Reset selected item
                    var scrollViewer = gridWatchlistResult.FindVisualChild<ScrollViewer>();
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }

                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                });

                // Stops when the grid had no ItemsSource or the new source was already cancelled.
                if (_CancelTokenSource.IsCancellationRequested || licensePlates == null)
                {
                    return;
                }

                // Clears column sort descriptions so the grid's own sorting does not reorder what
                // LicensePlateSortData produces.
                gridWatchlistResult.Items.SortDescriptions.Clear();

                // LicensePlateSortData takes its arguments as an untyped list in a fixed order:
                // token, original items, then the grid. Both sort handlers build it the same way.
                List<object> list = new List<object>();

                list.Add(_CancelTokenSource.Token);
                list.Add(licensePlates);
                list.Add(gridWatchlistResult);

                _ViewModel.LicensePlateSortData(list);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void SortTypeButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty list leaves the direction unchanged and marks the click handled.
                if (!_ViewModel.LicensePlateItems.Any())
                {
                    e.Handled = true;
                    return;
                }
                // Flips ascending or descending order, then re-sorts with the same steps as
                // ComboBox_SelectionChanged.
                _ViewModel.IsFilterSortAsc = !_ViewModel.IsFilterSortAsc;

                _CancelTokenSource = new CancellationTokenSource();
                _ViewModel.IsCancelSearchRequest = false;

                ObservableCollection<LicensePlateItem> licensePlates = new ObservableCollection<LicensePlateItem>();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Unlike the combo box handler, this uses as, so an ItemsSource of another
                    // type becomes null and ends the sort quietly below.
                    licensePlates = gridWatchlistResult.ItemsSource as ObservableCollection<LicensePlateItem>;
                    this.grdResult.IsEnabled = false;

                    gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                    this._ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                    if (gridWatchlistResult.ItemsSource != null)
                    {
                        var dataGridView = CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource);
                        dataGridView.Refresh();
                    }

                    // Reset selected item
                    var scrollViewer = gridWatchlistResult.FindVisualChild<ScrollViewer>();
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }

                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                });

                if (_CancelTokenSource.IsCancellationRequested || licensePlates == null)
                {
                    return;
                }

                gridWatchlistResult.Items.SortDescriptions.Clear();

                List<object> list = new List<object>
                        {
                            _CancelTokenSource.Token,
                            licensePlates,
                            gridWatchlistResult
                        };
                _ViewModel.LicensePlateSortData(list);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void Item_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._ViewModel == null)
                    return;

                // Recounts every checked item instead of adding one, so the count stays right if
                // the event fires more than once for an item.
                this._ViewModel.HasItemChecked = true;
                // Any check means the list is no longer fully deselected.
                this._ViewModel.IsDeselectAll = false;
                this._ViewModel.LicensePlateItemsSelected = this._ViewModel.LicensePlateItems.Where(x => x.IsChecked == true).Count();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void Item_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._ViewModel == null)
                    return;

                // Recomputes HasItemChecked from the whole list, because unchecking one item
                // leaves it true while others are still checked.
                this._ViewModel.HasItemChecked = this._ViewModel.LicensePlateItems.Any(x => x.IsChecked);
                this._ViewModel.LicensePlateItemsSelected = this._ViewModel.LicensePlateItems.Where(x => x.IsChecked == true).Count();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
