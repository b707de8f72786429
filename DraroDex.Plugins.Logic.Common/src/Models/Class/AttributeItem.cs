/*
 * Holds one selectable attribute entry for display. The title, the text and a WPF ContentControl
 * used as its colour swatch raise PropertyChanged when set. The type code and the two engine
 * request codes are plain auto-properties that notify nobody. Dispose nulls all six values through
 * their setters, so bound views get change notices for title, text and colour during disposal.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    /// <summary>
    /// IDisposable is used only to drop references; there is no finalizer, so the cleanup runs only
    /// when Dispose is called.
    /// </summary>
    public class AttributeItem : IDisposable, INotifyPropertyChanged
    {
        private string _FeatureItemTitle;
        /// <summary>
        /// Tiêu đề của item
        /// </summary>
        public string FeatureItemTitle
        {
            get
            {
                return this._FeatureItemTitle;
            }
            set
            {
                this._FeatureItemTitle = value;
                this.OnPropertyChanged("FeatureItemTitle");
            }
        }

        private string _FeatureItemText;

        /// <summary>
        /// Text hiển thị giá trị tương ứng với các OriginalAttributeValue
        /// </summary>
        public string FeatureItemText
        {
            get
            {
                return this._FeatureItemText;
            }
            set
            {
                this._FeatureItemText = value;
                this.OnPropertyChanged("FeatureItemText");
            }
        }

        /// <summary>
        /// Mã màu được check
        /// </summary>
        public string FeatureItemType { get; set; }

        /// <summary>
        /// Mã màu request được sử dụng cho engine
        /// </summary>
        public string FeatureItemTypeValueRequest { get; set; }


        /// <summary>
        /// Mã màu request được sử dụng cho engine
        /// </summary>
        public string FeatureItemColorValueRequest { get; set; }

        private ContentControl _FeatureItemColor;
        public ContentControl FeatureItemColor
        {
            get
            {
                return this._FeatureItemColor;
            }
            set
            {
                this._FeatureItemColor = value;
                this.OnPropertyChanged("FeatureItemColor");
            }
        }

        #region INotifyPropertyChanged member
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their names explicitly, and CallerMemberName supplies the name only
        /// when a caller leaves it out; with no subscribers nothing is raised.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged member

        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// _DisposedValue makes repeat calls do nothing. The nulling runs only on the first call
        /// with disposing true, but the flag is set even when disposing is false, and a later
        /// Dispose(true) then skips the clearing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    // Going through the setters rather than the fields means listeners receive
                    // PropertyChanged for the three notifying properties.
                    this.FeatureItemTitle = null;
                    this.FeatureItemText = null;
                    this.FeatureItemColor = null;
                    this.FeatureItemType = null;
                    this.FeatureItemTypeValueRequest = null;
                    this.FeatureItemColorValueRequest = null;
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
