/*
 * Builds and shows the WPF windows and dialogs that the watchlist features use, behind the
 * IWatchListService interface. OpenWatchlistSetUp creates the setup window, fills its layout
 * panels with one watchlist control per granted permission, and then shows it modally. The
 * Get…Owner methods look through the application's open windows for one of a given type and return
 * null when none is open. The Remove… methods detach an edit control from its parent Grid. The
 * registration methods show their dialog only when the control's CheckWatchlistItem check passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.UI.Common.Views;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System.Threading.Tasks;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class WatchListService : IWatchListService
    {
        /// <summary>
        /// Returns a horizontal WrapPanel whose only child is a ColorSelection painted with the
        /// given brush.
        /// </summary>
        public WrapPanel CreateWrapPanel(System.Windows.Media.Brush brush)
        {
            WrapPanel wrapPanel = new WrapPanel { Orientation = Orientation.Horizontal };

            ColorSelection colorSelect = new ColorSelection() { BG = brush };

            wrapPanel.Children.Add(colorSelect);
            return wrapPanel;
        }

        /// <summary>
        /// The six permission flags decide which tabs get content. Tab content is added before the
        /// DataContext is set and before the window is shown.
        /// </summary>
        public void OpenWatchlistSetUp(WatchlistSetupViewModel watchlistSetupViewModel, Rect rectPosition, CameraSearchViewModel cameraSearchModel)
        {
            var watchlistSetupWindow = new WatchlistSetupWindow(
                watchlistSetupViewModel.HasFaceWatchlistPermission,
                watchlistSetupViewModel.HasPeoplewatchlistPermission,
                watchlistSetupViewModel.HasVehiclewatchlistPermission,
                watchlistSetupViewModel.HasLPRWatchlistPermission,
                watchlistSetupViewModel.HasOCRWatchlistPermission,
                watchlistSetupViewModel.HasContainerWatchlistPermission,
                rectPosition,
                PluginWorkspaceType.Watchlist);

            // This must run before the dialog is shown, because it fills the window's layout
            // panels. The window is passed by ref, but the helper never reassigns it.
            CreateTabItemWatchlistControl(ref watchlistSetupWindow, watchlistSetupViewModel, cameraSearchModel);
            watchlistSetupWindow.DataContext = watchlistSetupViewModel;
            watchlistSetupWindow.ShowInTaskbar = false;

            Utilities.ShowDialog(watchlistSetupWindow);
        }

        public Window GetWatchListSetUpWindowOwner()
        {
            // Returns the first open WatchlistSetupWindow, or null if none is open. The same
            // lookup pattern is used by every Get…Owner method below.
            return Application.Current.Windows.OfType<Window>().Where(w => w is WatchlistSetupWindow).FirstOrDefault();
        }

        /// <summary>
        /// peopleThumbnail must not be null, because its ThumbnailBase64 and Attributes are read
        /// while the control is built.
        /// </summary>
        public void ShowRegistrationWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail peopleThumbnail, string dayNight)
        {
            var registrationWatchlistControl =
                new RegistrationWatchlistControl(allCameraItem, peopleThumbnail.ThumbnailBase64, peopleThumbnail.Attributes, dayNight);

            // When CheckWatchlistItem returns false, the control is built but never shown, and the
            // method returns without any result.
            if (registrationWatchlistControl.CheckWatchlistItem())
            {
                Utilities.ShowDialog(registrationWatchlistControl);
            }
        }

        public bool? ShowLicensePlateEditWindow(LicensePlateListViewModel viewModel)
        {
            // The view model and the flag true go to the edit window. The result is the dialog's
            // nullable outcome.
            var watchlistSetupWindow = new LicensePlateEditWindow(viewModel, true);
            return Utilities.ShowDialog(watchlistSetupWindow);
        }

        public void ShowRegistrationVehicleWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail baseThumbnail, string dayNight)
        {
            var registrationVehicleWatchlistControl =
                new RegistrationVehicleWatchlistControl(allCameraItem, baseThumbnail.ThumbnailBase64, baseThumbnail.Attributes, dayNight);

            if (registrationVehicleWatchlistControl.CheckWatchlistItem())
            {
                Utilities.ShowDialog(registrationVehicleWatchlistControl);
            }
        }

        public Window GetLPRGroupManageWindowOwner()
        {
            return Application.Current.Windows.OfType<Window>().Where(w => w is LPRGroupManageWindow).FirstOrDefault();
        }

        public bool? ShowOCRCodeEditWindow(OCRCodeListViewModel viewModel)
        {
            var watchlistSetupWindow = new OCRCodeEditWindow(viewModel, true);
            // Unlike most show methods here, this one calls the window's own ShowDialog.
            return watchlistSetupWindow.ShowDialog();
        }

        public Window GetOCRCodeEditWindowOwner()
        {
            return Application.Current.Windows.OfType<Window>().Where(w => w is OCRCodeEditWindow).FirstOrDefault();
        }

        public Window GetOCRGroupManageWindowOwner()
        {
            return Application.Current.Windows.OfType<Window>().Where(w => w is OCRGroupManageWindow).FirstOrDefault();
        }

        public void RemoveOCRCodeEditControl(object sender)
        {
            // Does nothing when sender is not an OCRCodeEditControl or when its parent is not a
            // Grid.
            if (sender is OCRCodeEditControl ocrCodeEditControl)
            {
                if (ocrCodeEditControl.Parent is Grid parentGrid)
                {
                    parentGrid.Children.Remove(ocrCodeEditControl);
                }
            }
        }

        public bool? ShowContainerCodeEditWindow(ContainerCodeListViewModel viewModel)
        {
            var watchlistSetupWindow = new ContainerCodeEditWindow(viewModel, true);
            return watchlistSetupWindow.ShowDialog();
        }

        public Window GetContainerGroupManageWindowOwner()
        {
            return Application.Current.Windows.OfType<Window>().Where(w => w is ContainerGroupManageWindow).FirstOrDefault();
        }

        public Window GetContainerCodeEditWindowOwner()
        {
            return Application.Current.Windows.OfType<Window>().Where(w => w is ContainerCodeEditWindow).FirstOrDefault();
        }

        public bool? ShowContainerGroupManageWindow(ContainerGroupViewModel viewModel, string systemType)
        {
            var containerGroupManageWindow = new ContainerGroupManageWindow(viewModel, systemType);
            // The owner is the first open WatchlistSetupWindow or FaceRegistrationControl,
            // whichever appears first in the window collection.
            var showedWindow = Application.Current.Windows
              .OfType<Window>().FirstOrDefault(w => w is WatchlistSetupWindow || w is FaceRegistrationControl);

            if (showedWindow != null)
            {
                containerGroupManageWindow.Owner = showedWindow;
            }
            else
            {
                // Falls back to the main window's own Owner, which may be null. In that case the
                // dialog has no owner.
                containerGroupManageWindow.Owner = Application.Current.MainWindow.Owner;
            }
            containerGroupManageWindow.Focus();
            containerGroupManageWindow.Activate();
            // CenterOwner is set before the window is shown, so it opens centred on the owner
            // chosen above.
            containerGroupManageWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return Utilities.ShowDialog(containerGroupManageWindow);
        }

        public void RemoveContainerCodeEditControl(object sender)
        {
            // The direct cast throws InvalidCastException when sender is some other type. A null
            // sender stays null and is caught by the check below.
            var containerCodeEditControl = (ContainerCodeEditControl)sender;
            if (containerCodeEditControl != null)
            {
                if (containerCodeEditControl.Parent is Grid parentGrid)
                {
                    parentGrid.Children.Remove(containerCodeEditControl);
                }
            }
        }

        /// <summary>
        /// The control is created as a window and shown modally, with its taskbar entry hidden.
        /// </summary>
        public void ShowFaceRegistrationControl(string cameraId, BaseThumbnail baseThumnbnail, List<string> serverList)
        {
            var faceRegistrationControl = new FaceRegistrationControl(cameraId, baseThumnbnail, serverList)
            {
                ShowInTaskbar = false
            };
            Utilities.ShowDialog(faceRegistrationControl);
        }

        #region private method

        /// <summary>
        /// Adds at most one control per permission, in this order: people, face, vehicle, LPR, OCR,
        /// container. Each control goes into its own layout panel. Every control except the face
        /// one receives the camera search model directly.
        /// </summary>
        private void CreateTabItemWatchlistControl(ref WatchlistSetupWindow watchlistSetupWindow, WatchlistSetupViewModel watchlistSetupViewModel, CameraSearchViewModel cameraSearchModel)
        {
            if (watchlistSetupViewModel.HasPeoplewatchlistPermission)
            {
                watchlistSetupWindow.LayoutPeopleWatchlistControl.Children.Add(new PeopleWatchlistControl(cameraSearchModel));
            }

            if (watchlistSetupViewModel.HasFaceWatchlistPermission)
            {
                var faceWatchlistControl = new FaceWatchlistControl();
                var faceWatchlistViewModel = new FaceWatchlistViewModel();
                // The condition-search sub-control is bound to the nested ConditionSearchModel,
                // not to the whole face view model.
                faceWatchlistControl.ConditionSearchControl.DataContext = faceWatchlistViewModel.ConditionSearchModel;
                // The task is started on the thread pool and not awaited, so the window can open
                // before the default conditional search has finished initialising.
                Task.Run(async () =>
                {
                    await faceWatchlistViewModel.ConditionSearchModel.InitDefaultConditionalSearch(GetAIServerSupportType(cameraSearchModel));
                });

                faceWatchlistControl.DataContext = faceWatchlistViewModel;
                // Event handlers are wired only after the DataContext has been assigned.
                faceWatchlistControl.InitEventHandler();
                watchlistSetupWindow.LayoutFaceWatclistControl.Children.Add(faceWatchlistControl);
            }

            if (watchlistSetupViewModel.HasVehiclewatchlistPermission)
            {
                watchlistSetupWindow.LayoutVehicleWatchlistControl.Children.Add(new VehicleWatchlistControl(cameraSearchModel));
            }

            if (watchlistSetupViewModel.HasLPRWatchlistPermission)
            {
                watchlistSetupWindow.LayoutLPRWatchlistControl.Children.Add(new LPRWatchlistControl(cameraSearchModel));
            }

            if (watchlistSetupViewModel.HasOCRWatchlistPermission)
            {
                watchlistSetupWindow.LayoutOCRWatchlistControl.Children.Add(new OCRWatchlistControl(cameraSearchModel));
            }
            if (watchlistSetupViewModel.HasContainerWatchlistPermission)
            {
                watchlistSetupWindow.LayoutContainerWatchlistControl.Children.Add(new ContainerWatchListControl(cameraSearchModel));
            }
        }
        /// <summary>
        /// Returns the names of servers that have at least one camera whose Capability contains the
        /// lowercase name of SystemType.ONVIF. For example, servers A and B, where only A has such
        /// a camera, give ["A"]. A null model or a null Servers collection gives an empty list.
        /// </summary>
        private List<string> GetAIServerSupportType(CameraSearchViewModel cameraServerModel)
        {
            var serverNameList = new List<string>();

            try
            {
                if (cameraServerModel != null && cameraServerModel.Servers != null)
                {
                    foreach (var server in cameraServerModel.Servers)
                    {
                        // A null CameraInfo or Capability throws here. The exception is handled by
                        // the catch below.
                        var exitItem = server.CameraInfo.Any(a => a.Capability.Contains(SystemType.ONVIF.ToString().ToLower()));
                        if (exitItem)
                        {
                            serverNameList.Add(server.ServerName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
                // The list is cleared so that a failure part-way returns an empty list rather than
                // a partial one.
                serverNameList.Clear();
            }

            return serverNameList;
        }
        #endregion
    }
}
