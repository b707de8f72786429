/*
 * Places a camera on a facility map, with integer coordinates and percentage positions, an
 * optional direction and field-of-view angle, a link type, an image classification and an active
 * flag.
 */
using System;
using static DraroDex.Plugins.Logic.Common.Constants;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class CameraMap : IDisposable
    {
        public string CameraID { get; set; }
        /// <summary>
        /// Direction and FOVAngle are nullable, so null means that no value was given, which is
        /// different from zero.
        /// </summary>
        public int? Direction { get; set; }
        public int CoordinateX { get; set; }
        public int CoordinateY { get; set; }
        public double X_Percent { get; set; }
        public double Y_Percent { get; set; }
        public int ItemID { get; set; }
        public Constants.FacilityMapItemTypes LinkType { get; set; }
        public bool Active { get; set; }
        public int FacilityMapID { get; set; }
        public int Length { get; set; }
        public bool Range { get; set; }
        /// <summary>
        /// 地圖攝影機參數 - 視角
        /// </summary>
        public double? FOVAngle { get; set; }
        public int LinkId { get; set; }
        /// <summary>
        /// 攝影機影像分類
        /// </summary>
        public Constants.CameraImageClassifications CameraImageClassification { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        /// <summary>
        /// Disposing only sets the flag, because no resources are held; a second call has no
        /// effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue && disposing)
            {
                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion Dispose.
    }
}
