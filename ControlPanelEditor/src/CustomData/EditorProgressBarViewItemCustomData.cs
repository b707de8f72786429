/*
 * Progress bar custom data for the editor, paired with an EditorColorRangeCustomData that wraps
 * this same instance, so its commands edit the bar's own ranges.
 */
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;

namespace ControlPanelEditor.CustomData;

public class EditorProgressBarViewItemCustomData : ProgressBarViewItemCustomData
{
    public EditorProgressBarViewItemCustomData(IIconLoader iconLoader)
    {
        EditorCustomData = new EditorColorRangeCustomData(this, iconLoader);
    }

    public EditorColorRangeCustomData EditorCustomData { get; }
}
