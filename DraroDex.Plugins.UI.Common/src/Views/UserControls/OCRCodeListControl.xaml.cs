/*
 * Lists the OCR code entries stored on an AI server and lets the user search, sort, import a CSV,
 * export a CSV, delete checked rows, open an add or edit panel and manage groups. It is built from
 * a camera search model, a group view model and a server name. Once loaded, it collects the
 * servers whose cameras report the SmartOCR capability, builds an OCRCodeListViewModel from them
 * and sets it as the DataContext. Server work goes through that view model, while IsLoaded,
 * FilterButtonText and the loading panel are switched on the dispatcher around each request.
 * Search, sort and delete each replace one shared CancellationTokenSource, and Dispose detaches
 * and disposes the view model.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.OCR;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    using Properties = DraroDex.Plugins.Logic.Common.Properties;

    /// <summary>
    /// Interaction logic for OCRCodeListControl.xaml
    /// </summary>
    public partial class OCRCodeListControl : UserControl, IDisposable
    {
        /// <summary>
        /// Stays null until InitializeScreen runs after Loaded. Several handlers dereference it
        /// without a null check, so they rely on the control having finished loading.
        /// </summary>
        private OCRCodeListViewModel _ViewModel;
        /// <summary>
        /// Source of the server list scanned by GetMultiAIServerForOCR and handed back through
        /// GetCameraSearchViewModel.
        /// </summary>
        private CameraSearchViewModel _CameraOCRWatchlist;
        private UploadPictureControl VehicleFillterControl;

        private bool _DisposedValue = false;

        /// <summary>
        /// Shared by search, sort and delete, which each store a new source here. The cancel branch
        /// of SearchLicensePlateData cancels and disposes whichever source is current.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;

        /// <summary>
        /// Passed to OpenDefaultAIServerSelected so the view model opens with this server chosen.
        /// </summary>
        private string _ServerName;

        /// <summary>
        /// Attached to the view model in InitializeScreen; the group management window works on the
        /// same instance.
        /// </summary>
        private OCRGroupViewModel _GroupViewModel;

        /// <summary>
        /// The add or edit panel currently layered over gridMain, or null. Opening a panel
        /// overwrites this field, and CloseRequested removes the panel and clears the field.
        /// </summary>
        private OCRCodeEditControl licensePlateEditControl;
        /// <summary>
        /// Leaves the camera search model, server name and group model null, so the server list
        /// built later is empty.
        /// </summary>
        public OCRCodeListControl()
        {
            InitializeComponent();
        }

        public OCRCodeListControl(CameraSearchViewModel CameraOCRWatchlist, OCRGroupViewModel groupViewModel, string serverName)
        {
            InitializeComponent();
            _CameraOCRWatchlist = CameraOCRWatchlist;
            _ServerName = serverName;
            _GroupViewModel = groupViewModel;
            // Sizes the result grid once at construction; the filter expander handlers repeat this
            // whenever the filter area opens or closes.
            CalculateAndUpdateLayout();
        }

        /// <summary>
        /// Fixes UI
        /// </summary>
        private void CalculateAndUpdateLayout()
        {
            // Invoke runs the block on the UI thread and waits for it, so the method can be called
            // from any thread.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                double controlHeight = this.Height;
                // The grid gets the control's Height minus 35, so a Height of 600 gives 565. If
                // Height was never set it is NaN, and the grid height becomes NaN as well.
                double additionalHeight = 35;

                if (gridWatchlistResult != null)
                {
                    gridWatchlistResult.Height = controlHeight - additionalHeight;

                    // Invalidating and then calling UpdateLayout forces a synchronous layout pass,
                    // so the grid's template parts exist and carry current sizes before the
                    // ScrollViewer is looked up.
                    gridWatchlistResult.InvalidateArrange();
                    gridWatchlistResult.InvalidateMeasure();
                    gridWatchlistResult.InvalidateVisual();
                    gridWatchlistResult.UpdateLayout();

                    // The DataGrid's inner ScrollViewer is found by walking the visual tree; the
                    // result is null before the template is applied, and the block is then
                    // skipped.
                    var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);

                    if (scrollViewer != null)
                    {
                        // The scroller is pinned to the grid's height and reset to the top, then
                        // laid out again so the new height takes effect at once.
                        scrollViewer.Height = gridWatchlistResult.Height;
                        scrollViewer.ScrollToTop();

                        scrollViewer.InvalidateScrollInfo();
                        scrollViewer.InvalidateArrange();
                        scrollViewer.InvalidateMeasure();
                        scrollViewer.InvalidateVisual();
                        scrollViewer.UpdateLayout();

                        scrollViewer.Margin = new Thickness(0, 0, 0, 0);

                    }
                }
            }));
        }

        /// <summary>
        /// Defers InitializeScreen to Loaded priority so it runs after the current load work. The
        /// handler then detaches itself, so a later Loaded, for example after the control is
        /// re-added to the tree, does not rebuild the view model.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => {
                InitializeScreen();
            }));
            this.Loaded -= Window_Loaded;
        }

        #region Request to server

        /// <summary>
        /// Hands the camera search model back through the ref parameter. Dispose removes this
        /// method from the view model's OnHandleGetCameraSearchViewModel event.
        /// </summary>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            cameraSearchModel = _CameraOCRWatchlist;
        }
        /// <summary>
        /// Returns false and shows a warning only when the DataContext is exactly an
        /// OCRCodeListViewModel whose IsChangedData is set. A null DataContext, or any other type
        /// including a subclass, allows the change.
        /// </summary>
        public bool CanChangeServer()
        {
            var ctx = this.DataContext;
            if (ctx != null && ctx.GetType() == typeof(OCRCodeListViewModel))
            {
                if (((OCRCodeListViewModel)ctx).IsChangedData)
                {
                    MessageBoxHub.Show(Properties.Resources.WatchlistUnsavedChanges,
                                        string.Empty, MessageLayoutType.Ok, null, true);

                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Marking the mouse-up as handled keeps the server item from being selected while unsaved
        /// edits are pending.
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanChangeServer())
                e.Handled = true;
        }

        /// <summary>
        /// Returns the names of servers with at least one camera whose Capability contains the
        /// lower-case SmartOCR name. This is a substring test, so a longer capability string that
        /// includes it also matches. Any exception, for example from a null CameraInfo, is logged,
        /// and the partial results are discarded so an empty list is returned.
        /// </summary>
        private List<string> GetMultiAIServerForOCR()
        {
            List<string> listServer = new List<string>();
            bool isContain;
            try
            {
                if (_CameraOCRWatchlist != null && _CameraOCRWatchlist.Servers != null) //step1: check active ocr server, stop function if false
                {
                    foreach (var model in _CameraOCRWatchlist.Servers)//step2: foreach all active ocr server
                    {
                        isContain = model.CameraInfo.Any(a => a.Capability.Contains(SystemType.SmartOCR.ToString().ToLower()));//step2.1: check smartocr server on
                        if (isContain)
                            listServer.Add(model.ServerName);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                listServer.Clear();
            }

            return listServer;
        }

        #region Tab License Plate
        /// <summary>
        /// Builds the view model and shows the loading overlay, then clears the overlay in a
        /// continuation. The continuation has no options, so it runs even when the first step
        /// faults.
        /// </summary>
        private void InitializeScreen()
        {
            // Nothing cancels this local source, so the first step always starts.
            CancellationTokenSource cts = new CancellationTokenSource();
            Task.Factory.StartNew(() =>
            {
                // All of the first step is marshalled to the UI thread because it creates the view
                // model and changes controls; the task's own thread only waits for it.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    List<string> listServer = GetMultiAIServerForOCR();
                    _ViewModel = new OCRCodeListViewModel(listServer);

                    gridBody.Opacity = 0.5;
                    gridBody.IsEnabled = false;
                    SpWaitLoadingBody.Visibility = Visibility.Visible;

                    if (_ViewModel != null)
                    {
                        this.DataContext = _ViewModel;
                        // False marks a load in progress. SearchLicensePlateData reads false as a
                        // cancel request, so a filter click during loading cancels instead of
                        // starting a search.
                        _ViewModel.IsLoaded = false;
                        _ViewModel.FilterButtonText = Properties.Resources.Search;
                        _ViewModel.GroupViewModel = _GroupViewModel;
                        _ViewModel.OpenDefaultAIServerSelected(_ServerName);
                    }
                }));

            }, cts.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith(t =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gridBody.Opacity = 1;
                    gridBody.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Hidden;
                    _ViewModel.IsLoaded = true;
                }));
            });
        }

        /// <summary>
        /// Import flow: pick a CSV, check it locally, show the row errors and stop if there are
        /// any, otherwise clear the list, send the content through the view model, report the
        /// result and reload. IsImporting makes a second click return at once while an import runs.
        /// As an async void handler, its failures are handled in the catch below.
        /// </summary>
        private async void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.IsImporting)
                    return;

                var cts = new CancellationTokenSource();
                System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog
                {
                    RestoreDirectory = true,
                    Filter = "CSV File (.csv)|*.csv"
                };
                var totalRecordSuccess = 0;
                var hasReachNumberRow = false;
                // The file dialog is owned by the main window's owner through DialogOwner.Of, so
                // it opens as a modal dialog over that window.
                if (dialog.ShowDialog(DialogOwner.Of(System.Windows.Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                {
                    string base64 = string.Empty;
                    var csv = new List<CSVErrorDetail>();
                    int totalRecords = 0;

                    // Reads the file with app type "genesis". The ref arguments return the per-row
                    // errors, the content to upload (in base64), the total and successful row
                    // counts, and a flag that stops the import.
                    CSVHelper.ReadCSVmportFile("genesis", dialog.FileName, ref csv, ref base64, ref totalRecords, ref totalRecordSuccess, ref hasReachNumberRow);
                    // When the flag is set, the import ends here and this method shows no message.
                    if (hasReachNumberRow)
                        return;

                    // Any row error stops the import. The notice is formatted with the total and
                    // successful counts and a line break, lists the errors, and nothing is sent.
                    if (csv.Count > 0)
                    {
                        var strMessage = string.Format(Properties.Resources.ImportCSVErrorMessage,
                            totalRecords,
                            totalRecordSuccess,
                            Environment.NewLine);

                        var confirmDialog = new CSVNoticeMessageBox(strMessage, csv, string.Empty, MessageLayoutType.OkCancel, true, null);
                        Common.Utility.Utilities.ShowDialogWatchlistOwner(confirmDialog);

                        return;
                    }

                    // Set before the background work starts, so a repeated click returns at the
                    // top of the handler.
                    _ViewModel.IsImporting = true;
                    if (_ViewModel != null)
                    {
                        var imported = false;
                        // Clearing the list and showing the overlay happen on the UI thread, while
                        // ImportCSV runs on the task's thread. In a click handler
                        // TaskScheduler.Current is the default scheduler, so that thread is a pool
                        // thread.
                        var task = Task.Factory.StartNew(new Action(() =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Empties the bound list while the import runs; the reload at the
                                // end fills it again.
                                _ViewModel.LicensePlateItems = null;
                                gridBody.Opacity = 1;
                                gridBody.IsEnabled = false;
                                SpWaitLoadingBody.Visibility = Visibility.Visible;
                                _ViewModel.IsLoaded = false;
                            }));
                            _ViewModel.FilterButtonText = Properties.Resources.Cancel;
                            _ViewModel.OCRCodeCSVFile = base64;
                            // The continuation reads this flag and treats false the same as a
                            // faulted task.
                            imported = _ViewModel.ImportCSV();
                        }), cts.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith(t =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                gridBody.Opacity = 1;
                                gridBody.IsEnabled = true;
                                SpWaitLoadingBody.Visibility = Visibility.Hidden; _ViewModel.IsImporting = false;
                                if (_ViewModel != null)
                                {
                                    this.DataContext = _ViewModel;
                                }
                                _ViewModel.IsLoaded = true;
                                _ViewModel.FilterButtonText = Properties.Resources.Search;
                                // A fault is logged with its full exception. Both a fault and a
                                // false result show the connect-to-server error; otherwise the
                                // success dialog is shown.
                                if (t.IsFaulted || !imported)
                                {
                                    if (t.IsFaulted)
                                        Utilities.WriteLogException(t.Exception.ToString(), MethodBase.GetCurrentMethod().Name);
                                    MessageBoxHub.Show(Properties.Resources.ConnectToServerErrorMessage, string.Empty, MessageLayoutType.Ok, null, true);
                                }
                                else
                                    MessageBoxHub.ShowBasicDialog(Properties.Resources.ImportORCCSVSuccessMessage, string.Empty,
                                        MessageLayoutType.Ok, Properties.Resources.ReopenDraroDexMessage, false);
                                // Reloading the list after the import shows the entries now on the
                                // server, and refills the list cleared above even when the import
                                // failed; it only runs because IsLoaded was set to true just above.
                                SearchLicensePlateData();
                            }));
                        });
                        // Awaiting the continuation keeps the whole import inside this try block.
                        // The continuation reads the task's Exception itself and does not rethrow
                        // it.
                        await task;
                    }
                }
                cts = null;
                dialog = null;
            }
            catch (Exception ex)
            {
                // A file held open elsewhere is recognised from the exception message text and
                // gets its own dialog. All exceptions are logged.
                if (ex.Message.Contains("used by another process"))
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        MessageBoxHub.ShowBasicDialog(Properties.Resources.FileIsUsedByAnotherProcess, 
                            string.Empty, MessageLayoutType.Ok); 
                    }));

                Utilities.WriteLogException(ex.ToString(), 
                    MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Layers a new edit panel into gridMain with no item selected and the list-screen flags
        /// switched for it. Its CloseRequested event removes the panel again.
        /// </summary>
        private void BtnAddNew_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null)
            {
                _ViewModel.OCRCodeItemSelected = null;
                _ViewModel.IsOCRCodeListScreen = false;
                _ViewModel.IsNotPopup = true;

                licensePlateEditControl = new OCRCodeEditControl(_ViewModel, false);
                licensePlateEditControl.Margin = new Thickness(0, 0, 0, 5);
                licensePlateEditControl.CloseRequested += licensePlateEditControl_CloseRequested;
                this.gridMain.Children.Add(licensePlateEditControl);
            }
        }

        //Handle with popup
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup position is computed before the null check, so it is refreshed even
            // without a view model.
            DrawingRectangleBorder();
            if (_ViewModel == null)
                return;

            _ViewModel.IsOpenSettingPopup = true;
        }


        /// <summary>
        /// Places ExportPopup just below SettingButtonBorder with its right edge aligned to the
        /// border's, and sizes BorderCommon to line up with the button. Layout is forced first so
        /// the border's measured position is current.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            SettingButtonBorder.InvalidateMeasure();
            SettingButtonBorder.InvalidateArrange();
            SettingButtonBorder.InvalidateVisual();
            SettingButtonBorder.UpdateLayout();

            var locationSettingBorder = Utilities.GetAbsolutePlacement(SettingButtonBorder, true);

            // The popup sits 37 plus the border's MinHeight below the border's top; a top of 100
            // with a MinHeight of 30 gives 167.
            var verticalOffset = locationSettingBorder.Top + 37 + SettingButtonBorder.MinHeight;
            var screenHeight = Utilities.GetScreenFrom(Application.Current.MainWindow).Bounds.Height;

            // Space left between the popup's bottom and the screen's bottom; it is negative when
            // the popup would run off the screen.
            var heightEndScreen = screenHeight - verticalOffset - ExportPopup.ActualHeight;

            // Overflow is tested with the popup's Height, while the shift uses ActualHeight; both
            // results have 6 subtracted. With a screen of 1080 and a popup of 300, an offset of
            // 167 gives 161, and an offset of 900 gives heightEndScreen -120 and a final offset of
            // 774.
            ExportPopup.VerticalOffset = (verticalOffset + ExportPopup.Height) > screenHeight ? (verticalOffset + heightEndScreen) - 6 : verticalOffset - 6;

            ExportPopup.HorizontalOffset = locationSettingBorder.Right - ExportPopup.Width;

            var thichness = 2.0;
            // The top margin is the popup offset minus the border's top minus 32. The left margin
            // is the border's left minus the popup's left plus the 2-pixel thickness, minus 1.
            // Both are truncated to int. The width works out to the border's width minus 2.
            var marginTop = (int)(ExportPopup.VerticalOffset - locationSettingBorder.Top - 32);
            var marginRight = (int)(locationSettingBorder.Left - ExportPopup.HorizontalOffset + thichness);

            BorderCommon.Margin = new Thickness(marginRight - 1, marginTop, 0, 0);
            BorderCommon.Width = locationSettingBorder.Width - thichness * 2 + 2;
        }

        /// <summary>
        /// Toggles the filter choice popup.
        /// </summary>
        private void OpenFilter_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null)
            {
                _ViewModel.IsOpenChoicePopup = !_ViewModel.IsOpenChoicePopup;
            }
        }

        /// <summary>
        /// Runs SearchLicensePlateData, which starts a search or, while a load is in progress,
        /// cancels it.
        /// </summary>
        private void btnApplyFilter_Click(object sender, RoutedEventArgs e)
        {
            SearchLicensePlateData();
        }

        /// <summary>
        /// After confirmation, a new source is stored in the shared field and the cancel flag is
        /// reset before the delete. A server error flagged in BaseClientApi during the delete is
        /// reported afterwards. Only OperationCanceledException is caught here, which also covers a
        /// token cancelled before the delete task starts.
        /// </summary>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel != null)
                {
                    bool? confirmDialog = MessageBoxHub.Show(string.Format(Properties.Resources.DeleteLicensePlateConfirmMessage, 
                        DraroDexFactory.CurrentUser.OCRCodeDisplayName), 
                        string.Empty, MessageLayoutType.OkCancel);


                    if (confirmDialog == true)
                    {
                        _CancelTokenSource = new CancellationTokenSource();
                        _ViewModel.IsCancelSearchRequest = false;
                        await DeleteLicensePlates(_CancelTokenSource.Token);
                        if (BaseClientApi.HasExceptionErrorRequest)
                        {
                            MessageBoxHub.Show(
                                                Properties.Resources.ConnectToServerErrorMessage,
                                                string.Empty,
                                                MessageLayoutType.Ok, null, true);
                        }
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Applies the style chosen by the grid's RowStyleSelector resource to each row as it
        /// loads. If that resource is missing or of another type, the row keeps its current style.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                if (dataGrid.Resources["RowStyleSelector"] is CustomRowStyleSelector rowStyleSelector)
                {
                    e.Row.Style = rowStyleSelector.SelectStyle(e.Row.Item, e.Row);
                }
            }
        }

        /// <summary>
        /// Runs the delete on a pool task, marshalling the UI flags and the scroll reset to the
        /// dispatcher and turning the result counts into a message. Once the task ends, the first
        /// header item's delete link is disabled and the idle state is restored.
        /// </summary>
        private async Task DeleteLicensePlates(CancellationToken token)
        {
            Task taskRun = Task.Factory.StartNew(new Action(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _ViewModel.IsLoaded = false;
                    _ViewModel.IsCancelSearchRequest = false;
                    _ViewModel.FilterButtonText = Properties.Resources.Cancel;
                }));
                // The flag was just set to false on the UI thread, so this check fails only if
                // something sets it to true in between.
                if (!_ViewModel.IsCancelSearchRequest)
                {
                    string strMessage;

                    // Cleared before the delete, so the caller's check sees only errors from this
                    // run.
                    BaseClientApi.HasExceptionErrorRequest = false;
                    int success = 0; int failure = 0;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                        scrollViewer.ScrollToTop();
                    }));
                    _ViewModel.DeleteLicensePlates(ref success, ref failure, token);

                    strMessage = string.Empty;
                    // Joins a success line and a failure line. With 3 deleted and 1 failed both
                    // lines appear; with 0 and 0 the message stays empty and no box is shown.
                    if (success > 0)
                        strMessage += string.Format(Properties.Resources.DeleteItemsSuccessMessage, success) + Environment.NewLine;
                    if (failure > 0)
                        strMessage += string.Format(Properties.Resources.DeleteItemsFailureMessage, failure);

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (!string.IsNullOrEmpty(strMessage))
                        {
                            MessageBoxHub.Show(strMessage, string.Empty, MessageLayoutType.Ok, Properties.Resources.ReopenDraroDexMessage);
                        }
                    }));
                }

            }), token);

            await taskRun;
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (_ViewModel.HeaderItems != null && _ViewModel.HeaderItems.Any()) _ViewModel.HeaderItems[0].IsEnableLinkDelete = false;
                _ViewModel.FilterButtonText = Properties.Resources.Search;
                _ViewModel.IsLoaded = true;
            }));
        }
        /// <summary>
        /// Returns without a request when the source is already cancelled. Otherwise the view model
        /// fetches with the token on the calling thread. Exceptions are logged by message only and
        /// do not reach the caller.
        /// </summary>
        public void SearchLicensePlateRequest(CancellationTokenSource tokenSource)
        {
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
        #endregion

        #endregion Request to server
        /// <summary>
        /// Opens the same edit panel for the clicked row's item. The live item becomes
        /// OCRCodeItemSelected, a deep copy taken before any change goes to LicensePlateItemOld,
        /// and the title is formatted with the current user's OCRCodeDisplayName.
        /// </summary>
        private void btnEditLicensePlate_Click(object sender, RoutedEventArgs e)
        {
            var itemControl = sender as Button;
            if (itemControl != null
                && itemControl.DataContext != null
                && itemControl.DataContext is LicensePlateItem)
            {
                _ViewModel.IsOCRCodeListScreen = false;
                _ViewModel.IsNotPopup = true;
                _ViewModel.OCRCodeItemSelected = itemControl.DataContext as LicensePlateItem;
                _ViewModel.LicensePlateItemOld = (LicensePlateItem)Utilities.DeepCopy(itemControl.DataContext as LicensePlateItem);
                _ViewModel.RegistrationPlateTitle = string.Format(Properties.Resources.EditOCRTitle, DraroDexFactory.CurrentUser.OCRCodeDisplayName);

                licensePlateEditControl = new OCRCodeEditControl(_ViewModel, false);
                licensePlateEditControl.Margin = new Thickness(0, 0, 0, 5);
                licensePlateEditControl.CloseRequested += licensePlateEditControl_CloseRequested;

                this.gridMain.Children.Add(licensePlateEditControl);
            }
        }

        /// <summary>
        /// Removes the panel from gridMain, detaches this handler and clears the field; the null
        /// check makes a second close request do nothing.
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
        #region Manage OCR Group
        /// <summary>
        /// Clears the group name and selection, then opens the group window modally. Its owner is
        /// the first open WatchlistSetupWindow or FaceRegistrationControl if that window has an
        /// owner of its own; otherwise it is the main window's owner.
        /// </summary>
        private void BtnManageGroup_Click(object sender, RoutedEventArgs e)
        {
            var itemControl = sender as Button;
            if (itemControl != null)
            {
                _ViewModel.GroupViewModel.GroupName = string.Empty;
                _ViewModel.GroupViewModel.OCRGroupItemSelected = null;

                var win = new OCRGroupManageWindow(_ViewModel.GroupViewModel, SystemType.SmartOCR.ToString());

                Window w = Application.Current.Windows.OfType<Window>()
                          .FirstOrDefault(window => window is WatchlistSetupWindow || window is FaceRegistrationControl);

                if (w != null && w.Owner != null)
                {
                    win.Owner = w;
                }
                else
                {
                    win.Owner = Application.Current.MainWindow.Owner;
                }
                win.Focus();
                win.Activate();
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Utilities.ShowDialog(win);
            }
        }
        #endregion
        #region Search License Plate

        /// <summary>
        /// Works as a toggle on IsLoaded. When true, it checks the filter and runs a search; when
        /// false, it cancels the current source and restores the idle UI. The finally block sets
        /// IsLoaded to true on every path.
        /// </summary>
        private void SearchLicensePlateData()
        {
            try
            {
                if (_ViewModel.IsLoaded)
                {
                    if (_ViewModel == null)
                        return;

                    var licensePlateNumber = _ViewModel.FilterLicensePlateVM.LicensePlateNumber;
                    // A number longer than 32 characters is refused with a message; exactly 32 is
                    // allowed.
                    if (licensePlateNumber != null && licensePlateNumber.Length > 32)
                    {
                        var strMessage = string.Format(Properties.Resources.OCRCodeNumberExceedMessage,
                            DraroDexFactory.CurrentUser.OCRCodeDisplayName);
                        MessageBoxHub.Show(strMessage, Properties.Resources.PluginName, MessageLayoutType.Ok, null, true);
                        return;
                    }

                    // A non-empty number must also pass the wildcard check; a null or empty number
                    // skips both checks.
                    if (!string.IsNullOrEmpty(licensePlateNumber) && !Utilities.IsValidWildcards(licensePlateNumber))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBoxHub.Show(string.Format(Properties.Resources.InValidWildcardsMessage,
                                DraroDexFactory.CurrentUser.OCRCodeDisplayName),
                                Properties.Resources.OCRCodeTitle, MessageLayoutType.Ok, null, true);
                        }));
                        return;
                    }

                    // The new source replaces the shared one; the previous source is not cancelled
                    // here.
                    _CancelTokenSource = new CancellationTokenSource();
                    _ViewModel.IsCancelSearchRequest = false;

                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        grdResult.IsEnabled = false;
                        // Both the grid and the view model get new empty collections, so the old
                        // rows are dropped before the fetch fills the view model's list.
                        gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                        _ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                        if (gridWatchlistResult.ItemsSource != null)
                        {
                            CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource).Refresh();
                        }

                        var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToTop();
                        }

                        GC.Collect();
                        GC.SuppressFinalize(this);
                        Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                    }));

                    // Both callers in this control run on the UI thread, so the fetch runs
                    // synchronously there until it returns.
                    InitializeSearchLicensePlate(_CancelTokenSource);

                    // A server failure recorded during the fetch is reported with the
                    // connect-to-server message.
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.Show(Properties.Resources.ConnectToServerErrorMessage,
                                            string.Empty,
                                            MessageLayoutType.Ok, null, true);
                    }
                }
                else
                {
                    // Cancel branch, reached while IsLoaded is false, such as a click during the
                    // first load or during an import.
                    grdResult.Opacity = 1;
                    grdResult.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Hidden;
                    _ViewModel.FilterButtonText = Properties.Resources.Search;
                    _ViewModel.IsCancelSearchRequest = true;
                    _ViewModel.IsLoaded = true;

                    if (_CancelTokenSource != null)
                    {
                        // The disposed source stays in the field. The next search, sort or delete
                        // stores a new source before using it.
                        _CancelTokenSource.Cancel();
                        _CancelTokenSource.Dispose();
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    _ViewModel.IsLoaded = true;
                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                }));
            }
        }

        private void InitializeSearchLicensePlate(CancellationTokenSource tokenSource)
        {
            // Cleared before the request, so the check in SearchLicensePlateData reflects only
            // this request.
            BaseClientApi.HasExceptionErrorRequest = false;

            SearchLicensePlateRequest(tokenSource);
        }
        #endregion
        /// <summary>
        /// Expanding or collapsing the filter area changes the space available, so the grid height
        /// is recomputed.
        /// </summary>
        private void exFilter_Expanded(object sender, RoutedEventArgs e)
        {
            CalculateAndUpdateLayout();
        }

        private void exFilter_Collapsed(object sender, RoutedEventArgs e)
        {
            CalculateAndUpdateLayout();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Requires the Parent to be a Grid whose DataContext is an OCRWatchlistViewModel. It
            // sets IsOCRWatchlistPanel, removes this control from that grid and disposes it.
            var windownView = (Parent as Grid).DataContext as OCRWatchlistViewModel;
            windownView.IsOCRWatchlistPanel = true;
            (Parent as Grid).Children.Remove(this);

            Dispose();
        }

        /// <summary>
        /// The flag makes repeated calls do nothing. Only Dispose(true) detaches the camera model
        /// handler and disposes the view model, which then leaves _ViewModel null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (_ViewModel != null)
                    {
                        _ViewModel.OnHandleGetCameraSearchViewModel -= this.GetCameraSearchViewModel;
                        _ViewModel.Dispose();
                        _ViewModel = null;
                    }
                }
                _DisposedValue = true;
            }
        }

        /// <summary>
        /// Can be called more than once because of _DisposedValue, but the working-set call runs on
        /// every call.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
        }

        #region Popup Choice
        /// <summary>
        /// Resets the filter: the number is cleared, the expiry becomes one month from now
        /// converted to server time, the group filter is cleared, grid sorting is removed and the
        /// validity checkbox is unchecked. It does not start a search.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _ViewModel.FilterLicensePlateVM.LicensePlateNumber = null;
                _ViewModel.FilterLicensePlateVM.ExpireDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1)); ;
                _ViewModel.SelectedGroupFilter = null;
                gridWatchlistResult.Items.SortDescriptions.Clear();
                ckValidityPeriod.IsChecked = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Closes the popup, fetches the export content from the selected AI server and saves it
        /// only if content came back and the user chose a file. AppType and GetCSVFile are set on
        /// the request object taken from CSVExportRequest.OCRRequest before the export uses it.
        /// </summary>
        private void ExportCSV_Click(object sender, RoutedEventArgs e)
        {
            this.ExportPopup.IsOpen = false;

            var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
            {
                RestoreDirectory = true,
                Filter = "CSV|*.csv",
                FileName = "ocr_info.csv"
            };

            OCRCodeListViewModel vm = (OCRCodeListViewModel)this.DataContext;
            GetLicensePlateRequest request = CSVExportRequest.OCRRequest;
            request.AppType = "genesis";
            request.GetCSVFile = "on";
            // The content is fetched before the save dialog opens, so an empty result shows the
            // no-data message without asking for a file name.
            var base64 = CSVHelper.ExportCSVFile(request, vm.AIServerSelectedItem);

            if (string.IsNullOrEmpty(base64))
            {
                MessageBoxView MessageBox = new MessageBoxView(Properties.Resources.NoDataToExport, Properties.Resources.ContainerCodeTitle, MessageLayoutType.Ok);
                MessageBox.ShowDialog();
            }
            else if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter writer = null;
                bool written = false;
                try
                {
                    // Overwrites the file (append is false) and writes the returned string as
                    // UTF-8 without a byte-order mark.
                    writer = new StreamWriter(saveFileDialog.FileName, false, new UTF8Encoding(false));
                    writer.Write(base64);
                    writer.Flush();
                    written = true;
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                    MessageBoxHub.ShowBasicDialog(Properties.Resources.FileExportFailed, Properties.Resources.PluginName, MessageLayoutType.Ok);
                }
                finally
                {
                    // The success message is shown only when the write and flush completed.
                    if (writer != null)
                    {
                        try
                        {
                            // A failed Close is logged and does not stop the success message once
                            // the write and flush have finished.
                            writer.Close();
                        }
                        catch (Exception ex)
                        {
                            Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                        }
                        if (written)
                            MessageBoxHub.ShowBasicDialog(Properties.Resources.ExportDataToCSVSuccessMessage, 
                                Properties.Resources.PluginName, MessageLayoutType.Ok);
                    }
                }
            }
        }

        /// <summary>
        /// With no items the click is only marked handled; otherwise the sort direction flips and
        /// the list is sorted again.
        /// </summary>
        private void SortTypeButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_ViewModel.LicensePlateItems.Any())
            {
                e.Handled = true;
            }
            else
            {
                _ViewModel.IsFilterSortAsc = !_ViewModel.IsFilterSortAsc;
                HandleSortDataItem();
            }
        }
        #endregion

        #region Select OR CLear OCR Code
        /// <summary>
        /// Every check sets HasItemChecked, clears IsDeselectAll and recounts the checked items
        /// from the whole list instead of adding one to the count.
        /// </summary>
        private void Item_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel == null)
                    return;

                _ViewModel.HasItemChecked = true;
                _ViewModel.IsDeselectAll = false;
                _ViewModel.LicensePlateItemsSelected = _ViewModel.LicensePlateItems.Where(x => x.IsChecked).Count();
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
                if (_ViewModel == null)
                    return;

                // HasItemChecked stays true while any other item is still checked; the count is
                // recomputed as in Item_Checked.
                _ViewModel.HasItemChecked = _ViewModel.LicensePlateItems.Any(x => x.IsChecked);

                _ViewModel.LicensePlateItemsSelected = _ViewModel.LicensePlateItems.Where(x => x.IsChecked).Count();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
        #region DataItems
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new sort field sorts the list again only when it has items.
            if (!_ViewModel.LicensePlateItems.Any())
            {
                e.Handled = true;
            }
            else
                HandleSortDataItem();

        }

        /// <summary>
        /// Takes the rows bound to the grid, empties the grid and the view model list, then passes
        /// a token, those rows and the grid to LicensePlateSortData as an untyped list in that
        /// order. The cast requires ItemsSource to be an
        /// ObservableCollection&lt;LicensePlateItem&gt; or null.
        /// </summary>
        private void HandleSortDataItem()
        {
            try
            {
                _CancelTokenSource = new CancellationTokenSource();
                _ViewModel.IsCancelSearchRequest = false;
                ObservableCollection<LicensePlateItem> licensePlates = null;

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The old rows are captured before the collections are replaced, because they
                    // are the data to sort.
                    licensePlates = (ObservableCollection<LicensePlateItem>)gridWatchlistResult.ItemsSource;

                    grdResult.IsEnabled = false;
                    gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                    _ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();

                    if (gridWatchlistResult.ItemsSource != null)
                    {
                        CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource).Refresh();
                    }

                    var scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }

                    GC.Collect();
                    GC.SuppressFinalize(this);
                    Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                }));

                // The token was just created, so this return is taken when the grid had no items
                // source.
                if (_CancelTokenSource.IsCancellationRequested || licensePlates == null)
                {
                    return;
                }
                // Grid-level sort descriptions are cleared so they do not reorder the list the
                // view model produces.
                gridWatchlistResult.Items.SortDescriptions.Clear();
                List<object> dataTask = new List<object>()
                {
                    _CancelTokenSource.Token,
                    licensePlates,
                    gridWatchlistResult
                };

                _ViewModel.LicensePlateSortData(dataTask);
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion DataItems
    }
}
