/*
 * Declares a contract that returns a WPF UserControl built from camera info, a thumbnail response,
 * a source type and a height.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Domain.Response.ThumbnailResponse;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IAnalysisInformationService
{
    public UserControl LoadAnalysisInformation(AICameraInfo cameraInfo, ThumbnailResponse thumnailInfo, string sourceType, double analyisActualHeight);
}
