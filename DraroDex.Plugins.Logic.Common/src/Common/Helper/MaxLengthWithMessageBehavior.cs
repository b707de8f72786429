/*
 * Limits a TextBox to the maximum length given by TextBoxHelper and shows a message when input
 * would exceed it. Typed text is checked in PreviewTextInput, and pasting is checked through a
 * preview handler for executed commands. When the result would be too long, the behavior writes
 * the cut-down text itself, moves the caret to the end and marks the event handled so the default
 * insertion does not also run. A maximum length of zero or less turns the check off.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DraroDex.Plugins.Logic.Common.Common.Utitlity;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    /// <summary>
    /// TextBox の最大文字数を超える入力を切り捨て、
    /// メッセージを表示する Behavior。
    /// </summary>
    public class MaxLengthWithMessageBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += OnPreviewTextInput;
            CommandManager.AddPreviewExecutedHandler(AssociatedObject, OnPreviewExecuted);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextInput      -= OnPreviewTextInput;
            CommandManager.RemovePreviewExecutedHandler(AssociatedObject, OnPreviewExecuted);
            base.OnDetaching();
        }

        /// <summary>
        /// True only while the input handler rewrites Text; any PreviewTextInput raised in that
        /// window returns early.
        /// </summary>
        private bool _suppressInput = false;
        private async void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = AssociatedObject;
            if (tb == null) return;

            var maxLength = TextBoxHelper.GetMaxLength(tb);
            if (maxLength <= 0 || _suppressInput) return;

            // IME 変換中の一時入力をスキップ
            if (!string.IsNullOrEmpty(e.TextComposition.CompositionText) ||
                string.IsNullOrEmpty(e.Text))
                return;

            // 挿入後の候補文字列を作成
            string newText = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
            // Example: maxLength 5, text "abcd" with the caret at 4 and typing "ef" gives
            // "abcdef", which is trimmed to "abcde" with the caret at 5. Typing only "e" gives
            // length 5, which is not too long, so the normal insertion runs.
            if (newText.Length > maxLength)
            {
                // 再帰防止
                _suppressInput = true;  // フラグ立て

                // メッセージ表示
                ShowMessage(maxLength);

                // 最大長で切り捨て
                tb.Text = newText.Substring(0, maxLength);
                // The caret goes to the end because replacing Text would otherwise reset its
                // position.
                tb.CaretIndex = tb.Text.Length;

                _suppressInput = false; // フラグ戻す
                e.Handled = true;       // 入力をキャンセル
                return;
            }
        }

        /// <summary>
        /// コピー＆ペーストの場合も同様に処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A selection is taken out of the length count, since the pasted text replaces it.
            var maxLength = TextBoxHelper.GetMaxLength(AssociatedObject);
            if (maxLength <= 0)
                return;

            // Only Paste is checked; every other command runs unchanged.
            if (e.Command == ApplicationCommands.Paste)
            {
                var tb = AssociatedObject;
                // When the clipboard holds no text, GetText returns an empty string and the length
                // check just measures the current text without the selection.
                var pasteText = Clipboard.GetText() ?? "";
                var newText = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, pasteText);

                // A paste that fits is left to the TextBox's default paste handling.
                if (newText.Length > maxLength)
                {
                    // 再帰防止は不要（手動更新のみ）
                    tb.Text = newText.Substring(0, maxLength);
                    tb.CaretIndex = tb.Text.Length;

                    ShowMessage(maxLength);

                    // デフォルトの貼り付け処理はキャンセル
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// A common message from TextBoxHelper is used only when it is enabled and not empty. It is
        /// then treated as a format string whose {0} is the field name and {1} is the maximum
        /// length. Otherwise the resource message is formatted with the same two values.
        /// </summary>
        private void ShowMessage(int maxLength)
        {
            var fieldName = TextBoxHelper.GetFieldName(AssociatedObject);
            var msgTitle  = TextBoxHelper.GetMessageTitle(AssociatedObject);
            var useCommon = TextBoxHelper.GetUseCommonMessage(AssociatedObject);
            var content   = TextBoxHelper.GetMessageContent(AssociatedObject);

            string message;
            if (useCommon && !string.IsNullOrEmpty(content))
                message = content;
            else
                message = string.Format(
                    DraroDex.Plugins.Logic.Common.Properties.Resources.ValidateExceedLengthMessage1,
                    fieldName, maxLength);

            // The returned value is not awaited here, so the calling handler carries on without
            // waiting for the box to close.
            MessageBoxHub.ShowMessageBoxAsync(
              useCommon ? string.Format(message, fieldName, maxLength) : message,
              msgTitle,
              Constants.MessageLayoutType.OKLayout);
        }
    }
}
