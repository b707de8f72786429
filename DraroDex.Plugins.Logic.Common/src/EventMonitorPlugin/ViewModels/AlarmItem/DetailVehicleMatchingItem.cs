/*
 * Holds one vehicle-matching detail row for an alarm tooltip as a bindable view model. The row has
 * a title, content text, a color value and attribute strings. The three string properties raise
 * PropertyChanged under their own names. Attributes is a plain auto-property with no initializer.
 * Dispose(true) clears everything once.
 */
using DraroDex.Plugins.Logic.Common.Models.Class;
using DraroDex.Plugins.Logic.Common.ViewModels;
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class DetailVehicleMatchingItem : ViewModelBase, IDisposable
    {
        #region variable/properties
        private string _Title;
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        private string _Content;
        public string Content
        {
            get
            {
                return _Content;
            }
            set
            {
                _Content = value;
                OnPropertyChanged("Content");
            }
        }
        private string _ColorContent;
        public string ColorContent
        {
            get { return _ColorContent; }
            set
            {
                _ColorContent = value;
                OnPropertyChanged("ColorContent");
            }
        }
       
        public List<string> Attributes { get; set; }
        #endregion

        #region Constructor/Destructor

        private bool _DisposedValue = false;
        /// <summary>
        /// Resets the values through the setters, so bound views see each value go empty. The flag
        /// makes any repeat call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._DisposedValue)
            {
                if (disposing)
                {

                    Title = null;
                    Content = null;
                    ColorContent = null;
                    // Attributes may never have been assigned, so it is checked for null before it
                    // is cleared.
                    if (Attributes != null)
                    {
                        Attributes.Clear();
                        Attributes = null;
                    }
                }
            }
            // The flag is set outside the disposing branch, so Dispose(false) also stops later
            // cleanup.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
        }
        #endregion
    }
}
