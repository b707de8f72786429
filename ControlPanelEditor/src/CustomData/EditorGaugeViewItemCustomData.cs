/*
 * Gauge custom data for the editor, paired with an EditorColorRangeCustomData that wraps this same
 * instance, so its commands edit the gauge's own ranges.
 */
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;

namespace ControlPanelEditor.CustomData;

public class EditorGaugeViewItemCustomData : GaugeViewItemCustomData
{
    public EditorGaugeViewItemCustomData(IIconLoader iconLoader)
    {
        EditorCustomData = new EditorColorRangeCustomData(this, iconLoader);
    }

    public EditorColorRangeCustomData EditorCustomData { get; }
}
