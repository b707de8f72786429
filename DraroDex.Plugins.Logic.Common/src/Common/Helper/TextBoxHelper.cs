/*
 * Attached properties that store per-element settings for other code to read: a field name, a
 * maximum length, a message title and content, and a flag for a common message. None of them has a
 * change callback, so setting one only stores the value. The defaults are an empty string, 0 and
 * true.
 */
using System.Windows;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public static class TextBoxHelper
    {
        /// <summary>
        /// Each Set and Get pair follows the attached-property pattern, so XAML can set these as
        /// TextBoxHelper properties on any DependencyObject.
        /// </summary>
        public static readonly DependencyProperty FieldNameProperty =
            DependencyProperty.RegisterAttached("FieldName", typeof(string), typeof(TextBoxHelper),
            new PropertyMetadata(string.Empty));
        public static void SetFieldName(DependencyObject obj, string value) => obj.SetValue(FieldNameProperty, value);
        public static string GetFieldName(DependencyObject obj) => (string)obj.GetValue(FieldNameProperty);

        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.RegisterAttached("MaxLength", typeof(int), typeof(TextBoxHelper),
            new PropertyMetadata(0));
        public static void SetMaxLength(DependencyObject obj, int value) => obj.SetValue(MaxLengthProperty, value);
        public static int GetMaxLength(DependencyObject obj) => (int)obj.GetValue(MaxLengthProperty);


        public static readonly DependencyProperty MessageTitleProperty =
            DependencyProperty.RegisterAttached("MessageTitle", typeof(string), typeof(TextBoxHelper),
            new PropertyMetadata(string.Empty));
        public static void SetMessageTitle(DependencyObject obj, string value) => obj.SetValue(MessageTitleProperty, value);
        public static string GetMessageTitle(DependencyObject obj) => (string)obj.GetValue(MessageTitleProperty);

        public static readonly DependencyProperty UseCommonMessageProperty =
            DependencyProperty.RegisterAttached("UseCommonMessage", typeof(bool), typeof(TextBoxHelper),
            new PropertyMetadata(true));
        public static void SetUseCommonMessage(DependencyObject obj, bool value) => obj.SetValue(UseCommonMessageProperty, value);
        public static bool GetUseCommonMessage(DependencyObject obj) => (bool)obj.GetValue(UseCommonMessageProperty);

        public static readonly DependencyProperty MessageContentProperty =
            DependencyProperty.RegisterAttached("MessageContent", typeof(string), typeof(TextBoxHelper),
            new PropertyMetadata(string.Empty));
        public static void SetMessageContent(DependencyObject obj, string value) => obj.SetValue(MessageContentProperty, value);
        public static string GetMessageContent(DependencyObject obj) => (string)obj.GetValue(MessageContentProperty);
    }
}
