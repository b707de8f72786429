/*
 * Adds a vehicle type string to FeatureItem; the string raises PropertyChanged each time it is
 * set.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.ViewModels.FeatureItem
{
    public class VehicleTypeItem : FeatureItem
    {
        #region Private field

        private string _VehicleType;
        #endregion

        #region Public property

        public string VehicleType
        {
            get
            {
                return _VehicleType;
            }
            set
            {
                _VehicleType = value;
                OnPropertyChanged("VehicleType");
            }
        }
        #endregion
        #region Constructor
        public VehicleTypeItem()
        {
        }
        #endregion
        #region IDisposable Support

        /// <summary>
        /// Clears VehicleType on every call, raising PropertyChanged, and then runs the base
        /// cleanup, which acts only once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            VehicleType = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
