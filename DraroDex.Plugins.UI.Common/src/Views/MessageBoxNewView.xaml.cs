/*
 * Builds a message dialog whose body is a set of text rows created in code from plain strings or
 * from Messages objects, shown above either one OK button or a Yes/No pair. Every constructor runs
 * the same steps in order: load the XAML, choose the buttons, add one Label-wrapped TextBlock per
 * message to MessageContent, measure the finished content to set the container's margin, and write
 * the plugin name into the title. The button and close handlers store which one was pressed in
 * MessageConfirmAction and then close the window, so callers read that property after the window
 * has closed.
 */
using DraroDex.Plugins.Logic.Common;
using DraroDex.Plugins.Logic.Common.Models.Class;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static DraroDex.Plugins.Logic.Common.Constants;
using DraroDex.Plugins.Logic.Common.Properties;
using System.Windows.Controls;
using PluginResources = DraroDex.Plugins.Logic.Common.Properties.Resources;

namespace DraroDex.Plugins.UI.Common.Views
{
    /// <summary>
    /// MessageBoxNewView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxNewView : Window
    {
        private const string ForegroundColor = "#e5e5e5";
        /// <summary>
        /// Holds the outcome once the window closes. Only the four click handlers below write it,
        /// so a close that does not go through them leaves the default OK in place.
        /// </summary>
        public MessageConfirmAction MessageConfirmAction { get; set; } = MessageConfirmAction.OK;       
        /// <summary>
        /// The order matters: messages must be added before UpdateMessageContentMargin measures
        /// MessageContent, and the title text written here replaces the one SetTitle stored during
        /// InitializeLayout. A plain string gets the fixed look of the string overload of
        /// CreateMessages.
        /// </summary>
        public MessageBoxNewView(string message, MessageLayoutType layoutType = MessageLayoutType.SingleButton)
        {
            InitializeComponent();
            InitializeLayout(layoutType);
            CreateMessages(message);
            UpdateMessageContentMargin();
            MessageBoxTitle.Text = PluginResources.ExtensionPluginName;
            MessageBoxTitle.FontSize = 16;
            MessageBoxTitle.FontWeight = FontWeights.Bold;
            return;
        }

        /// <summary>
        /// Same steps as the string constructor, but the row takes its margins, font size,
        /// alignment and weight from the Messages object.
        /// </summary>
        public MessageBoxNewView(Messages message, MessageLayoutType layoutType = MessageLayoutType.SingleButton)
        {
            InitializeComponent();
            InitializeLayout(layoutType);
            CreateMessages(message);
            UpdateMessageContentMargin();
            MessageBoxTitle.Text = PluginResources.ExtensionPluginName;
            MessageBoxTitle.FontSize = 16;
            MessageBoxTitle.FontWeight = FontWeights.Bold;
            return;
        }

        /// <summary>
        /// Each string becomes its own row, appended in list order. An empty list adds no rows but
        /// still runs the margin check, and a null list throws NullReferenceException when the
        /// foreach starts.
        /// </summary>
        public MessageBoxNewView(List<string> messages, MessageLayoutType layoutType = MessageLayoutType.SingleButton)
        {
            InitializeComponent();
            InitializeLayout(layoutType);
            foreach (var message in messages)
            {
                CreateMessages(message);
            }
            UpdateMessageContentMargin();
            MessageBoxTitle.Text = PluginResources.ExtensionPluginName;
            MessageBoxTitle.FontSize = 16;
            MessageBoxTitle.FontWeight = FontWeights.Bold;
        }

        /// <summary>
        /// Same as the list constructor above, with each entry styled through the Messages overload
        /// of CreateMessages.
        /// </summary>
        public MessageBoxNewView(List<Messages> messages, MessageLayoutType layoutType = MessageLayoutType.SingleButton)
        {
            InitializeComponent();
            InitializeLayout(layoutType);
            foreach (var message in messages)
            {
                CreateMessages(message);
            }
            UpdateMessageContentMargin();
            MessageBoxTitle.Text = PluginResources.ExtensionPluginName;
            MessageBoxTitle.FontSize = 16;
            MessageBoxTitle.FontWeight = FontWeights.Bold;
        }
        /// <summary>
        /// Measures the content with unbounded space to get its natural height, which does not
        /// depend on how the window is arranged later. When that height stays below the parent's
        /// MaxHeight, the parent gets a negative margin that pulls it 10 units up and 5 units
        /// closer to what follows it. Taller content leaves the parent's margin unchanged.
        /// </summary>
        private void UpdateMessageContentMargin()
        {
            MessageContent.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // For example, content 120 high in a parent with MaxHeight 300 gets the tighter
            // margin, and content 400 high does not. An unset MaxHeight is infinite, so every
            // height passes.
            if (MessageContent.DesiredSize.Height < MessageContentParent.MaxHeight)
            {
                MessageContentParent.Margin = new Thickness(0, -10, 0, -5);
            }
        }
        /// <summary>
        /// Shows OK alone for SingleButton, or Yes and No with the warning icon for DoubleButton.
        /// Any other value leaves the button visibility as it was. SetTitle runs after the switch
        /// and sets the title visible, so the title shows in both layouts.
        /// </summary>
        private void InitializeLayout(MessageLayoutType layoutType)
        {
            switch (layoutType)
            {
                case MessageLayoutType.SingleButton:
                    BtnOK.Visibility = Visibility.Visible;
                    BtnYes.Visibility = Visibility.Collapsed;
                    BtnNo.Visibility = Visibility.Collapsed;
                    InvalidIcon.Visibility = Visibility.Collapsed;
                    MessageBoxTitle.Visibility = Visibility.Collapsed;
                    break;
                case MessageLayoutType.DoubleButton:
                    BtnYes.Visibility = Visibility.Visible;
                    BtnNo.Visibility = Visibility.Visible;
                    BtnOK.Visibility = Visibility.Collapsed;
                    InvalidIcon.Visibility = Visibility.Visible;
                    break;
            }
            StackPannelConfirm.Visibility = Visibility.Collapsed;
            SetTitle(PluginResources.ExtensionPluginName);
            return;
        }

        /// <summary>
        /// Turns one Messages object into a row: a Label whose margin comes from the four padding
        /// values and whose font size comes from the object, holding a centered TextBlock that
        /// trims overflowing text with an ellipsis. Alignment and weight are adjusted before the
        /// text is measured.
        /// </summary>
        private void CreateMessages(Messages messages)//创建弹窗界面
        {
            var converter = new BrushConverter();
            var border = new Label
            {
                Margin = new Thickness(messages.PaddingLeft, messages.PaddingTop, messages.PaddingRight, messages.PaddingBottom),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontSize = messages.FontSize,
                Foreground = (Brush)converter.ConvertFrom(ForegroundColor)
            };
            var textBlock = new TextBlock
            {
                Text = messages.Message,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(20, 0, 20, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,

            };
            // The runtime style forces white text on top of any implicit TextBlock style in the
            // application resources. When no such style exists, the lookup returns null and
            // BasedOn adds nothing. The tooltip text reuses this same style so both look alike.
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, (System.Windows.Media.Brush)System.Windows.Media.Brushes.White));
            style.BasedOn = (Style)Application.Current.Resources[typeof(TextBlock)];
            textBlock.Style = style;

            // Only left and right alignment are handled here. Any other value keeps the centered
            // defaults set above.
            switch (messages.Alignment)
            {
                case MessageAlignment.LeftAlignment:
                    border.HorizontalAlignment = HorizontalAlignment.Left;
                    textBlock.TextAlignment = TextAlignment.Left;
                    break;
                case MessageAlignment.RightAlignment:
                    border.HorizontalAlignment = HorizontalAlignment.Right;
                    textBlock.TextAlignment = TextAlignment.Right;
                    break;
            }
            // An unmatched weight leaves the TextBlock's inherited weight. The weight is set
            // before measuring because heavier text is wider and can push a line past the width
            // limit.
            switch (messages.FontWeight)
            {
                case MessageFontWeight.Thin:
                    textBlock.FontWeight = FontWeights.Thin;
                    break;
                case MessageFontWeight.Normal:
                    textBlock.FontWeight = FontWeights.Normal;
                    break;
                case MessageFontWeight.Semibold:
                    textBlock.FontWeight = FontWeights.SemiBold;
                    break;
                case MessageFontWeight.Bold:
                    textBlock.FontWeight = FontWeights.Bold;
                    break;
            }
            // Measuring with unbounded space gives the width of the text on one line, including
            // the 40 units of horizontal padding. A row wider than 365, say 420, gets a tooltip
            // with the full message and switches to wrapping. A row of 300 stays on one line and
            // gets neither.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (textBlock.DesiredSize.Width > 365)
            {
                TextBlock toolTipTextBlock = new TextBlock { Text = messages.Message };
                toolTipTextBlock.Style = style;
                textBlock.ToolTip = new ToolTip { Content = toolTipTextBlock, };
                textBlock.TextWrapping = TextWrapping.Wrap;
            }
            border.Content = textBlock;
            MessageContent.Children.Add(border);
        }
        /// <summary>
        /// Builds a row from a bare string with fixed settings: zero margin, font size 16 on the
        /// Label, centered text and ellipsis trimming. It does not use the white style that the
        /// Messages overload applies.
        /// </summary>
        private void CreateMessages(string messages)//创建弹窗界面
        {
            var converter = new BrushConverter();
            var border = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                FontSize = 16,
                Foreground = (Brush)converter.ConvertFrom(ForegroundColor),
            };
            var textBlock = new TextBlock
            {
                Text = messages,
                TextAlignment = TextAlignment.Center,
                Padding = new Thickness(20, 0, 20, 0),
                TextTrimming = TextTrimming.CharacterEllipsis,


            };
            // Past 365 units the tooltip is the raw string and wrapping stays off. A long line is
            // therefore cut with an ellipsis where space runs out, and the full text can only be
            // read on hover.
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            if (textBlock.DesiredSize.Width > 365)
            {
                textBlock.ToolTip = messages;
            }
            border.Content = textBlock;
            MessageContent.Children.Add(border);
        }

        /// <summary>
        /// Makes the title visible and replaces its text. The constructors overwrite the title text
        /// after calling this through InitializeLayout, so a caller who wants a different title
        /// must call it after construction.
        /// </summary>
        public void SetTitle(string title)//弹窗名称
        {
            MessageBoxTitle.Visibility = Visibility.Visible;
            MessageBoxTitle.Text = title;
        }

        /// <summary>
        /// These setters only change captions. A button collapsed by the chosen layout stays hidden
        /// whatever its content is.
        /// </summary>
        public void SetOKButtonContent(string content)
        {
            BtnOK.Content = content;
        }

        public void SetYesButtonContent(string content)
        {
            BtnYes.Content = content;
        }

        public void SetNoButtonContent(string content)
        {
            BtnNo.Content = content;
        }

        /// <summary>
        /// Each click handler stores its outcome before closing, so the value is already set when a
        /// caller waiting on the window resumes.
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            MessageConfirmAction = MessageConfirmAction.OK;
            Close();
        }
        private void BtnYes_Click(object sender, RoutedEventArgs e)
        {
            MessageConfirmAction = MessageConfirmAction.Yes;
            Close();
        }
        private void BtnNo_Click(object sender, RoutedEventArgs e)
        {
            MessageConfirmAction = MessageConfirmAction.No;
            Close();
        }

        /// <summary>
        /// The header close button reports Close, which lets callers tell a dismissal apart from an
        /// explicit answer.
        /// </summary>
        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            MessageConfirmAction = MessageConfirmAction.Close;
            Close();
        }

        /// <summary>
        /// Only a single click starts a drag, and only within 45 units of the top of the element
        /// that raised the event. Double clicks and clicks lower in that element are ignored.
        /// </summary>
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                double height = e.GetPosition(sender as IInputElement).Y;
                if (height < 45) { DragMove(); }
            }
        }

        private void CheckBoxConfirm_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void CheckBoxConfirm_Unchecked(object sender, RoutedEventArgs e)
        {

        }
    }
}
