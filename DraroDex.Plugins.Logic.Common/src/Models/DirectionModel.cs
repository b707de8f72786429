/*
 * One checkable direction option: DirectionText is shown, DirectionValue identifies it and
 * DirectionSort orders it. Setting IsCheckedDirection stores the flag, passes the value and new
 * state to OnHandleDirectionItemChecked subscribers, and then raises PropertyChanged. A listener
 * can therefore keep a set of checked values in step with the checkboxes. Dispose(true) runs once
 * and clears the text and value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class DirectionModel : INotifyPropertyChanged, IDisposable
    {
        #region [Handle event]

        /// <summary>
        /// Raised on every IsCheckedDirection assignment, even an unchanged one, so a subscriber
        /// may receive the same value and state twice.
        /// </summary>
        public event OnHandleDirectionItemCheckedEventHandler OnHandleDirectionItemChecked;

        public delegate void OnHandleDirectionItemCheckedEventHandler(string directionValue, bool state);

        #endregion

        #region [Handle Property Change]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }
        #endregion

        private bool _IsCheckedDirection;
        /// <summary>
        /// IsCheckedDirectionを取得または設定する
        /// </summary>
        public bool IsCheckedDirection
        {
            get => _IsCheckedDirection;
            set
            {
                _IsCheckedDirection = value;
                // Reads DirectionValue at this moment: an object initializer that sets
                // IsCheckedDirection = true before DirectionValue = "x" sends null and true to the
                // handler. The field is already updated, so a handler reading IsCheckedDirection
                // sees the new state.
                OnHandleDirectionItemChecked?.Invoke(DirectionValue, _IsCheckedDirection);
                OnPropertyChanged("IsCheckedDirection");
            }
        }

        private string _DirectionText;
        /// <summary>
        /// DirectionTextを取得または設定する
        /// </summary>
        public string DirectionText
        {
            get => _DirectionText;
            set
            {
                _DirectionText = value;
                OnPropertyChanged("DirectionText");
            }
        }

        /// <summary>
        /// 方向値
        /// </summary>
        public string DirectionValue { get; set; }

        /// <summary>
        /// 表示順
        /// </summary>
        public int DirectionSort { get; set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    //テキストを解放する。
                    DirectionText = null;

                    // An auto-property, so clearing it notifies nothing, unlike DirectionText
                    // above.
                    DirectionValue = null;
                }
                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private bool _DisposedValue;
    }
}
