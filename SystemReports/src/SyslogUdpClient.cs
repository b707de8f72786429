using System;
using System.Net.Sockets;
using System.Text;

namespace SystemReports
{
    /// <summary>
    /// Sends each syslog message as one UDP datagram (RFC 5426) to the configured server.
    /// </summary>
    public class SyslogClient : SyslogClientBase
    {
        public SyslogClient(string syslogServerIp, int port, SyslogFormatType syslogFormat, string appName, int serverProcessId)
            : base(syslogServerIp, port, syslogFormat, appName, serverProcessId)
        {
        }

        protected override bool SendMessage(String message)
        {
            try
            {
                byte[] datagram = Encoding.UTF8.GetBytes(message);
                using (var udpClient = new UdpClient())
                {
                    // A new socket is opened and disposed for each message. A send that reports
                    // fewer bytes than the datagram holds counts as a failure.
                    return udpClient.Send(datagram, datagram.Length, SyslogServerIp, SyslogServerPort) == datagram.Length;
                }
            }
            catch (Exception)
            {
                // Every exception, including a host name that does not resolve, becomes false, so
                // callers never see a socket error.
                return false;
            }
        }
    }
}
