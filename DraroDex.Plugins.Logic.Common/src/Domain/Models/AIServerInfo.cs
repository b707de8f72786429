using System;

namespace DraroDex.Plugins.Logic.Common.Domain.Models
{
    /// <summary>
    /// Connection details for one analytics server, serializable as well, with its credentials
    /// stored as plain strings.
    /// </summary>
    [Serializable]
    public class AIServerInfo : IDisposable
    {
        /// <summary>
        /// server type
        /// </summary>
        public string SystemType { get; set; }

        /// <summary>
        /// server id
        /// </summary>
        public string ServerID { get; set; }

        /// <summary>
        /// server name
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// ip address
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// communication mode(https or http)
        /// </summary>
        public string CommunicationMode { get; set; }

        /// <summary>
        /// http port for client
        /// </summary>
        public string HTTPPortClient { get; set; }

        /// <summary>
        /// https port for client
        /// </summary>
        public string HTTPSPortClient { get; set; }

        /// <summary>
        /// username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// notification port
        /// </summary>
        public string NotificationPort { get; set; }

        /// <summary>
        /// registered version
        /// </summary>
        public string RegVersion { get; set; }

        /// <summary>
        /// current version
        /// </summary>
        public string GetVersion { get; set; }

        /// <summary>
        /// server status
        /// </summary>
        public string Status { get; set; }

        #region IDisposable Support

        private bool _Disposed = false;

        /// <summary>
        /// Only sets the flag; no resources are held, so calling it more than once is harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                _Disposed = true;
            }
        }

        #endregion IDisposable Support

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
