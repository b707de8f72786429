/*
 * Code-behind for the empty tile's user control; the constructor only loads its Avalonia markup.
 */
using Avalonia.Controls;

namespace ControlPanel.Common.Controls;

public partial class EmptyTileViewControl : UserControl
{
    public EmptyTileViewControl()
    {
        InitializeComponent();
    }
}
