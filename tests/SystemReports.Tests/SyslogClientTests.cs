/*
 * Sends syslog messages over UDP to a loopback listener and compares what arrives with the exact
 * RFC 3164 and RFC 5424 layouts. Each test instance binds its own UdpClient to an OS-chosen port,
 * and Port reads that port back for the SyslogClient being tested. Receive blocks for one datagram
 * until the socket's receive timeout, which turns a datagram that never arrives into a
 * SocketException. The tests cover the priority value, timestamp formatting, the UTF-8 byte order
 * mark, nil fields, independence from the current culture and an unsupported format.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace SystemReports.Tests
{
    public class SyslogClientTests : IDisposable
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free port. The 5000 ms timeout makes a missing
        /// datagram fail the test rather than hang it.
        /// </summary>
        readonly UdpClient _server = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 5000 } };

        int Port => ((IPEndPoint)_server.Client.LocalEndPoint).Port;

        public void Dispose()
        {
            _server.Dispose();
        }

        byte[] Receive()
        {
            // Receive overwrites this with the sender's endpoint, so Any and 0 are only an initial
            // value.
            var remote = new IPEndPoint(IPAddress.Any, 0);
            return _server.Receive(ref remote);
        }

        [Fact]
        public void Rfc3164MessageHasPriorityPaddedDayHostAndTag()
        {
            var client = new SyslogClient("127.0.0.1", Port, SyslogFormatType.Rfc3164, "SystemReports", 1234);
            var timeStamp = new DateTime(2024, 1, 5, 7, 8, 9, DateTimeKind.Local);

            Assert.True(client.SendSyslogMessage(timeStamp, "server started", SyslogFacility.Auth, SyslogSeverity.Critical, "vms-host"));

            // Priority 34 is the auth facility (4) times eight plus critical severity (2). A
            // single-digit day is padded with a space, not a zero, and the process id follows the
            // tag in brackets.
            Assert.Equal("<34>Jan  5 07:08:09 vms-host SystemReports[1234]: server started", Encoding.UTF8.GetString(Receive()));
        }

        [Fact]
        public void Rfc5424MessageHasVersionFieldsAndUtf8ByteOrderMark()
        {
            var client = new SyslogClient("127.0.0.1", Port, SyslogFormatType.Rfc5424, "SystemReports", 1234);
            var timeStamp = new DateTime(2024, 11, 25, 13, 14, 15, 678, DateTimeKind.Utc);

            Assert.True(client.SendSyslogMessage(timeStamp, "Kamera entfernt", SyslogFacility.Local4, SyslogSeverity.Notice, "vms-host", "ID47"));

            // Priority 165 is local4 (20) times eight plus notice (5). The "1" is the format
            // version, the timestamp is UTC with milliseconds and a Z suffix, and the "-" after
            // ID47 is empty structured data.
            byte[] header = Encoding.ASCII.GetBytes("<165>1 2024-11-25T13:14:15.678Z vms-host SystemReports 1234 ID47 - ");
            // The byte order mark EF BB BF goes between the header and the message. The bytes are
            // compared directly because decoding them to a string could hide the mark.
            byte[] expected = header.Concat(new byte[] { 0xEF, 0xBB, 0xBF }).Concat(Encoding.UTF8.GetBytes("Kamera entfernt")).ToArray();
            Assert.Equal(expected, Receive());
        }

        [Fact]
        public void Rfc5424MessageWithoutIdHasNilFieldAndGregorianTimeInAnyCulture()
        {
            var client = new SyslogClient("127.0.0.1", Port, SyslogFormatType.Rfc5424, "SystemReports", 1234);
            var timeStamp = new DateTime(2024, 11, 25, 13, 14, 15, 678, DateTimeKind.Utc);
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // The th-TH culture defaults to the Thai Buddhist calendar, whose year number
                // differs from the Gregorian one, so culture-sensitive formatting would print the
                // wrong year. The finally block restores the culture for other code on this
                // thread.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                Assert.True(client.SendSyslogMessage(timeStamp, "up", SyslogFacility.Local4, SyslogSeverity.Notice, "vms-host"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Without a message ID, both the MSGID field and the structured-data field are "-".
            Assert.StartsWith("<165>1 2024-11-25T13:14:15.678Z vms-host SystemReports 1234 - - ", Encoding.UTF8.GetString(Receive()));
        }

        [Fact]
        public void UnknownFormatSendsNothing()
        {
            // Casting 99 gives a format value the client is expected not to handle, so the send
            // must report false.
            var client = new SyslogClient("127.0.0.1", Port, (SyslogFormatType)99, "SystemReports", 1234);

            Assert.False(client.SendSyslogMessage(DateTime.UtcNow, "lost", SyslogFacility.User, SyslogSeverity.Error, "vms-host"));

            // The shorter timeout keeps the expected wait brief; the SocketException from that
            // timeout shows that no datagram was sent.
            _server.Client.ReceiveTimeout = 300;
            Assert.Throws<SocketException>(() => Receive());
        }
    }
}
