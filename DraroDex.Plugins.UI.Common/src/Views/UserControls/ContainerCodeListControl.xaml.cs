/*
 * Shows and manages a container code watchlist taken from AI servers whose cameras report
 * container capability. The Loaded handler builds a ContainerCodeListViewModel, and every later
 * search, CSV import and export, delete, sort, add and edit goes through that shared _ViewModel.
 * Before load and after Dispose, _ViewModel is null, which is why most handlers check it first.
 * Background work dims gridBody and shows SpWaitLoadingBody, and each search, import, sort and
 * delete replaces _CancelTokenSource. The search button doubles as a cancel button:
 * SearchContainerData searches when IsLoaded is true and cancels the running operation when it is
 * false.
 */
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common.CSVHelper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Common;
using DraroDex.Plugins.Logic.Common.Domain.Request.LicensePlateRequest;
using DraroDex.Plugins.Logic.Common.Domain.Response.LicensePlateResponse;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Class.Container;
using DraroDex.Plugins.Logic.Common.Models.ContainerMap;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Common.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using Utilities = DraroDex.Plugins.Logic.Common.Utilities;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for ContainerCodeListControl.xaml
    /// </summary>
    public partial class ContainerCodeListControl : System.Windows.Controls.UserControl, IDisposable
    {
        /// <summary>
        /// Created in InitializeScreen and also set as DataContext; Dispose disposes it and sets it
        /// back to null.
        /// </summary>
        private ContainerCodeListViewModel _ViewModel;
        /// <summary>
        /// Source of the server list in GetMultiAIServerForLPR, and handed back to the view model
        /// through GetCameraSearchViewModel.
        /// </summary>
        private CameraSearchViewModel _CameraWatchlist;
        /// <summary>
        /// Replaced at the start of each import, search, sort and delete; the cancel branch of
        /// SearchContainerData cancels and disposes whichever source is current.
        /// </summary>
        private CancellationTokenSource _CancelTokenSource;
        /// <summary>
        /// Passed to OpenDefaultAIServerSelected so that server is preselected once the view model
        /// exists.
        /// </summary>
        private string _ServerName;
        private ContainerGroupViewModel _GroupViewModel;
        /// <summary>
        /// Upper limit for the size code filter, checked in SearchContainerData: a four-character
        /// value passes, a five-character value is rejected with a message.
        /// </summary>
        private const int _SizeCodeMaxLength = 4;
        private const int _ContainerCodeMaxLength = 11;
        /// <summary>
        /// The add or edit overlay currently placed in gridMain, or null when none is open;
        /// ContainerEditControl_CloseRequested removes it and clears this field.
        /// </summary>
        private ContainerCodeEditControl ContainerEditControl;

        /// <summary>
        /// Builds only the XAML. With no camera model, GetMultiAIServerForLPR returns an empty
        /// server list.
        /// </summary>
        public ContainerCodeListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the dependencies here; the view model itself is created later, when the
        /// control has loaded.
        /// </summary>
        public ContainerCodeListControl(CameraSearchViewModel cameraLPRWatchlist, ContainerGroupViewModel groupViewModel, string serverName)
        {
            this.InitializeComponent();
            _CameraWatchlist = cameraLPRWatchlist;
            _ServerName = serverName;
            _GroupViewModel = groupViewModel;
            CalculateAndUpdateLayout();
        }

        /// <summary>
        /// Sets the result grid height to the control's Height minus a fixed 35 pixels, so a Height
        /// of 600 gives a grid of 565. It then sizes the inner ScrollViewer to the same height and
        /// scrolls it to the top. The work runs synchronously on the application dispatcher.
        /// </summary>
        private void CalculateAndUpdateLayout()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                double newHeight = this.Height;
                double heightPixels = 35;
                if (gridWatchlistResult != null)
                {
                    gridWatchlistResult.Height = newHeight - heightPixels; 
                    gridWatchlistResult.InvalidateArrange();
                    gridWatchlistResult.InvalidateMeasure();
                    gridWatchlistResult.InvalidateVisual();
                    // Forcing a layout pass applies the grid's template, so the ScrollViewer
                    // exists before FindVisualChild looks for it.
                    gridWatchlistResult.UpdateLayout();

                    ScrollViewer scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                    if (scrollViewer != null)
                    {
                        scrollViewer.Height = gridWatchlistResult.Height;
                        scrollViewer.ScrollToTop();
                        scrollViewer.InvalidateScrollInfo();
                        scrollViewer.InvalidateArrange();
                        scrollViewer.InvalidateMeasure();
                        scrollViewer.InvalidateVisual();
                        scrollViewer.UpdateLayout();
                        scrollViewer.Margin = new Thickness(0);
                    }
                }
            });
        }

        /// <summary>
        /// Queues InitializeScreen at Loaded priority so it runs after the loading pass. The
        /// handler then detaches itself, so a second Loaded event cannot build another view model.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                this.InitializeScreen();
            }));
            Loaded -= Window_Loaded;
        }

        /// <summary>
        /// The user picks a CSV file, and CSVHelper parses it into base64 content plus error
        /// details. A duplicate stops the import, and row errors are shown in a
        /// CSVNoticeMessageBox. Otherwise a task hands the content to ImportCSV, and a continuation
        /// restores the UI, reports the result and runs a new search. Because the method is async
        /// void, exceptions are caught and logged here.
        /// </summary>
        private async void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blocks a second import while one is running; IsImporting is set true before the
                // task and reset in its continuation.
                if (_ViewModel.IsImporting) return;

                _CancelTokenSource = new CancellationTokenSource();

                System.Windows.Forms.OpenFileDialog file = new System.Windows.Forms.OpenFileDialog() { RestoreDirectory = true, Filter = "CSV File (.csv)|*.csv" };
                int ErrorLineCount = 0;

                // The WinForms file dialog is owned by the owner of the application's main window.
                if (file.ShowDialog(DialogOwner.Of(System.Windows.Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                {
                    string base64 = string.Empty;
                    List<CSVErrorDetail> CSVErrorDetails = new List<CSVErrorDetail>();
                    int totalRow = 0;
                    bool hasDuplicateInCSV = false;
                    // Results come back through ref parameters: the error list, the file content
                    // as base64, the total row count, the error line count and the duplicate flag.
                    CSVHelper.ReadCSVmportFile("container", file.FileName, ref CSVErrorDetails, ref base64, ref totalRow, ref ErrorLineCount, ref hasDuplicateInCSV);
                    // When the file has duplicates, this method returns without importing and
                    // without showing anything itself.
                    if (hasDuplicateInCSV)
                    {
                        return;
                    }
                    if (CSVErrorDetails.Count > 0)
                    {
                        // The message is filled with the total rows, the number of error lines and
                        // a line break.
                        string str_Message = string.Format(Logic.Common.Properties.Resources.ImportCSVErrorMessage, totalRow, ErrorLineCount, Environment.NewLine);
                        var editError = new CSVNoticeMessageBox(str_Message, CSVErrorDetails, string.Empty, MessageLayoutType.YesNo, true, null);
                        DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialogWatchlistOwner(editError);
                        return;
                    }
                    _ViewModel.IsImporting = true;
                    if (_ViewModel != null)
                    {
                        // The continuation runs on whatever thread finishes the task, so every UI
                        // change in both parts is marshalled through Dispatcher.Invoke.
                        Task importTask = Task.Factory.StartNew(() =>
                        {
                            _ViewModel.ContainerCodeCSVFile = base64;
                            this.Dispatcher.Invoke(() =>
                            {
                                gridBody.Opacity = 0.5;
                                gridBody.IsEnabled = false;
                                SpWaitLoadingBody.Visibility = Visibility.Visible;
                                _ViewModel.IsLoaded = false;
                            });
                            // While IsLoaded is false the button reads Cancel, and a click on it
                            // takes the cancel branch of SearchContainerData.
                            _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Cancel;
                            // The task's bool result decides, in the continuation, whether the
                            // success dialog is shown.
                            return _ViewModel.ImportCSV();
                        }, _CancelTokenSource.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith((t) =>
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                // Clears the old rows before the SearchContainerData call below
                                // reloads them.
                                _ViewModel.LicensePlateItems = null;
                                gridBody.Opacity = 1;
                                gridBody.IsEnabled = true;
                                SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                                _ViewModel.IsImporting = false;
                                if (_ViewModel != null)
                                    this.DataContext = _ViewModel;
                                _ViewModel.IsLoaded = true;
                                _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Search;
                                // A fault is only logged. The success dialog appears only when the
                                // task completed and returned true, so a false result shows
                                // nothing.
                                if (t.IsFaulted)
                                    Utilities.WriteLogException(t.Exception.ToString(), nameof(ImportButton_Click));
                                else if (t.IsCompletedSuccessfully && t.Result)
                                    MessageBoxHub.ShowBasicDialog(Logic.Common.Properties.Resources.ImportContainerCSVSuccessMessage, string.Empty, MessageLayoutType.YesOnly, Logic.Common.Properties.Resources.ReopenDraroDexMessage);
                                // IsLoaded was set true just above, so this call runs a fresh
                                // search rather than a cancel.
                                SearchContainerData();
                            });
                        });

                        await importTask;
                    }
                }
            }
            catch (Exception ex)
            {
                // A locked file is recognised only by the exception text. Other errors are only
                // logged.
                if (ex.Message.Contains("used by another process"))
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBoxHub.ShowBasicDialog(Logic.Common.Properties.Resources.FileIsUsedByAnotherProcess, string.Empty, MessageLayoutType.YesOnly);
                    });
                }
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }


        /// <summary>
        /// Opens a blank add form. The selection and owner city, country and company are cleared,
        /// the list is hidden, and a ContainerCodeEditControl is placed in gridMain with
        /// CloseRequested wired up so it can remove itself.
        /// </summary>
        private void BtnAddNew_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel == null) return;

            _ViewModel.ContainerCodeItemSelected = null;
            _ViewModel.IsLicensePlateListScreen = Visibility.Collapsed;
            _ViewModel.IsNotPopup = true;
            _ViewModel.RegistrationContainTitle = Logic.Common.Properties.Resources.NewContainerCodeTitle;
            _ViewModel.SelectedOwnerCity = null; 
            _ViewModel.SelectedOwnerCountry = null;
            _ViewModel.SelectedOwnerCompany = null;
            ContainerEditControl = new ContainerCodeEditControl(_ViewModel,false)
            {
                Margin = new Thickness(0, 0, 0, 5)
            };
            ContainerEditControl.CloseRequested += ContainerEditControl_CloseRequested;
            gridMain.Children.Add(ContainerEditControl);

        }
        /// <summary>
        /// Removes the overlay, shows the list again and unsubscribes, so the closed control no
        /// longer holds a reference to this handler.
        /// </summary>
        private void ContainerEditControl_CloseRequested(object sender, EventArgs e)
        {
            if (ContainerEditControl != null)
            {
                gridMain.Children.Remove(ContainerEditControl);
                _ViewModel.IsLicensePlateListScreen = Visibility.Visible;
                ContainerEditControl.CloseRequested -= ContainerEditControl_CloseRequested;
                ContainerEditControl = null;
            }
        }
        /// <summary>
        /// The popup's position is computed before it opens, so it appears at the new offsets.
        /// </summary>
        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            DrawingRectangleBorder();
            if (_ViewModel == null) return;
            _ViewModel.IsOpenSettingPopup = true;
        }

        /// <summary>
        /// Places ExportPopup below the settings button using the button's absolute screen
        /// placement. The popup bottom starts at top + 30 + 7 + MinHeight; with a top of 100 and
        /// MinHeight 20 that is 157, and with a 1080-pixel screen and a 200-pixel popup the
        /// vertical offset is 157 - 6 = 151. If top were 950, the bottom would be 1007, and 1207
        /// exceeds 1080. The popup is then moved up by 127, giving 1007 - 127 - 6 = 874.
        /// Horizontally, the popup's right edge lines up with the button's right edge.
        /// </summary>
        public void DrawingRectangleBorder()
        {
            SettingButtonBorder.InvalidateMeasure();
            SettingButtonBorder.InvalidateArrange();
            SettingButtonBorder.InvalidateVisual();
            SettingButtonBorder.UpdateLayout();
            Rect absolutePlacement = Utilities.GetAbsolutePlacement(SettingButtonBorder, true);
            double bottomOriginal = absolutePlacement.Top + 30 + 7 + SettingButtonBorder.MinHeight;
            var currentScreen = Utilities.GetScreenFrom(Application.Current.MainWindow);
            var maximumDistance = currentScreen.Bounds.Height - bottomOriginal - ExportPopup.ActualHeight;
            ExportPopup.VerticalOffset = (bottomOriginal + ExportPopup.Height) > currentScreen.Bounds.Height ? bottomOriginal + maximumDistance - 6: bottomOriginal - 6;
            ExportPopup.HorizontalOffset = absolutePlacement.Right - ExportPopup.Width;

            double _BorderMargin = 2;
            // Aligns BorderCommon inside the popup with the button. With an offset of 151 and a
            // top of 100, the vertical margin is 19. With the button at left 500, right 600 and
            // the popup 250 wide, HorizontalOffset is 350, the left margin is 500 - 350 + 2 - 1 =
            // 151 and the width is 100 - 4 + 2 = 98.
            int _VerticalOffset = (int)(ExportPopup.VerticalOffset - absolutePlacement.Top - 32);
            int _HorizontalOffset = (int)(absolutePlacement.Left - ExportPopup.HorizontalOffset + _BorderMargin);
            BorderCommon.Margin = new Thickness(_HorizontalOffset - 1, _VerticalOffset, 1, 0);
            BorderCommon.Width = absolutePlacement.Width - (_BorderMargin * 2) + 2;
        }

        /// <summary>
        /// Each click toggles the choice popup.
        /// </summary>
        private void OpenFilter_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null)
            {
                _ViewModel.IsOpenChoicePopup = !_ViewModel.IsOpenChoicePopup;
            }
        }

        private void btnApplyFilter_Click(object sender, RoutedEventArgs e)
        {
            SearchContainerData();
        }

        /// <summary>
        /// Passes the Tag of the chosen ListViewItem to SelectedMode, with IsNotSingleCheck set
        /// false during the assignment and true afterwards. The cast assumes each item is a
        /// ListViewItem with a Tag.
        /// </summary>
        private void listViewSelectMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;

            string selectedMode = ((ListViewItem)e.AddedItems[0]).Tag.ToString();

            if (_ViewModel != null)
            {
                _ViewModel.IsNotSingleCheck = false;
                _ViewModel.SelectedMode = selectedMode;
                _ViewModel.IsNotSingleCheck = true;
            }
        }

        /// <summary>
        /// When no mode is set, clears the list's old selection, so picking the same entry again
        /// still raises SelectionChanged.
        /// </summary>
        private void SelectChoicePopup_Opened(object sender, EventArgs e)
        {
            Grid grid = (Grid)((System.Windows.Controls.Primitives.Popup)sender).Child;
            foreach (var child in grid.Children)
            {
                if (child is System.Windows.Controls.ListView)
                {
                    System.Windows.Controls.ListView lv = (System.Windows.Controls.ListView)child;
                    if (_ViewModel.SelectedMode == null)
                    {
                        lv.SelectedItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the view model from the container-capable servers, binds it, preselects
        /// _ServerName and shows the wait overlay. The StartNew body runs all of this through
        /// Dispatcher.Invoke, so the work happens on the UI thread. The continuation then hides the
        /// overlay and sets IsLoaded true.
        /// </summary>
        private void InitializeScreen()
        {
            CancellationTokenSource ts = new CancellationTokenSource();

            Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    List<string> serverNameList = GetMultiAIServerForLPR();
                    _ViewModel = new ContainerCodeListViewModel(serverNameList);
                    gridBody.Opacity = 0.5;
                    gridBody.IsEnabled = false;
                    SpWaitLoadingBody.Visibility = Visibility.Visible;
                    if (_ViewModel != null)
                    {
                        this.DataContext = _ViewModel;
                        _ViewModel.IsLoaded = false;
                        _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Search;
                        _ViewModel.GroupViewModel = _GroupViewModel;
                        _ViewModel.OpenDefaultAIServerSelected(_ServerName);
                    }
                });
            }, ts.Token, TaskCreationOptions.None, TaskScheduler.Current).ContinueWith(t =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    gridBody.Opacity = 1;
                    gridBody.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    _ViewModel.IsLoaded = true;
                });
            });
        }

        /// <summary>
        /// Returns the name of each server that has at least one camera whose Capability contains
        /// the lowercase container system type. If any exception occurs, the partial list is
        /// discarded and an empty list is returned.
        /// </summary>
        private List<string> GetMultiAIServerForLPR()
        {
            List<string> serverNameList = new List<string>();

            try
            {
                if (_CameraWatchlist != null && _CameraWatchlist.Servers != null)
                {
                    foreach (ServerViewModel serverModel in _CameraWatchlist.Servers)
                    {
                        bool capability = serverModel.CameraInfo.Any(a => a.Capability.Contains(SystemType.container.ToString().ToLower()));
                        if (capability)
                            serverNameList.Add(serverModel.ServerName);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                serverNameList.Clear();
            }

            return serverNameList;
        }

        /// <summary>
        /// With IsLoaded true, this validates the filters, clears the grid, and runs the server
        /// request synchronously on the calling thread. With IsLoaded false it cancels the running
        /// operation instead. The finally block always sets IsLoaded back to true, including after
        /// a validation message or a cancel.
        /// </summary>
        private void SearchContainerData()
        {
            try
            {
                if (_ViewModel == null) return;
                // Resetting to DeselectAll keeps the previous selection mode from carrying over to
                // the new results.
                _ViewModel.SelectedMode = Logic.Common.Properties.Resources.DeselectAll;

                if (_ViewModel.IsLoaded)
                {
                    
                    // A 33-character container code is rejected. A null code passes, because
                    // ?.Length gives null and the comparison is false.
                    if(_ViewModel.FilterLicensePlateVM.ContainerCodeNumber?.Length > 32)
                    {
                        MessageBoxHub.Show(Logic.Common.Properties.Resources.ContainerCodeNumberExceedMessage, string.Empty, MessageLayoutType.YesOnly);
                        return;
                    }
                    if (_ViewModel.FilterLicensePlateVM.SizeCodeNumber?.Length > _SizeCodeMaxLength)
                    {
                        MessageBoxHub.Show(Logic.Common.Properties.Resources.CotnainerWatchlistSizeCodeExceedMessage, string.Empty, MessageLayoutType.YesOnly);
                        return;
                    }

                    // Empty filters skip the wildcard check; a non-empty value must pass
                    // IsValidWildcards, or a message names the field and the search stops.
                    if(!string.IsNullOrEmpty(_ViewModel.FilterLicensePlateVM.ContainerCodeNumber) && !Utilities.IsValidWildcards(_ViewModel.FilterLicensePlateVM.ContainerCodeNumber))
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageBoxView msg = new MessageBoxView(string.Format(Logic.Common.Properties.Resources.InValidWildcardsMessage, Logic.Common.Properties.Resources.ContainerCodeTitle), Logic.Common.Properties.Resources.Container, MessageLayoutType.YesOnly);
                            Utilities.ShowDialog(msg);
                        });
                        return;
                    }
                    if(!string.IsNullOrEmpty(_ViewModel.FilterLicensePlateVM.SizeCodeNumber) && !Utilities.IsValidWildcards(_ViewModel.FilterLicensePlateVM.SizeCodeNumber))
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageBoxView msg = new MessageBoxView(string.Format(Logic.Common.Properties.Resources.InValidWildcardsMessage, Logic.Common.Properties.Resources.SizeCodeTitle), Logic.Common.Properties.Resources.SizeCodeTitle, MessageLayoutType.YesOnly);
                            Utilities.ShowDialog(msg);
                        });
                        return;
                    }

                    // A fresh token source for this search; the previous one is not canceled here.
                    _CancelTokenSource = new CancellationTokenSource();
                    _ViewModel.IsCancelSearchRequest = false;
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        grdResult.IsEnabled = false;
                        // Both the grid source and the view model collection are replaced with
                        // empty collections, so the old rows disappear before the request runs.
                        gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                        _ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();
                        if (gridWatchlistResult.ItemsSource != null)
                        {
                            CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource).Refresh();
                        }

                        ScrollViewer scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToTop();
                        }

                        GC.Collect();
                        GC.SuppressFinalize(this);
                        DraroDex.Plugins.Logic.Common.Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                    });
                    // HasExceptionErrorRequest is reset inside this chain before the request, so
                    // the error message below reflects only this search.
                    InitializeSearchContainer(_CancelTokenSource);
                    
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.Show(Logic.Common.Properties.Resources.ConnectToServerErrorMessage, string.Empty, MessageLayoutType.YesOnly);
                    }
                }
                else
                {
                    // Cancel branch: restores the UI, marks the request as canceled, and cancels
                    // and disposes the current token source.
                    grdResult.Opacity = 1;
                    grdResult.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Search;
                    _ViewModel.IsCancelSearchRequest = true;
                    _ViewModel.IsLoaded = true;
                    _CancelTokenSource?.Cancel();
                    _CancelTokenSource?.Dispose();
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _ViewModel.IsLoaded = true;
                    GC.Collect();
                    GC.SuppressFinalize(this);
                    DraroDex.Plugins.Logic.Common.Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                });
            }
        }

        /// <summary>
        /// Resets the shared error flag and passes the token source down to
        /// SearchLicensePlateRequest.
        /// </summary>
        private void InitializeSearchContainer(CancellationTokenSource tokenSource)
        {
            BaseClientApi.HasExceptionErrorRequest = false;
            InitializeSearchLicensePlate(tokenSource);
        }

        private void InitializeSearchLicensePlate(CancellationTokenSource tokenSource)
        {
            BaseClientApi.HasExceptionErrorRequest = false;
            SearchLicensePlateRequest(tokenSource);
        }
        /// <summary>
        /// Returns at once if the token is already canceled. Otherwise it calls
        /// GetLicensePlateFromServer; an exception is logged with its message only and the results
        /// stay empty.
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

        /// <summary>
        /// Answers the view model's OnHandleGetCameraSearchViewModel event with the shared camera
        /// model; Dispose detaches this handler.
        /// </summary>
        private void GetCameraSearchViewModel(ref CameraSearchViewModel cameraSearchModel)
        {
            cameraSearchModel = this._CameraWatchlist;
        }

        /// <summary>
        /// Scrolls the nearest ancestor ScrollViewer, not the grid's own one, by the raw wheel
        /// Delta, so a notch of 120 moves the offset by 120 units. Marking the event handled stops
        /// the grid from scrolling as well.
        /// </summary>
        private void GridWatchlistResult_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = FindParentScrollViewer(sender as DependencyObject);
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks up the visual tree starting from the parent, so the element itself is never
        /// returned. It gives back the first ScrollViewer it finds, or null once it reaches the
        /// root.
        /// </summary>
        private ScrollViewer FindParentScrollViewer(DependencyObject child)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            while (parent != null)
            {
                ScrollViewer scrollViewer = parent as ScrollViewer;
                if (scrollViewer != null)
                {
                    return scrollViewer;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        /// <summary>
        /// Sets a busy state, scrolls to the top and calls the view model's DeleteLicensePlates,
        /// which counts successes and failures through ref parameters. For example, 3 successes and
        /// 1 failure produce a two-line message, and 0 and 0 show nothing. After the task, the
        /// header delete link is disabled and the mode, button text and IsLoaded are reset.
        /// </summary>
        private async Task DeleteLicensePlates(CancellationToken token)
        {
            var taskRun = Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel.IsLoaded = false; 
                    _ViewModel.IsCancelSearchRequest = false; 
                    _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Cancel;
                });

                if (_ViewModel.IsCancelSearchRequest)
                    return;

                BaseClientApi.HasExceptionErrorRequest = false;
                int countDeleteSuccess = 0;
                int countDeleteFail = 0;
                this.Dispatcher.Invoke(() =>
                {
                    System.Windows.Controls.ScrollViewer scrollViewer = Utilities.FindVisualChild<System.Windows.Controls.ScrollViewer>(gridWatchlistResult);
                    scrollViewer.ScrollToTop();
                });

                // Runs on the task's thread; the token goes to both StartNew and the view model.
                _ViewModel.DeleteLicensePlates(ref countDeleteSuccess, ref countDeleteFail, token);

                string strMessage = string.Empty;

                if (countDeleteSuccess > 0)
                    strMessage += string.Format(Logic.Common.Properties.Resources.DeleteItemsSuccessMessage, countDeleteSuccess) + Environment.NewLine;
                if (countDeleteFail > 0)
                    strMessage += string.Format(Logic.Common.Properties.Resources.DeleteItemsFailureMessage, countDeleteFail);

                this.Dispatcher.Invoke(() =>
                {
                    if (!string.IsNullOrEmpty(strMessage))
                    {
                        MessageBoxHub.Show(strMessage, string.Empty, MessageLayoutType.YesOnly, Logic.Common.Properties.Resources.ReopenDraroDexMessage, false);
                    }
                });
            }, token);

            // The UI reset below runs only if the awaited task completes without throwing.
            await taskRun;
            this.Dispatcher.Invoke(() =>
            {
                if (_ViewModel.HeaderItems != null && _ViewModel.HeaderItems.Any())
                    _ViewModel.HeaderItems[0].IsEnableLinkDelete = false;

                _ViewModel.SelectedMode = Logic.Common.Properties.Resources.DeselectAll;
                _ViewModel.FilterButtonText = Logic.Common.Properties.Resources.Search;
                _ViewModel.IsLoaded = true;
            });
        }

        /// <summary>
        /// Re-sorts through the view model. It takes the grid's current collection, empties the
        /// grid and the view model list, and passes a positional list of token, items and grid to
        /// LicensePlateSortData. The grid's own SortDescriptions are cleared first.
        /// </summary>
        private void HandleSortDataItem()
        {
            try
            {
                _CancelTokenSource = new CancellationTokenSource();
                _ViewModel.IsCancelSearchRequest = false;
                ObservableCollection<LicensePlateItem> licensePlates = new ObservableCollection<LicensePlateItem>();
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Taken before the grid source is replaced below. If the source is not an
                    // ObservableCollection of LicensePlateItem, this is null and the method
                    // returns.
                    licensePlates = gridWatchlistResult.ItemsSource as ObservableCollection<LicensePlateItem>;

                    grdResult.IsEnabled = false;
                    gridWatchlistResult.ItemsSource = new ObservableCollection<LicensePlateItem>();
                    _ViewModel.LicensePlateItems = new ObservableCollection<LicensePlateItem>();
                    if (gridWatchlistResult.ItemsSource != null)
                    {
                        CollectionViewSource.GetDefaultView(gridWatchlistResult.ItemsSource).Refresh();
                    }

                    ScrollViewer scrollViewer = Utilities.FindVisualChild<ScrollViewer>(gridWatchlistResult);
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }

                    GC.Collect();
                    GC.SuppressFinalize(this);
                    DraroDex.Plugins.Logic.Common.Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
                });

                if (_CancelTokenSource.IsCancellationRequested || licensePlates == null)
                    return;

                    gridWatchlistResult.Items.SortDescriptions.Clear();
                    List<object> @object = new List<object>();
                    @object.Add(_CancelTokenSource.Token);
                    @object.Add(licensePlates);
                    @object.Add(gridWatchlistResult);
                    _ViewModel.LicensePlateSortData(@object);

            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns false and shows the unsaved-changes message when the bound view model reports
        /// IsChangedData. The exact type check means a derived view model or a null DataContext
        /// always returns true.
        /// </summary>
        public bool CanChangeServer()
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerCodeListViewModel))
            {
                if (((ContainerCodeListViewModel)this.DataContext).IsChangedData)
                {
                    MessageBoxHub.Show(Logic.Common.Properties.Resources.WatchlistUnsavedChanges, string.Empty, MessageLayoutType.YesOnly);
                    return false;
                }
            }
            return true;
        }

        #region IDisposable Support
        private bool _DisposedValue = false;
        /// <summary>
        /// Only the first call does any work. It unsubscribes from the view model, disposes it and
        /// sets it to null, so later handlers that check for null do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    if (_ViewModel != null)
                    {
                        _ViewModel.OnHandleGetCameraSearchViewModel -= GetCameraSearchViewModel;
                        _ViewModel.Dispose();
                        _ViewModel = null;
                    }
                }
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            DraroDex.Plugins.Logic.Common.Utilities.SetProcessWorkingSetSize(Utilities.GetCurrentProcess(), -1, -1);
        }
        #endregion

        /// <summary>
        /// Resets the filter fields, with ExpireDate set to one month from now converted to server
        /// time. No search runs, so the current results stay until the next search.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _ViewModel.FilterLicensePlateVM.ContainerCodeNumber = null;
                _ViewModel.FilterLicensePlateVM.ExpireDate = Utilities.ConvertLocalTimeToServerTime(DateTime.Now.AddMonths(1));
                _ViewModel.SelectedGroupFilter = null;
                _ViewModel.SelectedOwnerCityFilter = null;
                _ViewModel.SelectedOwnerCountryFilter = null;
                _ViewModel.FilterLicensePlateVM.SizeCodeNumber = null;  
                _ViewModel.SelectedOwnerCompanyFilter = null;
                gridWatchlistResult.Items.SortDescriptions.Clear();
                gridWatchlistResult.Items.SortDescriptions.Clear();
                ckValidityPeriod.IsChecked = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Expects the parent to be a Grid whose DataContext is a ContainerWatchlistViewModel. It
        /// sets the panel flag, removes itself from that Grid and then disposes.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            ((DraroDex.Plugins.Logic.Common.ViewModels.ContainerWatchlistViewModel)((System.Windows.Controls.Grid)this.Parent).DataContext).IsContainerWatchlistPanel = true;
            ((System.Windows.Controls.Grid)this.Parent).Children.Remove(this);
            Dispose();
        }

        /// <summary>
        /// Fetches the CSV text from the selected server before the save dialog opens, so the
        /// request runs even if the user then cancels. It modifies
        /// CSVExportRequest.ContainerRequest, setting its app type and the CSV flag. Empty text
        /// shows NoDataToExport. Otherwise the file is written as UTF-8 without a byte order mark.
        /// </summary>
        private void ExportCSV_Click(object sender, RoutedEventArgs e)
        {
            ExportPopup.IsOpen = false;
            System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog() { RestoreDirectory = true, Filter = "CSV|*.csv", FileName = "container_info.csv" };
            ContainerCodeListViewModel licensePlateViewModel = (ContainerCodeListViewModel)this.DataContext;
            GetLicensePlateRequest getResquest = CSVExportRequest.ContainerRequest;
            getResquest.AppType = "container";
            getResquest.GetCSVFile = "on";
            string strCSV = DraroDex.Plugins.Logic.Common.Common.CSVHelper.CSVHelper.ExportCSVFile(getResquest, licensePlateViewModel.AIServerSelectedItem);
            if (string.IsNullOrEmpty(strCSV))
            {
                MessageBoxHub.ShowBasicDialog(Logic.Common.Properties.Resources.NoDataToExport, string.Empty, MessageLayoutType.YesOnly);
            }
            else if (saveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.StreamWriter streamWriter = null;
                try
                {
                    streamWriter = new System.IO.StreamWriter(saveFile.FileName, false, new System.Text.UTF8Encoding(false));
                    streamWriter.Write(strCSV);
                }
                catch (Exception ex)
                {
                    Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                }
                finally
                {
                    // The success message is shown here whenever the writer was created.
                    if (streamWriter != null)
                    {
                        streamWriter.Flush();
                        streamWriter.Close();
                        MessageBoxHub.ShowBasicDialog(Logic.Common.Properties.Resources.ExportDataToCSVSuccessMessage, string.Empty, MessageLayoutType.YesOnly);

                    }
                }

            }
        }

        /// <summary>
        /// Clears the group name and selection, then opens ContainerGroupManageWindow modally for
        /// the container type. Its owner is the first open WatchlistSetupWindow or
        /// FaceRegistrationControl window that itself has an owner; otherwise it is the main
        /// window's owner.
        /// </summary>
        private void BtnManageGroup_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                _ViewModel.GroupViewModel.GroupName = string.Empty;
                _ViewModel.GroupViewModel.ContainerGroupItemSelected = null;
                var groupManageWindow = new ContainerGroupManageWindow(_ViewModel.GroupViewModel, Logic.Common.Constants.SystemType.container.ToString().ToLower());
                Window wView = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is WatchlistSetupWindow || w is FaceRegistrationControl);
                if (wView != null && wView.Owner != null)
                {
                    groupManageWindow.Owner = wView;
                }
                else
                {
                    groupManageWindow.Owner = System.Windows.Application.Current.MainWindow.Owner;
                }
                groupManageWindow.Focus();
                groupManageWindow.Activate();
                groupManageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Utilities.ShowDialog(groupManageWindow);
            }
        }

        /// <summary>
        /// Deletes only after a Yes answer. The error flag, reset inside DeleteLicensePlates, is
        /// checked after the await, so it reflects this delete.
        /// </summary>
        private async void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel == null) return;

                bool? confirmDialog = MessageBoxHub.Show(Logic.Common.Properties.Resources.DeleteContainerCodeConfirmMessage, String.Empty, MessageLayoutType.YesNo, null, false);

                if (confirmDialog == true)
                {
                    _CancelTokenSource = new CancellationTokenSource();
                    _ViewModel.IsCancelSearchRequest = false;
                    await DeleteLicensePlates(_CancelTokenSource.Token);
                    if (BaseClientApi.HasExceptionErrorRequest)
                    {
                        MessageBoxHub.Show(Logic.Common.Properties.Resources.ConnectToServerErrorMessage, string.Empty, MessageLayoutType.YesOnly);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Re-sorts only when there are rows; with an empty list the event is just marked handled.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_ViewModel.LicensePlateItems == null || _ViewModel.LicensePlateItems.Count == 0)
            {
                e.Handled = true;
            }
            else
                HandleSortDataItem();
        }

        /// <summary>
        /// The sort direction flips only when rows exist, so clicking on an empty list leaves it
        /// unchanged.
        /// </summary>
        private void SortTypeButton_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel.LicensePlateItems == null || _ViewModel.LicensePlateItems.Count == 0)
            {
                e.Handled = true;
            }
            else
            {
                _ViewModel.IsFilterSortAsc = !_ViewModel.IsFilterSortAsc;
                HandleSortDataItem();
            }
        }

        /// <summary>
        /// Marking the mouse-up handled stops another server from being selected while there are
        /// unsaved changes; CanChangeServer has already shown the message.
        /// </summary>
        private void AIServerItem_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CanChangeServer())
                e.Handled = true;
        }

        /// <summary>
        /// Recounts checked rows across the whole list; for example, 2 checked out of 5 gives
        /// HasItemChecked true and a count of 2. IsNotSingleCheck is true during the update, the
        /// reverse of listViewSelectMode_SelectionChanged. A null list throws, and the exception is
        /// caught and logged.
        /// </summary>
        private void Item_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel == null) return;

                _ViewModel.IsNotSingleCheck = true;
                _ViewModel.HasItemChecked = _ViewModel.LicensePlateItems.Any(x => x.IsChecked);
                _ViewModel.LicensePlateItemsSelected = _ViewModel.LicensePlateItems.Count(x => x.IsChecked);
                _ViewModel.IsNotSingleCheck = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Same recount as Item_Checked, so unchecking the last checked row gives HasItemChecked
        /// false and a count of 0.
        /// </summary>
        private void Item_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_ViewModel == null) return;

                _ViewModel.IsNotSingleCheck = true;
                _ViewModel.HasItemChecked = _ViewModel.LicensePlateItems.Any(x => x.IsChecked);
                _ViewModel.LicensePlateItemsSelected = _ViewModel.LicensePlateItems.Where(x => x.IsChecked).Count();
                _ViewModel.IsNotSingleCheck = false;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Opens the edit form for the row whose button was clicked, found through the button's
        /// DataContext. Before the form opens, a copy of the row made with Utilities.DeepCopy is
        /// stored as LicensePlateItemOld. Both list visibility flags are collapsed; the close
        /// handler restores only IsLicensePlateListScreen.
        /// </summary>
        private void btnEditContainer_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null && button.DataContext is LicensePlateItem item)
            {
                _ViewModel.IsContainerListScreen = Visibility.Collapsed;
                _ViewModel.IsNotPopup = true;
                _ViewModel.RegistrationContainTitle = Logic.Common.Properties.Resources.EditContainerCodeTitle;
                _ViewModel.ContainerCodeItemSelected = item;
                _ViewModel.LicensePlateItemOld = (LicensePlateItem)Utilities.DeepCopy(item);
                ContainerEditControl = new ContainerCodeEditControl(_ViewModel, false) { Margin = new Thickness(0, 0, 0, 5) };
                ContainerEditControl.CloseRequested += ContainerEditControl_CloseRequested;
                gridMain.Children.Add(ContainerEditControl);
                _ViewModel.IsLicensePlateListScreen = Visibility.Collapsed;
            }
        }
    }
}
