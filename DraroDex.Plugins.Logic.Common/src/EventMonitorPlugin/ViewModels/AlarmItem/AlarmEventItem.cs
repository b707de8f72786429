/*
 * Holds one alarm event row for a list in which each row can be checked and carries match,
 * licence-plate and face fields. Checking or unchecking a row raises OnHandleSelectionChanged,
 * unless FlagNotUpdateFilterDataItem is set. Disposal can run once and nulls a fixed set of the
 * name, image and match properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using DraroDex.Plugins.Logic.Common.ViewModels;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class AlarmEventItem : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Raised from the IsCheckedEvent setter after PropertyChanged, and only while
        /// FlagNotUpdateFilterDataItem is false; it carries no arguments, so handlers must read the
        /// check state from the items themselves.
        /// </summary>
        public event OnHandleSelectionChangedEventHandler OnHandleSelectionChanged;
        public delegate void OnHandleSelectionChangedEventHandler();

        /// <summary>
        /// While true, IsCheckedEvent still stores the value and notifies bindings but skips
        /// OnHandleSelectionChanged, so a caller can change many rows without one selection
        /// callback per row.
        /// </summary>
        public bool FlagNotUpdateFilterDataItem = false;

        private bool _IsCheckedEvent;
        public bool IsCheckedEvent
        {
            get { return _IsCheckedEvent; }
            set
            {
                _IsCheckedEvent = value;
                OnPropertyChanged("IsCheckedEvent");
                // The value is stored and bound views are told before the selection event fires,
                // so a handler that re-reads IsCheckedEvent sees the new state.
                if (!FlagNotUpdateFilterDataItem)
                    OnHandleSelectionChanged?.Invoke();
            }
        }
        private string _EventItemName;
        public string EventItemName
        {
            get { return _EventItemName; }
            set
            {
                _EventItemName = value;
                OnPropertyChanged("EventItemName");
            }
        }

        /// <summary>
        /// The attribute applies to the field, so it only affects serializers that honor
        /// field-level NonSerialized; serializers that read public properties still see
        /// BitmapWatchlistItem.
        /// </summary>
        [NonSerialized]
        private ImageSource _BitmapWatchlistItem;
        public ImageSource BitmapWatchlistItem
        {
            get { return _BitmapWatchlistItem; }
            set
            {
                _BitmapWatchlistItem = value;
                OnPropertyChanged("BitmapWatchlistItem");
            }
        }
        public string base64Watchlist { get; set; }
        public string EventItemValue { get; set; }
        public SystemType AlarmType { get; set; }
        public string MatchingListId { get; set; }
        public DateTime ExpiredDate { get; set; }
        public string Deletetype { get; set; }
        public string Matchingstatus { get; set; }
        public string Remarks { get; set; }
        public string Similarity { get; set; }
        public string MatchingType { get; set; }
        public List<string> TargetGroups { get; set; }
        public string MatchingRule { get; set; }


        //LPR
        public string CountryCode { get; set; }
        public string StateCode { get; set; }
        public string VehicleType { get; set; }
        public string VehicleColor { get; set; }
        public string VehicleBrand { get; set; }
        public string VehicleModel { get; set; }
        public string Direction { get; set; }
        public string Speed { get; set; }
        public string DayNight { get; set; }

        //Person - Face
        public string IdentifierText { get; set; }
        public bool IsTextGroup { get; set; }

        public List<string> DirectionItems { get; set; }
        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// Runs its body once, guarded by _DisposedValue. Only the nine listed properties are
        /// nulled; the type, dates, lists, plate and face fields keep their values. EventItemName
        /// and BitmapWatchlistItem are cleared through their setters and so raise PropertyChanged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    //Release the value to null
                    EventItemName = null;
                    BitmapWatchlistItem = null;
                    base64Watchlist = null;
                    EventItemValue = null;
                    MatchingListId = null;
                    Deletetype = null;
                    Matchingstatus = null;
                    Remarks = null;
                    Similarity = null;
                }
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

    }
}
