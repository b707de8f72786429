/*
 * A WPF control for editing one license plate record held by a LicensePlateListViewModel. On first
 * load it fills the record's group, country, state, delete mode and photo; the user can then add a
 * photo by file dialog or drag-and-drop, pan it by left-dragging, zoom it with the slider or zoom
 * icons, and save or cancel. ImageViewbox carries a TransformGroup holding a ScaleTransform and
 * then a TranslateTransform, which the pan, reset and zoom code look up by type. Closing raises
 * CloseRequested when IsNotPopup is set and otherwise closes the hosting window. The server
 * combo's SelectionChanged veto is attached only at the end of Control_Loaded and is removed on
 * save or cancel.
 */
using DraroDex.Plugins.Logic.Common.Common.Helper;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WinForms = System.Windows.Forms;
using Point = System.Windows.Point;
using Image = System.Drawing.Image;
using Size = System.Drawing.Size;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for LicensePlateEditControl.xaml
    /// </summary>
    public partial class LicensePlateEditControl : UserControl, IDisposable
    {
        #region Fields

        /// <summary>
        /// Point in ImageViewbox's own coordinates that zooming keeps fixed on screen; both zoom
        /// paths set it to (190, 144) before using it.
        /// </summary>
        private Point _RelativePoint;
        /// <summary>
        /// Mouse position, relative to this control, where the current left-button pan began.
        /// </summary>
        private Point _StartPoint;
        /// <summary>
        /// Translate offset captured when the pan began; each move sets the offset from this value
        /// rather than adding to the current one.
        /// </summary>
        private Point _Origin;
        private LicensePlateListViewModel _ViewModel;
        /// <summary>
        /// Rotation passed to the most recent LoadImageFile call.
        /// </summary>
        private Rotation _CurrenRotation;
        /// <summary>
        /// Makes the body of Dispose(bool) run at most once.
        /// </summary>
        private bool _disposedValue = false; // To detect redundant calls
        #endregion
        #region Initialize ROI
        /// <summary>
        /// Leaves _ViewModel null and installs neither a TransformGroup nor a Loaded handler, so
        /// the handlers that check _ViewModel do nothing.
        /// </summary>
        public LicensePlateEditControl()
        {
            InitializeComponent();
        }

        #endregion

        #region FixFinding
        /// <summary>
        /// ZoomValue 7 and ZoomImage 0.5 are the same starting zoom state that btnClearPhoto_Click
        /// restores. Note that (7 - 2) / 10 = 0.5, matching the slider formula used by the zoom
        /// code.
        /// </summary>
        public LicensePlateEditControl(LicensePlateListViewModel viewModel, bool isNewRegistration = false)
        {
            InitializeComponent();
            _ViewModel = viewModel;
            viewModel.IsNewRegistration = isNewRegistration;
            _ViewModel.ZoomValue = 7;
            _ViewModel.ZoomImage = 0.5;
            // Groups are refreshed before Loaded fires, so Control_Loaded can match SelectedGroup
            // against them.
            _ViewModel.RefreshGroupData(_ViewModel.AIServerSelectedItem);
            DataContext = _ViewModel;
            var aTransformGroup = new TransformGroup();
            // The scale is added before the translate, so the offset applies in screen units after
            // scaling. Zooming relies on that when it recomputes the offset.
            aTransformGroup.Children.Add(new ScaleTransform());
            aTransformGroup.Children.Add(new TranslateTransform());
            ImageViewbox.RenderTransform = aTransformGroup;
            // Scaling about the top-left corner keeps the anchor formula in the zoom code simple:
            // screen = point * scale + offset.
            ImageViewbox.RenderTransformOrigin = new Point(0, 0);
            ImageViewbox.Width = 440;
            // Control_Loaded removes itself, so its setup runs only on the first load.
            Loaded += Control_Loaded;
        }

        /// <summary>
        /// Begins a pan. Capturing the mouse keeps MouseMove and MouseLeftButtonUp arriving even
        /// when the pointer leaves the viewbox.
        /// </summary>
        private void ImageViewbox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_ViewModel != null)
            {
                var translateTransform = GetTranslateTransform(ImageViewbox);
                _StartPoint = e.GetPosition(this);
                _Origin = new Point(translateTransform.X, translateTransform.Y);
                Cursor = Cursors.ScrollAll;
                ImageViewbox.CaptureMouse();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves only while the capture from MouseLeftButtonDown is held and a preview image
        /// exists. For example, with start (100,50), origin (10,0) and the mouse at (130,40), v is
        /// (-30,10), so the offset becomes X=40, Y=-10.
        /// </summary>
        private void ImageViewbox_MouseMove(object sender, MouseEventArgs e)
        {
            if (_ViewModel != null)
            {
                if (_ViewModel.PreviewImage == null) return;
                if (!ImageViewbox.IsMouseCaptured) return;
                var translateTransform = GetTranslateTransform(ImageViewbox);
                Vector v = _StartPoint - e.GetPosition(this);
                translateTransform.X = _Origin.X - v.X;
                translateTransform.Y = _Origin.Y - v.Y;

                e.Handled = true;
            }
        }

        /// <summary>
        /// Resets only the pan offset; the current scale is kept.
        /// </summary>
        private void ImageViewbox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetDefaultOriginalImage();
        }

        /// <summary>
        /// Releasing the capture ends the pan, because MouseMove checks IsMouseCaptured.
        /// </summary>
        private void ImageViewbox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImageViewbox.ReleaseMouseCapture();
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Gives drag feedback while the owner image area is visible. A single .bmp, .jpg, .jpeg or
        /// .png file leaves Handled false; any other single file, or more than one file, sets
        /// Effects to None.
        /// </summary>
        private void File_PreviewDragOver(object sender, DragEventArgs e)
        {
            try
            {
                if (_ViewModel != null && _ViewModel.IsVisibleOwner)
                {
                    var x = e.GetPosition(this.PanelImage).X;
                    var y = e.GetPosition(this.PanelImage).Y;

                    // A point outside the canvas marks the event handled, but a single image file
                    // below sets Handled back to false.
                    if (x > this.imageCanvas.Width || y > this.imageCanvas.Height || x < 0 || y < 0)
                    {
                        e.Handled = true;
                    }

                    var dataObj = e.Data as DataObject;
                    var fileList = dataObj.GetFileDropList();

                    if (fileList != null && fileList.Count == 1)
                    {
                        var filePath = fileList[0];
                        // ToLower makes the extension check case-insensitive, so "PHOTO.JPG" is
                        // accepted.
                        if (filePath.ToLower().EndsWith(".bmp") || filePath.ToLower().EndsWith(".jpg")
                            || filePath.ToLower().EndsWith(".jpeg") || filePath.ToLower().EndsWith(".png"))
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                            e.Handled = true;
                        }
                    }
                    else if (fileList.Count > 1)
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the method name and not rethrown.
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Applies the same file checks as File_PreviewDragOver. In addition, a drop outside the
        /// canvas bounds is rejected before the data is read.
        /// </summary>
        private void File_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (_ViewModel != null && _ViewModel.IsVisibleOwner)
                {
                    var x = e.GetPosition(this.PanelImage).X;
                    var y = e.GetPosition(this.PanelImage).Y;
                    if (x > this.imageCanvas.Width || y > this.imageCanvas.Height || x < 0 || y < 0)
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                        return;
                    }
                    var dataObj = e.Data as DataObject;
                    var fileList = dataObj.GetFileDropList();

                    if (fileList != null && fileList.Count == 1)
                    {
                        var filePath = fileList[0];
                        if (filePath.ToLower().EndsWith(".bmp") || filePath.ToLower().EndsWith(".jpg")
                            || filePath.ToLower().EndsWith(".jpeg") || filePath.ToLower().EndsWith(".png"))
                        {
                            _ViewModel.IsLoadingPhoto = false;
                            string base64ImageString = string.Empty;
                            // The preview is the canvas-sized copy, and the Base64 text comes back
                            // through the ref parameter.
                            _ViewModel.PreviewImage = LoadImageFile(filePath, Rotation.Rotate0, imageCanvas, ref base64ImageString);
                            _ViewModel.Base64Image = base64ImageString;
                            SelectedImage.Visibility = Visibility.Visible;
                            spUploadFile.Visibility = Visibility.Collapsed;
                            // Collapses the selection rectangle to zero size at the canvas origin,
                            // so nothing carries over from the previous image.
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
                    else if (fileList.Count > 1)
                    {
                        e.Effects = DragDropEffects.None;
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion

        #region Event Handlers of UI

        /// <summary>
        /// Loads a photo chosen in a file dialog in the same way as File_DragDrop does, except that
        /// the selection rectangle is left as it is.
        /// </summary>
        private void UploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var openFileDialog = new WinForms.OpenFileDialog
                {
                    RestoreDirectory = true,
                    Filter = "Image Files (*.bmp;*.jpg;*.jpeg,*.png)|*.BMP;*.JPG;*.JPEG;*.PNG"
                };

                if (openFileDialog.ShowDialog(DialogOwner.Of(Application.Current.MainWindow.Owner)) == WinForms.DialogResult.OK)
                {
                    _ViewModel.IsLoadingPhoto = true;
                    if (_ViewModel != null)
                    {
                        _ViewModel.IsLoadingPhoto = false;

                        string base64ImageString = string.Empty;
                        _ViewModel.PreviewImage = LoadImageFile(openFileDialog.FileName, Rotation.Rotate0, imageCanvas, ref base64ImageString);
                        _ViewModel.Base64Image = base64ImageString;

                        SelectedImage.Visibility = Visibility.Visible;
                        spUploadFile.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Decodes the file with the requested rotation and freezes it, making the bitmap
        /// immutable. It returns a display copy passed through ResizeImage at the canvas Width and
        /// Height. The Base64 JPEG text is built from the decoded bitmap, which is not passed to
        /// ResizeImage.
        /// </summary>
        public BitmapSource LoadImageFile(string path, Rotation rotation, Canvas imageCanvas, ref string base64ImageString)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri(path);
            bitmapImage.Rotation = rotation;
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            _CurrenRotation = rotation;

            base64ImageString = BaseViewModel.ToBase64String(BaseViewModel.BitmapToImageSource(BaseViewModel.ConvertBitmapFromSource(bitmapImage)), ImageFormat.Jpeg);
            Bitmap bitmap = BaseViewModel.ConvertBitmapFromSource(bitmapImage);
            // The canvas Width and Height are truncated to whole pixels; for example, 380.6
            // becomes 380.
            Size desiredSize = new Size((int)imageCanvas.Width, (int)imageCanvas.Height);
            Image resizedImage = BaseViewModel.ResizeImage(bitmap, desiredSize);
            Bitmap displayImage = new Bitmap(resizedImage);
            BitmapSource bitmapSource = BaseViewModel.BitmapToImageSource(displayImage);

            return bitmapSource;
        }

        /// <summary>
        /// Applies a zoom step by comparing the slider value with the last stored one, ZoomImage.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (_ViewModel != null)
                {
                    if (_ViewModel.IsSliderValueChanged) return;

                    // Maps the slider onto the ZoomImage scale; for example, a value of 7 gives
                    // 0.5 and a value of 9 gives 0.7.
                    var sliderValue = (SliderImage.Value - 2.0) / 10.0;
                    var sliderChangedFactor = 0;

                    var scale = GetScaleTransform(ImageViewbox);
                    var origin = GetTranslateTransform(ImageViewbox);
                    var oldXPos = SelectedImage.ActualWidth;
                    var oldYPos = SelectedImage.ActualHeight;
                    // Skips zooming while the image has no laid-out size, for example while it is
                    // collapsed because no photo is loaded.
                    if (oldXPos == 0 || oldYPos == 0) return;

                    var scaleOperation = 0.2;

                    // The step size follows the slider movement. The expression amounts to factor
                    // * 0.2, so moving from 0.5 to 0.7 gives a factor of 2 and a scale change of
                    // +0.4, while moving from 0.5 to 0.4 gives -0.2.
                    if (_ViewModel.ZoomImage > 0)
                    {
                        sliderChangedFactor = (int)Math.Round((sliderValue - _ViewModel.ZoomImage) * 10);
                        scaleOperation = sliderChangedFactor > 0 ? Math.Abs(sliderChangedFactor) * 0.2 : -Math.Abs(sliderChangedFactor) * 0.2;
                    }
                    else
                    {
                        // With no positive baseline, a first move to 0.1 zooms in by 0.2.
                        // Otherwise the direction depends only on whether the slider is above 0.5.
                        if (_ViewModel.ZoomImage == 0 && sliderValue == 0.1)
                        {
                            scaleOperation = 0.2;
                        }
                        else
                        {
                            scaleOperation = sliderValue > 0.5 ? 0.2 : -0.2;
                        }
                    }

                    // Records where the anchor is on screen before the scale changes, so the
                    // offset can be moved to keep it there. For example, at scale 1 and offset 0
                    // the anchor's X is 190.
                    _RelativePoint = new Point(190, 144);
                    var specificPointX = (_RelativePoint.X * scale.ScaleX) + origin.X;
                    var specificPointY = (_RelativePoint.Y * scale.ScaleY) + origin.Y;
                    // From the 0.125 floor, any zoom-in jumps to exactly 0.2 instead of adding the
                    // step.
                    if (scale.ScaleX == 0.125 && scaleOperation > 0)
                    {
                        scale.ScaleX = 0.2;
                        scale.ScaleY = 0.2;
                    }
                    else
                    {
                        scale.ScaleX += scaleOperation;
                        scale.ScaleY += scaleOperation;
                    }

                    // Clamps the scale to the range 0.125–8. Rounding to three decimals stops
                    // repeated ±0.2 steps from building up floating-point residue.
                    scale.ScaleX = scale.ScaleX < 0.125 ? 0.125 : Math.Round(scale.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scale.ScaleY = scale.ScaleY < 0.125 ? 0.125 : Math.Round(scale.ScaleY, 3, MidpointRounding.AwayFromZero);

                    scale.ScaleX = scale.ScaleX > 8 ? 8 : Math.Round(scale.ScaleX, 3, MidpointRounding.AwayFromZero);
                    scale.ScaleY = scale.ScaleY > 8 ? 8 : Math.Round(scale.ScaleY, 3, MidpointRounding.AwayFromZero);

                    // Continuing the example, a new scale of 1.4 gives X = 190 - 190 * 1.4 = -76,
                    // so the anchor stays at screen X 190.
                    origin.X = specificPointX - (_RelativePoint.X * scale.ScaleX);
                    origin.Y = specificPointY - (_RelativePoint.Y * scale.ScaleY);

                    // Stores the new baseline that the next step is measured against.
                    _ViewModel.ZoomImage = sliderValue;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the full ToString text.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Discards the edits through CancelDataChanged, then closes the editor using the same
        /// route as ClearDataAndClose.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                (DataContext as LicensePlateListViewModel).CancelDataChanged();
                if ((DataContext as LicensePlateListViewModel).IsNotPopup)
                {
                    CloseRequested.Invoke(this, new EventArgs());
                }
                else
                {
                    if (Window.GetWindow(this) != null)
                    {
                        Window.GetWindow(this).Close();
                    }
                }

                // Removing a newly created delegate works because delegates compare equal when
                // they share a target and a method.
                cboServers.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
                _ViewModel.IsLicensePlateListScreen = true;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// On a failed save the editor stays open with its combo handler still attached.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null)
            {
                if (_ViewModel.SaveDataChanged())
                {
                    cboServers.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
                    ClearDataAndClose();
                }
            }
        }

        /// <summary>
        /// Resets the list-screen flag, then restores the selected item from LicensePlateItemOld
        /// before clearing it; that order matters because the copy is read before the field is set
        /// to null.
        /// </summary>
        private void ClearDataAndClose()
        {
            try
            {
                _ViewModel.IsLicensePlateListScreen = true;

                // DeepCopy gives the list a separate object, so later changes to it do not alias
                // the old snapshot.
                _ViewModel.LicensePlateItemSelected = (LicensePlateItem)Utilities.DeepCopy(_ViewModel.LicensePlateItemOld);

                _ViewModel.LicensePlateItemOld = null;

                if ((DataContext as LicensePlateListViewModel).IsNotPopup)
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Window parentWindow = Window.GetWindow(this);
                    parentWindow?.Close();
                }
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Raised in place of closing a window when IsNotPopup is set, so the host decides how to
        /// remove the control.
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Acts only in non-popup mode. If there are unsaved edits it shows a notice and stays
        /// open; otherwise it asks the host to close, without reverting anything.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (_ViewModel != null && _ViewModel.IsNotPopup)
            {
                if (_ViewModel.LicensePlateItemSelected.IsEdited)
                {
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.LicensePlateUnsavedChanges, string.Empty,
                       MessageLayoutType.OkOnly);
                }
                else
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                    _ViewModel.IsLicensePlateListScreen = true;
                }
            }
        }

        /// <summary>
        /// Returns the photo area to its empty state and resets ZoomValue and ZoomImage to the
        /// values set in the constructor. It also clears the photo fields on the selected item.
        /// </summary>
        private void btnClearPhoto_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel != null)
                {
                    _ViewModel.ZoomValue = 7;
                    _ViewModel.ZoomImage = 0.5;
                    _ViewModel.PreviewImage = null;
                    _ViewModel.LicensePlateItemSelected.BitmapOwnerPhoto = null;
                    _ViewModel.LicensePlateItemSelected.Image = null;
                }

                SelectedImage.Visibility = Visibility.Collapsed;
                spUploadFile.Visibility = Visibility.Visible;

                imageRecTangle.Width = 0;
                imageRecTangle.Height = 0;
                // A new TransformGroup sets scale 1 and offset 0, which drops any zoom and pan on
                // the old image.
                var aTransformGroup = new TransformGroup();
                aTransformGroup.Children.Add(new ScaleTransform());
                aTransformGroup.Children.Add(new TranslateTransform());
                ImageViewbox.RenderTransform = aTransformGroup;
                ImageViewbox.RenderTransformOrigin = new Point(0, 0);

                SetDefaultOriginalImage();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion Event Handlers

        #region Function

        /// <summary>
        /// Finds the transform by type inside the group; the cast requires RenderTransform to be a
        /// TransformGroup, and the result is null if no such child exists.
        /// </summary>
        private ScaleTransform GetScaleTransform(UIElement element)
        {
            return (ScaleTransform)((TransformGroup)element.RenderTransform).Children.FirstOrDefault(tr => tr is ScaleTransform);
        }

        private TranslateTransform GetTranslateTransform(UIElement element)
        {
            return (TranslateTransform)((TransformGroup)element.RenderTransform).Children.FirstOrDefault(tr => tr is TranslateTransform);
        }

        /// <summary>
        /// Zeroes only the translation, undoing the pan while keeping the zoom.
        /// </summary>
        public void SetDefaultOriginalImage()
        {
            var translate = GetTranslateTransform(ImageViewbox);
            translate.X = 0;
            translate.Y = 0;
        }

        #endregion

        #region FixFinding

        /// <summary>
        /// Returns false only when a non-popup editor holds an edited item, after telling the user
        /// about it; a null view model or item counts as free to change.
        /// </summary>
        public bool CanChangeServer()
        {
            if (_ViewModel != null)
            {
                if (_ViewModel.LicensePlateItemSelected != null && _ViewModel.LicensePlateItemSelected.IsEdited && _ViewModel.IsNotPopup)
                {
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.LicensePlateUnsavedChanges, string.Empty, MessageLayoutType.OkOnly);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SelectionChanged fires after the selection has already changed, so a veto puts back the
        /// first removed item. The handler is removed around that assignment, so the restore does
        /// not run the check and show the message a second time.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!CanChangeServer())
            {
                e.Handled = true;
                if (e.RemovedItems.Count > 0)
                {
                    cboServers.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_SelectionChanged);
                    cboServers.SelectedItem = e.RemovedItems[0];
                    cboServers.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills the editor from the selected item, or starts a blank AddNew item, and then marks
        /// it unedited.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.LicensePlateItemSelected != null)
                {
                    // IssuingEntity is saved before SelectedGroup and SelectedCountry are assigned
                    // and written back afterwards, so SelectedState is matched against the stored
                    // value.
                    var savedIssuingEntity = _ViewModel.LicensePlateItemSelected.IssuingEntity;
                    _ViewModel.SelectedGroup = _ViewModel.Groups.FirstOrDefault(x => x.DisplayText == _ViewModel.LicensePlateItemSelected.GroupName);
                    _ViewModel.SelectedCountry = _ViewModel.Countries.FirstOrDefault(x => x.ValueText == _ViewModel.LicensePlateItemSelected.Country);
                    _ViewModel.LicensePlateItemSelected.IssuingEntity = savedIssuingEntity;
                    _ViewModel.SelectedState = _ViewModel.States.FirstOrDefault(x => x.ValueText == _ViewModel.LicensePlateItemSelected.IssuingEntity);
                    // A DeleteType of "physical" selects the delete-registration option; any other
                    // value, including null, selects disable-matching.
                    if (_ViewModel.LicensePlateItemSelected.DeleteType != null && _ViewModel.LicensePlateItemSelected.DeleteType == "physical")
                    {
                        _ViewModel.LicensePlateItemSelected.IsDeleteRegistration = true;
                        _ViewModel.LicensePlateItemSelected.IsDisableMatching = false;
                    }
                    else
                    {
                        _ViewModel.LicensePlateItemSelected.IsDeleteRegistration = false;
                        _ViewModel.LicensePlateItemSelected.IsDisableMatching = true;
                    }
                    if (_ViewModel.LicensePlateItemSelected.Image != null)
                    {
                        // The stored Base64 photo is decoded and resized to the canvas for
                        // display, while Base64Image keeps the stored string unchanged.
                        Image resizedImage = BaseViewModel.ResizeImage(BaseViewModel.Base64StringToBitmap(_ViewModel.LicensePlateItemSelected.Image), new System.Drawing.Size((int)imageCanvas.Width, (int)imageCanvas.Height));
                        // This cast needs ResizeImage to return a Bitmap; any other type throws,
                        // and the exception is logged below.
                        Bitmap displayImage = (Bitmap)resizedImage;
                        _ViewModel.PreviewImage = BaseViewModel.BitmapToImageSource(displayImage);
                        _ViewModel.Base64Image = _ViewModel.LicensePlateItemSelected.Image;
                    }
                    else
                    {
                        _ViewModel.PreviewImage = null;
                        _ViewModel.Base64Image = null;
                    }
                }
                else
                {
                    _ViewModel.LicensePlateItemSelected = new LicensePlateItem();
                    _ViewModel.LicensePlateItemSelected.ModifiedTextType = ModifiedType.AddNew.ToString();
                    _ViewModel.SelectedGroup = null;
                    _ViewModel.SelectedCountry = null;
                    _ViewModel.SelectedState = null;
                    _ViewModel.PreviewImage = null;
                    _ViewModel.Base64Image = null;
                }

                // Clearing IsEdited after everything has been filled in means CanChangeServer and
                // CloseButton_Click treat the freshly loaded item as unchanged.
                _ViewModel.LicensePlateItemSelected.IsEdited = false;
                // Attached only now, so combo selection changes made before this point skip the
                // unsaved-changes check.
                cboServers.SelectionChanged += new SelectionChangedEventHandler(ComboBox_SelectionChanged);
                this.Loaded -= Control_Loaded;
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only sets the guard flag; the disposing branch has no work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                }

                _disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Tells the garbage collector not to run a finalizer for this instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each click flips IsExpiredDateItem on the selected item.
        /// </summary>
        private void TextBlock_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var viewModel = DataContext as LicensePlateListViewModel;
            if (viewModel != null && viewModel.LicensePlateItemSelected != null)
            {
                viewModel.LicensePlateItemSelected.IsExpiredDateItem = !viewModel.LicensePlateItemSelected.IsExpiredDateItem;
            }
        }

        /// <summary>
        /// Raising Button.ClickEvent on UploadFile runs its Click handlers, so this control opens
        /// the same file dialog.
        /// </summary>
        private void Browse_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UploadFile.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        /// <summary>
        /// Runs only when the DataContext is exactly LicensePlateListViewModel; a subclass fails
        /// the GetType check. ZoomValue stops at 12, and exceptions are ignored.
        /// </summary>
        private void Icon_ZoomIn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LicensePlateListViewModel))
                {
                    LicensePlateListViewModel viewModel = (LicensePlateListViewModel)this.DataContext;
                    if (viewModel.ZoomValue < 12)
                    {
                        // HandleZoomInOut reads SliderImage.Value rather than ZoomValue itself.
                        viewModel.ZoomValue += 1;
                        HandleZoomInOut(ref viewModel);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// ZoomValue stops at 3, so together with zoom-in it stays within 3–12 through these icons.
        /// </summary>
        private void Icon_ZoomOut_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var viewModel = this.DataContext as LicensePlateListViewModel;
                if (viewModel != null && viewModel.ZoomValue > 3)
                {
                    viewModel.ZoomValue -= 1;
                    HandleZoomInOut(ref viewModel);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uses the same step, anchor and clamping calculation as Slider_ValueChanged, but without
        /// exception handling; the ref parameter is only read and updated through its properties,
        /// never reassigned.
        /// </summary>
        private void HandleZoomInOut(ref LicensePlateListViewModel licensePlateListViewModel)
        {
            if (licensePlateListViewModel.IsSliderValueChanged) return;

            // For example, a slider value of 8 gives 0.6; against a baseline of 0.5 that is a
            // factor of 1, so the scale rises by 0.2.
            var sliderValue = (SliderImage.Value - 2.0) / 10.0;
            var sliderChangedFactor = 0;

            var scale = GetScaleTransform(ImageViewbox);
            var origin = GetTranslateTransform(ImageViewbox);
            var oldXPos = SelectedImage.ActualWidth;
            var oldYPos = SelectedImage.ActualHeight;
            if (oldXPos == 0 || oldYPos == 0) return;

            var scaleOperation = 0.2;

            if (licensePlateListViewModel.ZoomImage > 0)
            {
                sliderChangedFactor = (int)Math.Round((sliderValue - licensePlateListViewModel.ZoomImage) * 10);
                scaleOperation = sliderChangedFactor > 0 ? Math.Abs(sliderChangedFactor) * 0.2 : -Math.Abs(sliderChangedFactor) * 0.2;
            }
            else
            {
                if (licensePlateListViewModel.ZoomImage == 0 && sliderValue == 0.1)
                {
                    scaleOperation = 0.2;
                }
                else
                {
                    scaleOperation = sliderValue > 0.5 ? 0.2 : -0.2;
                }
            }

            _RelativePoint = new Point(190, 144);
            var specificPointX = (_RelativePoint.X * scale.ScaleX) + origin.X;
            var specificPointY = (_RelativePoint.Y * scale.ScaleY) + origin.Y;
            if (scale.ScaleX == 0.125 && scaleOperation > 0)
            {
                scale.ScaleX = 0.2;
                scale.ScaleY = 0.2;
            }
            else
            {
                scale.ScaleX += scaleOperation;
                scale.ScaleY += scaleOperation;
            }

            scale.ScaleX = scale.ScaleX < 0.125 ? 0.125 : Math.Round(scale.ScaleX, 3, MidpointRounding.AwayFromZero);
            scale.ScaleY = scale.ScaleY < 0.125 ? 0.125 : Math.Round(scale.ScaleY, 3, MidpointRounding.AwayFromZero);

            scale.ScaleX = scale.ScaleX > 8 ? 8 : Math.Round(scale.ScaleX, 3, MidpointRounding.AwayFromZero);
            scale.ScaleY = scale.ScaleY > 8 ? 8 : Math.Round(scale.ScaleY, 3, MidpointRounding.AwayFromZero);

            origin.X = specificPointX - (_RelativePoint.X * scale.ScaleX);
            origin.Y = specificPointY - (_RelativePoint.Y * scale.ScaleY);

            // Updates the baseline, so the next zoom step is measured from this slider value.
            licensePlateListViewModel.ZoomImage = sliderValue;
        }
    }
}
