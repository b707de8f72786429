/*
 * Holds one OCR matching detail row as a bindable view model. The row has a title, content text, a
 * color value and a list of attribute strings. Each settable property raises PropertyChanged under
 * its own name, so bound views refresh. Dispose(true) clears these values once, and a flag guards
 * against a second run.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class DetailOCRMatchingItem : ViewModelBase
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
        /// Clears the values through the property setters, so each reset also raises a change
        /// notification. A second call finds the flag already set and does nothing.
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

                    // Attributes has no initializer in this class, so it can still be null when
                    // disposing.
                    if (Attributes != null)
                    {
                        Attributes.Clear();
                        Attributes = null;
                    }
                }
            }
            // The flag is set whether or not disposing is true, so Dispose(false) also marks the
            // row as done.
            _DisposedValue = true;
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);

        }

        #endregion
    }
}
