using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Garvanex.Controls
{
    /// <summary>
    /// The message box of <see cref="DialogUtils"/>: a text, an optional description under it and
    /// a row of answer buttons.
    /// </summary>
    internal sealed class MessageDialog : Form
    {
        /// <summary>
        /// The width of every label, and so of the text column.
        /// </summary>
        private const int TextWidth = 420;

        private MessageDialog(string caption, string text, string description, DialogResult[] buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Text = caption ?? "";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoScaleMode = AutoScaleMode.None;
            Font = SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont;

            int left = 16;
            var image = GetIcon(icon);
            if (image != null)
            {
                Controls.Add(new PictureBox { Image = image.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(16, 16) });
                // The text starts right of the icon; a 32-pixel icon gives 60.
                left = 16 + image.Width + 12;
            }

            int top = 16;
            var textLabel = AddLabel(text, new Font(Font, FontStyle.Bold), left, top);
            top = textLabel.Bottom + 8;
            if (!string.IsNullOrEmpty(description))
            {
                var descriptionLabel = AddLabel(description, Font, left, top);
                top = descriptionLabel.Bottom + 8;
            }

            // Buttons go 16 below the lower of text and icon. Text ending at 40 gives 48, a
            // 32-pixel icon gives 56, so top is 64.
            top = Math.Max(top, 16 + (image?.Height ?? 0) + 8) + 8;
            // Wide enough for the text column or all buttons at 96 each. Three buttons need 304;
            // text with no icon needs 452.
            int width = Math.Max(left + TextWidth + 16, buttons.Length * 96 + 16);
            int x = width - 16;
            // Laid out right to left, so the last answer is rightmost. Each step of 96 is an
            // 88-pixel button plus an 8-pixel gap.
            for (int index = buttons.Length - 1; index >= 0; index--)
            {
                var button = new Button
                {
                    Text = buttons[index].ToString(),
                    DialogResult = buttons[index],
                    Size = new Size(88, 28),
                    Location = new Point(x - 88, top),
                    TabIndex = index
                };
                x -= 96;
                Controls.Add(button);
                // MessageBoxDefaultButton values step by 256, so Button2 gives index 1. An index
                // past the end leaves no default.
                if (index == (int)defaultButton / 256)
                {
                    AcceptButton = button;
                    ActiveControl = button;
                }

                // Escape takes the last match in the loop. With Yes, No and Cancel that is No,
                // because No is reached after Cancel.
                if (buttons[index] == DialogResult.Cancel || buttons[index] == DialogResult.No || buttons.Length == 1)
                {
                    CancelButton = button;
                }
            }

            // The button row plus a bottom margin of 16.
            ClientSize = new Size(width, top + 28 + 16);
        }

        /// <summary>
        /// Unknown values give OK alone.
        /// </summary>
        public static DialogResult[] Buttons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// Shows the dialog over the active window until answered; Cancel when the token closes it
        /// first, or was cancelled already.
        /// </summary>
        public static DialogResult Show(string caption, string text, string description, DialogResult[] buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, CancellationToken cancellationToken, IWin32Window owner = null)
        {
            // An already cancelled token shows no window.
            if (cancellationToken.IsCancellationRequested)
            {
                return DialogResult.Cancel;
            }

            using (var dialog = new MessageDialog(caption, text, description, buttons, icon, defaultButton))
            {
                owner = owner ?? Form.ActiveForm;
                if (owner == null)
                {
                    // With no owner, CenterParent has nothing to centre on.
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                }

                var registration = default(CancellationTokenRegistration);
                // Registered on Shown, so the callback never runs before the handle exists.
                // BeginInvoke moves the close onto the dialog's thread. Setting DialogResult
                // closes a modal form.
                dialog.Shown += (s, e) => registration = cancellationToken.Register(() =>
                {
                    // The token may fire while the dialog is closing.
                    if (dialog.IsHandleCreated && !dialog.IsDisposed)
                    {
                        dialog.BeginInvoke(new Action(() => dialog.DialogResult = DialogResult.Cancel));
                    }
                });
                try
                {
                    var result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();

                    // None never reaches callers; it reads as Cancel.
                    return result == DialogResult.None ? DialogResult.Cancel : result;
                }
                finally
                {
                    // Also runs when Shown never happened; disposing a default registration does
                    // nothing.
                    registration.Dispose();
                }
            }
        }

        private Label AddLabel(string text, Font font, int left, int top)
        {
            // Measured with word wrap at TextWidth, so long text grows the label downward. Null
            // text shows empty.
            var size = TextRenderer.MeasureText(text ?? "", font, new Size(TextWidth, 0), TextFormatFlags.WordBreak);
            var label = new Label
            {
                Text = text ?? "",
                Font = font,
                AutoSize = false,
                Location = new Point(left, top),
                Size = new Size(TextWidth, size.Height + 4)
            };
            Controls.Add(label);

            return label;
        }

        private static Icon GetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                default:
                    // None and any other value show no icon.
                    return null;
            }
        }
    }
}
