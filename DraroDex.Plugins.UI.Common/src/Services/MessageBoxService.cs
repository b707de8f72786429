/*
 * Builds message-box windows (MessageBoxView, MessageBoxNewView, MessageBoxV2, MessageBoxUI2) from
 * caller text and shows them modally, returning a dialog result or a MessageConfirmAction. Most
 * public overloads only construct a view and pass it to one of several internal show routines.
 * Those routines differ in which window becomes owner, whether the box is centered on screen or on
 * its owner, and whether they go through the application dispatcher synchronously or
 * asynchronously. Owner choice usually falls from an explicit owner to the active window to
 * MainWindow, while two routines prefer an open FaceRegistrationControl window. The static
 * isShowing flag is shared by all instances and read only by the static ShowDialogAsyncV2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DraroDex.Plugins.Logic.Common;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.IServices;
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.Models.Parameter;
using DraroDex.Plugins.UI.Common.Views;
using DraroDex.Plugins.UI.Common.Views.UserControls;

namespace DraroDex.Plugins.UI.Common.Services
{
    public class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Uses only Title and Message1 from the parameters and always an OkCancel layout; the view
        /// is shown directly with no owner or placement set, so the result is whatever ShowDialog
        /// returns.
        /// </summary>
        public bool? Show(MessageBoxParameters messageBoxParameters)
        {
            var win = new MessageBoxView(messageBoxParameters.Title, messageBoxParameters.Message1, MessageLayoutType.OkCancel);
            return win.ShowDialog();
        }

        /// <summary>
        /// Goes through ShowMessageBoxInternal, which returns false without showing anything unless
        /// the application's window list holds a MessageBoxView.
        /// </summary>
        public bool? Show(KeyValuePair<string, string> errDic, string objName,
                                                   MessageLayoutType layoutType = MessageLayoutType.OkCancel)
        {
            var windowDialog = new MessageBoxView(errDic, objName, layoutType);
            return ShowMessageBoxInternal(windowDialog);
        }

        public bool? Show(string message1, string strTitle, MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, string message3 = null, bool isWarning = false)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);
            return ShowMessageBoxInternal(windowDialog);
        }
        
        /// <summary>
        /// Owner priority is the given owner, else whichever application window is active, else
        /// MainWindow if set; with no match the window stays unowned.
        /// </summary>
        public static bool? ShowDialogInternal(Window window, Window currentWindowOwner = null)
        {
            // A null window is reported as false rather than throwing.
            if (window == null) return false;

            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (currentWindowOwner != null)
            {
                window.Owner = currentWindowOwner;
            }
            else
            {
                var windowOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (windowOwner != null)
                {
                    window.Owner = windowOwner;
                }
                else if (Application.Current.MainWindow != null)
                {
                    window.Owner = Application.Current.MainWindow;
                }
            }

            bool? result = false;
            // Dispatcher.Invoke blocks the caller until the delegate returns, which is when the
            // modal dialog closes, so result holds the dialog's value when it is returned.
            Application.Current.Dispatcher.Invoke(() => { result = window.ShowDialog(); });

            return result;
        }

        /// <summary>
        /// Only the taskbar flag and start location are set on the calling thread; owner selection
        /// and ShowDialog run inside a Background-priority dispatcher operation, and the task
        /// completes when the dialog closes.
        /// </summary>
        public static async Task<bool?> ShowDialogInternalAsync(Window window, Window currentWindowOwner = null)
        {
            if (window == null) return false;

            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Ensure code runs on UI thread
            return await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                try
                {
                    // Set owner
                    if (currentWindowOwner != null && currentWindowOwner.IsLoaded)
                    {
                        window.Owner = currentWindowOwner;
                    }
                    else
                    {
                        // Fallback owners must be loaded and must not be the dialog itself,
                        // because WPF throws when a window is made its own owner or given an owner
                        // that has not been shown; an unloaded explicit owner also falls through
                        // to here.
                        var windowOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                        if (windowOwner != null && windowOwner.IsLoaded && windowOwner != window)
                        {
                            window.Owner = windowOwner;
                        }
                        else if (Application.Current.MainWindow != null &&
                                 Application.Current.MainWindow.IsLoaded &&
                                 Application.Current.MainWindow != window)
                        {
                            window.Owner = Application.Current.MainWindow;
                        }
                    }

                    return window.ShowDialog();
                }
                catch (InvalidOperationException ex)
                {
                    // Owner or ShowDialog failures, such as showing a window that is already
                    // visible or closed, are logged and reported as false instead of faulting the
                    // task.
                    Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
                    return false;
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// The view is not a string, so this call resolves to the static Window overload above.
        /// </summary>
        public async Task<bool?> ShowDialogInternalAsync(string message1, string strTitle,
                                    MessageLayoutType layoutType = MessageLayoutType.OkCancel,
                                    string message2 = null, bool warning = true, string message3 = null,
                                    bool isWarning = false)
        {
            var view = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);
            
            return await ShowDialogInternalAsync(view);
        }

        /// <summary>
        /// Goes through the private ShowDialog, which makes the active window or MainWindow the
        /// owner and centers the box on screen.
        /// </summary>
        public bool? ShowBasicDialog(string message1, string strTitle,
                                           MessageLayoutType layoutType = MessageLayoutType.OkCancel,
                                           string message2 = null, bool warning = true, string message3 = null,
                                           bool isWarning = false)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);
            return ShowDialog(windowDialog);
        }

        /// <summary>
        /// The returned task finishes when the box closes; the dialog's result is discarded.
        /// </summary>
        public Task ShowDialogAsync(string message1, string strTitle,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, string message3 = null,
            bool isWarning = false)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);
            return ShowDialogAsyncInternal(windowDialog);
        }
        /// <summary>
        /// Runs on the dispatcher at its default priority, so it can be awaited from any thread;
        /// when no window is active, Owner is set to MainWindow even if that is null, which leaves
        /// the box unowned.
        /// </summary>
        private async Task ShowDialogAsyncInternal(Window window)
        {
            if (window == null)
            {
                return;
            }
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                var windowOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (windowOwner != null)
                {
                    window.Owner = windowOwner;
                }
                else
                {
                    window.Owner = Application.Current.MainWindow;
                }
                window.ShowInTaskbar = false;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.ShowDialog();
            });
        }

        /// <summary>
        /// The first argument is a MessageBoxView, so this resolves to the static overload below;
        /// unlike the other routines, that one may decline to show the box at all.
        /// </summary>
        public async Task ShowDialogAsyncV2(string message1, string strTitle,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, string message3 = null,
            bool isWarning = false,  Window currentWindowOwner = null)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);

            await ShowDialogAsyncV2(windowDialog, currentWindowOwner);
        }

        public Task ShowMessageBoxAsync(string message1, string strTitle,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, string message3 = null,
            bool isWarning = false, Window currentWindowOwner = null)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);

            return ShowMessageBoxAsyncInternal(windowDialog, currentWindowOwner);
        }

        /// <summary>
        /// Shows at most one such box: it returns without showing when isShowing is set or when any
        /// MessageBoxView is already loaded or visible, and the task then completes normally. The
        /// new dialog is not yet loaded or visible, so it does not block itself, and it is centered
        /// on its owner rather than the screen.
        /// </summary>
        public static async Task ShowDialogAsyncV2(MessageBoxView windowDialog, Window window)
        {
            if (windowDialog == null) return;

            try
            {
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    if (isShowing) return;

                    var windows = Application.Current.Windows.OfType<Window>().ToArray();

                    if (windows.OfType<MessageBoxView>().Any(w => w.IsLoaded || w.IsVisible))
                    {
                        return;
                    }

                    // Set before ShowDialog, so a second call whose dispatcher callback runs
                    // inside this box's nested message loop sees it and returns.
                    isShowing = true;


                    // Pick potential owner with priority: explicit owner, active window, main window
                    var owner = window
                                ?? windows.FirstOrDefault(x => x.IsActive)
                                ?? Application.Current.MainWindow;

                    // Keeps the box from becoming its own owner, which WPF rejects.
                    if (owner != null && owner != windowDialog)
                    {
                        windowDialog.Owner = owner;
                    }

                    windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    windowDialog.ShowDialog();
                });
            }
            catch (Exception ex)
            {
                // Exceptions, including failed Owner assignments, are logged and swallowed, so
                // callers never see a faulted task.
                Utilities.WriteLogException(ex.Message, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Cleared once the dispatcher operation finishes or fails, that is after the box
                // closes.
                isShowing = false;
            }
        }

        /// <summary>
        /// Show messageBoxView
        /// </summary>
        private bool? ShowMessageBoxInternal(Window windowDialog)
        {
            try
            {
                // Returns false with no dialog unless windowDialog is non-null and the
                // application's window list contains a MessageBoxView.
                if (windowDialog == null || Application.Current.Windows.OfType<Window>().Where(w => w is MessageBoxView).FirstOrDefault() is not MessageBoxView) return false;

                // Prefers an open FaceRegistrationControl window as owner, otherwise MainWindow.
                var windowOwner = Application.Current.Windows.OfType<Window>().Where(w => w is Views.UserControls.FaceRegistrationControl).FirstOrDefault();
                if (windowOwner != null)
                {
                    windowDialog.Owner = windowOwner;
                }
                else
                {
                    windowDialog.Owner = Application.Current.MainWindow;
                }
                windowDialog.Focus();
                windowDialog.Activate();
                windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The private ShowDialog sets Owner (active window or MainWindow) and CenterScreen
                // again, so those values replace the ones assigned above.
                this.ShowDialog(windowDialog);
                // A box closed without setting DialogResult leaves it null, so Value throws
                // InvalidOperationException; the catch logs that and returns false, as it does for
                // any other failure.
                return windowDialog.DialogResult.Value;
            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Show messageBoxView
        /// </summary>
        private async Task ShowMessageBoxAsyncInternal(MessageBoxView windowDialog, Window currentWindowOwner = null)
        {
            try
            {
                // Same presence check as ShowMessageBoxInternal; when it fails, the method returns
                // without showing anything.
                if (windowDialog == null ||
                    Application.Current.Windows.OfType<Window>().Where(w => w is MessageBoxView)
                        .FirstOrDefault() is not MessageBoxView) return;

                // Owner priority here is the explicit owner, then a FaceRegistrationControl
                // window, then MainWindow.
                if (currentWindowOwner != null)
                {
                    windowDialog.Owner = currentWindowOwner;
                }
                else
                {
                    var windowOwner = Application.Current.Windows.OfType<Window>().Where(w => w is Views.UserControls.FaceRegistrationControl).FirstOrDefault();
                    if (windowOwner != null)
                    {
                        windowDialog.Owner = windowOwner;
                    }
                    else
                    {
                        windowDialog.Owner = Application.Current.MainWindow;
                    }
                }
                windowDialog.Focus();
                windowDialog.Activate();
                windowDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // ShowDialogAsyncInternal assigns Owner again (active window or MainWindow) and
                // switches to CenterScreen on the dispatcher, replacing the owner and placement
                // chosen here.
                await ShowDialogAsyncInternal(windowDialog);

            }
            catch (Exception exception)
            {
                Utilities.WriteLogException(exception.Message, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Shows synchronously on the calling thread with no dispatcher hop, so it has to be called
        /// from the UI thread; a null window returns false.
        /// </summary>
        private bool? ShowDialog(Window window)
        {
            if (window == null)
            {
                return false;
            }

            var windowOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
            if (windowOwner != null)
            {
                window.Owner = windowOwner;
            }
            else
            {
                window.Owner = Application.Current.MainWindow;
            }

            window.ShowInTaskbar = false;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            return window.ShowDialog();
        }

        /// <summary>
        /// Static, so shared by every MessageBoxService instance; ShowDialogAsyncV2 sets it just
        /// before opening a box and clears it in its finally block.
        /// </summary>
        private static bool isShowing = false;

        /// <summary>
        /// Returns ShowDialogInternal's result directly, so an explicit owner takes priority over
        /// the active window.
        /// </summary>
        public bool? ShowDialog(KeyValuePair<string, string> errDic, string objName,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel, Window currentWindowOwner = null)
        {
            var windowDialog = new MessageBoxView(errDic, objName, layoutType);
            return ShowDialogInternal(windowDialog, currentWindowOwner);
        }

        public bool? ShowDialog(string message1, string strTitle,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, string message3 = null,
            bool isWarning = false, Window currentWindowOwner = null)
        {
            var windowDialog = new MessageBoxView(message1, strTitle, layoutType, message2, warning, message3, isWarning);
            return ShowDialogInternal(windowDialog, currentWindowOwner);
        }

        /// <summary>
        /// The bool returned by ShowDialogInternal is ignored; the outcome is read from the view's
        /// MessageConfirmAction after the dialog closes.
        /// </summary>
        public MessageConfirmAction ShowDialog(string message1, MessageLayoutType layoutType = MessageLayoutType.OkCancel, string btnYesContent = null, Window currentWindowOwner = null)
        {
            try
            {
                var windowDialog = new MessageBoxNewView(message1, layoutType);
                // A null, empty or whitespace label keeps the view's default Yes button text.
                if (!string.IsNullOrWhiteSpace(btnYesContent))
                {
                    windowDialog.BtnYes.Content = btnYesContent;
                }
                
                ShowDialogInternal(windowDialog, currentWindowOwner);
                switch (windowDialog.MessageConfirmAction)
                {
                    case MessageConfirmAction.Yes:
                        return MessageConfirmAction.Yes;
                    case MessageConfirmAction.No:
                        return MessageConfirmAction.No;
                    // Any value other than Yes or No maps to Close.
                    default:
                        return MessageConfirmAction.Close;
                }
            }
            catch
            {
                // Any exception while building or showing the box is swallowed and reported as
                // Close.
                return MessageConfirmAction.Close;
            }
        }

        /// <summary>
        /// Same flow as the single-message overload, but the view is built from a list of Messages.
        /// </summary>
        public MessageConfirmAction ShowDialog(List<Messages> messages, MessageLayoutType layoutType = MessageLayoutType.OkCancel, string btnYesContent = null, Window currentWindowOwner = null)
        {
            try
            {
                var windowDialog = new MessageBoxNewView(messages, layoutType);
                if (!string.IsNullOrWhiteSpace(btnYesContent))
                {
                    windowDialog.BtnYes.Content = btnYesContent;
                }

                ShowDialogInternal(windowDialog, currentWindowOwner);
                switch (windowDialog.MessageConfirmAction)
                {
                    case MessageConfirmAction.Yes:
                        return MessageConfirmAction.Yes;
                    case MessageConfirmAction.No:
                        return MessageConfirmAction.No;
                    default:
                        return MessageConfirmAction.Close;
                }
            }
            catch
            {
                return MessageConfirmAction.Close;
            }
        }

        public void ShowMesV2(string message1, string message2 = null, MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            bool warning = true, bool isWatchlistPermissionMessage = false, SystemType watchlistType = SystemType.ActiveFace)
        {
            var mesBox = new MessageBoxV2(message1, message2, layoutType, warning, isWatchlistPermissionMessage, watchlistType);
            // Shown directly, with no owner or placement applied here and no result returned.
            mesBox.ShowDialog();
        }

        public bool? ShowMesBoxUI2(string message1, string strTitle,
            MessageLayoutType layoutType = MessageLayoutType.OkCancel,
            string message2 = null, bool warning = true, bool isWarning = false)
        {
            var window = new MessageBoxUI2(message1, strTitle, layoutType, message2, warning, isWarning);
            // Uses the private ShowDialog, so the box is owned by the active window or MainWindow
            // and centered on screen.
            return ShowDialog(window);
        }
    }
}
