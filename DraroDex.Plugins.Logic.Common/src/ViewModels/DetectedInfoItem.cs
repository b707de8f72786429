/*
 * Holds a title and a content string for data binding, raising PropertyChanged with the property's
 * name each time either one is assigned. Its dispose pattern only records that disposal happened.
 */
using System;
using System.ComponentModel;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class DetectedInfoItem : INotifyPropertyChanged, IDisposable
    {
        private string _TitleName;
        public string TitleName
        {
            get => _TitleName;
            // The event fires on every assignment, even when the new value equals the old one, so
            // bound views refresh each time.
            set
            {
                _TitleName = value;
                OnPropertyChanged("TitleName");
            }
        }

        private string _ContentName;
        public string ContentName
        {
            get => _ContentName;
            set
            {
                _ContentName = value;
                OnPropertyChanged("ContentName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the null-conditional makes this a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _DisposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes calls after the first do nothing.
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);           
        }
    }
}
