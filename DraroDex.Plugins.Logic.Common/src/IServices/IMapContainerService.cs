/*
 * Declares a contract that builds a map container from a view model, a camera list, a map item and
 * a camera id. It returns object, and width and height default to zero.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.ViewModels.CameraSearch;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IMapContainerService
{
    object CreateMapContainer(AnalysisInformationViewModel viewmodel, List<CameraViewModel> lstCamera, AIMapInfo mapItem, string cameraId, double width = 0, double height = 0);
}
