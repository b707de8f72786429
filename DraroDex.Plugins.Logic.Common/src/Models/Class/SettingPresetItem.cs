/*
 * Bindable preset display item with its own PropertyChanged event. Every setter stores the value
 * and then notifies with the property name. Dispose clears the text, disposes each colour item and
 * drops the collection. Because it does this through the property setters, bound views receive
 * change notifications during disposal.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class SettingPresetItem : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private bool _HasContent;
        public bool HasContent
        {
            get { return _HasContent; }
            set
            {
                _HasContent = value;
                OnPropertyChanged("HasContent");
            }
        }
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        private string _ContentText;
        public string ContentText
        {
            get { return _ContentText; }
            set
            {
                _ContentText = value;
                OnPropertyChanged("ContentText");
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
        private ImageSource _ImageThumbnail;
        public ImageSource ImageThumbnail
        {
            get { return _ImageThumbnail; }
            set
            {
                _ImageThumbnail = value;
                OnPropertyChanged("ImageThumbnail");
            }
        }
        public SettingPresetItem()
        {
            // Assigns the backing field directly, so construction raises no PropertyChanged and
            // ColorItems starts as an empty collection.
            _ColorItems = new ObservableCollection<ColorContentItem>();
        }
        private bool _DisposedValue = false;

        /// <summary>
        /// Only the first call does any work. The disposing flag gates the cleanup, and the public
        /// Dispose always passes true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    this.Title = null;
                    this.ContentText = null;
                    if (ColorItems != null)
                    {
                        // Each colour item is disposed before the collection is cleared. Clear
                        // raises the collection's own change event before the property itself is
                        // set to null.
                        foreach (var col in ColorItems)
                        {
                            col.Dispose();
                        }
                        ColorItems.Clear();
                        // After disposal ColorItems is null, so code that reads it later must
                        // check for null.
                        ColorItems = null;
                    }
                }

                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
