/*
 * Turns clipboard text into view item settings, returning null for text that is not a JSON object
 * or that fails to deserialize.
 */
using ControlPanel.Common.Serialization;
using Newtonsoft.Json;

namespace ControlPanelEditor.Helpers;

public static class ClipboardHelper
{
    public static ViewItemSettingsBase? TryDeserializeViewItemSettings(string? text)
    {
        // The leading-brace check skips the deserializer for ordinary text.
        if (text is null || string.IsNullOrWhiteSpace(text) || !text.TrimStart().StartsWith("{"))
            return null;

        try
        {
            return JsonConvert.DeserializeObject<ViewItemSettingsBase>(text);
        }
        catch
        {
            return null;
        }
    }
}
