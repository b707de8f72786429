/*
 * A static forwarding point for opening dialogs and watchlist windows. Init stores one
 * IWatchListService and one IShowDialogService, and every other method passes its arguments to one
 * of them and returns its result unchanged. Init must run first: until then both fields are null,
 * and calls throw NullReferenceException. The one exception is RemoveOCRCodeEditControl, whose
 * null-conditional call does nothing instead. Calling Init again replaces both services for every
 * later caller.
 */
using DraroDex.Plugins.Logic.Common.Domain.Classes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.SampleApp.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using System.Collections.Generic;
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class ServiceHub
    {
        #region fields
        private static IWatchListService _watchListService;
        private static IShowDialogService _showDialogService;
        #endregion

        #region public methods
        public static void Init(IWatchListService watchListService, IShowDialogService showDialogService)
        {
            // Null arguments are stored as given. Calls routed to a null service fail only when
            // they are made.
            _watchListService = watchListService;
            _showDialogService = showDialogService;
        }

        public static void ShowPreferenceControl(PreferenceViewModel preferenceViewModel)
        {
            // The preference, sample, attribute and version-update dialogs go to the dialog
            // service. Everything after CreateWrapPanel goes to the watch list service.
            _showDialogService.ShowPreferenceControl(preferenceViewModel);
        }

        public static void ShowSuitableExampleControl(Window window)
        {
            _showDialogService.ShowSuitableExampleControl(window);
        }

        public static void ShowSuitableExampleControlPreview(NewRegistrationViewModel viewmodel)
        {
            _showDialogService.ShowSuitableExampleControlPreview(viewmodel);
        }

        public static void ShowAttributeSettingWindow(AttributeSettingViewModel vm)
        {
            _showDialogService.ShowAttributeSettingWindow(vm);
        }

        public static void OpenUpdateNewVersionWindow(PluginVersionItem pluginVersion)
        {
            _showDialogService.OpenUpdateNewVersionWindow(pluginVersion);
        }

        /// <summary>
        /// The service creates the panel with the brush given; nothing is added here.
        /// </summary>
        public static System.Windows.Controls.WrapPanel CreateWrapPanel(System.Windows.Media.Brush brush)
        {
            return _watchListService.CreateWrapPanel(brush);
        }

        public static void OpenWatchlistSetUp(
            WatchlistSetupViewModel watchlistSetupViewModel,
            Rect rectPosition,
            CameraSearchViewModel cameraSearchModel)
        {
            // The rect and camera search model are handed over untouched; any placing of the
            // window is done by the service.
            _watchListService.OpenWatchlistSetUp(
           watchlistSetupViewModel,
           rectPosition,
           cameraSearchModel);
        }

        public static Window GetWatchListSetUpWindowOwner()
        {
            return _watchListService.GetWatchListSetUpWindowOwner();
        }

        public static void ShowRegistrationWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail peopleThumbnail, string dayNight)
        {
            _watchListService.ShowRegistrationWatchlistControl(allCameraItem,
            peopleThumbnail,
            dayNight);
        }

        /// <summary>
        /// The nullable bool from the service comes back unchanged; the other Show…EditWindow
        /// methods below work the same way.
        /// </summary>
        public static bool? ShowLicensePlateEditWindow(LicensePlateListViewModel viewModel)
        {
            return _watchListService.ShowLicensePlateEditWindow(viewModel);
        }

        public static void ShowRegistrationVehicleWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail baseThumbnail, string dayNight)
        {
            _watchListService.ShowRegistrationVehicleWatchlistControl(allCameraItem,
            baseThumbnail,
            dayNight);
        }

        public static Window GetLPRGroupManageWindowOwner()
        {
            return _watchListService.GetLPRGroupManageWindowOwner();
        }

        public static bool? ShowOCRCodeEditWindow(OCRCodeListViewModel viewModel)
        {
            return _watchListService.ShowOCRCodeEditWindow(viewModel);
        }

        /// <summary>
        /// GetOCRCodeEditWindowOwner
        /// </summary>
        public static Window GetOCRCodeEditWindowOwner()
        {
            return _watchListService.GetOCRCodeEditWindowOwner();
        }

        public static Window GetOCRGroupManageWindowOwner()
        {
            return _watchListService.GetOCRGroupManageWindowOwner();
        }

        /// <summary>
        /// This is the only forwarder that uses ?. and does nothing when Init has not stored a
        /// watch list service.
        /// </summary>
        public static void RemoveOCRCodeEditControl(object sender)
        {
            _watchListService?.RemoveOCRCodeEditControl(sender);
        }

        public static bool? ShowContainerCodeEditWindow(ContainerCodeListViewModel viewModel)
        {
            return _watchListService.ShowContainerCodeEditWindow(viewModel);
        }

        public static Window GetContainerGroupManageWindowOwner()
        {
            return _watchListService.GetContainerGroupManageWindowOwner();
        }

        /// <summary>
        /// GetContainerCodeEditWindowOwner
        /// </summary>
        public static Window GetContainerCodeEditWindowOwner()
        {
            return _watchListService.GetContainerCodeEditWindowOwner();
        }

        public static bool? ShowContainerGroupManageWindow(ContainerGroupViewModel viewModel, string systemType)
        {
            return _watchListService.ShowContainerGroupManageWindow(viewModel, systemType);
        }

        public static void RemoveContainerCodeEditControl(object sender)
        {
            // Unlike the OCR version above, this call throws when no watch list service has been
            // stored.
            _watchListService.RemoveContainerCodeEditControl(sender);
        }

        public static void ShowFaceRegistrationControl(string cameraId, BaseThumbnail baseThumnbnail, List<string> serverList)
        {
            // The camera id, thumbnail and server list are passed through in the same order.
            _watchListService.ShowFaceRegistrationControl(cameraId, baseThumnbnail, serverList);
        }
        #endregion
    }
}
