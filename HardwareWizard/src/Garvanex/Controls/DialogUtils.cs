/*
 * Builds and shows WinForms dialogs. CreateDialog wraps a view in a sizable Form, Show places a
 * form centred over an owner, and the message helpers route to MessageDialog with fixed buttons,
 * icons and default buttons. DialogOptions carries a window's taskbar, position, state and owner
 * settings. DialogResultEx wraps a DialogResult with implicit conversions both ways, so callers
 * can assign it to or compare it with a plain DialogResult.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Garvanex.Controls
{
    /// <summary>
    /// Settings are fixed once in the constructor; the setters are private.
    /// </summary>
    public class DialogOptions
    {
        public DialogOptions(bool showInTaskbar, FormStartPosition startPosition, FormWindowState windowState, IWin32Window owner)
        {
            ShowInTaskbar = showInTaskbar;
            StartPosition = startPosition;
            WindowState = windowState;
            Owner = owner;
        }

        public bool ShowInTaskbar { get; private set; }

        public FormStartPosition StartPosition { get; private set; }

        public FormWindowState WindowState { get; private set; }

        public IWin32Window Owner { get; private set; }
    }

    /// <summary>
    /// The answer of a message box; compares with <see cref="DialogResult"/>.
    /// </summary>
    public struct DialogResultEx : IEquatable<DialogResultEx>
    {
        public DialogResultEx(DialogResult result)
        {
            Result = result;
        }

        public DialogResult Result { get; }

        public static implicit operator DialogResult(DialogResultEx value) => value.Result;

        public static implicit operator DialogResultEx(DialogResult value) => new DialogResultEx(value);

        public static bool operator ==(DialogResultEx left, DialogResult right) => left.Result == right;

        public static bool operator !=(DialogResultEx left, DialogResult right) => left.Result != right;

        public bool Equals(DialogResultEx other) => Result == other.Result;

        /// <summary>
        /// Equal to another DialogResultEx or to a boxed DialogResult holding the same value,
        /// matching the == operator against DialogResult.
        /// </summary>
        public override bool Equals(object obj) => obj is DialogResultEx other && Equals(other) || obj is DialogResult result && Result == result;

        /// <summary>
        /// The hash is the enum's integer value, so equal results hash alike.
        /// </summary>
        public override int GetHashCode() => (int)Result;

        public override string ToString() => Result.ToString();
    }

    /// <summary>
    /// Dialogs of the application. Message boxes close by themselves, answering Cancel, when their
    /// cancellation token is cancelled.
    /// </summary>
    public static class DialogUtils
    {
        /// <summary>
        /// A window around the view, sized to it.
        /// </summary>
        public static Form CreateDialog(Control view, DialogOptions options)
        {
            // The client area starts at the view's size, and AutoScaleMode None keeps it from
            // being rescaled. The minimise box appears only for taskbar windows, and the icon only
            // when a default dialog icon exists.
            var form = new Form
            {
                Text = view.Text,
                AutoScaleMode = AutoScaleMode.None,
                StartPosition = options.StartPosition,
                WindowState = options.WindowState,
                ShowInTaskbar = options.ShowInTaskbar,
                FormBorderStyle = FormBorderStyle.Sizable,
                MinimizeBox = options.ShowInTaskbar,
                Icon = UiGlobals.DefaultDialogIcon,
                ShowIcon = UiGlobals.DefaultDialogIcon != null,
                ClientSize = view.Size
            };

            if (!view.MinimumSize.IsEmpty)
            {
                // MinimumSize applies to the whole window, so the frame (Size minus ClientSize) is
                // added to the view's minimum; e.g. a 400×300 view minimum with a 16×39 frame
                // gives 416×339.
                form.MinimumSize = view.MinimumSize + (form.Size - form.ClientSize);
            }

            // Only a Form becomes the owner; any other IWin32Window is ignored here.
            if (options.Owner is Form owner)
            {
                form.Owner = owner;
            }

            // Fill keeps the view sized to the form's client area when the form is resized.
            view.Dock = DockStyle.Fill;
            form.Controls.Add(view);

            return form;
        }

        public static Form CreateDialog(Control view)
        {
            // Defaults: not in the taskbar, centred on the parent, normal state, owned by the
            // active form if there is one.
            return CreateDialog(view, new DialogOptions(false, FormStartPosition.CenterParent, FormWindowState.Normal, Form.ActiveForm));
        }

        /// <summary>
        /// Shows the window without waiting for it, over the active window.
        /// </summary>
        public static void Show(Form form)
        {
            // The owner is taken in order from the form's own Owner, the active form, then the
            // first open form; it stays null when none exist.
            var owner = form.Owner ?? Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
            // Skips owning when the form found is the form itself, e.g. when it is already the
            // active form.
            if (owner != null && owner != form)
            {
                form.StartPosition = FormStartPosition.Manual;
                // Centres on the owner with integer division; e.g. an owner at (100,50) sized
                // 800×600 and a 400×200 form gives location (300,250).
                form.Location = new Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
                form.Show(owner);
            }
            else
            {
                form.Show();
            }
        }

        public static void ShowWarning(string text, string description, string caption)
        {
            // With no token the warning stays open until the user closes it.
            MessageDialog.Show(caption, text, description, MessageDialog.Buttons(MessageBoxButtons.OK), MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, CancellationToken.None);
        }

        /// <summary>
        /// Yes or No; Cancel when the token closed the dialog.
        /// </summary>
        public static DialogResult ShowConfirmation(string question, string info, string caption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The default button is No (Button2).
            return MessageDialog.Show(caption, question, info, MessageDialog.Buttons(MessageBoxButtons.YesNo), MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, cancellationToken);
        }

        public static DialogResultEx ShowMessageBox(string caption, string text, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None,
            MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, CancellationToken cancellationToken = default(CancellationToken))
        {
            // No description is passed, so only the caption and text are given.
            return MessageDialog.Show(caption, text, null, MessageDialog.Buttons(buttons), icon, defaultButton, cancellationToken);
        }

        /// <summary>
        /// Abort ends the application, Ignore goes on.
        /// </summary>
        public static DialogResult ShowExceptionDialog(Exception exception, IWin32Window owner)
        {
            // The exception message is the main text and the full exception string the
            // description; Ignore (Button2) is the default button.
            return MessageDialog.Show(Properties.Resources.Dialog_Caption_Error, exception.Message, exception.ToString(),
                new[] { DialogResult.Abort, DialogResult.Ignore }, MessageBoxIcon.Error, MessageBoxDefaultButton.Button2, CancellationToken.None, owner);
        }
    }
}
