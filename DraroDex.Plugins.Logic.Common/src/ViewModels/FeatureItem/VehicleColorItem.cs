/*
 * Adds a vehicle color string and a list of similar colors to FeatureItem; each raises
 * PropertyChanged when set, including when set to the same value.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class VehicleColorItem : FeatureItem
    {
        #region Private field

        private string _VehicleColor;
        private List<string> _VehicleSimilarColors;
        #endregion

        #region Public property

        public string VehicleColor
        {
            get
            {
                return _VehicleColor;
            }
            set
            {
                _VehicleColor = value;
                OnPropertyChanged("VehicleColor");
            }
        }

        public List<string> VehicleSimilarColors
        {
            get
            {
                return _VehicleSimilarColors;
            }
            set
            {
                _VehicleSimilarColors = value;
                OnPropertyChanged("VehicleSimilarColors");
            }
        }
        #endregion
        #region Constructor
        public VehicleColorItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears VehicleColor through its setter, raising PropertyChanged, before the base
        /// cleanup; this happens on every call. VehicleSimilarColors keeps its list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            VehicleColor = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
