/*
 * Gives view-model code access to one InterestSearchAreaControl through
 * IInterestSearchAreaService, forwarding canvas, image, focus and mouse-capture operations to that
 * view. ParseInterestSearchAreaControl stores the view and must run first: only the canvas and
 * handler getters and the child count check for a missing view, while the other methods use it
 * directly.
 */
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Views;
using System.Windows.Controls;
using System.Windows.Shapes;
using static DraroDex.Plugins.Logic.Common.ViewModels.InterestAreaSearchViewModel;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class InterestSearchAreaService : IInterestSearchAreaService
    {
        InterestSearchAreaControl _view;
        /// <summary>
        /// Update interest search area control 
        /// </summary>
        /// <param name="param"></param>
        public void ParseInterestSearchAreaControl(object param)
        {
            // Compares the exact runtime type, so param must be non-null and be either an
            // ObjectEventParameter whose Param is the control, or the control itself; anything
            // else fails the cast.
            if (param.GetType() == typeof(ObjectEventParameter))
            {
                _view = (InterestSearchAreaControl)((ObjectEventParameter)param).Param;
            }
            else
            {
                _view = (InterestSearchAreaControl)param;
            }
        }

        public Canvas? GetCanvasImage()
        {
            if (_view != null)
            {
                return _view.CanvasImage;
            }
            return null;
        }

        public ReOpenPopupEventHandler? GetReOpenPopupEventHandler()
        {
            if (_view != null)
            {
                // The delegate is bound to the view held now, so a later Parse call does not
                // redirect it.
                return new ReOpenPopupEventHandler(_view.ReOpenPopup);
            }
            return null;
        }

        /// <summary>
        /// Redrawing the rectangle during rotation
        /// </summary>
        public void DrawingRectangleBorder()
        {
            _view.DrawingRectangleBorder();
        }

        public void FocusInterestAreaFilterButton()
        {
            _view.InterestAreaFilterButton.Focus();
        }

        public int CanvasImageChildrenCount()
        {
            if (_view != null)
            {
                return _view.CanvasImage.Children.Count;
            }
            return 0;
        }

        public void CanvasImageChildrenRemove(Rectangle item)
        {
            _view.CanvasImage.Children.Remove(item);
        }

        public void CanvasImageChildrenAdd(Rectangle item)
        {
            _view.CanvasImage.Children.Add(item);
        }

        /// <summary>
        /// Pair with CanvasImageReleaseMouseCapture so the canvas stops taking all mouse input once
        /// the drag ends.
        /// </summary>
        public void CanvasImageCaptureMouse()
        {
            _view.CanvasImage.CaptureMouse();
        }
        public Image GetImgOriginal()
        {
            return _view.imgOriginal;
        }
        public void CanvasImageReleaseMouseCapture()
        {
            _view.CanvasImage.ReleaseMouseCapture();
        }
    }
}
