/*
 * Holds which of six watchlist kinds the user may set up, as bindable flags taken from constructor
 * arguments, plus a CloseCommand supplied from outside. Each flag's setter raises PropertyChanged
 * so a bound view can show or hide the matching option. Dispose only records that it ran.
 */
using System;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.ViewModels
{
    public class WatchlistSetupViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Never assigned in this class; it stays null until the code that creates this view model
        /// sets it.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Each backing field is written only through its property setter, so every assignment
        /// notifies bindings, even when the new value equals the old one.
        /// </summary>
        private bool _HasFacewatchlistPermission;
        public bool HasFaceWatchlistPermission
        {
            get
            {
                return _HasFacewatchlistPermission;
            }
            set
            {
                _HasFacewatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        private bool _HasPeoplewatchlistPermission;
        public bool HasPeoplewatchlistPermission
        {
            get
            {
                return _HasPeoplewatchlistPermission;
            }
            set
            {
                _HasPeoplewatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        private bool _HasVehiclewatchlistPermission;
        public bool HasVehiclewatchlistPermission
        {
            get
            {
                return _HasVehiclewatchlistPermission;
            }
            set
            {
                _HasVehiclewatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        private bool _HasLPRWatchlistPermission;
        public bool HasLPRWatchlistPermission
        {
            get
            {
                return _HasLPRWatchlistPermission;
            }
            set
            {
                _HasLPRWatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        private bool _HasOCRWatchlistPermission;
        public bool HasOCRWatchlistPermission
        {
            get
            {
                return _HasOCRWatchlistPermission;
            }
            set
            {
                _HasOCRWatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        private bool _HasContainerWatchlistPermission;
        public bool HasContainerWatchlistPermission
        {
            get
            {
                return _HasContainerWatchlistPermission;
            }
            set
            {
                _HasContainerWatchlistPermission = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Arguments map to flags by position: face, people, vehicle, LPR, OCR, container. All six
        /// are bool, so swapping two compiles and grants the wrong option. PropertyChanged fires
        /// for each assignment, but nothing can be subscribed yet during construction.
        /// </summary>
        public WatchlistSetupViewModel(bool faceWatchlistPermission, bool peopleWatchlistPermission, bool vehicleWatchlistPermission, 
                                       bool hasLPRwatchlistPermission, bool hasOCRwatchlistPermission, bool hasContainerwatchlistPermission)
        {
            HasFaceWatchlistPermission = faceWatchlistPermission;
            HasPeoplewatchlistPermission = peopleWatchlistPermission;
            HasVehiclewatchlistPermission = vehicleWatchlistPermission;
            HasLPRWatchlistPermission = hasLPRwatchlistPermission;
            HasOCRWatchlistPermission = hasOCRwatchlistPermission;
            HasContainerWatchlistPermission = hasContainerwatchlistPermission;
        }

        private bool _IsDisposed;
        /// <summary>
        /// Releases nothing; it only sets the flag, so repeated calls have no further effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!_IsDisposed)
            {
                _IsDisposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
