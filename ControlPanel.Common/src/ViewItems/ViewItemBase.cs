/*
 * View model for one displayed panel entry. It wraps a collection of items, of which only the
 * first is shown through Item, together with custom view data, title, icon, unit and color strings
 * for bindings. Computed properties such as Type, Item, IsInvalid and ItemTitleForeground have no
 * fields of their own, so each setter that feeds them raises their notification by hand. The
 * constructor must assign Items before reading Item.Title, and Equals compares views by type and
 * by item identity.
 */
using ReactiveUI;
using ControlPanel.Common.CustomData;
using System.Collections.ObjectModel;
using System.Linq;
using ControlPanel.Common.Items;
using System;
using ControlPanel.Common.Interface;

namespace ControlPanel.Common.ViewItems;

public class ViewItemBase : ReactiveObject
{
    /// <summary>
    /// Shared placeholder returned by Item when Items is empty; its ids are -1 and its title is
    /// empty, so an empty collection gives an empty ItemTitle.
    /// </summary>
    private static readonly ControlPanelItemBase DummyItem = new(-1, -1, string.Empty, ControlPanels.Managed.ItemType.Text, ControlPanels.Managed.ItemValueClass.Undefined);
    private ObservableCollection<ControlPanelItemBase> _items;
    private string _title, _itemTitle, _icon;
    private ViewItemCustomDataBase _customData;
    private MeasurementUnitType _unit;
    private bool _isItemInvalid, _isCustomDataInvalid;


    /// <summary>
    /// Items is set before ItemTitle because Item reads Items, and reading it while the collection
    /// field is still null would throw.
    /// </summary>
    public ViewItemBase(string title, ObservableCollection<ControlPanelItemBase> items, MeasurementUnitType measurementUnit, string icon, IIconLoader iconLoader, ViewItemCustomDataBase customData, bool needIconsColoring)
    {
        Title = title;
        Items = items;
        Icon = icon;
        IconLoader = iconLoader;
        // ItemTitle is copied once here, so later changes to the item's Title or to Items do not
        // update it.
        ItemTitle = Item.Title;
        MeasurementUnit = measurementUnit;
        CustomData = customData;
        NeedIconsColoring = needIconsColoring;
    }

    /// <summary>
    /// Derived from the custom data, so it changes only when CustomData is replaced.
    /// </summary>
    public ViewItemType Type => _customData.Type;

    public ViewItemCustomDataBase CustomData
    {
        get => _customData;
        set
        {
            // Returning early on an equal value keeps the extra Type notification from firing when
            // nothing changed.
            if (_customData == value)
                return;
            _ = this.RaiseAndSetIfChanged(ref _customData, value);
            this.RaisePropertyChanged(nameof(Type));
        }
    }

    public bool NeedIconsColoring { get; }

    public string Title
    {
        get => _title;
        set => _ = this.RaiseAndSetIfChanged(ref _title, value);
    }

    public ObservableCollection<ControlPanelItemBase> Items
    {
        get => _items;
        set
        {
            // The Item notification is raised on every assignment, even when the same collection
            // is set again, because Item is computed from Items; edits made inside the collection
            // raise neither, so UpdateView is needed to refresh Item after them.
            _ = this.RaiseAndSetIfChanged(ref _items, value);
            this.RaisePropertyChanged(nameof(Item));
        }
    }

    public string ItemTitle
    {
        get => _itemTitle;
        set => _ = this.RaiseAndSetIfChanged(ref _itemTitle, value);
    }

    public string Icon
    {
        get => _icon;
        set => _ = this.RaiseAndSetIfChanged(ref _icon, value);
    }

    public IIconLoader IconLoader { get; }

    public MeasurementUnitType MeasurementUnit
    {
        get => _unit;
        set => _ = this.RaiseAndSetIfChanged(ref _unit, value);
    }

    /// <summary>
    /// First item, or the shared DummyItem when the collection is empty; a two-item collection
    /// shows only Items[0].
    /// </summary>
    public ControlPanelItemBase Item => Items.Count <= 0 ? DummyItem : Items[0];

    public bool IsInvalid => IsItemInvalid || IsCustomDataInvalid;

    public bool IsItemInvalid
    {
        get => _isItemInvalid;
        set
        {
            // Returning early on an equal value lets ItemTitleForeground and IsInvalid notify only
            // on a real change.
            if (_isItemInvalid == value)
                return;
            _ = this.RaiseAndSetIfChanged(ref _isItemInvalid, value);
            this.RaisePropertyChanged(nameof(ItemTitleForeground));
            this.RaisePropertyChanged(nameof(IsInvalid));
        }
    }

