/*
 * One selectable alarm event entry inside a preset. It has a bindable check state, name and
 * watchlist image, plus plain matching details. The three bindable properties raise
 * PropertyChanged through ViewModelBase on every assignment, even when the value is unchanged. The
 * other properties are auto-properties and notify nothing. Dispose clears most of the references
 * once.
 */
using System;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AlarmItemPreset : ViewModelBase, IDisposable
    {

        private bool _IsCheckedEvent;
        public bool IsCheckedEvent
        {
            get
            {
                return _IsCheckedEvent;
            }
            set
            {
                _IsCheckedEvent = value;
                OnPropertyChanged("IsCheckedEvent");
            }
        }

        private string _EventItemName;
        public string EventItemName
        {
            get
            {
                return _EventItemName;
            }
            set
            {
                _EventItemName = value;
                OnPropertyChanged("EventItemName");
            }
        }

        /// <summary>
        /// NonSerialized leaves the image out of field-based serialization. base64Watchlist is a
        /// separate string property with no link to this field in this class.
        /// </summary>
        [NonSerialized]
        private ImageSource _BitmapWatchlistItem;
        public ImageSource BitmapWatchlistItem
        {
            get
            {
                return _BitmapWatchlistItem;
            }
            set
            {
                _BitmapWatchlistItem = value;
                OnPropertyChanged("BitmapWatchlistItem");
            }
        }

        public string base64Watchlist { get; set; }

        public string EventItemValue { get; set; }

        public Constants.SystemType AlarmType { get; set; }

        public string ItemSimilarity { get; set; }

        public string MatchingListId { get; set; }

        public string Matchingstatus { get; set; }

        public string Remarks { get; set; }

        public string Similarity { get; set; }

        private bool _DisposedValue = false;

        /// <summary>
        /// Clearing goes through the properties, so PropertyChanged fires for EventItemName and
        /// BitmapWatchlistItem and bound views see empty values. The flag is set whether or not
        /// disposing is true, so later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    EventItemName = null;
                    BitmapWatchlistItem = null;
                    base64Watchlist = null;
                    EventItemValue = null;
                    MatchingListId = null;
                    Matchingstatus = null;
                    Similarity = null;
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
