/*
 * Models one supported-app entry with a tri-state check box and a child list of
 * SupportedFuntionModel items. When IsSupportedAppChecked is set while IsUpdateSupportCameraItem
 * is false, it raises three events in a fixed order and then pushes the same state down to every
 * child. Each child's own update flag is raised around that push, so the children do not fire
 * their selection events in turn. Setting IsUpdateSupportCameraItem to true beforehand limits the
 * setter to storing the value and notifying, with no cascade. Event fields and the icon are
 * excluded from serialization.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models
{
    /// <summary>
    /// Event backing fields and _IconSupported carry NonSerialized, so subscribers and the image
    /// are not serialized; after deserialization they are null until assigned again.
    /// </summary>
    [Serializable]
    public class SupportedCameraModel : INotifyPropertyChanged, IDisposable
    {
        #region Delegate
        /// <summary>
        /// Raised only from IsSupportedAppChecked in this class, and there always with false.
        /// </summary>
        public delegate void OnHandleDislayCameraSelectedEventHandler(bool isLoaded);
        #endregion

        #region Events
        [field: NonSerialized]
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

        #region Events
        [field: NonSerialized]
        public event OnHandleDislayCameraSelectedEventHandler OnHandleDislayCameraSelected;
        #endregion

        #region Fields
        private bool? _IsSupportedAppChecked;
        [NonSerialized]
        private ImageSource _IconSupported;
        private string _TextSupported;
        private ObservableCollection<SupportedFuntionModel> _SupportedFuntions;
        private bool _HasSupportedFuntion = false;
        private bool _IsExpandedSupported = false;
        private bool _HasRecordingWindowType = false;
        private bool _DisposedValue;
        #endregion

        #region Proerties
        /// <summary>
        /// Guard flag: while it is true, the IsSupportedAppChecked setter skips the events and the
        /// push to child functions.
        /// </summary>
        public bool IsUpdateSupportCameraItem { get; set; }

        public bool? IsSupportedAppChecked
        {
            get => _IsSupportedAppChecked;
            set
            {
                _IsSupportedAppChecked = value;
                OnPropertyChanged(nameof(IsSupportedAppChecked));
                // There is no equality check, so assigning the current value again still runs the
                // whole cascade. Order: the select handler first, then display(false), then
                // change, then the children. Example: setting true with SupportedValue "A" calls
                // OnHandleSelectCameraBySupportedApp(true, "A"), then
                // OnHandleDislayCameraSelected(false), then OnHandleSupportedCameraChange(), and
                // then sets every child to true.
                if (!IsUpdateSupportCameraItem)
                {
                    OnHandleSelectCameraBySupportedApp?.Invoke(value, SupportedValue);
                    OnHandleDislayCameraSelected?.Invoke(false);
                    OnHandleSupportedCameraChange?.Invoke();
                    ChangeStatusFuntionSupported(value);
                }
            }
        }

        /// <summary>
        /// Not notifying; it is only read as the second argument of
        /// OnHandleSelectCameraBySupportedApp.
        /// </summary>
        public string SupportedValue { get; set; }

        public ImageSource IconSupported
        {
            get => _IconSupported;
            set
            {
                _IconSupported = value;
                OnPropertyChanged(nameof(IconSupported));
            }
        }

        public string TextSupported
        {
            get => _TextSupported; 
            set
            {
                _TextSupported = value;
                OnPropertyChanged(nameof(TextSupported));
            }
        }

        public bool HasSupportedFuntion
        {
            get { return _HasSupportedFuntion; }
            set 
            { 
                _HasSupportedFuntion = value;
                OnPropertyChanged(nameof(HasSupportedFuntion));
            }
        }

        public ObservableCollection<SupportedFuntionModel> SupportedFuntions
        {
            get => _SupportedFuntions; 
            set
            {
                _SupportedFuntions = value;
                OnPropertyChanged(nameof(SupportedFuntions));
            }
        }

        public bool IsExpandedSupported
        {
            get { return _IsExpandedSupported; }
            set 
            { 
                _IsExpandedSupported = value;
                OnPropertyChanged(nameof(IsExpandedSupported));
            }
        }

        public bool HasRecordingWindowType 
        {
            get { return _HasRecordingWindowType; }
            set
            {
                _HasRecordingWindowType = value;
                OnPropertyChanged(nameof(HasRecordingWindowType));
            }
        }

        public int SortIndex { get; set; }
        #endregion

        #region Events
        [field: NonSerialized]
        public event OnHandleSelectCameraBySupportedAppEventHandler OnHandleSelectCameraBySupportedApp;

        [field: NonSerialized]
        public event OnHandleSupportedCameraChangeEventHandler OnHandleSupportedCameraChange;
        #endregion

        #region Delegates
        public delegate void OnHandleSelectCameraBySupportedAppEventHandler(bool? status, string supportedItem);

        public delegate void OnHandleSupportedCameraChangeEventHandler();

        #endregion

        #region Methods
        /// <summary>
        /// A null or empty list does nothing, and a null status is passed down unchanged. Each
        /// child's IsUpdateSupportFuntion is set true around the assignment, so the child stores
        /// the value and notifies but does not invoke OnHandleSelectFunctionSupported. It is then
        /// reset to false, which leaves the child ready to report later direct changes. The child
        /// setter ignores a value equal to its current one.
        /// </summary>
        void ChangeStatusFuntionSupported(bool? status)
        {
            if (SupportedFuntions != null && SupportedFuntions.Any())
            {
                foreach(var item in SupportedFuntions)
                {
                    item.IsUpdateSupportFuntion = true;
                    item.IsSupportedFuntionChecked = status;
                    item.IsUpdateSupportFuntion = false;
                }
            }
        }

        /// <summary>
        /// SupportedValue is cleared only when disposing is true. IconSupported is cleared on both
        /// paths through its setter, which raises PropertyChanged with null. Repeated calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    SupportedValue = null;
                }

                IconSupported = null;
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
