/*
 * Avalonia user control whose constructor loads its paired XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ControlPanelViewer.Views;

public class ListView : UserControl
{
    public ListView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passing false skips loading, leaving the control without XAML-defined content.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
