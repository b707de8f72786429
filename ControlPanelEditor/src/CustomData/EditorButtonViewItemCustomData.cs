/*
 * Adds editor actions to button custom data for choosing and clearing the button icon.
 * SelectButtonIcon passes the current icon to the host's icon dialog and stores the result only
 * when the dialog reports success. RemoveButtonIconCommand clears the icon and is enabled only
 * while ButtonIcon is non-empty.
 */
using Avalonia.Controls;
using Avalonia.Media;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Interface;
using ControlPanelEditorIntegration.Interface;
using ReactiveUI;
using System.Reactive;

namespace ControlPanelEditor.CustomData;

public class EditorButtonViewItemCustomData : ButtonViewItemCustomData
{
    private readonly IExternalApp _externalApp;

    public EditorButtonViewItemCustomData(IIconLoader iconLoader, IExternalApp externalApp)
    {
        IconLoader = iconLoader;
        _externalApp = externalApp;

        // The factory may pass a null loader, and then TrashBinIcon stays null.
        if (iconLoader is not null)
            TrashBinIcon = iconLoader.LoadIcon("_42").ConvertToAvaloniaImage();

        // WhenAnyValue re-evaluates on every ButtonIcon change, so clearing the icon disables this
        // command until an icon is set again.
        RemoveButtonIconCommand = ReactiveCommand.Create(RemoveButtonIcon,
            this.WhenAnyValue(x => x.ButtonIcon, (string icon) => !string.IsNullOrEmpty(icon)));
    }

    public IIconLoader IconLoader { get; }

    public IImage? TrashBinIcon { get; }

    public ReactiveCommand<Unit, Unit> RemoveButtonIconCommand { get; }

    public void SelectButtonIcon(object? param)
    {
        if (_externalApp is null)
            return;

        var selectedIcon = ButtonIcon;
        // The ref argument lets the dialog see the current icon and hand back the chosen one; when
        // it returns false, ButtonIcon is left unchanged.
        if (!_externalApp.OpenSelectIconDialog(ref selectedIcon!))
            return;

        ButtonIcon = selectedIcon;
    }

    public bool CanSelectButtonIcon(object? param)
    {
        return _externalApp is not null;
    }

    private void RemoveButtonIcon()
    {
        ButtonIcon = string.Empty;
    }
}
