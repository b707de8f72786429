/*
 * Models one colour choice in a colour filter: its name, whether it is excluded, and whether
 * similar colours are included. Each of these raises PropertyChanged on change, so bound controls
 * update. Dispose clears only the name, and the two flags keep their values.
 */
using System;
using System.ComponentModel;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class ColorContentItem :  INotifyPropertyChanged, IDisposable
    {
        private string _ColorName;
        public string ColorName
        {
            get
            {
                return this._ColorName;
            }
            set
            {
                this._ColorName = value;
                this.OnPropertyChanged("ColorName");
            }
        }

        private bool _IsExcludeColor;
        public bool IsExcludeColor
        {
            get
            {
                return this._IsExcludeColor;
            }
            set
            {
                this._IsExcludeColor = value;
                this.OnPropertyChanged("IsExcludeColor");
            }
        }
        
        private bool _IsInCludedSimilarColor;
        /// <summary>
        /// Bao gốm màu tương tự
        /// </summary>
        public bool IsInCludedSimilarColor
        {
            get
            {
                return this._IsInCludedSimilarColor;
            }
            set
            {
                this._IsInCludedSimilarColor = value;
                this.OnPropertyChanged("IsInCludedSimilarColor");
            }
        }

        #region INotifyPropertyChanged member
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is public, so outside code can raise a change notice for any property name; it does
        /// nothing when no handler is attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged member

        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// Only the first call counts. With disposing true, ColorName is set to null through its
        /// setter, which still fires PropertyChanged to any listeners.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    this.ColorName = null;
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
