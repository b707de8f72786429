/*
 * Base view model for the editor's view item panels. It copies and pastes view items through the
 * clipboard as JSON, and runs a background thread that refreshes item values from the host. The
 * thread makes a pass at once, then again every ItemsValuesUpdateTimeout seconds or whenever
 * RequestItemsValuesUpdate signals it. During each pass, while the editor is in the subclass's
 * EditorMode, it writes values, background colors and switch states into the items of ViewItems
 * under a lock on ViewItems. A DispatcherTimer re-reads the clipboard on each tick to keep
 * CanPaste current. Subclasses supply selection handling, conversion to and from settings, and
 * EditorMode; Dispose stops the timer and joins the thread.
 */
using Avalonia.Input.Platform;
using Avalonia.Metadata;
using Avalonia.Threading;
using ControlPanel.Common.CustomData;
using ControlPanel.Common.Helpers;
using ControlPanel.Common.Items;
using ControlPanel.Common.Serialization;
using ControlPanel.Common.ViewItems;
using ControlPanelEditor.Helpers;
using ControlPanelEditor.Interface;
using ControlPanelEditorIntegration.Interface;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace ControlPanelEditor.ViewModels;

public abstract class ViewItemsEditorViewModelBase : ControlPanel.Common.ViewModels.ViewItemsViewModelBase, IDisposable
{
    private static readonly TimeSpan ClipboardPollInterval = TimeSpan.FromSeconds(5);

    protected readonly IExternalApp _externalApp;
    protected readonly IMainViewModelCallback _mainViewModelCallback;
    /// <summary>
    /// Stays null until SetClipboard; until then copy and paste do nothing and CanPaste stays
    /// false.
    /// </summary>
    private IClipboard? _clipboard;
    private readonly Thread _itemsValuesUpdateThread;
    private readonly EventWaitHandle _terminationEvent;
    private readonly AutoResetEvent _updateNowEvent;
    /// <summary>
    /// WaitAny returns the lowest signaled index, so termination at index 0
    /// (TerminationHandleIndex) wins when both handles are set.
    /// </summary>
    private readonly WaitHandle[] _updateWaitHandles;
    private readonly DispatcherTimer _clipboardPollTimer;
    private bool _canPaste;

    protected ViewItemsEditorViewModelBase(IExternalApp externalApp, IMainViewModelCallback mainViewModelCallback)
    {
        _externalApp = externalApp;
        _mainViewModelCallback = mainViewModelCallback;
        // Manual reset keeps termination signaled, so every later wait returns at once. The
        // auto-reset update event clears after waking the thread, so one request gives one extra
        // pass.
        _terminationEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        _updateNowEvent = new AutoResetEvent(false);
        _updateWaitHandles = [_terminationEvent, _updateNowEvent];
        // A new Thread is a foreground thread, so it keeps running until Dispose signals
        // termination or the host is absent.
        _itemsValuesUpdateThread = new Thread(ItemsValuesUpdateFunc);
        _itemsValuesUpdateThread.Start();

        _clipboardPollTimer = new DispatcherTimer { Interval = ClipboardPollInterval };
        _clipboardPollTimer.Tick += OnClipboardPollTick;
        _clipboardPollTimer.Start();
    }

    /// <summary>
    /// The timer is stopped and unhooked first, and the thread is joined before its wait handles
    /// are disposed, because it is still waiting on them until it exits.
    /// </summary>
    public virtual void Dispose()
    {
        _clipboardPollTimer.Stop();
        _clipboardPollTimer.Tick -= OnClipboardPollTick;
        _terminationEvent.Set();
        _itemsValuesUpdateThread.Join();
        _terminationEvent.Dispose();
        _updateNowEvent.Dispose();
    }

    public bool CanPaste
    {
        get => _canPaste;
        private set => this.RaiseAndSetIfChanged(ref _canPaste, value);
    }

    public void SetClipboard(IClipboard clipboard)
    {
        _clipboard = clipboard;
        // CanPaste is refreshed now rather than at the next poll tick; read failures are caught
        // inside UpdateCanPasteAsync.
        _ = UpdateCanPasteAsync();
    }

    public void RequestItemsValuesUpdate()
    {
        // Several calls made before the thread waits again collapse into one extra pass.
        _updateNowEvent.Set();
    }

    public abstract bool HasSelectedViewItem { get; }

    public abstract void SetSelectedViewItem(ViewItemBase selectedViewItem);

    public abstract void RemoveSelectedViewItems();

    public void CopyViewItem(object? param)
    {
        if (_clipboard is null)
            return;

        ViewItemSettingsBase? settings = GetSelectedViewItemSetting();
        if (settings is null)
            return;

        // PasteViewItem reads this JSON back through ClipboardHelper.
        string json = JsonConvert.SerializeObject(settings);
        _ = _clipboard.SetTextAsync(json);
        // Refreshes CanPaste after copying instead of waiting up to one poll interval.
        _ = UpdateCanPasteAsync();
    }

