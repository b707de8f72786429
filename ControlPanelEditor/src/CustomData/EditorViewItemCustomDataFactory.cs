/*
 * Creates the editor variants of each custom data type, passing along the icon loader and the host
 * app given at construction; only buttons receive the host app. Either one may be null. The
 * created objects then skip loading icons, and a button cannot select an icon.
 */
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Interface;
using ControlPanelEditorIntegration.Interface;

namespace ControlPanelEditor.CustomData;

public class EditorViewItemCustomDataFactory : IViewItemCustomDataFactory
{
    private readonly IIconLoader? _iconLoader;
    private readonly IExternalApp? _externalApp;

    public EditorViewItemCustomDataFactory(IIconLoader? iconLoader, IExternalApp? externalApp)
    {
        _iconLoader = iconLoader;
        _externalApp = externalApp;
    }

    public ButtonViewItemCustomData CreateButtonCustomData()
    {
        // The button is the only type that needs the host, for its icon dialog.
        return new EditorButtonViewItemCustomData(_iconLoader, _externalApp);
    }

    public NumericViewItemCustomData CreateNumericCustomData()
    {
        return new EditorNumericViewItemCustomData(_iconLoader);
    }

    public GaugeViewItemCustomData CreateGaugeCustomData()
    {
        return new EditorGaugeViewItemCustomData(_iconLoader);
    }

    public ProgressBarViewItemCustomData CreateProgressBarCustomData()
    {
        return new EditorProgressBarViewItemCustomData(_iconLoader);
    }
}
