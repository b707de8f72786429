/*
 * Hosts the new-registration view in one of two modes and cleans up after it. Built from a
 * detected object, it checks the face area of that object's image and hides the action grid. Built
 * from a file name, it tracks the face in that file and sets the shared watchlist tab index to 1.
 * InitializeComponent runs first in both constructors because the view model is handed the named
 * canvas and rectangle. Disposal deletes three fixed bitmap files in the temp folder and disposes
 * the view model found in DataContext.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;

using Rectangle = System.Windows.Shapes.Rectangle;
using DraroDex.Plugins.UI.Common.Common.Utility;
using static DraroDex.Plugins.Logic.Common.Constants;
using Path = System.Windows.Shapes.Path;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for NewRegistrationControl.xaml
    /// </summary>
    public partial class NewRegistrationControl : IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Set only by the detected-object constructor; the file-name constructor keeps its view
        /// model only in DataContext, so Dispose reaches the view model through DataContext.
        /// </summary>
        private readonly NewRegistrationViewModel _ViewModel;
        #endregion
        #region Constructors
        public NewRegistrationControl(DetectObject item)
        {
            InitializeComponent();
            _ViewModel = new NewRegistrationViewModel(item.FaceImage);
            _ViewModel.Title = DraroDex.Plugins.Logic.Common.Properties.Resources.CheckTheImage;
            _ViewModel.SetImageControl(imageCanvas, faceRecTangle);
            // The check-area flag is set and the eye mask reset before CheckAreaFaceImage receives
            // the face image decoded from the item's Base64 string.
            _ViewModel.IsCheckArea = true;
            _ViewModel.ResetEyeMask();
            _ViewModel.CheckAreaFaceImage(BaseViewModel.Base64ToImage(item.Base64DetectFaceItem), item, true);
            DataContext = _ViewModel;

            // Only this mode hides the action grid; the file-name constructor leaves it as the
            // XAML declares it.
            GridActionControl.Visibility = Visibility.Collapsed;
        }

        public NewRegistrationControl(string filename)
        {
            InitializeComponent();
            var viewModel = new NewRegistrationViewModel(filename, imageCanvas, SystemType.ThumbnailSearch)
                            {
                                PhotoSimilarity = 1,
                            };
            viewModel.Title = DraroDex.Plugins.Logic.Common.Properties.Resources.DisplayTextNewRegistration;
            viewModel.IsLoadingDetectFace = false;
            // Side effect outside this control: a static index shared through Utilities is set
            // whenever the control is opened from a file.
            DraroDex.Plugins.Logic.Common.Utilities.CurrentWatchlistTabIndex = 1;
            viewModel.TrackingImage(filename, imageCanvas, faceRecTangle);
            DataContext = viewModel;
        }
        #endregion

        /// <summary>
        /// Guards Dispose(bool) so the cleanup runs at most once per instance.
        /// </summary>
        private bool _DisposedValue;

        #region Methods

        /// <summary>
        /// An empty or nonexistent path is skipped; a failed delete is logged and swallowed, so
        /// disposal still goes on to the next file.
        /// </summary>
        private void DeleteFileTemp(string filename)
        {
            try
            {
                if (!string.IsNullOrEmpty(filename) && System.IO.File.Exists(filename))
                {
                    System.IO.File.Delete(filename);
                }
            }
            catch (System.Exception ex)
            {
                DraroDex.Plugins.UI.Common.Common.Utility.Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        // IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // The three names are fixed, so these files are deleted whether or not this
                    // instance wrote them.
                    var tmpFaceImage = System.IO.Path.GetTempPath();
                    var fileDetectFace = System.IO.Path.Combine(tmpFaceImage, "detect_face.bmp");
                    this.DeleteFileTemp(fileDetectFace);
                    var fileDetectFaceSelect = System.IO.Path.Combine(tmpFaceImage, "detect_face_select.bmp");
                    this.DeleteFileTemp(fileDetectFaceSelect);
                    var fileDetectFaceArea = System.IO.Path.Combine(tmpFaceImage, "detect_face_area.bmp");
                    this.DeleteFileTemp(fileDetectFaceArea);
                    // The exact type comparison skips subclasses of NewRegistrationViewModel;
                    // clearing DataContext afterwards detaches the bindings from the disposed view
                    // model.
                    if (this.DataContext != null && this.DataContext.GetType() == typeof(NewRegistrationViewModel))
                    {
                        ((NewRegistrationViewModel) this.DataContext).Dispose();
                        this.DataContext = null;
                    }
                }
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            // Always takes the managed-cleanup branch of Dispose(bool).
            Dispose(true);
        }
        #endregion
    }
}