    /// <summary>
    /// DependsOn makes Avalonia re-query this can-execute method when HasSelectedViewItem raises a
    /// change.
    /// </summary>
    [DependsOn(nameof(HasSelectedViewItem))]
    public bool CanCopyViewItem(object? param)
    {
        return _clipboard is not null && HasSelectedViewItem;
    }

    /// <summary>
    /// async void: an exception thrown by AddViewItemFromSettings is not caught
    /// here.
    /// </summary>
    public async void PasteViewItem(object? param)
    {
        if (_clipboard is null)
            return;

        // As in UpdateCanPasteAsync, a failed read counts as nothing to paste.
        string? text;
        try
        {
            text = await _clipboard.GetTextAsync();
        }
        catch
        {
            return;
        }
        // The clipboard is parsed again at paste time because CanPaste may be up to one poll
        // interval old.
        ViewItemSettingsBase? settings = ClipboardHelper.TryDeserializeViewItemSettings(text);
        if (settings is null)
            return;

        AddViewItemFromSettings(settings);
    }

    [DependsOn(nameof(CanPaste))]
    public bool CanPasteViewItem(object? param)
    {
        return _clipboard is not null && CanPaste;
    }

    private void OnClipboardPollTick(object? sender, EventArgs e)
    {
        _ = UpdateCanPasteAsync();
    }

    /// <summary>
    /// Every failure path leaves CanPaste false: no clipboard, a read error, or text that does not
    /// parse. The setter raises a change only when the value flips.
    /// </summary>
    private async Task UpdateCanPasteAsync()
    {
        if (_clipboard is null)
        {
            CanPaste = false;
            return;
        }

        string? text;
        try
        {
            text = await _clipboard.GetTextAsync();
        }
        catch
        {
            CanPaste = false;
            return;
        }

        CanPaste = ClipboardHelper.TryDeserializeViewItemSettings(text) is not null;
    }

    public abstract ViewItemSettingsBase? GetSelectedViewItemSetting();

    public abstract void AddViewItemFromSettings(ViewItemSettingsBase settings);

    /// <summary>
    /// New item objects for the item ids of pasted settings, built from the host's current items;
    /// ids the host does not know are left out, and without a host there are none.
    /// </summary>
    protected async Task<ObservableCollection<ControlPanelItemBase>> CreateItemsAsync(string[] itemIds)
    {
        // The order follows itemIds; unknown ids are skipped, so the result can be shorter than
        // the input.
        var items = new ObservableCollection<ControlPanelItemBase>();
        if (_externalApp is null)
            return items;

        var hostItems = await _externalApp.GetItemsAsync();
        foreach (string itemId in itemIds)
        {
            if (hostItems.TryGetValue(itemId, out var hostItem))
                items.Add(ControlPanelItemHelper.CreateNewControlPanelItem(hostItem));
        }
        return items;
    }

