/*
 * Adds an upper type string to FeatureItem; the string raises PropertyChanged each time it is set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class UpperTypeItem : FeatureItem
    {
        #region Private field

        private string _UpperType;
        #endregion

        #region Public property

        public string UpperType
        {
            get
            {
                return _UpperType;
            }
            set
            {
                _UpperType = value;
                OnPropertyChanged("UpperType");
            }
        }
        #endregion
        #region Constructor
        public UpperTypeItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears UpperType on every call, raising PropertyChanged, and then runs the base cleanup,
        /// which acts only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UpperType = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
