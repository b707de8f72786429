/*
 * Adds a lower color string and a list of similar colors to FeatureItem; each raises
 * PropertyChanged when set, including when set to the same value.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class LowerColorItem : FeatureItem
    {
        #region Private field

        private string _LowerColor;
        private List<string> _LowerSimilarColors;
        #endregion

        #region Public property

        public string LowerColor
        {
            get
            {
                return _LowerColor;
            }
            set
            {
                _LowerColor = value;
                OnPropertyChanged("LowerColor");
            }
        }

        public List<string> LowerSimilarColors
        {
            get
            {
                return _LowerSimilarColors;
            }
            set
            {
                _LowerSimilarColors = value;
                OnPropertyChanged("LowerSimilarColors");
            }
        }
        #endregion
        #region Constructor
        public LowerColorItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears LowerColor through its setter, raising PropertyChanged, before the base cleanup;
        /// this happens on every call. LowerSimilarColors keeps its list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LowerColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
