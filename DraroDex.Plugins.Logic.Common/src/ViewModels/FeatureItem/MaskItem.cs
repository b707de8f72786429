/*
 * Adds a mask type string to FeatureItem; the string raises PropertyChanged each time it is set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class MaskItem : FeatureItem
    {
        #region Private field

        private string _MaskType;
        #endregion

        #region Public property

        public string MaskType
        {
            get
            {
                return _MaskType;
            }
            set
            {
                _MaskType = value;
                OnPropertyChanged("MaskType");
            }
        }
        #endregion
        #region Constructor
        public MaskItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears MaskType on every call, raising PropertyChanged, and then runs the base cleanup,
        /// which acts only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MaskType = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
