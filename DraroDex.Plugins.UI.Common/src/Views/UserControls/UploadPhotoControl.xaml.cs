/*
 * Shows a photo for registration and lets the user pick it with a file dialog or by dropping a
 * single image file, then pan it by dragging and zoom it with a slider or with buttons. Picking a
 * file does not load the image here. The OnSelectPhoto event hands the path, the image canvas and
 * the face rectangle to subscribers, and the control then swaps its placeholder elements for the
 * selected image. Panning and zooming both act on one scale-then-translate transform group built
 * in the constructor, and the transform helpers depend on that group. Several handlers act only
 * when DataContext is exactly a NewRegistrationViewModel, and panning and clearing are blocked
 * while IsGettingFaceDetect is set.
 */
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.ObjectModel;
using DraroDex.Plugins.Logic.Common.Models;
using System.Reflection;
using System.Windows.Interop;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for UploadPhotoControl.xaml
    /// </summary>
    public partial class UploadPhotoControl : UserControl
    {
        #region Event
        /// <summary>
        /// Raised with the chosen file path, the canvas and the face rectangle, so a subscriber can
        /// load the image and draw the face box; this control only raises it and then switches its
        /// own visibility.
        /// </summary>
        public delegate void OnSelectPhotoEventHandler(string fileName, Canvas imageCanvas, Rectangle faceRectangle);
        /// <summary>
        /// OnSelectPhotoEventHandler
        /// </summary>
        public event OnSelectPhotoEventHandler OnSelectPhoto;
        /// <summary>
        /// OnSuitableExampleClosingEventHandler
        /// </summary>
        public delegate void OnSuitableExampleClosingEventHandler();
        /// <summary>
        /// OnSuitableExampleClosingEventHandler
        /// </summary>
        public event OnSuitableExampleClosingEventHandler OnSuitableExampleClosing;
        #endregion

        /// <summary>
        /// Zoom anchor in the viewbox's untransformed coordinates; both zoom paths overwrite it
        /// with the same fixed point before using it.
        /// </summary>
        private Point _RelativePoint;
        /// <summary>
        /// Pointer position, relative to this control, where a pan started; it is read on each
        /// mouse move while the viewbox holds capture.
        /// </summary>
        private Point _StartPoint;
        /// <summary>
        /// Translate offset at the start of a pan, so each move sets an absolute offset from it
        /// rather than adding up small steps.
        /// </summary>
        private Point _Origin;

        /// <summary>
        /// UploadPhotoControl
        /// </summary>
        public UploadPhotoControl()
        {
            InitializeComponent();
            // Scale must come before translate, because the zoom math takes a screen point as
            // local point times scale plus offset, and both Get...Transform helpers look up these
            // children in this group.
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());
            ImageViewbox.RenderTransform = transformGroup;
            // Origin at the top-left corner, which matches the zoom formula; that formula has no
            // centre term.
            ImageViewbox.RenderTransformOrigin = new Point(0.0, 0.0);
            // Drag handlers are attached in code; both check that the pointer is within the canvas
            // and that exactly one supported image is dropped.
            PreviewDragOver += File_PreviewDragOver;
            Drop += File_DragDrop;
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUploadPhoto();
        }

        /// <summary>
        /// Clear Upload Photo
        /// </summary>
        public void ClearUploadPhoto()
        {
            // The type must match exactly, so a subclass of NewRegistrationViewModel skips the
            // model reset, yet the visual reset below still runs.
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;

                // While face detection runs, clearing is ignored completely, including the
                // visuals.
                if(model.IsGettingFaceDetect)
                {
                    return;
                }

                model.ResetEyeMask();

                model.DetectImageData = new ObservableCollection<DetectObject>();
                // Puts the zoom step back to 7, inside the 3 to 12 range that the zoom buttons
                // keep.
                model.ZoomValue = 7;
                model.TotalDetectedFace = 0;
                model.CanRotateImage = false;
                model.IsShowFaceImageList = false;
            }

            // Hides the image and shows the drop prompt and the upload button again, which
            // reverses what a file pick does.
            SelectedImage.Visibility = Visibility.Hidden;
            imageDrag.Visibility = Visibility.Visible;
            bd_Drag.Visibility = Visibility.Visible;
            bd_SupportText.Visibility = Visibility.Visible;
            UploadFile.Visibility = Visibility.Visible;

            // Resets only the transforms; the model's ZoomImage keeps its last value, and the next
            // zoom delta is measured from it.
            SetDefaultOriginalImage();
        }

        private void ImageGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var suitableExampleControl = new SuitableExampleControl();
            // The main window is made hit-test invisible before the dialog opens; this closing
            // handler turns it back on and raises OnSuitableExampleClosing.
            suitableExampleControl.Closing += new System.ComponentModel.CancelEventHandler(SuitableExampleClosing);
            Application.Current.MainWindow.IsHitTestVisible = false;
            // The owner is the main window's own owner, not the main window.
            suitableExampleControl.Owner = Application.Current.MainWindow.Owner; 
            suitableExampleControl.Focus();
            Utilities.ShowDialog(suitableExampleControl);
        }

        private void ImageViewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;

                if(model.IsGettingFaceDetect)
                {
                    return;
                }

                // Records the press point and the current offset, then captures the mouse so that
                // moves and the release still reach the viewbox when the pointer leaves it.
                TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
                _StartPoint = e.GetPosition(this);
                _Origin = new Point(translateTransform.X, translateTransform.Y);
                this.Cursor = Cursors.ScrollAll;
                ImageViewbox.CaptureMouse();
                e.Handled = true;
            }
        }

        private void ImageViewbox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right-click sets scale back to 1 and offset to 0 without touching the model's zoom
            // state.
            SetDefaultOriginalImage();
        }

        private void UploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var openFileDlg = new System.Windows.Forms.OpenFileDialog()
                {
                    RestoreDirectory = true,
                    Filter = "Image Files (*.bmp;*.jpg;*.jpeg;*.png;*.webp)|*.BMP;*.JPG;*.JPEG;*.PNG;*.WEBP"
                };

                // The dialog is parented to the native handle of the main window's WPF owner, if
                // it has one.
                if (openFileDlg.ShowDialog(DialogOwner.Of(Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                {
                    // Subscribers load the image before the placeholders are hidden; if one of
                    // them throws, the catch below logs it and the visibility change is skipped.
                    OnSelectPhoto?.Invoke(openFileDlg.FileName, imageCanvas, faceRecTangle);
                    SelectedImage.Visibility = Visibility.Visible;
                    imageDrag.Visibility = Visibility.Hidden;
                    bd_Drag.Visibility = Visibility.Hidden;
                    bd_SupportText.Visibility = Visibility.Hidden;
                    UploadFile.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }

        }

        private void ImageViewbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the pan: once capture is gone, MouseMove returns early.
            ImageViewbox.ReleaseMouseCapture();
            this.Cursor = Cursors.Arrow;
        }

        private void RotateImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;
                // The face count is zeroed before rotating; unlike panning and clearing, rotation
                // does not check IsGettingFaceDetect.
                model.TotalDetectedFace = 0;

                model.RotateImage();
            }

        }

        private void ImageViewbox_MouseMove(object sender, MouseEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;

                if (model.IsGettingFaceDetect)
                {
                    return;
                }

                // Moves only while the left-button press has captured the mouse.
                if (!ImageViewbox.IsMouseCaptured) return;

                TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
                // v is start minus current, so the offset becomes origin plus the pointer's
                // travel: start (100,100), now (130,90) and origin (0,0) give offset (30,-10).
                Vector v = _StartPoint - e.GetPosition(this);
                translateTransform.X = _Origin.X - v.X;
                translateTransform.Y = _Origin.Y - v.Y;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Set Default Original Image
        /// </summary>
        public void SetDefaultOriginalImage()
        {
            //Get the Scale Transform
            ScaleTransform scaleTransform = GetScaleTransform(ImageViewbox);

            // Scale 1 and offset 0 show the image at its laid-out size and place; the method is
            // public so callers can reset the view.
            scaleTransform.ScaleX = 1;
            scaleTransform.ScaleY = 1;

            TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);

            translateTransform.X = 0;
            translateTransform.Y = 0;
        }

        private void SuitableExampleClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Undoes the hit-test block that was set when the guidelines dialog opened.
            Application.Current.MainWindow.IsHitTestVisible = true;
            OnSuitableExampleClosing?.Invoke();
        }

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            // Throws if RenderTransform is no longer the group built in the constructor, or if
            // that group lacks this transform type.
            return (TranslateTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is TranslateTransform);
        }

        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is ScaleTransform);
        }

        private void File_PreviewDragOver(object sender, DragEventArgs e)
        {
            // A pointer outside the canvas bounds marks the event handled, but the file checks
            // below still run, and a single supported image sets Handled back to false.
            if (e.GetPosition(PanelImage).X > imageCanvas.Width || e.GetPosition(PanelImage).Y > imageCanvas.Height || e.GetPosition(PanelImage).X < 0 || e.GetPosition(PanelImage).Y < 0)
            {
                e.Handled = true;
            }

            var data = (DataObject)e.Data;
            var filter = data.GetFileDropList();

            if (filter != null && filter.Count == 1)
            {
                var file = filter[0];

                // Case-insensitive match on the same five extensions as the file dialog filter.
                if (file.ToLower().EndsWith(".bmp") || file.ToLower().EndsWith(".jpg") || file.ToLower().EndsWith(".jpeg") || file.ToLower().EndsWith(".png") || file.ToLower().EndsWith(".webp"))
                {
                    e.Handled = false;
                    return;
                }
                else
                {
                    // An unsupported extension refuses the drop.
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }
            }
            else if (filter != null && filter.Count > 1)
            {
                // More than one file is refused; with no file list, nothing more is set.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void File_DragDrop(object sender, DragEventArgs e)
        {
            // Drops outside the canvas bounds are refused before any file is read.
            if (e.GetPosition(PanelImage).X > imageCanvas.Width || e.GetPosition(PanelImage).Y > imageCanvas.Height || e.GetPosition(PanelImage).X < 0 || e.GetPosition(PanelImage).Y < 0)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            var data = (DataObject)e.Data;
            var filter = data.GetFileDropList();

            if (filter != null && filter.Count == 1)
            {
                var file = filter[0];

                if (file.ToLower().EndsWith(".bmp") || file.ToLower().EndsWith(".jpg") || file.ToLower().EndsWith(".jpeg") || file.ToLower().EndsWith(".png") || file.ToLower().EndsWith(".webp"))
                {
                    // Same path as a dialog pick: raise the event, then swap the placeholders for
                    // the image.
                    OnSelectPhoto?.Invoke(file, imageCanvas, faceRecTangle);
                    SelectedImage.Visibility = Visibility.Visible;
                    imageDrag.Visibility = Visibility.Hidden;
                    bd_Drag.Visibility = Visibility.Hidden;
                    bd_SupportText.Visibility = Visibility.Hidden;
                    UploadFile.Visibility = Visibility.Hidden;

                    // After subscribers have run, the face rectangle is collapsed to zero size at
                    // the canvas origin.
                    faceRecTangle.Width = 0; 
                    faceRecTangle.Height = 0;
                    Canvas.SetLeft(faceRecTangle, 0);
                    Canvas.SetTop(faceRecTangle, 0);
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                    return;
                }
            }
            else if (filter.Count > 1)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
                {
                    var model = (NewRegistrationViewModel)DataContext;

                    var diff = 0;
                    double zoom;
                    // Maps the slider to a zoom level: slider 7 gives 0.5 and slider 9 gives 0.7.
                    double zomIn = Convert.ToDouble(SliderImage.Value - 2) / 10;

                    ScaleTransform scaleTransform = GetScaleTransform(ImageViewbox);
                    TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);

                    double imageWidth = SelectedImage.ActualWidth;
                    double imageHeight = SelectedImage.ActualHeight;

                    // With no laid-out image, returns before touching the transforms or ZoomImage.
                    if (imageWidth == 0 || imageHeight == 0)
                    {
                        return;
                    }

                    // With a stored level, the step is the change in tenths times 0.2 with its
                    // sign kept; going from 0.5 to 0.7 gives diff 2 and zoom +0.4.
                    if (model.ZoomImage > 0)
                    {
                        diff = (int)Math.Round((zomIn - model.ZoomImage) * 10);
                        zoom = diff > 0 ? Math.Abs(diff) * 0.2 : -Math.Abs(diff) * 0.2;
                    }
                    else
                    {
                        // With no positive stored level, the scale moves by a single 0.2: up when
                        // the level is 0.1 coming from zero, or when it is above 0.5, and down
                        // otherwise, so level 0.3 gives -0.2.
                        zoom = (model.ZoomImage == 0 && zomIn == 0.1) ? 0.2 : ((zomIn > 0.5) ? 0.2 : -0.2);
                    }

                    // A fixed anchor point that stays in the same place on screen while the scale
                    // changes.
                    _RelativePoint = new Point(190, 144);

                    // Where the anchor appears now: local point times scale plus offset.
                    double absoluteX = _RelativePoint.X * scaleTransform.ScaleX + translateTransform.X;
                    double absoluteY = _RelativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;

                    // At the 0.125 floor, zooming in jumps straight to 0.2 instead of adding the
                    // step.
                    if (scaleTransform.ScaleX == 0.125 && zoom > 0)
                    {
                        scaleTransform.ScaleX = 0.2;
                        scaleTransform.ScaleY = 0.2;
                    }
                    else
                    {
                        scaleTransform.ScaleX += zoom;
                        scaleTransform.ScaleY += zoom;
                    }

                    // Clamps each axis to the range 0.125 to 8 and rounds it to three decimals.
                    scaleTransform.ScaleX = (scaleTransform.ScaleX < 0.125) ? 0.125 : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleY = (scaleTransform.ScaleY < 0.125) ? 0.125 : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleX = (scaleTransform.ScaleX > 8) ? 8 : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleY = (scaleTransform.ScaleY > 8) ? 8 : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);

                    // Solves for the offset that puts the anchor on the same screen point; going
                    // from scale 1 and offset 0 to scale 1.4 gives X = 190 - 266 = -76.
                    translateTransform.X = (absoluteX - _RelativePoint.X * scaleTransform.ScaleX);
                    translateTransform.Y = (absoluteY - _RelativePoint.Y * scaleTransform.ScaleY);

                    e.Handled = true;

                    // Stored after the transform so the next change is measured from this level;
                    // an early return above leaves it unchanged.
                    model.ZoomImage = zomIn;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }

        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raises the upload button's Click routed event, so the text acts like the button.
            UploadFile.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void Border_PreviewMouseLeftZoomOut(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;

                // Zoom-out stops at 3; each step changes ZoomValue by one.
                if (model.ZoomValue > 3)
                {
                    model.ZoomValue = model.ZoomValue - 1;
                    // Recomputes the transform from the slider's current value, not from
                    // ZoomValue.
                    HandeleZoomInOut(ref model);
                }
            }
        }

        private void Border_PreviewMouseLeftZoomIn(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                var model = (NewRegistrationViewModel)DataContext;

                // Zoom-in stops at 12.
                if (model.ZoomValue < 12)
                {
                    model.ZoomValue = model.ZoomValue + 1;
                    HandeleZoomInOut(ref model);
                }
            }
        }

        /// <summary>
        /// Same math as Slider_ValueChanged, but with no event to mark handled; the model is only
        /// read and updated, never replaced through the ref.
        /// </summary>
        private void HandeleZoomInOut(ref NewRegistrationViewModel newRegistrationViewModel)
        {
            try
            {
                var diff = 0;
                double zoom;
                double zomIn = Convert.ToDouble(SliderImage.Value - 2) / 10;

                ScaleTransform scaleTransform = GetScaleTransform(ImageViewbox);
                TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);

                double imageWidth = SelectedImage.ActualWidth;
                double imageHeight = SelectedImage.ActualHeight;

                if (imageWidth == 0 || imageHeight == 0) return;

                if (newRegistrationViewModel.ZoomImage > 0)
                {
                    diff = (int)Math.Round((zomIn - newRegistrationViewModel.ZoomImage) * 10);
                    zoom = diff > 0 ? Math.Abs(diff) * 0.2 : -Math.Abs(diff) * 0.2;
                }
                else
                {
                    zoom = (newRegistrationViewModel.ZoomImage == 0 && zomIn == 0.1) ? 0.2 : ((zomIn > 0.5) ? 0.2 : -0.2);
                }

                _RelativePoint = new Point(190, 144);

                double absoluteX = _RelativePoint.X * scaleTransform.ScaleX + translateTransform.X;

                double absoluteY = _RelativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;


                /////For Zoom Smaller
                if (scaleTransform.ScaleX == 0.125 && zoom > 0)
                {
                    scaleTransform.ScaleX = 0.2;
                    scaleTransform.ScaleY = 0.2;
                }
                else
                {
                    scaleTransform.ScaleX += zoom;
                    scaleTransform.ScaleY += zoom;
                }

                scaleTransform.ScaleX = (scaleTransform.ScaleX < 0.125) ? 0.125 : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                scaleTransform.ScaleY = (scaleTransform.ScaleY < 0.125) ? 0.125 : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
                scaleTransform.ScaleX = (scaleTransform.ScaleX > 8) ? 8 : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                scaleTransform.ScaleY = (scaleTransform.ScaleY > 8) ? 8 : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);

                translateTransform.X = (absoluteX - _RelativePoint.X * scaleTransform.ScaleX);

                translateTransform.Y = (absoluteY - _RelativePoint.Y * scaleTransform.ScaleY);

                newRegistrationViewModel.ZoomImage = zomIn;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus landing on an item selects it; the cast throws if the handler is attached to
            // anything other than a ListBoxItem.
            ListBoxItem item = (ListBoxItem)sender;
            item.IsSelected = true;
        }
    }
}
