/*
 * Bindable title, content and colour line used as one entry of a container alarm tooltip, plus a
 * plain list of attribute strings. The list does not raise change notifications. Disposal nulls
 * the bound values once and empties the attribute list.
 */
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
   public  class DetailContainerMatchingItem :ViewModelBase
    {
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }


        private string _Content;

        public string Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                OnPropertyChanged("Content");
            }
        }
        public List<string> Attributes { get; set; }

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

        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// Clearing Attributes before dropping the reference empties the list object itself, so any
        /// other holder of the same list also sees it emptied. The three string setters raise
        /// PropertyChanged with null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    //Release the value to null
                    Title = null;
                    Content = null;
                    ColorContent = null;
                    if (Attributes != null)
                    {
                        Attributes.Clear();
                        Attributes = null;
                    }
                }
                _DisposedValue = true;
            }
        }
        /// <summary>
        /// Hides the ViewModelBase Dispose with new. Code holding this object as a ViewModelBase or
        /// IDisposable runs the base version instead of this one.
        /// </summary>
        new public void Dispose()
        {
            Dispose(true);
        }

        #endregion

    }
}
