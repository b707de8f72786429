/*
 * Describes one camera by plain text properties: its identifiers, name, network address, stream
 * URI, model, brand and the server it belongs to.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class Camera : IDisposable
    {
        /// <summary>
        /// CameraID is marked as the key, but nothing in this class enforces that it is unique.
        /// </summary>
        public string CameraID { get; set; }//Key
        public string ChannelID { get; set; }
        public string CameraName { get; set; }
        public string IPAdress { get; set; }
        public string URI { get; set; }
        public string Model { get; set; }
        public string Brand { get; set; }
        public string ServerID { get; set; }
        public string ServerName { get; set; }

        #region Dispose.
        private bool _DisposedValue;
        /// <summary>
        /// Only records that disposal happened and releases nothing; the flag is set only when
        /// disposing is true, which the public Dispose always passes.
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
