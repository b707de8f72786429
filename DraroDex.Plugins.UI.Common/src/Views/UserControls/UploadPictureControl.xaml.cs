/*
 * A picture-upload popup that lets the user choose one image, either through a file dialog or by
 * drag-and-drop, and then pan and zoom it before detection results are applied. A chosen file is
 * passed out through OnSelectPhoto together with the canvas and rectangle, and the popup only
 * shows or hides its own parts. Most handlers act only when DataContext is exactly a
 * NewRegistrationViewModel, and pan or clear do nothing while its IsGettingFaceDetect is true.
 * Panning and zooming both edit one TransformGroup on ImageViewbox, a ScaleTransform followed by a
 * TranslateTransform. The constructor and ClearUploadPhoto build that group, and GetScaleTransform
 * and GetTranslateTransform expect it to be there.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using Microsoft.VisualBasic;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for UploadPictureControl.xaml
    /// </summary>
    public partial class UploadPictureControl
    {
        public delegate void OnSuitableExampleClosingEventHandler();
        public event OnSuitableExampleClosingEventHandler OnSuitableExampleClosing;

        /// <summary>
        /// Raised with the chosen file path, the canvas that holds the image and the rectangle
        /// drawn over it, from both the file dialog and the drop path.
        /// </summary>
        public delegate void OnSelectPhotoEventHandler(string fileName, Canvas imageCanvas, Rectangle faceRectangle);
        public event OnSelectPhotoEventHandler OnSelectPhoto;

        /// <summary>
        /// Zoom anchor in untransformed image coordinates; each zoom step sets it back to (190,
        /// 144) before use.
        /// </summary>
        private System.Windows.Point _RelativePoint = new System.Windows.Point();

        /// <summary>
        /// Pointer position, relative to this control, when a left-button pan began.
        /// </summary>
        private Point _StartPoint;
        /// <summary>
        /// Translate offsets when the pan began; MouseMove adds the pointer movement to them.
        /// </summary>
        private Point _Origin;

        /// <summary>
        /// Chooses the minimum pixel width checked on upload and the "nothing detected" text set by
        /// ClearUploadPhoto.
        /// </summary>
        private readonly SystemType _UploadType;

        #region Construction

        public UploadPictureControl(SystemType uploadType)
        {
            InitializeComponent();

            // Scale comes before translate, so the translate offsets are in screen units and pan
            // does not change with zoom; the zoom anchor maths depends on this order.
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());
            ImageViewbox.RenderTransform = transformGroup;
            // With the origin at the top-left corner, scaling is about (0,0), which the anchor
            // formula in the zoom code assumes.
            ImageViewbox.RenderTransformOrigin = new Point(0.0, 0.0);
            _UploadType = uploadType;
            lblDetectType.Content = uploadType;
            AllowDrop = true;
        }

        #endregion Construction

        #region Event 

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the header does not start a drag-move.
            if (e.ClickCount != 1) return;
            DragMove();
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the guideline examples as a modal window and disables hit testing on the main
        /// window; SuitableExampleClosing turns it back on.
        /// </summary>
        private void ImageGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var window = new SuitableExampleControl();
            window.Closing += SuitableExampleClosing;
            Application.Current.MainWindow.IsHitTestVisible = false;
            window.Owner = Application.Current.MainWindow.Owner;
            window.Focus();
            Utilities.ShowDialog(window);
        }
        private void ImageViewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // GetType equality requires the exact view model type, so a derived view model also
            // skips panning.
            if (DataContext == null || DataContext.GetType() != typeof(NewRegistrationViewModel))
                return;
            NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
            if (vmData.IsGettingFaceDetect)
                return;

            // Stores the current translate and pointer position, and captures the mouse so
            // MouseMove keeps reporting when the pointer leaves the image; MouseMove only pans
            // while this capture holds.
            var translateTransform = GetTranslateTransform(ImageViewbox);
            _StartPoint = e.GetPosition(this);
            _Origin = new Point(translateTransform.X, translateTransform.Y);
            Cursor = Cursors.ScrollAll;
            ImageViewbox.CaptureMouse();
            e.Handled = true;
        }

        /// <summary>
        /// A right-click clears the pan offsets but keeps the zoom scale.
        /// </summary>
        private void ImageViewbox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetDefaultOriginalImage();
        }

        private void ImageViewbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImageViewbox.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Loads the chosen file as a frozen BitmapImage only to read its pixel width;
        /// OnSelectPhoto gets the file path and not this bitmap.
        /// </summary>
        private void UploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var screen = new System.Windows.Forms.OpenFileDialog
                {
                    RestoreDirectory = true,
                    Filter = "Image Files (*.bmp;*.jpg;*.jpeg;*.png;*.webp)|*.BMP;*.JPG;*.JPEG;*.PNG;*.WEBP",
                };
                if (screen.ShowDialog(DialogOwner.Of(Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                {

                    BitmapImage imageBitmap = new BitmapImage();
                    imageBitmap.BeginInit();
                    imageBitmap.UriSource = new Uri(screen.FileName);
                    imageBitmap.Rotation = Rotation.Rotate0;
                    imageBitmap.EndInit();
                    imageBitmap.Freeze();

                    // Body images narrower than 100 px are refused with a message that shows the
                    // real width and the minimum, for example 80 and 100; upload types with no
                    // check here pass at any width.
                    if (_UploadType == SystemType.BodyRecognition && imageBitmap.PixelWidth < 100)
                    {
                        MessageBoxHub.ShowDialog(string.Format(Logic.Common.Properties.Resources.ImageQualityDetectMessage, imageBitmap.PixelWidth, 100));
                        return;
                    }

                    if (_UploadType == SystemType.VehicleRegisterNumber && imageBitmap.PixelWidth < 113)
                    {
                        MessageBoxHub.ShowDialog(string.Format(Logic.Common.Properties.Resources.ImageQualityDetectMessage, imageBitmap.PixelWidth, 113));
                        return;
                    }

                    // The upload parts are hidden only after the handler returns, so a handler
                    // that throws leaves them visible, and the catch below logs the exception.
                    OnSelectPhoto?.Invoke(screen.FileName, imageCanvas, imageRecTangle);

                    SelectedImage.Visibility = Visibility.Visible;
                    bd_Drag.Visibility = Visibility.Collapsed;
                    imageDrag.Visibility = Visibility.Collapsed;
                    bd_SupportText.Visibility = Visibility.Collapsed;
                    UploadFile.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }
        private void RotateImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext == null || DataContext.GetType() != typeof(NewRegistrationViewModel))
                return;

            NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
            // The detected-face count is reset before rotating, since earlier detections belong to
            // the unrotated image.
            vmData.TotalDetectedFace = 0;
            vmData.RotateImage();
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUploadPhoto();
        }
        /// <summary>
        /// Resets the view model and the popup to the empty state. If the view model is busy
        /// detecting, only IsShowFaceImageList is cleared and the method returns before anything
        /// else, UI included. With no matching view model, only the UI reset runs.
        /// </summary>
        public void ClearUploadPhoto()
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
                vmData.IsShowFaceImageList = false;
                if (vmData.IsGettingFaceDetect)
                {
                    return;
                }
                vmData.ResetEyeMask();
                vmData.DetectImageData = new System.Collections.ObjectModel.ObservableCollection<DetectObject>();
                // ZoomValue 7 and ZoomImage 0.5 agree with the slider mapping (7 - 2) / 10 = 0.5,
                // so the next slider step is measured from this baseline.
                vmData.ZoomValue = 7;
                vmData.ZoomImage = 0.5;
                vmData.PhotoSimilarity = 1;
                vmData.TotalDetectedFace = 0;
                vmData.CanRotateImage = false;
                vmData.PreviewImage = null;
                vmData.RectangleWidth = 0;
                vmData.RectangleHeight = 0;
            }
            SelectedImage.Visibility = Visibility.Collapsed;
            imageDrag.Visibility = Visibility.Visible;
            bd_Drag.Visibility = Visibility.Visible;
            bd_SupportText.Visibility = Visibility.Visible;
            UploadFile.Visibility = Visibility.Visible;
            imageRecTangle.Width = 0;
            imageRecTangle.Height = 0;
            lblSelectedImageRespondingMessage.Text = string.Empty;
            // Each upload type sets its own "nothing detected" text in all three labels; a type
            // not listed keeps whatever text was there.
            if (_UploadType.Equals(SystemType.BodyRecognition))
            {
                lblNoDetected1.Text = Logic.Common.Properties.Resources.NoPeopleDetected;
                lblNoDetected2.Text = Logic.Common.Properties.Resources.NoPeopleDetected;
                lblNoDetected3.Text = Logic.Common.Properties.Resources.NoPeopleDetected;
            }
            if (_UploadType.Equals(SystemType.VehicleRegisterNumber))
            {
                lblNoDetected1.Text = Logic.Common.Properties.Resources.NoVehicleDetected;
                lblNoDetected2.Text = Logic.Common.Properties.Resources.NoVehicleDetected;
                lblNoDetected3.Text = Logic.Common.Properties.Resources.NoVehicleDetected;
            }
            if (_UploadType.Equals(SystemType.FaceRecognition))
            {
                lblNoDetected1.Text = Logic.Common.Properties.Resources.NoFaceDeteced;
                lblNoDetected2.Text = Logic.Common.Properties.Resources.NoFaceDeteced;
                lblNoDetected3.Text = Logic.Common.Properties.Resources.NoFaceDeteced;
            }

            // A new transform group puts the scale back to 1 and the translate to 0, dropping any
            // zoom and pan.
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());
            ImageViewbox.RenderTransform = transformGroup;
            ImageViewbox.RenderTransformOrigin = new Point(0.0, 0.0);
            SetDefaultOriginalImage();
        }
        /// <summary>
        /// With detection results, the selection is applied through the view model; with none, the
        /// popup just closes. Nothing happens without a matching view model.
        /// </summary>
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                if (((NewRegistrationViewModel)DataContext).DetectImageData != null && ((NewRegistrationViewModel)DataContext).DetectImageData.Count > 0)
                {
                    ((NewRegistrationViewModel)DataContext).SelectImageDetection();
                }
                else
                {
                    Close();
                }
            }
        }
        private void ImageViewbox_MouseMove(object sender, MouseEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
                if (vmData.IsGettingFaceDetect)
                {
                    return;
                }
                if (!ImageViewbox.IsMouseCaptured)
                    return;
                var translateTransform = GetTranslateTransform(ImageViewbox);
                // v is the start minus the current pointer, so the new offset is the origin plus
                // the movement: start (100,100), origin (0,0), pointer at (130,90) gives v
                // (-30,10) and offset (30,-10).
                var v = _StartPoint - e.GetPosition(this);
                translateTransform.X = _Origin.X - v.X;
                translateTransform.Y = _Origin.Y - v.Y;
                e.Handled = true;
            }
        }
        /// <summary>
        /// Runs when the guideline window closes; it re-enables the main window and then tells
        /// subscribers.
        /// </summary>
        private void SuitableExampleClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.MainWindow.IsHitTestVisible = true;
            OnSuitableExampleClosing?.Invoke();
        }
        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            // Throws if RenderTransform is not a TransformGroup holding a TranslateTransform.
            return (TranslateTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is TranslateTransform);
        }
        public void SetDefaultOriginalImage()
        {
            var translateTransform = GetTranslateTransform(ImageViewbox);
            translateTransform.X = 0;
            translateTransform.Y = 0;
        }
        /// <summary>
        /// Same zoom algorithm as HandleZoomInOut, run on a slider change; the only difference is
        /// an int step count. Exceptions are logged by message.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
                {
                    NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
                    if (vmData.IsSliderValueChanged)
                    {
                        return;
                    }

                    // Slider value maps to a zoom level by (value - 2) / 10, so 7 gives 0.5 and 8
                    // gives 0.6.
                    double zoomValueDoubleVale = Convert.ToDouble(SliderImage.Value - 2) / 10;
                    int zoomValue = 0;
                    var scaleTransform = GetScaleTransform(ImageViewbox);
                    var translateTransform = GetTranslateTransform(ImageViewbox);
                    double actualWidth = SelectedImage.ActualWidth;
                    double actualHeight = SelectedImage.ActualHeight;
                    // Before the image is laid out, its size is zero and nothing is scaled.
                    if (actualWidth == 0 || actualHeight == 0)
                        return;

                    double value = 0.2;

                    if (vmData.ZoomImage > 0)
                    {
                        // ZoomImage holds the previous zoom level, so the level change times 10
                        // counts slider steps: 0.5 to 0.7 gives 2 steps, a scale change of +0.4.
                        zoomValue = (int)Math.Round((zoomValueDoubleVale - vmData.ZoomImage) * 10);
                        value = zoomValue > 0 ? Math.Abs(zoomValue) * 0.2 : -Math.Abs(zoomValue) * 0.2;
                    }
                    else if (vmData.ZoomImage == 0 && zoomValueDoubleVale == 0.1)
                        value = 0.2;
                    else
                        value = zoomValueDoubleVale > 0.5 ? 0.2 : -0.2;

                    // tX and tY are the screen position of the anchor under the current transform;
                    // the translate is solved again after scaling so this point stays fixed on
                    // screen.
                    _RelativePoint = new Point(190, 144);
                    double tX = _RelativePoint.X * scaleTransform.ScaleX + translateTransform.X;
                    double tY = _RelativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;

                    // At the lowest scale, a zoom-in moves straight to 0.2 and not to 0.125 plus
                    // the step.
                    if (scaleTransform.ScaleX == 0.125 && value > 0)
                    {
                        scaleTransform.ScaleX = 0.2;
                        scaleTransform.ScaleY = 0.2;
                    }
                    else
                    {
                        scaleTransform.ScaleX += value;
                        scaleTransform.ScaleY += value;
                    }
                    // Scale is held between 0.125 and 8 and otherwise rounded to three decimals;
                    // for example 8.2 becomes 8 and 0.05 becomes 0.125.
                    scaleTransform.ScaleX = scaleTransform.ScaleX < 0.125 ? 0.125 :
                        Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleY = scaleTransform.ScaleY < 0.125 ? 0.125 :
                        Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleX = scaleTransform.ScaleX > 8 ? 8 :
                        Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scaleTransform.ScaleY = scaleTransform.ScaleY > 8 ? 8 :
                        Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
                    // Example: scale 1 to 1.2 with translate 0 gives tX 190 and translate.X = 190
                    // - 190 * 1.2 = -38, so the anchor stays at x = 190.
                    translateTransform.X = tX - _RelativePoint.X * scaleTransform.ScaleX;
                    translateTransform.Y = tY - _RelativePoint.Y * scaleTransform.ScaleY;
                    // Stores the new level so the next change is measured from it.
                    vmData.ZoomImage = zoomValueDoubleVale;
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform)
              .Children.First(tr => tr is ScaleTransform);
        }
        #region Drap and Drop

        private void File_PreviewDragOver(object sender, DragEventArgs e)
        {
            // A drag point outside the canvas is flagged as handled, but a single supported file
            // below sets Handled back to false, so during drag-over only the file check decides.
            // The drop handler checks the bounds again.
            if (e.GetPosition(PanelImage).X > imageCanvas.Width ||
                e.GetPosition(PanelImage).Y > imageCanvas.Height ||
                e.GetPosition(PanelImage).X < 0 ||
                e.GetPosition(PanelImage).Y < 0)
            {
                e.Handled = true;
            }
            DataObject data = (DataObject)e.Data;
            StringCollection strData = data.GetFileDropList();

            // A drag that holds no file list, or an empty one, is left as it is.
            if (strData != null && strData.Count == 1)
            {
                string file = strData[0];
                // The extension test is case-insensitive because of ToLower and matches the file
                // dialog filter.
                if (file.ToLower().EndsWith(".bmp")
                    || file.ToLower().EndsWith(".jpg")
                    || file.ToLower().EndsWith(".jpeg")
                    || file.ToLower().EndsWith(".png")
                    || file.ToLower().EndsWith(".webp"))
                {
                    e.Handled = false;
                    return;
                }
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
            else if (strData != null && strData.Count > 1)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }
        private void File_DragDrop(object sender, DragEventArgs e)
        {
            // A drop already marked handled by an earlier handler is ignored.
            if (e.Handled) return;
            // A drop outside the canvas bounds is refused with no effect.
            if (e.GetPosition(PanelImage).X > imageCanvas.Width || e.GetPosition(PanelImage).Y > imageCanvas.Height || e.GetPosition(PanelImage).X < 0 || e.GetPosition(PanelImage).Y < 0)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }
            DataObject data = (DataObject)e.Data;
            StringCollection strData = data.GetFileDropList();

            if (strData != null && strData.Count == 1)
            {
                string file = strData[0];
                if (file.ToLower().EndsWith(".bmp")
                    || file.ToLower().EndsWith(".jpg")
                    || file.ToLower().EndsWith(".jpeg")
                    || file.ToLower().EndsWith(".png")
                    || file.ToLower().EndsWith(".webp"))
                {
                    // Unlike the file dialog path, no pixel-width check is done. The overlay
                    // rectangle is shrunk to nothing and moved to the canvas origin for the new
                    // image.
                    OnSelectPhoto?.Invoke(file, imageCanvas, imageRecTangle);
                    SelectedImage.Visibility = Visibility.Visible;
                    imageDrag.Visibility = Visibility.Collapsed;
                    bd_Drag.Visibility = Visibility.Collapsed;
                    bd_SupportText.Visibility = Visibility.Collapsed;
                    UploadFile.Visibility = Visibility.Collapsed;
                    imageRecTangle.Width = 0;
                    imageRecTangle.Height = 0;
                    Canvas.SetLeft(imageRecTangle, 0);
                    Canvas.SetTop(imageRecTangle, 0);
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            else if (strData.Count > 1)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        #endregion

        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the support text runs the same path as pressing the upload button.
            UploadFile.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Zoom step used by the zoom buttons after they change ZoomValue. It reads the level from
        /// SliderImage.Value, turns the change since ZoomImage into a scale change of 0.2 per step,
        /// and keeps the anchor (190, 144) fixed on screen. It does nothing while
        /// IsSliderValueChanged is true or before the image has a size.
        /// </summary>
        private void HandleZoomInOut(NewRegistrationViewModel newRegistrationViewModel)
        {
            if (newRegistrationViewModel.IsSliderValueChanged)
            {
                return;
            }

            double zoomValueDoubleVale = Convert.ToDouble(SliderImage.Value - 2) / 10;
            double zoomValue = 0;
            var scaleTransform = GetScaleTransform(ImageViewbox);
            var translateTransform = GetTranslateTransform(ImageViewbox);
            double actualWidth = SelectedImage.ActualWidth;
            double actualHeight = SelectedImage.ActualHeight;
            if (actualWidth == 0 || actualHeight == 0)
                return;

            double value = 0.2;

            // With no previous level, a move to 0.1 zooms in; otherwise the sign follows whether
            // the new level is above 0.5.
            if (newRegistrationViewModel.ZoomImage > 0)
            {
                zoomValue = Math.Round((zoomValueDoubleVale - newRegistrationViewModel.ZoomImage) * 10);
                value = zoomValue > 0 ? Math.Abs(zoomValue) * 0.2 : -Math.Abs(zoomValue) * 0.2;
            }
            else if (newRegistrationViewModel.ZoomImage == 0 && zoomValueDoubleVale == 0.1)
                value = 0.2;
            else
                value = zoomValueDoubleVale > 0.5 ? 0.2 : -0.2;

            _RelativePoint = new Point(190, 144);
            double tX = _RelativePoint.X * scaleTransform.ScaleX + translateTransform.X;
            double tY = _RelativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;

            // Same bottom-limit jump and 0.125 to 8 clamp as the slider path, so both paths give
            // the same scales.
            if (scaleTransform.ScaleX == 0.125 && value > 0)
            {
                scaleTransform.ScaleX = 0.2;
                scaleTransform.ScaleY = 0.2;
            }
            else
            {
                scaleTransform.ScaleX += value;
                scaleTransform.ScaleY += value;
            }
            scaleTransform.ScaleX = scaleTransform.ScaleX < 0.125 ? 0.125 :
                Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleY = scaleTransform.ScaleY < 0.125 ? 0.125 :
                Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleX = scaleTransform.ScaleX > 8 ? 8 :
                Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleY = scaleTransform.ScaleY > 8 ? 8 :
                Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
            translateTransform.X = tX - _RelativePoint.X * scaleTransform.ScaleX;
            translateTransform.Y = tY - _RelativePoint.Y * scaleTransform.ScaleY;
            newRegistrationViewModel.ZoomImage = zoomValueDoubleVale;
        }

        private void ZoomIn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
                {
                    NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
                    // The buttons keep ZoomValue within 3 to 12, one step per click; a click at
                    // either limit changes nothing.
                    if (vmData.ZoomValue < 12)
                    {
                        vmData.ZoomValue = vmData.ZoomValue + 1;
                        HandleZoomInOut(vmData);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void ZoomOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataContext != null && DataContext.GetType() == typeof(NewRegistrationViewModel))
                {
                    NewRegistrationViewModel vmData = (NewRegistrationViewModel)DataContext;
                    if (vmData.ZoomValue > 3)
                    {
                        vmData.ZoomValue = vmData.ZoomValue - 1;
                        HandleZoomInOut(vmData);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The detection service process is started when the popup has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DetectService.StartProcess();
        }
        #endregion
    }
}
