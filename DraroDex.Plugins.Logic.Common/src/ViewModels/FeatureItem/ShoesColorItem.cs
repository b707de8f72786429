/*
 * Adds a shoes color string and a list of similar colors to FeatureItem; each raises
 * PropertyChanged when set, including when set to the same value.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class ShoesColorItem : FeatureItem
    {
        #region Private field

        private string _ShoesColor;
        private List<string> _ShoesSimilarColors;
        #endregion

        #region Public property

        public string ShoesColor
        {
            get
            {
                return _ShoesColor;
            }
            set
            {
                _ShoesColor = value;
                OnPropertyChanged("ShoesColor");
            }
        }

        public List<string> ShoesSimilarColors
        {
            get
            {
                return _ShoesSimilarColors;
            }
            set
            {
                _ShoesSimilarColors = value;
                OnPropertyChanged("ShoesSimilarColors");
            }
        }
        #endregion
        #region Constructor
        public ShoesColorItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears ShoesColor through its setter, raising PropertyChanged, before the base cleanup;
        /// this happens on every call. ShoesSimilarColors keeps its list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ShoesColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
