/*
 * Declares a contract for building and showing watchlist UI. It covers a brushed WrapPanel, the
 * watchlist setup control, registration controls, and edit or group-manage windows for license
 * plates, OCR codes and containers. The edit and group-manage windows return bool?, the Get
 * methods hand back owner windows, and the Remove methods take a sender object.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IWatchListService
{
    /// <summary>
    /// Dynamic creation of WrapPanel
    /// </summary>
    /// <param name="brush">Background brush</param>
    /// <returns>The created WrapPanel</returns>
    public WrapPanel CreateWrapPanel(Brush brush);

    /// <summary>
    /// Dynamically open WatchList Setup Control
    /// </summary>
    /// <param name="rectPosition">Rectangle height, width, and position</param>
    public void OpenWatchlistSetUp(WatchlistSetupViewModel watchlistSetupViewModel, Rect rectPosition, CameraSearchViewModel CameraSearchModel);

    /// <summary>
    /// Get the owner window of watchlist setup control
    /// </summary>
    public Window GetWatchListSetUpWindowOwner();
    /// <summary>
    /// dayNight is passed as a string, together with the thumbnail and a list of ServerViewModel
    /// items.
    /// </summary>
    public void ShowRegistrationWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail peopleThumbnail, string dayNight);
    public bool? ShowLicensePlateEditWindow(LicensePlateListViewModel viewModel);
    public void ShowRegistrationVehicleWatchlistControl(List<ServerViewModel> allCameraItem, BaseThumbnail baseThumbnail, string dayNight);
    public Window GetLPRGroupManageWindowOwner();
    public bool? ShowOCRCodeEditWindow(OCRCodeListViewModel viewModel);
    public Window GetOCRCodeEditWindowOwner();
    public Window GetOCRGroupManageWindowOwner();
    /// <summary>
    /// The sender is typed as object, so any caller can pass it without a cast.
    /// </summary>
    void RemoveOCRCodeEditControl(object sender);
    public bool? ShowContainerCodeEditWindow(ContainerCodeListViewModel viewModel);
    public Window GetContainerGroupManageWindowOwner();
    public Window GetContainerCodeEditWindowOwner();
    /// <summary>
    /// Unlike the code edit windows, this also takes a systemType string.
    /// </summary>
    public bool? ShowContainerGroupManageWindow(ContainerGroupViewModel viewModel, string systemType);
    void RemoveContainerCodeEditControl(object sender);
    /// <summary>
    /// Takes a plain list of server strings, unlike the other registration methods, which take
    /// ServerViewModel items.
    /// </summary>
    public void ShowFaceRegistrationControl(string cameraId, BaseThumbnail baseThumnbnail, List<string> serverList);
}
