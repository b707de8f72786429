/*
 * Shows the OCR code editor in its own window, wrapping an OCRCodeEditControl built on the given
 * list view model. The window and the hosted control share that view model: it is the window's
 * DataContext and the control's source. The window can be dragged by its header. It will not close
 * while the selected item has unsaved edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Domain.Models;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for OCRCodeEditWindow.xaml
    /// </summary>
    public partial class OCRCodeEditWindow : Window
    {
        private Point _RelativePoint;
        private Point _StartPoint;
        private Point _Origin;

        private OCRCodeListViewModel _ViewModel;
        private System.Windows.Media.Imaging.Rotation _CurrenRotation;

        public OCRCodeEditWindow()
        {
            InitializeComponent();
        }

        public OCRCodeEditWindow(OCRCodeListViewModel viewModel, bool isNewRegistration = false)
        {
            this.InitializeComponent();
            this._ViewModel = viewModel;
            this.DataContext = this._ViewModel;
            // Both flags are written to the view model before the edit control is constructed from
            // it.
            viewModel.IsNewRegistration = isNewRegistration;
            viewModel.IsEnableFeatureItem = true;
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());
            var editControl = new OCRCodeEditControl(viewModel, true);
            // The action panel of the hosted control gets a 13-unit bottom margin here.
            editControl.PanelAction.Margin = new Thickness(0, 0, 0, 13);
            // The control becomes the body content.
            this.bdBody.Child = editControl;
        }

        #region Events
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a single press starts DragMove; the second press of a double-click is ignored.
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An edited selected item blocks closing: the dialog is shown and the window stays
                // open. With no selected item, or an unedited one, the window closes.
                if (this._ViewModel.OCRCodeItemSelected != null && this._ViewModel.OCRCodeItemSelected.IsEdited)
                {
                    MessageBoxHub.ShowBasicDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.LicensePlateUnsavedChanges, "");
                }
                else
                    this.Close();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
    }
}
