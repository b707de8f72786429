/*
 * Holds the editable title, icon, item text and custom data of one entry as observable properties,
 * starting from empty strings and generic custom data, so bound views see each change.
 */
using ControlPanel.Common.CustomData;
using ReactiveUI;
using System;

namespace ControlPanelEditor.ViewModels
{
    public class ItemPropertiesData : ReactiveUI.ReactiveObject
    {
        /// <summary>
        /// Raised with the new title after the property notification, and only when the title
        /// really changes.
        /// </summary>
        public event EventHandler<string?>? TitleChanged;

        private string _title = string.Empty;
        private string _icon = string.Empty;
        private string _items = string.Empty;
        private ViewItemCustomDataBase _customData = new GenericViewItemCustomData();

        public string Items
        {
            get { return _items; }
            set
            {
                this.RaiseAndSetIfChanged(ref _items, value);
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // The explicit check keeps TitleChanged from firing when the same title is set
                // again.
                if (_title != value)
                {
                    this.RaiseAndSetIfChanged(ref _title, value);
                    TitleChanged?.Invoke(this, _title);
                }
            }
        }

        public string Icon
        {
            get { return _icon; }
            set
            {
                this.RaiseAndSetIfChanged(ref _icon, value);
            }
        }
        public ViewItemCustomDataBase CustomData
        {
            get { return _customData; }
            set
            {
                this.RaiseAndSetIfChanged(ref _customData, value);
            }
        }
    }
}
