/*
 * Holds one locally stored camera's details as text: its identifier, IP, model, name,
 * communication mode and capability string.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class LocalModeCamera : IDisposable
    {
        public string CameraID { get; set; }
        public string CameraIP { get; set; }
        public string CameraModel { get; set; }
        public string CameraName { get; set; }
        public string CommunicationMode { get; set; }
        public string Capability { get; set; }
        #region Dispose.
        private bool _DisposedValue;
        /// <summary>
        /// Unlike Camera and CameraMap, this sets the flag whether or not disposing is true; it
        /// releases nothing else.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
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
