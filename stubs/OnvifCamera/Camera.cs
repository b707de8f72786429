// Stand-in for an ONVIF IP camera on 127.0.0.1: a SOAP 1.2 server answering the device and
// media operations that searching and recognising a camera use, from its own CameraSettings,
// with WS-Security UsernameToken sign-in, and a WS-Discovery responder on loopback.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace OnvifCamera
{
    public class Camera : IDisposable
    {
        private static readonly XNamespace S = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Tds = "http://www.onvif.org/ver10/device/wsdl";
        private static readonly XNamespace Trt = "http://www.onvif.org/ver10/media/wsdl";
        private static readonly XNamespace Tt = "http://www.onvif.org/ver10/schema";
        private static readonly XNamespace Ter = "http://www.onvif.org/ver10/error";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly XNamespace Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private static readonly XNamespace D = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
        private static readonly XNamespace A = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        private static readonly XNamespace Dn = "http://www.onvif.org/ver10/network/wsdl";

        /// <summary>
        /// What a caller may ask before signing in (ONVIF's PRE_AUTH operations).
        /// </summary>
        private static readonly string[] PreAuthOperations = { "GetSystemDateAndTime", "GetServiceCapabilities", "GetCapabilities", "GetServices" };

        private readonly CameraSettings _settings;
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _endpointReference = "urn:uuid:" + Guid.NewGuid();
        private UdpClient _discovery;

        public Camera(CameraSettings settings, int httpPort)
        {
            _settings = settings;
            HttpPort = httpPort == 0 ? GetFreeTcpPort() : httpPort;
            _listener.Prefixes.Add($"http://127.0.0.1:{HttpPort}/");
        }

        public int HttpPort { get; }

        public int DiscoveryPort { get; private set; }

        public string DeviceServiceAddress => $"http://127.0.0.1:{HttpPort}/onvif/device_service";

        private string MediaServiceAddress => $"http://127.0.0.1:{HttpPort}/onvif/media_service";

        private DateTime Now => DateTime.UtcNow + _settings.ClockSkew;

        public void Start()
        {
            _listener.Start();
            Task.Run(ServeHttpAsync);
        }

        /// <summary>
        /// Answers WS-Discovery probes sent to 127.0.0.1 on the given UDP port (0: any free one).
        /// </summary>
        public void StartDiscovery(int udpPort)
        {
            _discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            DiscoveryPort = ((IPEndPoint)_discovery.Client.LocalEndPoint).Port;
            Task.Run(ServeDiscoveryAsync);
        }

        public void Dispose()
        {
            _listener.Close();
            _discovery?.Dispose();
        }

        private static int GetFreeTcpPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private async Task ServeHttpAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }

                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            XElement body;
            try
            {
                string text;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }

                var envelope = XElement.Parse(text);
                var request = envelope.Element(S + "Body")?.Elements().FirstOrDefault();
                if (request == null)
                {
                    (status, body) = Fault("Sender", "InvalidArgs", "No operation");
                }
                else if (!PreAuthOperations.Contains(request.Name.LocalName) && !IsAuthorized(envelope.Element(S + "Header")))
                {
                    (status, body) = Fault("Sender", "NotAuthorized", "Sender not authorized");
                }
                else
                {
                    (status, body) = Dispatch(request);
                }
            }
            catch (Exception e)
            {
                (status, body) = Fault("Receiver", "Action", e.Message);
            }

            var response = new XElement(S + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", S.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "tds", Tds.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "trt", Trt.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "tt", Tt.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "ter", Ter.NamespaceName),
                new XElement(S + "Body", body));
            var bytes = Encoding.UTF8.GetBytes(response.ToString(SaveOptions.DisableFormatting));
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/soap+xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }

        /// <summary>
        /// A WS-Security UsernameToken of the camera's account, its password as digest
        /// (SHA1 of nonce, created and password) or as text, created within five minutes of the
        /// camera's clock.
        /// </summary>
        private bool IsAuthorized(XElement header)
        {
            var token = header?.Element(Wsse + "Security")?.Element(Wsse + "UsernameToken");
            if (token == null || token.Element(Wsse + "Username")?.Value != _settings.User)
            {
                return false;
            }

            var password = token.Element(Wsse + "Password");
            string created = token.Element(Wsu + "Created")?.Value;
            if (password == null)
            {
                return false;
            }

            if (((string)password.Attribute("Type"))?.EndsWith("#PasswordText") == true)
            {
                return password.Value == _settings.Password;
            }

            if (created == null || !DateTime.TryParse(created, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var createdTime)
                || (createdTime - Now).Duration() > TimeSpan.FromMinutes(5))
            {
                return false;
            }

            byte[] nonce;
            try
            {
                nonce = Convert.FromBase64String(token.Element(Wsse + "Nonce")?.Value ?? string.Empty);
            }
            catch (FormatException)
            {
                return false;
            }

            var digest = SHA1.HashData(nonce.Concat(Encoding.UTF8.GetBytes(created + _settings.Password)).ToArray());
            return password.Value == Convert.ToBase64String(digest);
        }

        private (int, XElement) Dispatch(XElement request)
        {
            switch (request.Name.LocalName)
            {
                // The reply holds only UTCDateTime: the host's UTC clock shifted by ClockSkew,
                // always marked Manual with no daylight saving. ONVIF also lets a device report a
                // TimeZone and LocalDateTime, which this stub never sends.
                case "GetSystemDateAndTime" when request.Name.Namespace == Tds:
                    var now = Now;
                    return Ok(new XElement(Tds + "GetSystemDateAndTimeResponse",
                        new XElement(Tds + "SystemDateAndTime",
                            new XElement(Tt + "DateTimeType", "Manual"),
                            new XElement(Tt + "DaylightSavings", "false"),
                            new XElement(Tt + "UTCDateTime",
                                new XElement(Tt + "Time", new XElement(Tt + "Hour", now.Hour), new XElement(Tt + "Minute", now.Minute), new XElement(Tt + "Second", now.Second)),
                                new XElement(Tt + "Date", new XElement(Tt + "Year", now.Year), new XElement(Tt + "Month", now.Month), new XElement(Tt + "Day", now.Day))))));

                case "GetServiceCapabilities" when request.Name.Namespace == Tds:
                    return Ok(new XElement(Tds + "GetServiceCapabilitiesResponse",
                        new XElement(Tds + "Capabilities",
                            new XElement(Tds + "Network"),
                            new XElement(Tds + "Security", new XAttribute("HttpDigest", "false"), new XAttribute("UsernameToken", "true")),
                            new XElement(Tds + "System"))));

                case "GetDeviceInformation" when request.Name.Namespace == Tds:
                    return Ok(new XElement(Tds + "GetDeviceInformationResponse",
                        new XElement(Tds + "Manufacturer", _settings.Manufacturer),
                        new XElement(Tds + "Model", _settings.Model),
                        new XElement(Tds + "FirmwareVersion", _settings.FirmwareVersion),
                        new XElement(Tds + "SerialNumber", _settings.SerialNumber),
                        new XElement(Tds + "HardwareId", _settings.HardwareId)));

                case "GetCapabilities" when request.Name.Namespace == Tds:
                    return Ok(new XElement(Tds + "GetCapabilitiesResponse",
                        new XElement(Tds + "Capabilities",
                            new XElement(Tt + "Device", new XElement(Tt + "XAddr", DeviceServiceAddress)),
                            new XElement(Tt + "Media", new XElement(Tt + "XAddr", MediaServiceAddress)))));

                case "GetServices" when request.Name.Namespace == Tds:
                    return Ok(new XElement(Tds + "GetServicesResponse",
                        Service(Tds.NamespaceName, DeviceServiceAddress),
                        Service(Trt.NamespaceName, MediaServiceAddress)));

                // Every video source reports a fixed 1920x1080 at 25 fps whatever the settings
                // hold. Only the number of sources follows Channels.
                case "GetVideoSources" when request.Name.Namespace == Trt:
                    return Ok(new XElement(Trt + "GetVideoSourcesResponse",
                        Enumerable.Range(0, _settings.Channels).Select(i => new XElement(Trt + "VideoSources",
                            new XAttribute("token", $"VS_{i}"),
                            new XElement(Tt + "Framerate", 25),
                            new XElement(Tt + "Resolution", new XElement(Tt + "Width", 1920), new XElement(Tt + "Height", 1080))))));

                case "GetVideoSourceConfigurations" when request.Name.Namespace == Trt:
                    return Ok(new XElement(Trt + "GetVideoSourceConfigurationsResponse",
                        Enumerable.Range(0, _settings.Channels).Select(i => VideoSourceConfiguration(Trt + "Configurations", i))));

                case "GetProfiles" when request.Name.Namespace == Trt:
                    return Ok(new XElement(Trt + "GetProfilesResponse",
                        Enumerable.Range(0, _settings.Channels).SelectMany(i => new[] { Profile(i, 0), Profile(i, 1) })));

                // The options are one fixed set for any request, since the stub ignores any
                // ConfigurationToken or ProfileToken. A device following ONVIF answers with the
                // options of the configuration named.
                case "GetVideoEncoderConfigurationOptions" when request.Name.Namespace == Trt:
                    return Ok(new XElement(Trt + "GetVideoEncoderConfigurationOptionsResponse",
                        new XElement(Trt + "Options",
                            new XElement(Tt + "QualityRange", new XElement(Tt + "Min", 0), new XElement(Tt + "Max", 10)),
                            new XElement(Tt + "H264",
                                Resolution(Tt + "ResolutionsAvailable", 1920, 1080),
                                Resolution(Tt + "ResolutionsAvailable", 640, 360),
                                new XElement(Tt + "GovLengthRange", new XElement(Tt + "Min", 1), new XElement(Tt + "Max", 250)),
                                new XElement(Tt + "FrameRateRange", new XElement(Tt + "Min", 1), new XElement(Tt + "Max", 25)),
                                new XElement(Tt + "EncodingIntervalRange", new XElement(Tt + "Min", 1), new XElement(Tt + "Max", 1)),
                                new XElement(Tt + "H264ProfilesSupported", "Main")))));

                // The request's StreamSetup, with its stream type and transport, is ignored. The
                // answer is always an RTSP URI on RtspPort, named after the profile token.
                case "GetStreamUri" when request.Name.Namespace == Trt:
                    string profileToken = request.Element(Trt + "ProfileToken")?.Value;
                    if (!IsProfile(profileToken))
                    {
                        return Fault("Sender", "InvalidArgVal", "No such profile", "NoProfile");
                    }

                    return Ok(new XElement(Trt + "GetStreamUriResponse",
                        new XElement(Trt + "MediaUri",
                            new XElement(Tt + "Uri", $"rtsp://127.0.0.1:{_settings.RtspPort}/{profileToken}"),
                            new XElement(Tt + "InvalidAfterConnect", "false"),
                            new XElement(Tt + "InvalidAfterReboot", "false"),
                            new XElement(Tt + "Timeout", "PT0S"))));

                // Every operation not listed above gets an ActionNotSupported fault, including
                // ones a conformant ONVIF device implements, such as GetScopes or
                // GetNetworkInterfaces.
                default:
                    return Fault("Receiver", "ActionNotSupported", "Optional action not implemented");
            }
        }

        private bool IsProfile(string token)
        {
            return Enumerable.Range(0, _settings.Channels).Any(i => token == $"Profile_{i}_0" || token == $"Profile_{i}_1");
        }

        private static XElement Service(string ns, string address)
        {
            return new XElement(Tds + "Service",
                new XElement(Tds + "Namespace", ns),
                new XElement(Tds + "XAddr", address),
                new XElement(Tds + "Version", new XElement(Tt + "Major", 2), new XElement(Tt + "Minor", 60)));
        }

        private static XElement Resolution(XName name, int width, int height)
        {
            return new XElement(name, new XElement(Tt + "Width", width), new XElement(Tt + "Height", height));
        }

        private XElement VideoSourceConfiguration(XName name, int channel)
        {
            return new XElement(name,
                new XAttribute("token", $"VSC_{channel}"),
                new XElement(Tt + "Name", $"Video source {channel}"),
                new XElement(Tt + "UseCount", 2),
                new XElement(Tt + "SourceToken", $"VS_{channel}"),
                new XElement(Tt + "Bounds", new XAttribute("x", 0), new XAttribute("y", 0), new XAttribute("width", 1920), new XAttribute("height", 1080)));
        }

        /// <summary>
        /// Stream 0 is the channel's main stream (1920x1080), stream 1 its sub stream (640x360).
        /// </summary>
        private XElement Profile(int channel, int stream)
        {
            int width = stream == 0 ? 1920 : 640;
            int height = stream == 0 ? 1080 : 360;
            return new XElement(Trt + "Profiles",
                new XAttribute("token", $"Profile_{channel}_{stream}"),
                new XAttribute("fixed", "true"),
                new XElement(Tt + "Name", stream == 0 ? $"Main {channel}" : $"Sub {channel}"),
                VideoSourceConfiguration(Tt + "VideoSourceConfiguration", channel),
                new XElement(Tt + "VideoEncoderConfiguration",
                    new XAttribute("token", $"VEC_{channel}_{stream}"),
                    new XElement(Tt + "Name", $"Encoder {channel}/{stream}"),
                    new XElement(Tt + "UseCount", 1),
                    new XElement(Tt + "Encoding", "H264"),
                    Resolution(Tt + "Resolution", width, height),
                    new XElement(Tt + "Quality", 5),
                    new XElement(Tt + "RateControl", new XElement(Tt + "FrameRateLimit", 25), new XElement(Tt + "EncodingInterval", 1), new XElement(Tt + "BitrateLimit", stream == 0 ? 4096 : 512)),
                    new XElement(Tt + "H264", new XElement(Tt + "GovLength", 50), new XElement(Tt + "H264Profile", "Main")),
                    new XElement(Tt + "Multicast",
                        new XElement(Tt + "Address", new XElement(Tt + "Type", "IPv4"), new XElement(Tt + "IPv4Address", "0.0.0.0")),
                        new XElement(Tt + "Port", 0), new XElement(Tt + "TTL", 1), new XElement(Tt + "AutoStart", "false")),
                    new XElement(Tt + "SessionTimeout", "PT60S")));
        }

        private static (int, XElement) Ok(XElement body)
        {
            return (200, body);
        }

        /// <summary>
        /// A SOAP 1.2 fault; a sender fault goes with HTTP 400, a receiver fault with 500.
        /// </summary>
        private static (int, XElement) Fault(string code, string subcode, string reason, string subsubcode = null)
        {
            var sub = new XElement(S + "Subcode", new XElement(S + "Value", "ter:" + subcode));
            if (subsubcode != null)
            {
                sub.Add(new XElement(S + "Subcode", new XElement(S + "Value", "ter:" + subsubcode)));
            }

            return (code == "Sender" ? 400 : 500, new XElement(S + "Fault",
                new XElement(S + "Code", new XElement(S + "Value", "s:" + code), sub),
                new XElement(S + "Reason", new XElement(S + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), reason))));
        }

        private async Task ServeDiscoveryAsync()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await _discovery.ReceiveAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }

                var reply = AnswerProbe(received.Buffer);
                if (reply != null)
                {
                    await _discovery.SendAsync(reply, reply.Length, received.RemoteEndPoint);
                }
            }
        }

        /// <summary>
        /// ProbeMatches for a Probe whose types the camera all has (NetworkVideoTransmitter,
        /// Device), or which names none; null for anything else.
        /// </summary>
        private byte[] AnswerProbe(byte[] datagram)
        {
            XElement envelope;
            try
            {
                envelope = XElement.Parse(Encoding.UTF8.GetString(datagram));
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }

            var probe = envelope.Element(S + "Body")?.Element(D + "Probe");
            string messageId = envelope.Element(S + "Header")?.Element(A + "MessageID")?.Value;
            if (probe == null || messageId == null)
            {
                return null;
            }

            // Only the Types of a Probe are matched. Any Scopes it names are ignored, whereas
            // WS-Discovery answers a Probe only when its scopes match too.
            var types = probe.Element(D + "Types");
            foreach (var type in (types?.Value ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = type.IndexOf(':');
                var ns = colon > 0 ? types.GetNamespaceOfPrefix(type.Substring(0, colon)) : types.GetDefaultNamespace();
                var name = ns + type.Substring(colon + 1);
                if (name != Dn + "NetworkVideoTransmitter" && name != Tds + "Device")
                {
                    return null;
                }
            }

            var reply = new XElement(S + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", S.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "a", A.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "d", D.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "dn", Dn.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "tds", Tds.NamespaceName),
                new XElement(S + "Header",
                    new XElement(A + "MessageID", "urn:uuid:" + Guid.NewGuid()),
                    new XElement(A + "RelatesTo", messageId),
                    new XElement(A + "To", "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous"),
                    new XElement(A + "Action", "http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches")),
                new XElement(S + "Body",
                    new XElement(D + "ProbeMatches",
                        new XElement(D + "ProbeMatch",
                            new XElement(A + "EndpointReference", new XElement(A + "Address", _endpointReference)),
                            new XElement(D + "Types", "dn:NetworkVideoTransmitter tds:Device"),
                            new XElement(D + "Scopes", $"onvif://www.onvif.org/type/video_encoder onvif://www.onvif.org/hardware/{_settings.Model} onvif://www.onvif.org/name/{_settings.Manufacturer}"),
                            new XElement(D + "XAddrs", DeviceServiceAddress),
                            new XElement(D + "MetadataVersion", 1)))));
            return Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
        }
    }
}
