/*
 * Data holder for one item placed on a facility map. Its link type, direction, length,
 * field-of-view angle and camera classification are plain values, and the X and Y percentages are
 * nullable. Dispose nulls the identifying strings once.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    public class FacilityMapItemInfo : IDisposable
    {
        public string ItemId { get; set; }
        public string FacilityMapId { get; set; }
        public string LinkId { get; set; }
        /// <summary>
        /// Nullable, so each coordinate stays null until a value is assigned.
        /// </summary>
        public double? X_Percent { get; set; }
        public double? Y_Percent { get; set; }
        public bool Active { get; set; }
        public bool Range { get; set; }
        public string Name { get; set; }
        public int Length { get; set; } = 0;
        public int Direction { get; set; }
        public Constants.FacilityMapItemTypes LinkType { get; set; }
        public string Data { get; set; }

        public Double? FOVAngle { get; set; }
        public Constants.CameraImageClassifications CameraImageClassification { get; set; }

        #region IDisposable Support
        private bool _DisposedValue = false; 

        /// <summary>
        /// Only ItemId, LinkId, FacilityMapId and Name are cleared; Data, the coordinates and the
        /// other values are kept. Repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    ItemId = null;
                    LinkId = null;
                    FacilityMapId = null;
                    Name = null;
                }

                _DisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion


    }
}
