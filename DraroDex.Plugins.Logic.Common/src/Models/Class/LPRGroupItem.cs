/*
 * Bindable, serializable model for one LPR group, holding an ID, a name and an app type plus an
 * edit marker and a visibility flag. Each property setter stores the value and then raises
 * PropertyChanged under its own name, so bound views refresh. Renaming a group that already had a
 * name also marks it as edited.
 */
using System;
using System.ComponentModel;

using System.Runtime.CompilerServices;
using DraroDex.Plugins.Logic.Common;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    [Serializable()]
    public class LPRGroupItem : INotifyPropertyChanged, IDisposable
    {

        // Implement Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The setters pass their names
        /// explicitly, so the caller-name default is not relied on.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Implement Property Changing
        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
            }
        }

        private string _LPRGroupID;

        private string _LPRGroupName;

        private string _LPRGroupAppType;

        private Constants.ModifiedType _ModifiedTextType;

        public string LPRGroupID
        {
            get
            {
                return _LPRGroupID;
            }

            set
            {
                _LPRGroupID = value;
                OnPropertyChanged("LPRGroupID");
            }
        }

        public string LPRGroupName
        {
            get
            {
                return _LPRGroupName;
            }

            set
            {
                // Marks the item as Edit only when an existing name changes. Going from null to
                // "North" leaves the marker alone, "North" to "South" sets Edit, and "North" to
                // "North" does nothing. The marker's own notification fires before the new name is
                // stored.
                if (LPRGroupName != value & LPRGroupName != null)
                {
                    ModifiedTextType = Constants.ModifiedType.Edit;
                }

                _LPRGroupName = value;
                OnPropertyChanged("LPRGroupName");
            }
        }

        public string LPRGroupAppType
        {
            get
            {
                return _LPRGroupAppType;
            }

            set
            {
                _LPRGroupAppType = value;
                OnPropertyChanged("LPRGroupAppType");
            }
        }

        public Constants.ModifiedType ModifiedTextType
        {
            get
            {
                return _ModifiedTextType;
            }

            set
            {
                _ModifiedTextType = value;
                OnPropertyChanged("ModifiedTextType");
            }
        }

        /// <summary>
        /// New groups start visible.
        /// </summary>
        private bool _IsVisibled = true;

        public bool IsVisibled
        {
            get
            {
                return _IsVisibled;
            }

            set
            {
                _IsVisibled = value;
                OnPropertyChanged("IsVisibled");
            }
        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Only flips the disposed flag and clears no fields. Because it is virtual, a subclass can
        /// release its own data when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                }
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
