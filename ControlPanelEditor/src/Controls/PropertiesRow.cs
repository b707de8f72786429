/*
 * A content control that adds a Header string styled property alongside its content.
 */
using Avalonia;
using Avalonia.Controls;

namespace ControlPanelEditor.Controls
{
    public class PropertiesRow : ContentControl
    {
        /// <summary>
        /// Defaults to an empty string, so an unset Header is never null.
        /// </summary>
        public static readonly StyledProperty<string> HeaderProperty =
            AvaloniaProperty.Register<PropertiesRow, string>(nameof(Header), string.Empty);

        public string Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
    }
}
