/*
 * A registration window that connects its view model's events to NewRegistrationControl dialogs.
 * Once the window is loaded and its DataContext is an InformationRegistrationViewModel, two
 * handlers are subscribed. One opens the dialog for a detected item. The other opens it for a file
 * name and attaches an insert callback. Releasing the left button on the plus image in the
 * registered-face list calls the view model's OpenDialogWindow.
 */
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Security.Policy;

using DraroDex.Plugins.Logic.Common.ViewModels;
using DraroDex.Plugins.Logic.Common.Models;
using DraroDex.Plugins.UI.Common.Common.Utility;

namespace DraroDex.Plugins.UI.Common.Views.UserControls
{
    /// <summary>
    /// Interaction logic for InformationRegistrationControl.xaml
    /// </summary>
    public partial class InformationRegistrationControl : Window
    {

        #region Constructor and Destructor
        public InformationRegistrationControl()
        {
            this.InitializeComponent();
            // Subscribing in Loaded picks up a DataContext assigned after construction. A view
            // model set after Loaded is not wired, and each further Loaded adds the handlers
            // again.
            this.Loaded += (_, __) => 
            {
                if (this.DataContext is InformationRegistrationViewModel vm)
                {
                    vm.CheckTheFaceAreaEventHandler += OnCheckTheFaceArea;
                    vm.OpenDialogWindowEventHandler += OpenDialogWindow;
                }
            };
            
            
        }

        #endregion

        #region Private Methods

        private void FaceRegisterdListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This is an exact type match, so a subclass of the view model is ignored.
            if (this.DataContext != null && this.DataContext.GetType() == typeof(DraroDex.Plugins.Logic.Common.ViewModels.InformationRegistrationViewModel))
            {
                DraroDex.Plugins.Logic.Common.Models.DetectObject selectedStackPanel = null;

                // Only a release landing directly on an Image counts; a release elsewhere leaves
                // the selection null.
                if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.Image))
                {
                    Image originalSource = (Image)e.OriginalSource;

                    if (originalSource != null)
                    {
                        selectedStackPanel = (DetectObject)originalSource.DataContext;
                    }
                }
                // Only the plus entry opens a dialog here; a release on an ordinary face entry
                // does nothing.
                if (selectedStackPanel != null && selectedStackPanel.IsPlusIcon)
                {
                    ((InformationRegistrationViewModel)this.DataContext).OpenDialogWindow();
                }
            }
        }

        private void OnCheckTheFaceArea(DraroDex.Plugins.Logic.Common.Models.DetectObject item)
        {
            // The dialog is built from the detected item itself, unlike the file-name path below.
            NewRegistrationControl dlg = new NewRegistrationControl(item);
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(dlg);
        }

        private void OpenDialogWindow(string fileName, NewRegistrationViewModel.OnHandleInsertDetectImageEventHandler callBack)
        {
            // The callback is attached to the dialog's view model before the dialog is shown, so
            // inserts raised while it is open reach the caller.
            var dlg = new NewRegistrationControl(fileName);
            ((NewRegistrationViewModel)dlg.DataContext).OnHandleInsertDetectImage += callBack;
            DraroDex.Plugins.UI.Common.Common.Utility.Utilities.ShowDialog(dlg);
        }

        #endregion
    }
}
