/*
 * Wraps a single camera-status name for binding: setting Name raises PropertyChanged. Dispose
 * clears Name once, through the property, so subscribers get a last notification for Name with a
 * null value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class StatusAllCameraModel : INotifyPropertyChanged, IDisposable
    {
        #region Events
        [field :NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [field: NonSerialized]
        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion

        #region Fields
        private string _Name;
        private bool _DisposedValue; 
        #endregion

        #region Propeties
        public string Name
        {
            get => _Name;
            set
            {
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The disposing=false path only sets the flag and leaves Name as it is. A repeated call
        /// finds _DisposedValue already true and skips everything, so Name is cleared at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    Name = null;
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }
}