    private void ItemsValuesUpdateFunc()
    {
        // Without a host the thread ends at once, and Dispose's Join then returns right away.
        if (_externalApp is null)
            return;

        try
        {
            // One pass runs, then WaitAny waits up to ItemsValuesUpdateTimeout seconds; a timeout
            // or an update request starts another pass, and only the termination index ends the
            // loop.
            do
            {
                // This inner catch logs a failed pass and keeps the loop alive. The outer catch
                // ends the thread silently on exceptions raised outside a pass, such as from the
                // wait itself.
                try
                {
                // In other modes the pass is skipped, but the thread keeps waiting and checks
                // again next time.
                if (_mainViewModelCallback.CurrentMode == EditorMode)
                {
                    // Values are fetched before taking the lock, so the host call does not hold
                    // ViewItems locked.
                    var itemsValues = _externalApp.GetItemsValues();
                    // This only excludes other code that locks the same ViewItems object.
                    lock (ViewItems)
                    {
                        foreach (ViewItemBase viewItem in ViewItems)
                        {
                            if (viewItem.Items.Count == 0)
                                continue;
                            foreach (ControlPanelItemBase item in viewItem.Items)
                            {
                                // Items whose id the host did not report keep their previous
                                // values.
                                var containedValue = itemsValues.TryGetValue(item.ItemId, out var itemValue);
                                if (!containedValue)
                                    continue;
                                item.ItemValueClass = itemValue!.Class;
                                // Timestamp is an OLE Automation date.
                                item.TimeStamp = DateTime.FromOADate(itemValue.Timestamp);
                                // ArgbColor is read as 0xAARRGGBB.
                                Avalonia.Media.Color rawColor = Avalonia.Media.Color.FromUInt32(itemValue.ArgbColor);
                                bool hasAlpha = rawColor.A > 0 && rawColor.A < 255;
                                // Opaque colors get ItemBackgroundAlpha (0x33), so 0xFF00FF00
                                // becomes "#3300FF00". A partial alpha is kept, so 0x80FF0000
                                // becomes "#80FF0000". Black with alpha 0 or 255 (0x00000000 or
                                // 0xFF000000) becomes transparent.
                                if (rawColor.R != 0 || rawColor.G != 0 || rawColor.B != 0 || hasAlpha)
                                    item.BackgroundColor = hasAlpha
                                        ? $"#{rawColor.A:X2}{rawColor.R:X2}{rawColor.G:X2}{rawColor.B:X2}"
                                        : $"#{ItemBackgroundAlpha:X2}{rawColor.R:X2}{rawColor.G:X2}{rawColor.B:X2}";
                                else
                                    item.BackgroundColor = "#00000000"; // transparent

                                if (item is ControlPanelTextItem textItem)
                                {
                                    // The text is converted from the value's own unit to the view
                                    // item's MeasurementUnit.
                                    textItem.TextValue = ControlPanelItemValueHelper
                                        .ConvertItemValueToText(ControlPanelItemValueToObject(itemValue), itemValue.Type, itemValue.Class, itemValue.MeasurmentUnit, viewItem.MeasurementUnit);

                                    // Only integer OnOff values mark an on/off state; any value
                                    // above zero counts as on.
                                    if (itemValue.Class == ControlPanels.Managed.ItemValueClass.OnOff &&
                                        itemValue.Type == ControlPanels.Managed.ItemValueType.Integer)
                                    {
                                        textItem.HasOnOffState = true;
                                        textItem.IsOnState = itemValue.LongValue > 0;
                                    }

                                    if (itemValue.Type == ControlPanels.Managed.ItemValueType.FloatingPoint)
                                    {
                                        // UsageRatio fractions are scaled to percent, so 0.42
                                        // becomes 42.
                                        textItem.NumberValue = itemValue.Class == ControlPanels.Managed.ItemValueClass.UsageRatio
                                            ? itemValue.DoubleValue * 100
                                            : itemValue.DoubleValue;
                                    }
                                    else if (itemValue.Type == ControlPanels.Managed.ItemValueType.Integer)
                                    {
                                        textItem.NumberValue = itemValue.LongValue;
                                    }

                                    // Apply per-item color range from ViewItem custom data when backlight is enabled
                                    if (viewItem.CustomData is NumericViewItemCustomData numericCustomData && numericCustomData.IsBacklightEnabled)
                                    {
                                        // Ranges are tried in collection order, and the first
                                        // whose MaxValue is at least NumberValue wins. With ranges
                                        // ending at 50, 80 and 100, a value of 65 takes the 80
                                        // range. A value above every MaxValue keeps the host
                                        // color. The range's RGB is used with ItemBackgroundAlpha,
                                        // dropping the range color's own alpha.
                                        foreach (var colorRange in numericCustomData.ColorRanges)
                                        {
                                            if (textItem.NumberValue <= colorRange.MaxValue)
                                            {
                                                if (!string.IsNullOrEmpty(colorRange.Color) &&
                                                    Avalonia.Media.Color.TryParse(colorRange.Color, out Avalonia.Media.Color colorRangeValue))
                                                    item.BackgroundColor = $"#{ItemBackgroundAlpha:X2}{colorRangeValue.R:X2}{colorRangeValue.G:X2}{colorRangeValue.B:X2}";
                                                // The search also stops at the first matching range
                                                // whose color is empty or does not parse, leaving
                                                // the host color.
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (item is ControlPanelSwitchItem switchItem)
                                {
                                    // Any value other than an integer Boolean above zero sets the
                                    // switch off.
                                    bool isOn = itemValue.Class == ControlPanels.Managed.ItemValueClass.Boolean &&
                                                itemValue.Type == ControlPanels.Managed.ItemValueType.Integer &&
                                                itemValue.LongValue > 0;
                                    switchItem.SetState(isOn);
                                }
                            }
                        }
                    }
                }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex);
                }
            }
            while (WaitHandle.WaitAny(_updateWaitHandles, TimeSpan.FromSeconds(ItemsValuesUpdateTimeout)) != TerminationHandleIndex);
        }
        catch
        {
            // ignored
        }
    }

    private const int TerminationHandleIndex = 0;
    /// <summary>
    /// Seconds to wait between passes when no update is requested.
    /// </summary>
    private const int ItemsValuesUpdateTimeout = 5;

    /// <summary>
    /// Returns the field that matches the value's type; every other type falls back to TextValue.
    /// </summary>
    private static object? ControlPanelItemValueToObject(ControlPanels.Managed.ControlPanelItemValue itemValue)
    {
        if (itemValue.Type == ControlPanels.Managed.ItemValueType.FloatingPoint)
            return itemValue.DoubleValue;
        if (itemValue.Type == ControlPanels.Managed.ItemValueType.Integer)
            return itemValue.LongValue;
        return itemValue.TextValue;
    }

    /// <summary>
    /// The update thread does its work only while the main callback's CurrentMode equals this
    /// value.
    /// </summary>
    protected abstract ControlPanel.Common.ControlPanelModeType EditorMode { get; }

    /// <summary>Alpha for solid item fill.</summary>
    private const byte ItemBackgroundAlpha = 51;
}
