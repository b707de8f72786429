/*
 * Adds a hair color string to FeatureItem; the string raises PropertyChanged each time it is set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class HairColorItem : FeatureItem
    {
        #region Private field

        private string _HairColor;
        #endregion

        #region Public property

        public string HairColor
        {
            get
            {
                return _HairColor;
            }
            set
            {
                _HairColor = value;
                OnPropertyChanged("HairColor");
            }
        }
        #endregion
        #region Constructor
        public HairColorItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears HairColor, raising PropertyChanged, before the base cleanup; this happens on
        /// every call, including repeat calls and calls with disposing false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            HairColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
