// Stand-in for System.ServiceModel.Discovery (the WS-Discovery client of .NET Framework's WCF),
// which .NET does not have. Only what the ONVIF search uses: a UDP Probe of WS-Discovery April
// 2005 for the wanted types, and the ProbeMatches that answer it within the search's duration.
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace System.ServiceModel.Discovery
{
    public class DiscoveryVersion
    {
        public static readonly DiscoveryVersion WSDiscoveryApril2005 = new DiscoveryVersion(
            "WSDiscoveryApril2005",
            "http://schemas.xmlsoap.org/ws/2005/04/discovery",
            "http://schemas.xmlsoap.org/ws/2004/08/addressing",
            "urn:schemas-xmlsoap-org:ws:2005:04:discovery",
            new Uri("soap.udp://239.255.255.250:3702"));

        private DiscoveryVersion(string name, string ns, string addressingNamespace, string adhocAddress, Uri multicastAddress)
        {
            Name = name;
            Namespace = ns;
            AddressingNamespace = addressingNamespace;
            AdhocAddress = adhocAddress;
            DefaultMulticastAddress = multicastAddress;
        }

        public string Name { get; }

        public string Namespace { get; }

        public string AddressingNamespace { get; }

        public string AdhocAddress { get; }

        public Uri DefaultMulticastAddress { get; }
    }

    /// <summary>
    /// Where probes go: the version's multicast address, or any other soap.udp address.
    /// </summary>
    public class UdpDiscoveryEndpoint
    {
        public UdpDiscoveryEndpoint(DiscoveryVersion discoveryVersion)
            : this(discoveryVersion, discoveryVersion.DefaultMulticastAddress)
        {
        }

        public UdpDiscoveryEndpoint(DiscoveryVersion discoveryVersion, Uri multicastAddress)
        {
            DiscoveryVersion = discoveryVersion;
            MulticastAddress = multicastAddress;
        }

        public DiscoveryVersion DiscoveryVersion { get; }

        public Uri MulticastAddress { get; }
    }

    /// <summary>
    /// FindCriteria here has no Scopes, unlike WCF's, so a probe only ever names Types.
    /// </summary>
    public class FindCriteria
    {
        public Collection<XmlQualifiedName> ContractTypeNames { get; } = new Collection<XmlQualifiedName>();

        public int MaxResults { get; set; } = int.MaxValue;

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(20);
    }

    public class EndpointDiscoveryMetadata
    {
        /// <summary>
        /// A plain string here, where WCF's EndpointDiscoveryMetadata.Address is an
        /// EndpointAddress.
        /// </summary>
        public string Address { get; set; }

        public Collection<XmlQualifiedName> ContractTypeNames { get; } = new Collection<XmlQualifiedName>();

        /// <summary>
        /// The endpoint's transport addresses (its XAddrs).
        /// </summary>
        public Collection<Uri> ListenUris { get; } = new Collection<Uri>();
    }

    public class FindResponse
    {
        public Collection<EndpointDiscoveryMetadata> Endpoints { get; } = new Collection<EndpointDiscoveryMetadata>();
    }

    public class DiscoveryClient : IDisposable
    {
        private const string SoapNamespace = "http://www.w3.org/2003/05/soap-envelope";

        private readonly UdpDiscoveryEndpoint _endpoint;
        private readonly UdpClient _udpClient;

        public DiscoveryClient(UdpDiscoveryEndpoint endpoint)
        {
            _endpoint = endpoint;
            _udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            _udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 1);
        }

        /// <summary>
        /// Sends one Probe and gathers the endpoints of the ProbeMatches that relate to it until
        /// the criteria's duration has passed or MaxResults endpoints are found. Cancelling the
        /// token cancels the task.
        /// </summary>
        public async Task<FindResponse> FindTaskAsync(FindCriteria criteria, CancellationToken cancellationToken)
        {
            var version = _endpoint.DiscoveryVersion;
            var target = _endpoint.MulticastAddress;
            var addresses = await Dns.GetHostAddressesAsync(target.Host, cancellationToken);
            // Only an IPv4 address of the target host is used. WCF's UdpDiscoveryEndpoint also
            // offers an IPv6 multicast address.
            var targetEndPoint = new IPEndPoint(addresses.First(x => x.AddressFamily == AddressFamily.InterNetwork), target.Port > 0 ? target.Port : 3702);

            string messageId = "urn:uuid:" + Guid.NewGuid();
            var probe = Encoding.UTF8.GetBytes(CreateProbe(version, messageId, criteria));
            await _udpClient.SendAsync(probe, probe.Length, targetEndPoint);

            var response = new FindResponse();
            using (var duration = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                duration.CancelAfter(criteria.Duration);
                while (response.Endpoints.Count < criteria.MaxResults)
                {
                    UdpReceiveResult received;
                    try
                    {
                        received = await _udpClient.ReceiveAsync(duration.Token);
                    }
                    catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    ReadProbeMatches(version, messageId, received.Buffer, response);
                }
            }

            cancellationToken.ThrowIfCancellationRequested();
            return response;
        }

        public void Dispose()
        {
            _udpClient.Dispose();
        }

        private static string CreateProbe(DiscoveryVersion version, string messageId, FindCriteria criteria)
        {
            XNamespace s = SoapNamespace;
            XNamespace a = version.AddressingNamespace;
            XNamespace d = version.Namespace;

            var types = new XElement(d + "Types");
            var names = new StringBuilder();
            int index = 0;
            foreach (var name in criteria.ContractTypeNames)
            {
                string prefix = "t" + index++;
                types.Add(new XAttribute(XNamespace.Xmlns + prefix, name.Namespace));
                names.Append(names.Length == 0 ? string.Empty : " ").Append(prefix).Append(':').Append(name.Name);
            }

            types.Value = names.ToString();

            var envelope = new XElement(s + "Envelope",
                new XAttribute(XNamespace.Xmlns + "s", s.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "a", a.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "d", d.NamespaceName),
                new XElement(s + "Header",
                    new XElement(a + "Action", version.Namespace + "/Probe"),
                    new XElement(a + "MessageID", messageId),
                    new XElement(a + "To", version.AdhocAddress)),
                new XElement(s + "Body",
                    new XElement(d + "Probe", types)));

            return envelope.ToString(SaveOptions.DisableFormatting);
        }

        private static void ReadProbeMatches(DiscoveryVersion version, string messageId, byte[] datagram, FindResponse response)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(Encoding.UTF8.GetString(datagram));
            }
            catch (XmlException)
            {
                return;
            }

            XNamespace s = SoapNamespace;
            XNamespace a = version.AddressingNamespace;
            XNamespace d = version.Namespace;

            var header = document.Root?.Element(s + "Header");
            if (header?.Element(a + "RelatesTo")?.Value.Trim() != messageId)
            {
                return;
            }

            var matches = document.Root.Element(s + "Body")?.Element(d + "ProbeMatches")?.Elements(d + "ProbeMatch");
            foreach (var match in matches ?? Enumerable.Empty<XElement>())
            {
                string address = match.Element(a + "EndpointReference")?.Element(a + "Address")?.Value.Trim();
                if (address != null && response.Endpoints.Any(x => x.Address == address))
                {
                    continue;
                }

                var metadata = new EndpointDiscoveryMetadata { Address = address };
                foreach (var xAddr in (match.Element(d + "XAddrs")?.Value ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (Uri.TryCreate(xAddr, UriKind.Absolute, out var uri))
                    {
                        metadata.ListenUris.Add(uri);
                    }
                }

                var typesElement = match.Element(d + "Types");
                foreach (var type in (typesElement?.Value ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                {
                    int colon = type.IndexOf(':');
                    var ns = colon > 0 ? typesElement.GetNamespaceOfPrefix(type.Substring(0, colon)) : typesElement.GetDefaultNamespace();
                    metadata.ContractTypeNames.Add(new XmlQualifiedName(colon > 0 ? type.Substring(colon + 1) : type, ns?.NamespaceName ?? string.Empty));
                }

                response.Endpoints.Add(metadata);
            }
        }
    }
}
