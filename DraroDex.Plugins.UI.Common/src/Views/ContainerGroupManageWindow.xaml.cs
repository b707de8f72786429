/*
 * Lets the user add, update, remove, save or cancel container groups through a
 * ContainerGroupViewModel. The view model is not bound on construction: Window_Loaded queues
 * InitializeScreen, which dims and disables the body behind a loading indicator, then restores it
 * and sets DataContext. Each button handler acts only while DataContext's exact type is
 * ContainerGroupViewModel, so before binding it just refocuses the name box. Exceptions in the
 * handlers are logged and not rethrown.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;
using Window = System.Windows.Window;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for ContainerGroupManageWindow.xaml
    /// </summary>
    public partial class ContainerGroupManageWindow : Window
    {
        #region Variables
        private ContainerGroupViewModel _ViewModel;
        #endregion
        #region Constructors

        /// <summary>
        /// appType is stored on the view model so btnAdd_Click can pass it back when adding or
        /// copying a group.
        /// </summary>
        public ContainerGroupManageWindow(ContainerGroupViewModel groupViewModel, string appType)
        {
            InitializeComponent();
            txtGroupName.Focus();
            this.Title = DraroDex.Plugins.Logic.Common.Properties.Resources.ManageGroupTitle;
            _ViewModel = groupViewModel;
            _ViewModel.AppType = appType;
        }
        #endregion

        #region Event Hanlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queuing at Loaded priority lets the window finish its layout before the loading
            // overlay is shown.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)(() =>
            {
                InitializeScreen();

            }));
        }

        private void InitializeScreen()
        {
            var ctp = new CancellationTokenSource();
            Task beginTask = Task.Factory.StartNew(new Action(() =>
            {
                // Dispatcher.Invoke blocks until the overlay is visible, so the task and its
                // continuation complete in that order.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    gridBody.Opacity = 0.5;
                    gridBody.IsEnabled = false;
                    SpWaitLoadingBody.Visibility = Visibility.Visible;
                }));
            }), ctp.Token, TaskCreationOptions.None, TaskScheduler.Current);
            // Runs whether beginTask succeeds or faults, so the body is always re-enabled.
            beginTask.ContinueWith((t) => this.Dispatcher.Invoke((Action)(() =>
            {
                gridBody.Opacity = 1;
                gridBody.IsEnabled = true;
                SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                // Setting DataContext here is what lets the button handlers pass their type check.
                if (_ViewModel != null)
                {
                    this.DataContext = _ViewModel;
                }
            })));
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                this.DragMove();
            }
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            /// check data changed
            try
            {

                // With unsaved changes, this method shows the prompt and does not close the window
                // or notify.
                if (_ViewModel.IsChangedData)
                {
                    // ask user for data saving
                    var managewinow = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is ContainerGroupManageWindow);
                    MessageBoxHub.ShowDialog(DraroDex.Plugins.Logic.Common.Properties.Resources.GroupUnsavedChanges, string.Empty, MessageLayoutType.OKCancel, null, true, null, false, managewinow);
                }
                else
                {
                    // close window
                    _ViewModel.NotifyGroupChanged();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() logs the stack trace, while most other handlers here log only
                // ex.Message.
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerGroupViewModel))
                {
                    // The box is cleared only on success, so a rejected name stays in place for
                    // correction.
                    bool isAdded = ((ContainerGroupViewModel)this.DataContext).AddOrCopyContainerGroup(txtGroupName.Text, _ViewModel.AppType);
                    if (isAdded)
                    {
                        txtGroupName.Text = string.Empty;
                    }
                }
                // Focus returns to the name box whether or not the add succeeded or the
                // DataContext check passed.
                txtGroupName.Focus();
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
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerGroupViewModel))
                {
                    // The update changes the group with the typed name and does not take appType.
                    bool isUpdated = ((ContainerGroupViewModel)this.DataContext).UpdateContainerGroup(txtGroupName.Text);
                    if (isUpdated)
                    {
                        // Cleared only when the view model reports the update as done.
                        txtGroupName.Text = string.Empty;
                    }
                }
                txtGroupName.Focus();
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
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerGroupViewModel))
                {
                    ((ContainerGroupViewModel)this.DataContext).RemoveContainerGroup();
                }
                // Refocusing lets the user type the next name right after a removal.
                txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.Message, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Runs before the keystroke reaches the box, so it validates the text as it would be with
        /// that character. Input is blocked when the validator reports isInValid as false.
        /// </summary>
        private void txtGroupName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (_ViewModel != null)
            {
                bool isInValid = false;
                var textBox = (System.Windows.Controls.TextBox)sender;
                // The candidate text replaces the current selection with the typed characters: for
                // "abc" with the caret at 1 selecting 1 character and "X" typed, Remove gives "ac"
                // and Insert gives "aXc".
                _ViewModel.ValidationGroupName(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text), ref isInValid);
                if (!isInValid)
                {
                    e.Handled = true;
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerGroupViewModel))
                {
                    ((ContainerGroupViewModel)this.DataContext).SaveContainerGroup();
                }
                txtGroupName.Focus();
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
                // After CancelChanges, IsChangedData is cleared so ClosePopupButton_Click will not
                // prompt, and IsSelectToUpdateRemove is reset to clear the update and remove
                // selection.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(ContainerGroupViewModel))
                {
                    ((ContainerGroupViewModel)this.DataContext).CancelChanges();
                    ((ContainerGroupViewModel)this.DataContext).IsChangedData = false;
                    ((ContainerGroupViewModel)this.DataContext).IsSelectToUpdateRemove = false;
                }
                txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Utilities.WriteLogException(ex.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
    }
}
