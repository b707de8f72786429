/*
 * Adds a hair type string to FeatureItem; the string raises PropertyChanged each time it is set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class HairTypeItem : FeatureItem
    {
        #region Private field

        private string _HairType;
        #endregion

        #region Public property

        public string HairType
        {
            get
            {
                return _HairType;
            }
            set
            {
                _HairType = value;
                OnPropertyChanged("HairType");
            }
        }
        #endregion
        #region Constructor
        public HairTypeItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears HairType on every call, raising PropertyChanged, and then runs the base cleanup,
        /// which acts only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            HairType = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
