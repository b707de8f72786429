/*
 * Avalonia user control code-behind whose constructor only builds the paired XAML layout.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using Avalonia.Input;


namespace ControlPanelEditor.Views;

public partial class PropertiesView : UserControl
{
    public PropertiesView()
    {
        InitializeComponent();
    }
}
