/*
 * Bindable title, content and colour line for one plate-match detail entry, with a plain attribute
 * list that raises no notifications. It is built like DetailContainerMatchingItem. Its one-time
 * dispose nulls the three bound strings and clears, then drops, the attribute list.
 */
using System;
using System.Collections.Generic;
using DraroDex.Plugins.Logic.Common.ViewModels;

namespace DraroDex.Plugins.Logic.Common.EventMonitorPlugin.ViewModels.AlarmItem
{
    public class DetailLPRMatchingItem : ViewModelBase , IDisposable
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
        /// Attributes.Clear runs before the reference is set to null, so a list shared with another
        /// object is emptied for that object too. Title, Content and ColorContent are cleared
        /// through their setters, which raise PropertyChanged.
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
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

    }

}
