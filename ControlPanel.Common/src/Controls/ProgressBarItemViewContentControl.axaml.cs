/*
 * Pairs an Avalonia user control, whose layout comes from its markup, with a data object that
 * wraps a list view item and exposes that item's first entry.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using ControlPanel.Common.Converters;
using ControlPanel.Common.Items;
using ControlPanel.Common.ViewItems;

namespace ControlPanel.Common.Controls;

public partial class ProgressBarItemViewContentControl : UserControl
{
    public ProgressBarItemViewContentControl()
    {
        InitializeComponent();
    }
}

public class ProgressBarItemViewControlData : ItemViewControlData
{
    public ProgressBarItemViewControlData(ListViewItem viewItem)
    {
        ViewItem = viewItem;
    }

    public ListViewItem ViewItem { get; set; }

    /// <summary>
    /// Evaluated on each read, so it reflects the current ViewItem and its first entry rather than
    /// a value captured at construction.
    /// </summary>
    public ControlPanelItemBase Item => ViewItem.Items[0];
}
