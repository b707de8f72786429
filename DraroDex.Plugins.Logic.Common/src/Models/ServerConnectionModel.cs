/*
 * Holds one server's connection settings and status for a bound view. Only ServerName,
 * IconServerName and IsSelected raise PropertyChanged. The address, ports, credentials, status and
 * version fields are plain auto-properties that notify nothing. Setting ServerName also assigns a
 * fresh icon, so each name change produces two notifications: one for ServerName, then one for
 * IconServerName. Dispose only marks the object as disposed and releases nothing.
 */
using DraroDex.Plugins.Logic.Common.Domain.Models;
using System.ComponentModel;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class ServerConnectionModel : INotifyPropertyChanged, IDisposable
    {
        #region Events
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

        #region Fields
        private string _ServerName;
        private ImageSource _IconServerName;
        private bool _IsSelected;
        private bool _DisposedValue;
        #endregion

        #region Properties
        public string ServerName { get => _ServerName;
            set 
            {
                _ServerName = value;
                OnPropertyChanged(nameof(ServerName));
                // The icon is rebuilt from the Servers resource through
                // BaseViewModel.BitmapToImageSource on every name assignment, even when the name
                // is unchanged. This set goes through the IconServerName property, so its own
                // notification fires as well.
                IconServerName = BaseViewModel.BitmapToImageSource(Properties.Resources.Servers);
            }
        }

        public ImageSource IconServerName
        {
            get => _IconServerName; 
            set
            {
                _IconServerName = value;
                OnPropertyChanged(nameof(IconServerName));
            }
        }
        public bool IsSelected
        {
            get { return _IsSelected; }
            set 
            { 
              _IsSelected = value;
              OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// From here on the properties are plain auto-properties, so a bound view does not refresh
        /// when they change unless some other notification causes a re-read.
        /// </summary>
        public string IPAddress { get; set; }

        public string HttpPort { get; set; }

        public string HttpsPort { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Salt { get; set; }

        public string ConnectionStatus { get; set; }

        public string WebAccess { get; set; }

        public string Version { get; set; }

        public string MultiAISoftVersion { get; set; }

        public bool HttpCheck { get; set; }

        public bool HttpsCheck { get; set; }

        public bool IsTestConnected { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// This only flips the flag, and the disposing argument makes no difference. A second call
        /// finds the flag already set and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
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
