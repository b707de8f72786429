/*
 * Manages OCR groups in a window that binds its view model only after a loading overlay has been
 * shown and cleared. Loading is deferred to the dispatcher, then runs as a task and its
 * continuation, each marshalled to the UI thread. Until that binding happens, the button handlers
 * do nothing but refocus the name box, because each checks that DataContext is an
 * OCRGroupViewModel. Add and Update pass the text in the name box to the view model and clear the
 * box on success. Typed input is checked against the text the box would hold after the keystroke.
 * Closing is refused while the view model reports changed data.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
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
    /// Interaction logic for OCRGroupManageWindow.xaml
    /// </summary>
    public partial class OCRGroupManageWindow : Window
    {
        /// <summary>
        /// Stored at construction; DataContext receives it only in InitializeScreen's continuation.
        /// </summary>
        OCRGroupViewModel _ViewModel;
        public OCRGroupManageWindow(OCRGroupViewModel groupViewModel, string appType)
        {
            InitializeComponent();
            this.txtGroupName.Focus();
            Title = DraroDex.Plugins.Logic.Common.Properties.Resources.ManageGroupTitle;
            _ViewModel = groupViewModel;
            _ViewModel.AppType = appType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued at Loaded priority so InitializeScreen runs after the window's own loading
            // work already in the dispatcher queue.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                this.InitializeScreen();
            }));
        }

        private void InitializeScreen()
        {
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The first step only dims and disables the body and shows the spinner, marshalled
            // through Dispatcher.Invoke because the task may run off the UI thread.
            var beginTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gridBody.Opacity = 0.5;
                    gridBody.IsEnabled = false;
                    SpWaitLoadingBody.Visibility = Visibility.Visible;
                }));
            }, cancellationTokenSource.Token, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Current);

            // ContinueWith without options runs whether or not the first task faulted, so the
            // overlay is always cleared before the view model is bound.
            beginTask.ContinueWith(t =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    gridBody.Opacity = 1;
                    gridBody.IsEnabled = true;
                    SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    if (_ViewModel != null)
                    {
                        this.DataContext = _ViewModel;
                    }
                }));
            });
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                DragMove();
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog's owner is the first open OCRGroupManageWindow in the application,
                // which need not be this instance if several are open.
                if (_ViewModel.IsChangedData)
                {
                    Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is OCRGroupManageWindow);
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.GroupUnsavedChanges, string.Empty, currentWindowOwner: owner);
                }
                else
                {
                    // Groups are announced as changed only on this path, just before closing.
                    _ViewModel.NotifyGroupChanged();
                    this.Close();
                }              
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(OCRGroupViewModel))
                {
                    // The box is cleared only when the view model reports success, so a rejected
                    // name stays for correction; focus returns in both cases.
                    bool result = ((OCRGroupViewModel)this.DataContext).AddOrCopyOCRGroup(this.txtGroupName.Text, _ViewModel.AppType);
                    if (result)
                    {
                        this.txtGroupName.Text = string.Empty;
                    }
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(OCRGroupViewModel))
                {
                    // Same rule for renaming the selected group: cleared on success, kept on
                    // failure.
                    bool result = ((OCRGroupViewModel)this.DataContext).UpdateOCRGroup(this.txtGroupName.Text);
                    if (result)
                    {
                        this.txtGroupName.Text = string.Empty;
                    }
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removal acts on the view model's current selection and does not read the text
                // box.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(OCRGroupViewModel))
                {
                    ((OCRGroupViewModel)this.DataContext).RemoveOCRGroup();
                }

                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void txtGroupName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // With no view model, all typed input passes unchecked.
            if (this._ViewModel != null)
            {
                var isSpecialChars = false;
                // The input is blocked unless validation sets the flag to true. The text checked
                // is the box content as it would be with the typed character added.
                var textBox = (TextBox)sender;
                // Example: with "AB" in the box, the caret at 1 and nothing selected, typing "x"
                // checks "AxB"; with "B" selected (start 1, length 1), typing "x" checks "Ax".
                this._ViewModel.ValidationGroupName(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text), ref isSpecialChars);

                if (isSpecialChars == false)
                    e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(OCRGroupViewModel))
                {
                    ((OCRGroupViewModel)this.DataContext).SaveOCRGroup();
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // After rolling back, the changed flag is cleared so the close button no longer
                // blocks, and the update/remove selection state is reset.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(OCRGroupViewModel))
                {
                    ((OCRGroupViewModel)this.DataContext).CancelChanges();
                    ((OCRGroupViewModel)this.DataContext).IsChangedData = false;
                    ((OCRGroupViewModel) this.DataContext).IsSelectToUpdateRemove = false;
                }

                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
