/*
 * Carries a chosen camera and its server, each by ID and name. It also holds ActiveCells text and
 * a nullable ImageCaptureMode named HorizontalCells.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models.Class
{
    public class CameraItemSelectPreset : IDisposable
    {
        #region Dispose
        private bool _DisposedValue = false;
        /// <summary>
        /// Only the first call has any effect: it nulls the four ID and name strings and leaves
        /// ActiveCells and HorizontalCells as they were.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    this.ServerID = null;
                    this.CameraID = null;
                    this.ServerName = null;
                    this.CameraName = null;
                }
            }
            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public string ServerID { get; set; }
        public string CameraID { get; set; }
        public string ServerName { get; set; }
        public string CameraName { get; set; }
        public string ActiveCells { get; set; }
        public ImageCaptureMode? HorizontalCells { get; set; }
        
    }
}
