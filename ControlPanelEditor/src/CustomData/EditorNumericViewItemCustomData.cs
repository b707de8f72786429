/*
 * Numeric custom data for the editor, paired with an EditorColorRangeCustomData that wraps this
 * same instance, so its commands edit this item's own ranges.
 */
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;

namespace ControlPanelEditor.CustomData;

public class EditorNumericViewItemCustomData : NumericViewItemCustomData
{
    public EditorNumericViewItemCustomData(IIconLoader iconLoader)
    {
        EditorCustomData = new EditorColorRangeCustomData(this, iconLoader);
    }

    public EditorColorRangeCustomData EditorCustomData { get; }
}
