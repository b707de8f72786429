/*
 * Holds a group's id, name, app type, visibility and modification state as bindable properties.
 * Each assignment raises PropertyChanged through the inherited OnPropertyChanged, even when the
 * value is unchanged. Renaming a group that already had a name marks it as edited through
 * ModifiedTextType; no other setter changes that state.
 */
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class GroupItemBase : ViewModelBase
    {
        private string _GroupId;
        private string _GroupName;
        private string _GroupAppType;
        private Constants.ModifiedType _ModifiedTextType;

        public string GroupId
        {
            get => _GroupId;
            set
            {
                _GroupId = value;
                OnPropertyChanged("GroupId");
            }
        }

        public string GroupName
        {
            get => _GroupName;
            set
            {
                // Compares against the old value before it is stored, so only a real rename
                // counts: null to "A" leaves ModifiedTextType alone, "A" to "B" sets Edit, and "A"
                // to "A" does nothing. Edit is never cleared here.
                if (GroupName != value && GroupName != null)
                {
                    ModifiedTextType = Constants.ModifiedType.Edit;
                }

                _GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public string GroupAppType
        {
            get => _GroupAppType;
            set
            {
                _GroupAppType = value;
                OnPropertyChanged("GroupAppType");
            }
        }


        public Constants.ModifiedType ModifiedTextType
        {
            get => _ModifiedTextType;
            set
            {
                _ModifiedTextType = value;
                OnPropertyChanged("ModifiedTextType");
            }
        }


        private bool _IsVisibled = true;
        public bool IsVisibled
        {
            get => _IsVisibled;
            set
            {
                _IsVisibled = value;
                OnPropertyChanged("IsVisibled");
            }
        }

        #region IDisposable Support
        private bool _DisposedValue = false;

        /// <summary>
        /// Releases nothing; the flag only records that disposal happened.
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
        #endregion
    }
}
