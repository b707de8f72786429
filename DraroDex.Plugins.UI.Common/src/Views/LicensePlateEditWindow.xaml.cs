/*
 * Hosts a LicensePlateEditControl bound to the same list view model in a draggable window. The
 * constructor marks the view model as a new registration or not, enables feature items, binds it
 * as DataContext, and moves the photo and drag areas up when the owner section is hidden. The
 * close button prompts instead of closing while the selected plate is edited.
 */
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DraroDex.Plugins.UI.Common.Common.Utility;
using DraroDex.Plugins.UI.Common.Views.UserControls;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using System.Windows.Media.Effects;

namespace DraroDex.Plugins.UI.Common.Views
{
    public partial class LicensePlateEditWindow : Window
    {
        private LicensePlateListViewModel _ViewModel;
        private Rotation _CurrenRotation;

        /// <summary>
        /// isNewRegistration defaults to false, so callers editing an existing plate can omit it.
        /// </summary>
        public LicensePlateEditWindow(LicensePlateListViewModel viewModel, bool isNewRegistration = false)
        {
            InitializeComponent();

            this._ViewModel = viewModel;
            viewModel.IsNewRegistration = isNewRegistration;
            viewModel.IsEnableFeatureItem = true;
            this.DataContext = this._ViewModel;

            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform());
            transformGroup.Children.Add(new TranslateTransform());

            var templateLPREdit = new LicensePlateEditControl(viewModel, true);
            // With the owner section hidden, the photo border gets a top margin of 20, and the
            // drag border gets a top margin of 40 and a height of 310.
            if (!viewModel.IsVisibleOwner)
            {
                templateLPREdit.bdPhoto.Margin = new Thickness(0, 20, 0, 0);
                templateLPREdit.borderDrag.Margin = new Thickness(0, 40, 0, 0);
                templateLPREdit.borderDrag.Height = 310;
            }
            bdBody.Child = templateLPREdit;
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null LicensePlateItemSelected throws here, and the exception is caught and
                // logged, so the window stays open.
                if (this._ViewModel.LicensePlateItemSelected.IsEdited)
                {
                    // This prompt has no owner window, unlike the group dialog's prompt, and this
                    // handler does not close the window.
                    MessageBoxHub.ShowDialog(Logic.Common.Properties.Resources.LicensePlateUnsavedChanges, string.Empty, MessageLayoutType.OKAndCancel, null, true, null, false, null);
                }
                else
                {
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                Common.Utility.Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a single press starts a drag, so double-clicks on the header do not call
            // DragMove.
            if (e.ClickCount == 1)
                this.DragMove();
        }
    }
}
