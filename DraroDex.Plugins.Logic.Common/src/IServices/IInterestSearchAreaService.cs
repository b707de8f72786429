/*
 * Declares a contract that gives callers a WPF Canvas and its original Image through a service
 * rather than direct control references. Through it they add, remove and count Rectangle children,
 * draw a rectangle border, focus a filter button and capture or release the mouse.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace DraroDex.Plugins.Logic.Common.IServices;

public interface IInterestSearchAreaService
{
    public void ParseInterestSearchAreaControl(object param);
    public Canvas GetCanvasImage();
    public InterestAreaSearchViewModel.ReOpenPopupEventHandler GetReOpenPopupEventHandler();
    public void DrawingRectangleBorder();
    public void FocusInterestAreaFilterButton();
    public int CanvasImageChildrenCount();
    public void CanvasImageChildrenRemove(Rectangle item);
    public void CanvasImageChildrenAdd(Rectangle item);
    /// <summary>
    /// Pair each capture with CanvasImageReleaseMouseCapture, because WPF keeps routing mouse input
    /// to the capturing element until capture is released.
    /// </summary>
    public void CanvasImageCaptureMouse();
    public Image GetImgOriginal();
    public void CanvasImageReleaseMouseCapture();
}
