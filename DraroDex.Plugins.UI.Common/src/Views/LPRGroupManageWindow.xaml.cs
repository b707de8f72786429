/*
 * Runs a dialog for managing LPR groups. On load it dims and disables the body and shows a wait
 * panel, then restores them and binds the view model as DataContext. The button handlers pass the
 * group-name text box to the view model's add/copy, update, remove, save and cancel operations.
 * They clear the text box only when an operation reports success, and they always return focus to
 * it. Keystrokes are filtered through the view model's name validation. Closing is held back by a
 * prompt while the view model reports unsaved changes.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using static DraroDex.Plugins.Logic.Common.Constants;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;
using System.Linq;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// Interaction logic for LPRGroupManageWindow.xaml
    /// </summary>
    public partial class LPRGroupManageWindow : Window
    {
        private LPRGroupViewModel _ViewModel;
        /// <summary>
        /// AppType is stored on the view model here and is later passed to AddOrCopyLPRGroup.
        /// DataContext is not set here, so the buttons do nothing but refocus until the load
        /// continuation binds it.
        /// </summary>
        public LPRGroupManageWindow(LPRGroupViewModel groupViewModel,string appType)
        {
            InitializeComponent();
            this.txtGroupName.Focus();

            this.Title = Logic.Common.Properties.Resources.ManageGroupTitle;

            this._ViewModel = groupViewModel;
            this._ViewModel.AppType = appType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Queues InitializeScreen at Loaded priority instead of running it inside the event
            // handler.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
            (Action)delegate ()
            {
                this.InitializeScreen();
            });
        }

        private void InitializeScreen()
        {
            CancellationTokenSource cts = new CancellationTokenSource();

            // The task only marshals back to the UI thread to show the busy state. The
            // continuation below waits for it to finish.
            Task beginTask = Task.Factory.StartNew(() =>
            {
                this.Dispatcher.Invoke((Action)delegate ()
                {
                    this.gridBody.Opacity = 0.5;
                    this.gridBody.IsEnabled = false;
                    this.SpWaitLoadingBody.Visibility = Visibility.Visible;
                });
            }, cts.Token, TaskCreationOptions.None, TaskScheduler.Current);

            // ContinueWith is given no options, so this runs whether the first task completed,
            // faulted or was cancelled. It clears the busy state and binds the view model.
            beginTask.ContinueWith(t =>
            {
                this.Dispatcher.Invoke((Action)delegate ()
                {
                    this.gridBody.Opacity = 1;
                    this.gridBody.IsEnabled = true;
                    this.SpWaitLoadingBody.Visibility = Visibility.Collapsed;
                    // When the view model is null, DataContext stays unset and every button
                    // handler becomes a no-op apart from refocusing.
                    if (this._ViewModel != null)
                    {
                        this.DataContext = this._ViewModel;
                    }
                });
            });

        }
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a single press starts a drag, so double-clicks on the header do not call
            // DragMove.
            if (e.ClickCount == 1)
                this.DragMove();
        }
        private void ClosePopupButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // With unsaved changes, this handler shows an OK/Cancel prompt and does not close
                // the window itself.
                if (_ViewModel.IsChangedData == true)
                {
                    // The prompt's owner is the first open LPRGroupManageWindow, which is this one
                    // when only one is open.
                    var ownerWindow = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w is LPRGroupManageWindow);
                    MessageBoxHub.ShowDialog(Logic.Common.Properties.Resources.GroupUnsavedChanges, string.Empty, MessageLayoutType.OKAndCancel,null,true, null,false,ownerWindow);
                }
                else
                {
                    // Listeners are notified before the window closes.
                    _ViewModel.NotifyGroupChanged();
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is logged and the window stays open.
                Logic.Common.Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The exact type check means a subclass of LPRGroupViewModel in DataContext would
                // skip the operation.
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRGroupViewModel))
                {
                    var lprViewModel = (LPRGroupViewModel)this.DataContext;
                    // On failure the text is kept so the user can correct it.
                    bool isSuccess = lprViewModel.AddOrCopyLPRGroup(txtGroupName.Text, this._ViewModel.AppType);
                    if (isSuccess)
                    {
                        this.txtGroupName.Text = string.Empty;
                    }
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRGroupViewModel))
                {
                    var lprViewModel = (LPRGroupViewModel)this.DataContext;
                    // The same text box supplies the new name for the selected group, and it is
                    // cleared only on success.
                    bool isSuccess = lprViewModel.UpdateLPRGroup(txtGroupName.Text);
                    if (isSuccess)
                    {
                        this.txtGroupName.Text = string.Empty;
                    }
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRGroupViewModel))
                {
                    var lprViewModel = (LPRGroupViewModel)this.DataContext;
                    // Remove takes no text, so the text box is left unchanged.
                    lprViewModel.RemoveLPRGroup();
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void txtGroupName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (this._ViewModel != null)
            {
                bool isCorrect = false;
                // Validates the text as it would be with the new character added; an invalid
                // result cancels the keystroke. Pasted text does not raise this event and is not
                // checked here.
                var textBox = (TextBox)sender;
                // Example: with text "AB", SelectionStart 1 and SelectionLength 1, typing "C"
                // validates "AC", the text the box would hold after the keystroke.
                this._ViewModel.ValidationGroupName(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text), ref isCorrect);

                // isCorrect starts false, so input is rejected unless ValidationGroupName sets it
                // to true.
                if (isCorrect == false)
                    e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRGroupViewModel))
                {
                    var lprViewModel = (LPRGroupViewModel)this.DataContext;
                    // Unlike add and update, saving leaves the text box unchanged.
                    lprViewModel.SaveLPRGroup();
                }
                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext != null && this.DataContext.GetType() == typeof(LPRGroupViewModel))
                {
                    var lprViewModel = (LPRGroupViewModel)this.DataContext;
                    lprViewModel.CancelChanges();
                    // Resetting the flags after CancelChanges stops the close button from
                    // prompting about unsaved changes. It also clears the update/remove selection
                    // state.
                    lprViewModel.IsChangedData = false;
                    lprViewModel.IsSelectToUpdateRemove = false;
                }

                this.txtGroupName.Focus();
            }
            catch (Exception ex)
            {
                Logic.Common.Utilities.WriteLogException(ex.ToString(), MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
