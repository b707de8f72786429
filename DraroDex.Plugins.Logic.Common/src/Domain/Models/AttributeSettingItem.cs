/*
 * Holds one checkable attribute entry (name, display text, checked state, type, visibility,
 * priority) for data binding. Every property setter raises PropertyChanged, even when the new
 * value equals the old one. Setting IsChecked also raises NotifyAttributeSettingChanged. Dispose
 * only sets a flag.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class AttributeSettingItem : IDisposable, System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Handlers get the new checked state and the item's Type as read at the moment IsChecked
        /// is set.
        /// </summary>
        public delegate void NotifyChangeData(bool isChecked, int type);

        public event NotifyChangeData NotifyAttributeSettingChanged;

        /// <summary>Type of the LPR search attributes (owner, countrystates, …) that the LPR alarms read.</summary>
        public enum GroupType { Search = Constants.AttributeType.LPR }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName would fill in the calling member's name, but every setter here passes
        /// its property name explicitly.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Name.
        /// </summary>
        private string _Name;
        /// <summary>
        /// Name.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Display.
        /// </summary>
        private string _Display;
        /// <summary>
        /// Display.
        /// </summary>
        public string Display
        {
            get { return _Display; }
            set
            {
                _Display = value;
                OnPropertyChanged("Display");
            }
        }

        /// <summary>
        /// IsChecked.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// IsChecked.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
                // Runs after PropertyChanged, so binding listeners have already seen the new
                // value. It fires on every assignment, including re-setting the same value. Type
                // is read at this moment, so a later change to Type does not alter notifications
                // already sent.
                NotifyAttributeSettingChanged?.Invoke(value, this.Type);
            }
        }

        /// <summary>
        /// Type.
        /// </summary>
        private int _Type = 0;
        /// <summary>
        /// Type.
        /// </summary>
        public int Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Backed by _IsVisible, which is declared lower down and starts as true, so new items are
        /// visible until this is set to false.
        /// </summary>
        public bool IsVisible
        {
            get { return _IsVisible; }
            set
            {
                _IsVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Priority.
        /// </summary>
        private int _Priority;
        /// <summary>
        /// Priority.
        /// </summary>
        public int Priority
        {
            get { return _Priority; }
            set
            {
                _Priority = value;
                OnPropertyChanged("Priority");
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;
        private bool _IsVisible = true;

        /// <summary>
        /// No resources are released. The only effect is setting disposedValue, so a second call
        /// does nothing further.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
