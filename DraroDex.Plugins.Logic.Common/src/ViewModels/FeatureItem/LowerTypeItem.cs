/*
 * Adds a lower type string to FeatureItem; the string raises PropertyChanged each time it is set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class LowerTypeItem : FeatureItem
    {
        #region Private field

        private string _LowerType;
        #endregion

        #region Public property

        public string LowerType
        {
            get
            {
                return _LowerType;
            }
            set
            {
                _LowerType = value;
                OnPropertyChanged("LowerType");
            }
        }
        #endregion
        #region Constructor
        public LowerTypeItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears LowerType on every call, raising PropertyChanged, and then runs the base cleanup,
        /// which acts only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LowerType = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
