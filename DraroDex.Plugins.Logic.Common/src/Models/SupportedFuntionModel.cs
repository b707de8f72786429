/*
 * One function item under a supported app, with a tri-state check. The IsSupportedFuntionChecked
 * setter acts only when the value differs from the current one. It then notifies, and if
 * IsUpdateSupportFuntion is false it also raises OnHandleSelectFunctionSupported with the new
 * value, SupportedApp and TextSupportedFuntion. IsUpdateSupportFuntion starts true, so a new
 * instance reports no selection until something sets it false, as
 * SupportedCameraModel.ChangeStatusFuntionSupported does after each push.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DraroDex.Plugins.Logic.Common.Models
{
    [Serializable]
    public class SupportedFuntionModel : INotifyPropertyChanged, IDisposable
    {
        #region Delegate
        public delegate void OnHandleSelectFunctionSupportedEventHandler(bool? status, string supportedApp, string functionSupported);
        #endregion

        #region Field
        bool? _IsSupportedFuntionChecked;
        string _SupportedFuntionValue;
        [NonSerialized]
        ImageSource _IconSupportedFuntion;
        string _TextSupportedFuntion;
        int _SortIndex;
        bool _DisposedValue;
        #endregion

        #region Events
        [field: NonSerialized]
        public event OnHandleSelectFunctionSupportedEventHandler OnHandleSelectFunctionSupported;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Methods
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Proerties
        /// <summary>
        /// Defaults to true, so filling in a new item's check state does not raise the selection
        /// event.
        /// </summary>
        public bool IsUpdateSupportFuntion { get; set; } = true;

        public bool? IsSupportedFuntionChecked
        {
            get => _IsSupportedFuntionChecked;
            set
            {
                // Equals compares the boxed nullables, so null against null counts as equal;
                // re-setting null, or any unchanged value, raises nothing.
                if (!Equals(_IsSupportedFuntionChecked, value))
                {
                    _IsSupportedFuntionChecked = value;
                    OnPropertyChanged(nameof(IsSupportedFuntionChecked));
                    if (!IsUpdateSupportFuntion)
                        OnHandleSelectFunctionSupported?.Invoke(value, SupportedApp, TextSupportedFuntion);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no PropertyChanged.
        /// </summary>
        public string SupportedFuntionValue
        {
            get => _SupportedFuntionValue; 
            set
            {
                _SupportedFuntionValue = value;
            }
        }

        public ImageSource IconSupportedFuntion
        {
            get => _IconSupportedFuntion; 
            set
            {
                _IconSupportedFuntion = value;
                OnPropertyChanged(nameof(IconSupportedFuntion));
            }
        }

        public string TextSupportedFuntion
        {
            get => _TextSupportedFuntion; 
            set
            {
                _TextSupportedFuntion = value;
                OnPropertyChanged(nameof(TextSupportedFuntion));
            }
        }

        /// <summary>
        /// SortIndex is stored without notification.
        /// </summary>
        public int SortIndex
        {
            get => _SortIndex; 
            set => _SortIndex = value;
        }

        public string SupportedApp {  get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The disposing path clears through the setters, so each one raises PropertyChanged except
        /// SupportedFuntionValue. The check notifies only if it was not already null. If
        /// IsUpdateSupportFuntion is false at that moment, clearing the check also fires
        /// OnHandleSelectFunctionSupported with null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    IconSupportedFuntion = null;
                    TextSupportedFuntion = null;
                    IsSupportedFuntionChecked = null;
                    SupportedFuntionValue = null;
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
