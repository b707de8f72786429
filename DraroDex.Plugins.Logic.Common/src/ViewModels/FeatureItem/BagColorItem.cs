/*
 * Adds a color string and a list of similar colors to FeatureItem; each raises PropertyChanged
 * when set, including when set to the same value.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class BagColorItem : FeatureItem
    {
        #region Private field

        private string _BagColor;
        private List<string> _BagSimilarColors;
        #endregion

        #region Public property

        public string BagColor
        {
            get
            {
                return _BagColor;
            }
            set
            {
                _BagColor = value;
                OnPropertyChanged("BagColor");
            }
        }

        public List<string> BagSimilarColors
        {
            get
            {
                return _BagSimilarColors;
            }
            set
            {
                _BagSimilarColors = value;
                OnPropertyChanged("BagSimilarColors");
            }
        }
        #endregion
        #region Constructor
        public BagColorItem()
        {

        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears BagColor through its setter, raising PropertyChanged, before the base cleanup;
        /// this happens on every call. BagSimilarColors keeps its list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            BagColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
