/*
 * Loads the control's XAML on construction, then finds the Grid named TitleContainer and stores it
 * for internal use.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ControlPanel.Common;

public class ItemViewControl : UserControl
{
    /// <summary>
    /// Stays null if the control has no name scope.
    /// </summary>
    internal Grid TitleContainer;

    public ItemViewControl()
    {
        InitializeComponent();
    }

#pragma warning disable CA1822
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }
        TitleContainer =
            this.FindNameScope()?.Find<Grid>("TitleContainer");
    }
}
