/*
 * A WPF control that lets the user pick one image, either through a file dialog or by dropping a
 * single file, then hands it on. It checks the file's extension and the image's minimum pixel
 * width, resets the registration view model and the selection rectangle, and raises OnSelectPhoto.
 * The user can then pan the picture by dragging, zoom it with the slider or the buttons, rotate
 * it, clear it or apply it. Panning and zooming both change the ScaleTransform and
 * TranslateTransform inside ImageViewbox's TransformGroup. View-model work runs only when
 * DataContext is exactly a NewRegistrationViewModel, and most resets are skipped while
 * IsGettingFaceDetect is true.
 */
using DraroDex.Plugins.Logic.Common.Common.Helper;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.UI.Common.Common.Utility;
using Utilities = DraroDex.Plugins.UI.Common.Common.Utility.Utilities;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    public partial class PeopleUploadPhotoControl : UserControl, IDisposable
    {
        /// <summary>
        /// The narrowest image accepted, in pixels, when _UploadType is People; IsImageTooSmall
        /// rejects anything under it.
        /// </summary>
        private const int PeopleMinimumImageWidth = 100;

        /// <summary>
        /// The narrowest image accepted, in pixels, when _UploadType is Vehicle.
        /// </summary>
        private const int VehicleMinimumImageWidth = 113;

        /// <summary>
        /// The zoom anchor in ImageViewbox's local coordinates; HandleZoomInOut sets it to (190,
        /// 144) on every call.
        /// </summary>
        private Point _RelativePoint;

        /// <summary>
        /// The mouse position, relative to this control, when a pan drag starts.
        /// </summary>
        private Point _StartPoint;

        /// <summary>
        /// The translation ImageViewbox had when the pan drag started; each MouseMove adds the
        /// mouse's offset to it.
        /// </summary>
        private Point _Origin;

        private bool disposedValue;

        /// <summary>
        /// Chooses the minimum-width rule in IsImageTooSmall and the "no detected" text in
        /// ClearUploadPhoto.
        /// </summary>
        private SystemType _UploadType { get; set; } = SystemType.People;

        // The control's events, kept in the hand-made copy of its generated code until the .xaml
        // existed (PeopleUploadPhotoControl.xaml.designer.cs, now out of the build).
        public event OnSelectPhotoEventHandler OnSelectPhoto;

        public event OnHandleUploadPhotoSelectEventHandler OnHandleUploadPhotoSelect;

        public event OnHandleUploadPhotoCancelEventHandler OnHandleUploadPhotoCancel;

        public event OnSuitableExampleClosingEventHandler OnSuitableExampleClosing;

        /// <summary>
        /// Raised from both the file dialog path and the drop path, with the chosen path and this
        /// control's imageCanvas and imageRecTangle.
        /// </summary>
        public delegate void OnSelectPhotoEventHandler(string imageFile, System.Windows.Controls.Canvas canvas, System.Windows.Shapes.Rectangle rectangle);

        public delegate void OnHandleUploadPhotoSelectEventHandler();

        public delegate void OnSuitableExampleClosingEventHandler();

        public delegate void OnHandleUploadPhotoCancelEventHandler();

        public PeopleUploadPhotoControl()
        {
            // ResetImageTransform needs ImageViewbox to exist, so it must run after
            // InitializeComponent, and it must run before any Get*Transform call, which casts
            // RenderTransform to a TransformGroup.
            InitializeComponent();
            ResetImageTransform();
            this.PreviewDragOver += new DragEventHandler(File_PreviewDragOver);
            this.Drop += new DragEventHandler(File_DragDrop);
        }

        /// <summary>
        /// Uses an exact type comparison, so a subclass of NewRegistrationViewModel also yields
        /// null, and every caller then skips its view-model work.
        /// </summary>
        private NewRegistrationViewModel GetRegistrationViewModel()
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(NewRegistrationViewModel))
            {
                return (NewRegistrationViewModel)this.DataContext;
            }
            return null;
        }

        /// <summary>
        /// Replaces the transforms with a fresh identity scale and a zero translation. With the
        /// origin at the top-left, scaling happens about (0,0), which the anchor arithmetic in
        /// HandleZoomInOut depends on. The scale must come before the translate in the group: the
        /// translation is then applied after scaling, so it stays in screen units.
        /// </summary>
        private void ResetImageTransform()
        {
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());
            ImageViewbox.RenderTransform = transformGroup;
            ImageViewbox.RenderTransformOrigin = new Point(0d, 0d);
        }

        /// <summary>
        /// A case-insensitive suffix check that matches the file dialog's filter; "photo.JPG"
        /// passes and "photo.gif" fails.
        /// </summary>
        private static bool IsSupportedImageFile(string fileName)
        {
            string lowerFileName = fileName.ToLower();
            return lowerFileName.EndsWith(".bmp")
                || lowerFileName.EndsWith(".jpg")
                || lowerFileName.EndsWith(".jpeg")
                || lowerFileName.EndsWith(".png")
                || lowerFileName.EndsWith(".webp");
        }

        /// <summary>
        /// new Uri(fileName) needs an absolute path, which both the dialog and a file drop supply.
        /// Freezing makes the bitmap read-only and usable from other threads.
        /// </summary>
        private static BitmapImage LoadImage(string fileName)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(fileName);
            image.Rotation = Rotation.Rotate0;
            image.EndInit();
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Upload types other than People and Vehicle are never rejected. Example: an 80-pixel-wide
        /// image for People fails 80 &gt;= 100, so a warning showing 80 and 100 appears and true is
        /// returned; a 100-pixel image passes.
        /// </summary>
        private bool IsImageTooSmall(BitmapImage image)
        {
            int minimumWidth;
            if (_UploadType == SystemType.People)
            {
                minimumWidth = PeopleMinimumImageWidth;
            }
            else if (_UploadType == SystemType.Vehicle)
            {
                minimumWidth = VehicleMinimumImageWidth;
            }
            else
            {
                return false;
            }

            if (image.PixelWidth >= minimumWidth)
            {
                return false;
            }

            MessageBoxHub.ShowDialog(string.Format(global::DraroDex.Plugins.Logic.Common.Properties.Resources.ImageQualityDetectMessage, image.PixelWidth, minimumWidth), string.Empty, MessageLayoutType.Warning, null, true, null, false, null);
            return true;
        }

        private void ImageGuidelines_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Main-window hit testing stays off while this modal window is open;
            // SuitableExampleClosing turns it back on.
            PeopleSuitableExampleControl exampleWindow = new PeopleSuitableExampleControl();
            exampleWindow.Closing += new CancelEventHandler(SuitableExampleClosing);
            Application.Current.MainWindow.IsHitTestVisible = false;
            exampleWindow.Owner = Application.Current.MainWindow.Owner;
            exampleWindow.Focus();
            exampleWindow.ShowDialog();
        }

        private void UploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog
                {
                    RestoreDirectory = true,
                    Filter = "Image Files (*.bmp;*.jpg;*.jpeg;*.png;*.webp)|*.BMP;*.JPG;*.JPEG;*.PNG;*.WEBP"
                };
                // Ends silently if the dialog is cancelled. Any exception, including one from
                // loading a bad image, is logged in full by the catch below.
                if (fileDialog.ShowDialog(DialogOwner.Of(Application.Current.MainWindow.Owner)) == System.Windows.Forms.DialogResult.OK)
                {
                    BitmapImage image = LoadImage(fileDialog.FileName);
                    if (IsImageTooSmall(image))
                    {
                        return;
                    }
                    // DetectService.StartProcess runs only after the width check passes and always
                    // before OnSelectPhoto is raised.
                    DetectService.StartProcess();
                    OnSelectPhoto?.Invoke(fileDialog.FileName, imageCanvas, imageRecTangle);
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void File_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Outside the canvas bounds the event is marked handled. For a single supported file,
            // Handled is then set back to false, so the bounds test lasts only when there is no
            // file list or it is empty.
            Point position = e.GetPosition(PanelImage);
            if (position.X > imageCanvas.Width || position.Y > imageCanvas.Height || position.X < 0d || position.Y < 0d)
            {
                e.Handled = true;
            }

            DataObject dataObject = (DataObject)e.Data;
            StringCollection fileList = dataObject.GetFileDropList();
            // Exactly one supported file is accepted; an unsupported single file, or more than one
            // file, shows the "no drop" effect.
            if (fileList != null && fileList.Count == 1)
            {
                if (IsSupportedImageFile(fileList[0]))
                {
                    e.Handled = false;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                    e.Handled = true;
                }
            }
            else if (fileList != null && fileList.Count > 1)
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void File_DragDrop(object sender, DragEventArgs e)
        {
            DataObject dataObject = (DataObject)e.Data;
            StringCollection fileList = dataObject.GetFileDropList();
            // Only a drop of exactly one file is processed; each rejection sets the "no drop"
            // effect and returns before any state changes.
            if (fileList != null && fileList.Count == 1)
            {
                string fileName = fileList[0];
                if (!IsSupportedImageFile(fileName))
                {
                    e.Handled = true;
                    e.Effects = DragDropEffects.None;
                    return;
                }

                BitmapImage image = LoadImage(fileName);
                if (IsImageTooSmall(image))
                {
                    e.Handled = true;
                    e.Effects = DragDropEffects.None;
                    return;
                }

                NewRegistrationViewModel viewModel = GetRegistrationViewModel();
                if (viewModel != null)
                {
                    // Nothing is reset while face detection is running: the method returns without
                    // clearing the canvas and without raising OnSelectPhoto.
                    if (viewModel.IsGettingFaceDetect)
                    {
                        return;
                    }
                    viewModel.ResetEyeMask();
                    viewModel.IsCheckArea = false;
                    viewModel.DetectImageData = new ObservableCollection<DetectObject>();
                    // ZoomValue 7 and ZoomImage 0.5 go together: HandleZoomInOut turns a slider
                    // value of 7 into (7 - 2) / 10 = 0.5.
                    viewModel.ZoomValue = 7;
                    viewModel.ZoomImage = 0.5;
                    viewModel.TotalDetectedFace = 0;
                    viewModel.CanRotateImage = false;
                    viewModel.PreviewImage = null;
                    viewModel.RectangleWidth = 0d;
                    viewModel.RectangleHeight = 0d;
                }

                // Zeroes the selection rectangle and moves it back to the canvas origin before the
                // new photo's handler sets it again.
                imageRecTangle.Width = 0d;
                imageRecTangle.Height = 0d;
                Canvas.SetLeft(imageRecTangle, 0d);
                Canvas.SetTop(imageRecTangle, 0d);
                lblSelectedImageRespondingMessage.Text = string.Empty;
                ResetImageTransform();
                SetDefaultOriginalImage();
                OnSelectPhoto?.Invoke(fileName, imageCanvas, imageRecTangle);
            }
            else if (fileList.Count > 1)
            {
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            }
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            ClearUploadPhoto();
        }

        /// <summary>
        /// Public, so a host can clear the photo directly; it does the same work as the Clear
        /// button. Unlike a drop, it also resets PhotoSimilarity and hides the face image list. It
        /// does nothing at all while detection is running.
        /// </summary>
        public void ClearUploadPhoto()
        {
            NewRegistrationViewModel viewModel = GetRegistrationViewModel();
            if (viewModel != null)
            {
                if (viewModel.IsGettingFaceDetect)
                {
                    return;
                }
                viewModel.ResetEyeMask();
                viewModel.DetectImageData = new ObservableCollection<DetectObject>();
                viewModel.ZoomValue = 7;
                viewModel.ZoomImage = 0.5;
                viewModel.PhotoSimilarity = 1;
                viewModel.TotalDetectedFace = 0;
                viewModel.CanRotateImage = false;
                viewModel.PreviewImage = null;
                viewModel.RectangleWidth = 0d;
                viewModel.RectangleHeight = 0d;
                viewModel.IsShowFaceImageList = false;
            }

            imageRecTangle.Width = 0d;
            imageRecTangle.Height = 0d;
            lblSelectedImageRespondingMessage.Text = string.Empty;

            // People gets the "no people" text; every other type gets the "no vehicle" text.
            string noDetectedText = _UploadType == SystemType.People ? global::DraroDex.Plugins.Logic.Common.Properties.Resources.NoPeopleDetected : global::DraroDex.Plugins.Logic.Common.Properties.Resources.NoVehicleDetected;
            lblNoDetected1.Text = noDetectedText;
            lblNoDetected2.Text = noDetectedText;
            lblNoDetected3.Text = noDetectedText;

            ResetImageTransform();
            SetDefaultOriginalImage();
        }

        private void RotateImage_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewRegistrationViewModel viewModel = GetRegistrationViewModel();
            if (viewModel != null)
            {
                // The detected-face count is cleared before the view model rotates the image.
                viewModel.TotalDetectedFace = 0;
                viewModel.RotateImage();
            }
        }

        private void SuitableExampleClosing(object sender, CancelEventArgs e)
        {
            // Restores the hit testing that ImageGuidelines_PreviewMouseDown turned off, then
            // tells listeners the window is closing.
            Application.Current.MainWindow.IsHitTestVisible = true;
            OnSuitableExampleClosing?.Invoke();
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                NewRegistrationViewModel viewModel = GetRegistrationViewModel();
                if (viewModel != null)
                {
                    HandleZoomInOut(viewModel);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the full exception text.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private ScaleTransform GetScaleTransform(UIElement element)
        {
            // Throws if RenderTransform is not a TransformGroup containing a ScaleTransform, so it
            // depends on ResetImageTransform having run.
            return (ScaleTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is ScaleTransform);
        }

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform).Children.First(tr => tr is TranslateTransform);
        }

        /// <summary>
        /// Resets only the translation, so the current zoom level is kept.
        /// </summary>
        public void SetDefaultOriginalImage()
        {
            TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
            translateTransform.X = 0d;
            translateTransform.Y = 0d;
        }

        private void ImageViewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewRegistrationViewModel viewModel = GetRegistrationViewModel();
            if (viewModel == null || viewModel.IsGettingFaceDetect)
            {
                return;
            }

            TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
            // The position is taken relative to this control, not to ImageViewbox, so the image's
            // own movement does not change the measured offset. Capturing the mouse keeps
            // MouseMove events arriving even when the cursor leaves the image.
            _StartPoint = e.GetPosition(this);
            _Origin = new Point(translateTransform.X, translateTransform.Y);
            this.Cursor = Cursors.ScrollAll;
            ImageViewbox.CaptureMouse();
            e.Handled = true;
        }

        private void ImageViewbox_MouseMove(object sender, MouseEventArgs e)
        {
            NewRegistrationViewModel viewModel = GetRegistrationViewModel();
            // Panning happens only while the left button holds the capture and there is a preview
            // image.
            if (viewModel == null || viewModel.IsGettingFaceDetect || viewModel.PreviewImage == null || !ImageViewbox.IsMouseCaptured)
            {
                return;
            }

            TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
            // Example: a drag starting at (100,100) with origin (0,0) that moves to (130,90) gives
            // an offset of (-30,10), so the translation becomes (30,-10) and the image follows the
            // cursor.
            Vector offset = _StartPoint - e.GetPosition(this);
            translateTransform.X = _Origin.X - offset.X;
            translateTransform.Y = _Origin.Y - offset.Y;
            e.Handled = true;
        }

        private void ImageViewbox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetDefaultOriginalImage();
        }

        private void ImageViewbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Released on every left-button release, even when no pan started.
            ImageViewbox.ReleaseMouseCapture();
            this.Cursor = Cursors.Arrow;
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OnHandleUploadPhotoSelect?.Invoke();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // The temp file is deleted even when a handler of OnHandleUploadPhotoSelect
                // throws.
                Utilities.DeleteTempFile();
            }
        }

        /// <summary>
        /// Attached through a style's PreviewGotKeyboardFocus setter. It selects the list box item
        /// as soon as the item, or anything inside it, gets keyboard focus.
        /// </summary>
        private void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ListBoxItem item = (ListBoxItem)sender;
            item.IsSelected = true;
        }

        /// <summary>
        /// Wired to the text block's PreviewMouseLeftButtonDown despite its name. It raises Click
        /// on UploadFile, so UploadFile_Click runs as if the button had been pressed.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UploadFile.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void HandleZoomInOut(NewRegistrationViewModel newRegistrationViewModel)
        {
            // While the view model's IsSliderValueChanged is set, the change is ignored entirely,
            // and ZoomImage is not updated either.
            if (newRegistrationViewModel.IsSliderValueChanged)
            {
                return;
            }

            // The level is read from the slider itself, not from ZoomValue: a slider value of 7
            // gives 0.5, and 12 gives 1.0.
            double zoomImage = Convert.ToDouble(SliderImage.Value - 2d) / 10d;
            ScaleTransform scaleTransform = GetScaleTransform(ImageViewbox);
            TranslateTransform translateTransform = GetTranslateTransform(ImageViewbox);
            double imageWidth = SelectedImage.ActualWidth;
            double imageHeight = SelectedImage.ActualHeight;
            if (imageWidth == 0d || imageHeight == 0d)
            {
                return;
            }

            double zoomStep;
            if (newRegistrationViewModel.ZoomImage > 0d)
            {
                // Each 0.1 change in level is one step of 0.2 in scale. Example: going from 0.5 to
                // 0.6 gives round(1.0) = 1 step, so the scale rises by 0.2; going from 0.5 to 0.3
                // gives -2 steps, so the scale falls by 0.4.
                double steps = Math.Round((zoomImage - newRegistrationViewModel.ZoomImage) * 10d);
                zoomStep = steps > 0d ? Math.Abs(steps) * 0.2 : -Math.Abs(steps) * 0.2;
            }
            else if (newRegistrationViewModel.ZoomImage == 0d && zoomImage == 0.1)
            {
                zoomStep = 0.2;
            }
            else
            {
                // With no positive previous level, the step is a single +0.2 or -0.2, chosen by
                // whether the new level is above 0.5.
                zoomStep = zoomImage > 0.5 ? 0.2 : -0.2;
            }

            _RelativePoint = new Point(190d, 144d);
            // Records where the anchor point currently sits on screen, so the translation can be
            // corrected after scaling and that point stays put.
            double absoluteX = _RelativePoint.X * scaleTransform.ScaleX + translateTransform.X;
            double absoluteY = _RelativePoint.Y * scaleTransform.ScaleY + translateTransform.Y;

            // At the 0.125 floor, zooming in jumps straight to 0.2 rather than to 0.125 plus the
            // step.
            if (scaleTransform.ScaleX == 0.125 && zoomStep > 0d)
            {
                scaleTransform.ScaleX = 0.2;
                scaleTransform.ScaleY = 0.2;
            }
            else
            {
                scaleTransform.ScaleX += zoomStep;
                scaleTransform.ScaleY += zoomStep;
            }

            // Clamps the scale to the range 0.125 to 8 and rounds it to three decimals, so
            // repeated 0.2 steps do not pile up floating-point error.
            scaleTransform.ScaleX = scaleTransform.ScaleX < 0.125 ? 0.125 : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleY = scaleTransform.ScaleY < 0.125 ? 0.125 : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleX = scaleTransform.ScaleX > 8d ? 8d : Math.Round(scaleTransform.ScaleX, 3, MidpointRounding.AwayFromZero);
            scaleTransform.ScaleY = scaleTransform.ScaleY > 8d ? 8d : Math.Round(scaleTransform.ScaleY, 3, MidpointRounding.AwayFromZero);

            // Example: at scale 1 with translation 0, scaling to 1.2 moves X to 190 - 190 * 1.2 =
            // -38, which keeps the anchor at the same spot on screen.
            translateTransform.X = absoluteX - _RelativePoint.X * scaleTransform.ScaleX;
            translateTransform.Y = absoluteY - _RelativePoint.Y * scaleTransform.ScaleY;
            newRegistrationViewModel.ZoomImage = zoomImage;
        }

        private void ZoomIn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NewRegistrationViewModel viewModel = GetRegistrationViewModel();
                // ZoomValue stops at 12; any exception in the zoom is swallowed.
                if (viewModel != null && viewModel.ZoomValue < 12)
                {
                    viewModel.ZoomValue = viewModel.ZoomValue + 1;
                    HandleZoomInOut(viewModel);
                }
            }
            catch (Exception)
            {
            }
        }

        private void ZoomOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NewRegistrationViewModel viewModel = GetRegistrationViewModel();
                // ZoomValue stops at 3, the lowest level the zoom-out button allows.
                if (viewModel != null && viewModel.ZoomValue > 3)
                {
                    viewModel.ZoomValue = viewModel.ZoomValue - 1;
                    HandleZoomInOut(viewModel);
                }
            }
            catch (Exception)
            {
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
