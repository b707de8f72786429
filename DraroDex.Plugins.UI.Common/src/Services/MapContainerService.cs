/*
 * Builds a MapContainer view of the calendar map type, scoped to one filter camera and the given
 * map. It returns the view as object so callers behind IMapContainerService need no view types.
 * The view model's HandlePreventMouseWheel is attached to the container's preview mouse wheel
 * event.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.IServices;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class MapContainerService : IMapContainerService
    {
        public object CreateMapContainer(AnalysisInformationViewModel viewmodel, List<CameraViewModel> lstCamera, AIMapInfo mapItem, string cameraId, double width = 0.0, double height = 0.0)
        {
            var mapContainer = new MapContainer(false)
            {
                MapItemType = MapItemTypes.CALENDAR,
                FilterCameras = new List<MapCameraItem>()
                {
                    new MapCameraItem()
                    {
                        CameraId = cameraId
                    }
                },
                Map = mapItem,
                CameraIds = lstCamera?.Select(x=>x.CameraId).ToList()
            };
            // A width or height of 0 or less, the default, leaves that dimension at the control's
            // own value.
            if (width > 0)
            {
                mapContainer.Width = width;
            }
            if (height > 0)
            {
                mapContainer.Height = height;
            }
            mapContainer.Background = (Brush)Brushes.Transparent;
            mapContainer.SetDefaultOriginalImage();
            mapContainer.OnHandlePreviewMouseWheel += viewmodel.HandlePreventMouseWheel;
            return mapContainer;
        }
    }
}
