using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for RegistrationVehicleWatchlistControl.xaml: registers a vehicle thumbnail
    /// in the vehicle watch list of an AI server that has vehicle cameras.
    /// </summary>
    public partial class RegistrationVehicleWatchlistControl : Window
    {
        private readonly RegistrationVehicleWatchlistViewModel _ViewModel = null;
        private readonly List<ServerViewModel> _ServerItemAvailables = null;

        /// <summary>
        /// dayNight is taken for the same call shape as the people registration window; the vehicle
        /// registration request carries no day/night value.
        /// </summary>
        public RegistrationVehicleWatchlistControl(List<ServerViewModel> serverItems, string vehicleBase64Thumbnail = null, List<HighScoreAttribute> vehicleAttributes = null, string dayNight = "")
        {
            InitializeComponent();
            _ServerItemAvailables = serverItems;
            _ViewModel = new RegistrationVehicleWatchlistViewModel(vehicleBase64Thumbnail, vehicleAttributes);
            _ViewModel.OnHandleGetCameraVehicleRegistered += GetCameraVehicleRegistered;
            DataContext = _ViewModel;
        }

        private void GetCameraVehicleRegistered(ref List<CameraSectionItem> cameraVehicleRegistered, string serverName)
        {
            var server = _ServerItemAvailables?.FirstOrDefault(a => a.ServerName.Trim().ToLower().Equals(serverName.Trim().ToLower()));
            if (server != null)
                cameraVehicleRegistered.AddRange(server.CameraInfo.Where(cameraItem => cameraItem.Capability.Contains(SystemType.Vehicle.ToString().ToLower())).Select(cameraItem => new CameraSectionItem { CameraId = cameraItem.CameraId, ServerId = cameraItem.ServerId }));
        }

        /// <summary>
        /// Hands the view model the servers that have a vehicle camera; false when none of them has
        /// a vehicle watch list to register in.
        /// </summary>
        public bool CheckWatchlistItem()
        {
            var isWatchlistAIServerAvailable = true;
            if (_ViewModel != null)
            {
                var serverSelected = new List<string>();
                if (_ServerItemAvailables != null)
                {
                    foreach (var serverItem in _ServerItemAvailables)
                    {
                        if (serverItem.CameraInfo.Any(a => a.Capability.Contains(SystemType.Vehicle.ToString().ToLower())))
                            serverSelected.Add(serverItem.ServerName);
                    }
                }

                isWatchlistAIServerAvailable = _ViewModel.SetAIServerSelected(serverSelected);
            }

            return isWatchlistAIServerAvailable;
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is RegistrationVehicleWatchlistViewModel viewModel && viewModel.RegisterVehicleWatchlist())
            {
                Close();
            }
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }
    }
}
