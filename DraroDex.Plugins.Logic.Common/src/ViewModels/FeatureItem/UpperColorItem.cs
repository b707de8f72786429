/*
 * Adds an upper color string and a list of similar colors to FeatureItem; each raises
 * PropertyChanged when set, including when set to the same value.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class UpperColorItem : FeatureItem
    {
        #region Private field

        private string _UpperColor;
        private List<string> _UpperSimilarColors;
        #endregion

        #region Public property

        public string UpperColor
        {
            get
            {
                return _UpperColor;
            }
            set
            {
                _UpperColor = value;
                OnPropertyChanged("UpperColor");
            }
        }

        public List<string> UpperSimilarColors
        {
            get
            {
                return _UpperSimilarColors;
            }
            set
            {
                _UpperSimilarColors = value;
                OnPropertyChanged("UpperSimilarColors");
            }
        }
        #endregion
        #region Constructor
        public UpperColorItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears UpperColor through its setter, raising PropertyChanged, before the base cleanup;
        /// this happens on every call. UpperSimilarColors keeps its list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UpperColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