    public bool IsCustomDataInvalid
    {
        get => _isCustomDataInvalid;
        set
        {
            if (_isCustomDataInvalid == value)
                return;
            _ = this.RaiseAndSetIfChanged(ref _isCustomDataInvalid, value);
            this.RaisePropertyChanged(nameof(IsInvalid));
        }
    }

    public bool CanHasMultipleItems => false;

    /// <summary>
    /// The color properties below are plain strings with defaults, each raising a change
    /// notification only when its value differs.
    /// </summary>
    private string _background = "#FFFFFF";
    public string Background { get => _background; set => _ = this.RaiseAndSetIfChanged(ref _background, value); }
    private string _foreground = "#000000";
    /// <summary>
    /// Foreground feeds ItemTitleForeground, so after a real change its setter also raises that
    /// notification.
    /// </summary>
    public string Foreground
    { get => _foreground; set { if (_foreground == value) return; _ = this.RaiseAndSetIfChanged(ref _foreground, value); this.RaisePropertyChanged(nameof(ItemTitleForeground)); } }
    private string _timeStampForeground = "#6E7172";
    public string TimeStampForeground { get => _timeStampForeground; set => _ = this.RaiseAndSetIfChanged(ref _timeStampForeground, value); }

    private string _toggleItemBrush = "#4A4D4F";
    public string ToggleItemBrush { get => _toggleItemBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemBrush, value); }
    private string _toggleItemCheckedBrush = "#008395";
    public string ToggleItemCheckedBrush { get => _toggleItemCheckedBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemCheckedBrush, value); }
    private string _toggleItemThumbBrush = "#CCCCCC";
    public string ToggleItemThumbBrush { get => _toggleItemThumbBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemThumbBrush, value); }
    private string _toggleItemCheckedThumbBrush = "#FFFFFF";
    public string ToggleItemCheckedThumbBrush { get => _toggleItemCheckedThumbBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemCheckedThumbBrush, value); }
    private string _toggleItemDisabledBrush = "#CCCCCC";
    public string ToggleItemDisabledBrush { get => _toggleItemDisabledBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemDisabledBrush, value); }
    private string _toggleItemDisabledThumbBrush = "#303030";
    public string ToggleItemDisabledThumbBrush { get => _toggleItemDisabledThumbBrush; set => _ = this.RaiseAndSetIfChanged(ref _toggleItemDisabledThumbBrush, value); }

    private string _buttonBrush = "#4A4D4F";
    public string ButtonBrush { get => _buttonBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonBrush, value); }
    private string _buttonTextBrush = "#CCCCCC";
    public string ButtonTextBrush { get => _buttonTextBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonTextBrush, value); }
    private string _buttonDisabledBrush = "#3E4143";
    public string ButtonDisabledBrush { get => _buttonDisabledBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonDisabledBrush, value); }
    private string _buttonDisabledTextBrush = "#6E7172";
    public string ButtonDisabledTextBrush { get => _buttonDisabledTextBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonDisabledTextBrush, value); }
    private string _buttonMouseOverBrush = "#626566";
    public string ButtonMouseOverBrush { get => _buttonMouseOverBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonMouseOverBrush, value); }
    private string _buttonPressedBrush = "#1A628C";
    public string ButtonPressedBrush { get => _buttonPressedBrush; set => _ = this.RaiseAndSetIfChanged(ref _buttonPressedBrush, value); }
    private string _progressBarBackgroundBrush = "#1A1E20";
    public string ProgressBarBackgroundBrush { get => _progressBarBackgroundBrush; set => _ = this.RaiseAndSetIfChanged(ref _progressBarBackgroundBrush, value); }

    private const string InvalidTitleForeground = "#C00000";
    /// <summary>
    /// An invalid item shows its title in InvalidTitleForeground and otherwise uses Foreground,
    /// which is why both IsItemInvalid and Foreground raise this property.
    /// </summary>
    public string ItemTitleForeground => IsItemInvalid ? InvalidTitleForeground : Foreground;

    /// <summary>
    /// Re-raises Item so bindings reread the first item's values even when the reference has not
    /// changed.
    /// </summary>
    virtual public void UpdateView() => this.RaisePropertyChanged(nameof(Item));

    /// <summary>
    /// Views are equal when Type matches and both hold the same item objects in the same order: [a,
    /// b] against [a, b] is true, but [b, a] or copies of a and b give false. Title, icon, unit and
    /// colors are not compared.
    /// </summary>
    public bool Equals(ViewItemBase? other)
    {
        if (Type != other!.Type)
            return false;

        if (Items.Count != other.Items.Count)
            return false;

        for (int i = 0; i < Items.Count; i++)
        {
            if (!ReferenceEquals(Items[i], other.Items[i]))
                return false;
        }

        return true;
    }
}
