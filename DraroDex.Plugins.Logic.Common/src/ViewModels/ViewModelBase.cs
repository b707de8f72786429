/*
 * Base for view models: it raises INotifyPropertyChanged and INotifyPropertyChanging events
 * through caller-member-name helpers and carries a Dispose pattern that holds no resources.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Boiler-plate
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a setter can call this with no
        /// argument; the local copy keeps the null check and the call on the same delegate.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Boiler-plate
        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanging;
            handler?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion

        #region "IDisposable Support"
        private bool _DisposedValue = false;

        public ViewModelBase()
        {
        }

        /// <summary>
        /// Releases nothing; it only records that disposal has happened.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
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
