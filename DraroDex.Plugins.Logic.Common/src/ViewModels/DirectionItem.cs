/*
 * Holds one selectable direction for a search filter: a display text, a fixed value string, a sort
 * position and a checked state. Setting IsCheckedDirection first tells listeners through two
 * custom events, passing the value and the new state, and then raises PropertyChanged.
 * IsFlagNotRaiseChange lets a caller set the state quietly: it skips only the custom events.
 */
using System;
using System.ComponentModel;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class DirectionItem : INotifyPropertyChanged, IDisposable
    {
        private bool _IsCheckedDirection;
        private string _DirectionText;
        private bool _DisposedValue;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        // Delegate event to notify object changed
        public delegate void OnHandleDirectionItemCheckedEventHandler(string directionValue, bool state);
        public event OnHandleDirectionItemCheckedEventHandler OnHandleDirectionItemChecked;

        // Delegate event to notify
        public delegate void OnHandleWatchlistItemSelectionChangedEventHandler();
        /// <summary>
        /// Raised right after OnHandleDirectionItemChecked, with no arguments, and skipped under
        /// the same flag.
        /// </summary>
        public event OnHandleWatchlistItemSelectionChangedEventHandler OnHandleWatchlistItemSelectionChanged;

        public bool IsCheckedDirection
        {
            get => _IsCheckedDirection;
            // There is no equality check, so every assignment notifies. Setting false on an item
            // that is already unchecked still fires both custom events.
            set
            {
                _IsCheckedDirection = value;
                if (!IsFlagNotRaiseChange)
                {
                    // raise event
                    OnHandleDirectionItemChecked?.Invoke(DirectionValue, _IsCheckedDirection);

                    OnHandleWatchlistItemSelectionChanged?.Invoke();
                }
                OnPropertyChanged("IsCheckedDirection");
            }
        }

        public string DirectionText
        {
            get => _DirectionText;
            set { _DirectionText = value; OnPropertyChanged("DirectionText"); }
        }
        public string DirectionValue { get; set; }
        public int DirectionSort { get; set; }
        
        /// <summary>
        /// The body runs once, because later calls find _DisposedValue already set. Clearing
        /// DirectionText raises PropertyChanged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    DirectionText = null;
                    DirectionValue = null;
                }
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Read on each IsCheckedDirection assignment. Callers turn it on around one assignment and
        /// off again right after.
        /// </summary>
        public bool IsFlagNotRaiseChange { get; set; } = false;
    }
}
