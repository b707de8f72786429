/*
 * A WPF window for registering a person on a watchlist, built from the caller's server list, an
 * optional base64 thumbnail, optional attributes and a day/night string. The view model asks the
 * window for cameras through a callback, and the window answers from the servers it was given.
 * CheckWatchlistItem tells the view model which servers have people-capable cameras. A successful
 * registration closes the window.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Request.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response;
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
    /// Interaction logic for RegistrationWatchlistControl.xaml
    /// </summary>
    public partial class RegistrationWatchlistControl : Window
    {
        private readonly RegistrationWatchlistViewModel _ViewModel = null;
        private readonly List<ServerViewModel> _ServerItemAvailables = null;
        private readonly string _DayNight;
        public RegistrationWatchlistControl(List<ServerViewModel> serverItems, string peopleBase64Thumbnail = null, List<HighScoreAttribute> peopleAttributes = null, string dayNight = "")
        {
            InitializeComponent();
            _ServerItemAvailables = serverItems;
            _DayNight = dayNight;
            _ViewModel = new RegistrationWatchlistViewModel(peopleBase64Thumbnail, peopleAttributes);
            // The view model calls back into this window to learn which cameras on a server can
            // serve people watchlists.
            _ViewModel.OnHandleGetCameraPeopleRegistered += GetCameraPeopleRegistered;
            DataContext = _ViewModel;
        }
        private void GetCameraPeopleRegistered(ref List<CameraSectionItem> cameraPeopleRegistered, string serverName)
        {
            // The name match ignores case and surrounding spaces, so " Site A " matches "site a",
            // and the first match wins. An unknown server leaves the caller's list unchanged,
            // because cameras are appended rather than replacing the list.
            var server = _ServerItemAvailables.FirstOrDefault(a => a.ServerName.Trim().ToLower().Equals(serverName.Trim().ToLower()));
            if (server != null)
                cameraPeopleRegistered.AddRange(server.CameraInfo.Where(cameraItem => cameraItem.Capability.Contains(SystemType.People.ToString().ToLower())).Select(cameraItem => new CameraSectionItem { CameraId = cameraItem.CameraId, ServerId = cameraItem.ServerId }));
        }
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
                        // A server qualifies when any of its cameras lists the lowercased people
                        // system type among its capabilities.
                        var isServerAISupported = serverItem.CameraInfo.Any(a => a.Capability.Contains(SystemType.People.ToString().ToLower()));
                        if (isServerAISupported)
                            serverSelected.Add(serverItem.ServerName);
                    }
                }

                // The view model's answer becomes the result. A null server list passes an empty
                // selection.
                isWatchlistAIServerAvailable = _ViewModel.SetAIServerSelected(serverSelected);
            }

            return isWatchlistAIServerAvailable;
        }
        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            // The type must match exactly, so a subclassed view model would skip registration.
            if (DataContext != null && DataContext.GetType() == typeof(RegistrationWatchlistViewModel))
            {
                // The window stays open when registration returns false.
                if (((RegistrationWatchlistViewModel)DataContext).RegisterPeopleWatchlist(_DayNight))
                {
                    Close();
                }
            }
        }
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging only on a single click keeps double-clicks from starting a move.
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }
    }
}
