/*
 * Holds one people-matching detail row for an alarm tooltip. It carries a title, content, a color
 * string, a collection of ColorContentItem entries, an excluded flag and attribute strings. The
 * bindable properties raise PropertyChanged under their own names. The constructor gives
 * Attributes and ColorItems empty collections, so callers can add to them without null checks.
 * Dispose(true) takes them down once: it disposes each color item, then empties and drops the
 * collections.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class DetailPeopleMatchingItem : ViewModelBase, IDisposable
    {
        #region variable/properties
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }

        private string _Content;
        public string Content
        {
            get
            {
                return _Content;
            }
            set
            {
                _Content = value;
                OnPropertyChanged("Content");
            }
        }

        private string _ColorContent;
        public string ColorContent
        {
            get { return _ColorContent; }
            set
            {
                _ColorContent = value;
                OnPropertyChanged("ColorContent");
            }
        }

        private ObservableCollection<ColorContentItem> _ColorItems;
        public ObservableCollection<ColorContentItem> ColorItems
        {
            get { return _ColorItems; }
            set
            {
                _ColorItems = value;
                OnPropertyChanged("ColorItems");
            }
        }
        private bool _IsExcludedItem;
        public bool IsExcludedItem
        {
            get { return _IsExcludedItem; }
            set
            {
                _IsExcludedItem = value;
                OnPropertyChanged("IsExcludedItem");
            }
        }

        public List<string> Attributes { get; set; }
        #endregion

        #region Constructor/Destructor
        public DetailPeopleMatchingItem()
        {
            Attributes = new List<string>();
            // The field has no initializer, so at this point it is always null and this check
            // always creates the collection. It writes the field directly, so no notification is
            // raised.
            if (_ColorItems == null)
                _ColorItems = new ObservableCollection<ColorContentItem>();
        }

        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {
                    Title = null;
                    Content = null;
                    ColorContent = null;
                    // Callers can replace Attributes with null through its setter, so it is
                    // checked before Clear.
                    if (Attributes != null)
                    {
                        Attributes.Clear();
                        Attributes = null;
                    }
                    if (ColorItems != null)
                    {
                        // Each ColorContentItem is disposed before Clear, because after Clear the
                        // items can no longer be reached from here.
                        foreach (var item in ColorItems)
                            item.Dispose();

                        ColorItems.Clear();
                        // Assigning null through the setter raises a ColorItems change, so bound
                        // lists let go of their items.
                        ColorItems = null;
                    }
                }
            }
            // The flag is set even when disposing is false, so any later call skips all cleanup.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }
}
