using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    /// <summary>
    /// Plain data holder for one camera and its analytics server. It is marked serializable, so
    /// every field, including Username and Password, goes into any serialized copy.
    /// </summary>
    [Serializable]
    public class AICameraInfo : IDisposable
    {
        /// <summary>
        /// server ip address
        /// </summary>
        public string ServerIP { get; set; }

        /// <summary>
        /// server id
        /// </summary>
        public string ServerID { get; set; }

        /// <summary>
        /// server name
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// ai server name
        /// </summary>
        public string AIServerName { get; set; }

        /// <summary>
        /// camera id
        /// </summary>
        public string CameraID { get; set; }

        /// <summary>
        /// camera ip
        /// </summary>
        public string CameraIP { get; set; }

        /// <summary>
        /// camera model
        /// </summary>
        public string CameraModel { get; set; }

        /// <summary>
        /// camera brand
        /// </summary>
        public string CameraBrand { get; set; }

        /// <summary>
        /// camera name
        /// </summary>
        public string CameraName { get; set; }

        /// <summary>
        /// camera http port
        /// </summary>
        public string HTTPPort { get; set; }

        /// <summary>
        /// username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// capability
        /// </summary>
        public List<string> Capability { get; set; }

        /// <summary>
        /// communication mode
        /// </summary>
        public string CommunicationMode { get; set; }

        /// <summary>
        /// web access link
        /// </summary>
        public string WebAccessLink { get => CommunicationMode + "://" + FullIPAddress; }

        public string FullIPAddress { get => ("80".Equals(HTTPPort) || "0".Equals(HTTPPort)) ? CameraIP : CameraIP + ":" + HTTPPort; }

        /// <summary>
        /// ai server names
        /// </summary>
        public List<string> AIServerNames { get; set; } = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public AICameraInfo()
        {
        }

        #region IDisposable Support

        private bool _DisposedValue = false;

        /// <summary>
        /// Only sets the flag; this class owns no unmanaged or disposable members, so releasing it
        /// frees nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                _DisposedValue = true;
            }
        }

        #endregion IDisposable Support

        /// <summary>
        /// Unlike the usual pattern, GC.SuppressFinalize is not called here, and nothing depends on
        /// it because there is no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
