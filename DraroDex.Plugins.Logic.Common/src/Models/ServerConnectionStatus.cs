/*
 * Plain data carrier for one server's connection status, web access, versions and HTTP/HTTPS
 * ports, keyed by IP address. It raises no change notifications.
 */
using System;

namespace DraroDex.Plugins.Logic.Common.Models
{
    public class ServerConnectionStatus
    {
        public string IPAddress { get; set; }

        public string StatusConnection { get; set; }

        public string WebAccess { get; set; }

        public string Version { get; set; }

        public string MultiAISoftVersion { get; set; }

        public string HttpPort { get; set; }

        public string HttpsPort { get; set; }
    }
}
