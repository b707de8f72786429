/*
 * Turns a device's advertised service addresses into ONVIF SOAP clients and supplies the WCF
 * plumbing they share. ClientFactory picks an XAddr per client type from GetServices or
 * GetCapabilities, rebuilds it on the configured host and port, and hands a ClientEndpoint to the
 * registered constructor. Each OnvifServiceClient lazily builds one ChannelFactory from that
 * endpoint, and the binding takes its timeouts, digest choice and message size from the endpoint
 * at that moment. Requests then pass through WsSecurityBehavior, which reads the shared
 * ClientConfig on every send and adds a UsernameTokenHeader when Wss is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using System.Xml;
using Wcf.MessageContracts.Onvif;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// A client of one ONVIF service of one device.
    /// </summary>
    internal interface IClient
    {
        Uri Address { get; }
    }

    /// <summary>
    /// Builds the service clients of a device. A service's address comes from GetServices (by its
    /// WSDL namespace) or from GetCapabilities; only its path is kept and joined to the host and
    /// port the device is reached at. A service the device does not offer gives null.
    /// </summary>
    internal class ClientFactory
    {
        /// <summary>
        /// Stateless: all lookup data lives in the static Registrations table, so every caller can
        /// share this one instance.
        /// </summary>
        public static readonly ClientFactory Default = new ClientFactory();

        /// <summary>
        /// Each entry holds three things. The first is the GetServices namespace to match; null
        /// means GetServices is not consulted. The second is the GetCapabilities selector; null
        /// means capabilities are not consulted. The third is the constructor. ImagingClient10 is
        /// found only through capabilities and ImagingClient20 only through GetServices, while
        /// AnalyticsEngineClient10 tries GetServices first and then capabilities. A type missing
        /// here makes both CreateClient overloads throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, Registration> Registrations = new Dictionary<Type, Registration>
        {
            [typeof(DeviceClient10)] = new Registration(OnvifNamespaces.Device, x => x?.Device, x => new DeviceClient10(x)),
            [typeof(DeviceIOClient10)] = new Registration(OnvifNamespaces.DeviceIO, x => x?.Extension?.DeviceIO, x => new DeviceIOClient10(x)),
            [typeof(MediaClient10)] = new Registration(OnvifNamespaces.Media, x => x?.Media, x => new MediaClient10(x)),
            [typeof(MediaClient20)] = new Registration(OnvifNamespaces.Media2, null, x => new MediaClient20(x)),
            [typeof(ImagingClient10)] = new Registration(null, x => x?.Imaging, x => new ImagingClient10(x)),
            [typeof(ImagingClient20)] = new Registration(OnvifNamespaces.Imaging, null, x => new ImagingClient20(x)),
            [typeof(PtzClient10)] = new Registration(null, x => x?.PTZ, x => new PtzClient10(x)),
            [typeof(PtzClient20)] = new Registration(OnvifNamespaces.Ptz, null, x => new PtzClient20(x)),
            [typeof(RuleEngineClient10)] = new Registration(null, x => x?.Analytics, x => new RuleEngineClient10(x)),
            [typeof(RuleEngineClient20)] = new Registration(OnvifNamespaces.Analytics, null, x => new RuleEngineClient20(x)),
            [typeof(AnalyticsEngineClient10)] = new Registration(OnvifNamespaces.Analytics, x => x?.Analytics, x => new AnalyticsEngineClient10(x)),
            [typeof(EventPortServiceClient10)] = new Registration(OnvifNamespaces.Events, x => x?.Events, x => new EventPortServiceClient10(x)),
            [typeof(EventMonitor)] = new Registration(OnvifNamespaces.Events, x => x?.Events, x => new EventMonitor(x)),
            [typeof(RecordingClient10)] = new Registration(OnvifNamespaces.Recording, x => x?.Extension?.Recording, x => new RecordingClient10(x)),
            [typeof(ReplayClient10)] = new Registration(OnvifNamespaces.Replay, x => x?.Extension?.Replay, x => new ReplayClient10(x)),
            [typeof(SearchClient10)] = new Registration(OnvifNamespaces.Search, x => x?.Extension?.Search, x => new SearchClient10(x))
        };

        public T CreateClient<T>(string path, NetworkConfig networkConfig, ClientConfig clientConfig) where T : IClient
        {
            // The scheme comes from NetworkConfig.Secure, not from the device's XAddr, so an http
            // XAddr is reached over https when Secure is set.
            var address = new UriBuilder(networkConfig.Secure ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, networkConfig.Host, networkConfig.Port)
            {
                Path = path
            }.Uri;

            return (T)Registrations[typeof(T)].Create(new ClientEndpoint(address, networkConfig, clientConfig));
        }

        public T CreateClient<T>(Capabilities9 capabilities, Service[] services, NetworkConfig networkConfig, ClientConfig clientConfig) where T : IClient
        {
            var registration = Registrations[typeof(T)];

            // The namespace is compared ordinally, so case matters, and the first listed service
            // wins; a null services array skips this step.
            var xAddr = registration.Namespace == null
                ? null
                : services?.FirstOrDefault(x => string.Equals(x.Namespace, registration.Namespace, StringComparison.Ordinal))?.XAddr;
            // Capabilities are used only when GetServices gave null. A service entry whose XAddr
            // is empty or whitespace is not null, so it does not fall back, and the next check
            // returns default.
            xAddr = xAddr ?? registration.GetCapability?.Invoke(capabilities)?.XAddr;

            // Trimming tolerates surrounding whitespace, such as a trailing space after the path.
            // A relative or malformed XAddr is treated like a missing service.
            if (string.IsNullOrWhiteSpace(xAddr) || !Uri.TryCreate(xAddr.Trim(), UriKind.Absolute, out var uri))
            {
                return default(T);
            }

            // Only the absolute path goes on; the scheme, host, port and query of the XAddr are
            // dropped.
            return CreateClient<T>(uri.AbsolutePath, networkConfig, clientConfig);
        }

        private class Registration
        {
            public Registration(string ns, Func<Capabilities9, XAddrCapabilities> getCapability, Func<ClientEndpoint, IClient> create)
            {
                Namespace = ns;
                GetCapability = getCapability;
                Create = create;
            }

            public string Namespace { get; }

            public Func<Capabilities9, XAddrCapabilities> GetCapability { get; }

            public Func<ClientEndpoint, IClient> Create { get; }
        }
    }

    /// <summary>
    /// Where and how a client talks: SOAP 1.2 without WS-Addressing over HTTP(S), with HTTP digest
    /// and/or a WS-Security UsernameToken as the client configuration asks. A camera's HTTPS
    /// certificate is accepted as it is (cameras mostly have self-signed ones).
    /// </summary>
    internal class ClientEndpoint
    {
        public ClientEndpoint(Uri address, NetworkConfig networkConfig, ClientConfig clientConfig)
        {
            Address = address;
            NetworkConfig = networkConfig;
            ClientConfig = clientConfig;
        }

        public Uri Address { get; }

        public NetworkConfig NetworkConfig { get; }

        public ClientConfig ClientConfig { get; }

        /// <summary>
        /// Static, so every endpoint shares it; it is read when a channel factory is built, so a
        /// change reaches only factories created afterwards.
        /// </summary>
        public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        public ChannelFactory<TChannel> CreateChannelFactory<TChannel>()
        {
            // Digest is decided once per channel factory, so toggling HttpDigest in ClientConfig
            // later does not change a factory already built. An empty user turns off both digest
            // and the WS-Security behavior.
            bool hasCredentials = !string.IsNullOrEmpty(NetworkConfig.User);
            bool digest = hasCredentials && ClientConfig.AuthentificationOptions.HasFlag(AuthentificationOptions.HttpDigest);

            var transport = Address.Scheme == Uri.UriSchemeHttps ? new HttpsTransportBindingElement() : new HttpTransportBindingElement();
            // 16 * 1024 * 1024 = 16,777,216 bytes; WCF rejects larger replies instead of reading
            // them.
            transport.MaxReceivedMessageSize = 16 * 1024 * 1024;
            transport.AuthenticationScheme = digest ? AuthenticationSchemes.Digest : AuthenticationSchemes.Anonymous;

            // AddressingVersion.None keeps WCF from adding WS-Addressing headers to the SOAP 1.2
            // envelope.
            var encoding = new TextMessageEncodingBindingElement(MessageVersion.CreateVersion(EnvelopeVersion.Soap12, AddressingVersion.None), Encoding.UTF8);
            var binding = new CustomBinding(encoding, transport)
            {
                OpenTimeout = Timeout,
                SendTimeout = Timeout,
                ReceiveTimeout = Timeout,
                CloseTimeout = Timeout
            };

            var factory = new ChannelFactory<TChannel>(binding, new EndpointAddress(Address));
            if (transport is HttpsTransportBindingElement)
            {
                factory.Credentials.ServiceCertificate.SslCertificateAuthentication = new X509ServiceCertificateAuthentication
                {
                    CertificateValidationMode = X509CertificateValidationMode.None,
                    RevocationMode = X509RevocationMode.NoCheck
                };
            }

            if (digest)
            {
                factory.Credentials.HttpDigest.ClientCredential = new NetworkCredential(NetworkConfig.User, NetworkConfig.Password);
            }

            // Added whenever a user is set, even while Wss is off, because the inspector checks
            // the Wss flag on each request; turning Wss on later through ClientConfig therefore
            // reaches factories already built.
            if (hasCredentials)
            {
                factory.Endpoint.EndpointBehaviors.Add(new WsSecurityBehavior(NetworkConfig, ClientConfig));
            }

            return factory;
        }
    }

    /// <summary>
    /// Adds the WS-Security header to each request while the client configuration has Wss on.
    /// </summary>
    internal class WsSecurityBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly ClientConfig _clientConfig;
        private readonly NetworkConfig _networkConfig;

        public WsSecurityBehavior(NetworkConfig networkConfig, ClientConfig clientConfig)
        {
            _networkConfig = networkConfig;
            _clientConfig = clientConfig;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // The behavior is its own inspector, so every request on this endpoint passes through
            // BeforeSendRequest.
            clientRuntime.ClientMessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Read from the shared, volatile ClientConfig on each message, so a flag change shows
            // on the next request.
            if (_clientConfig.AuthentificationOptions.HasFlag(AuthentificationOptions.Wss))
            {
                // TimeOffset moves Created onto the device's clock. If the device runs 30 seconds
                // ahead, the offset is +30 s and the token states a time 30 s after local UTC.
                request.Headers.Add(new UsernameTokenHeader(_networkConfig.User, _networkConfig.Password, DateTime.UtcNow + _clientConfig.TimeOffset));
            }

            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
    }

    /// <summary>
    /// wsse:Security with a UsernameToken whose password is sent as a digest:
    /// Base64(SHA1(nonce + created + password)), created on the device's clock.
    /// </summary>
    internal class UsernameTokenHeader : MessageHeader
    {
        public const string SecurityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public const string UtilityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        public const string PasswordDigestType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordDigest";
        public const string Base64EncodingType = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        private readonly string _user;
        private readonly string _password;
        private readonly DateTime _created;

        public UsernameTokenHeader(string user, string password, DateTime created)
        {
            _user = user;
            // A null password is hashed as the empty string, so the digest can still be computed.
            _password = password ?? string.Empty;
            _created = created;
        }

        public override string Name => "Security";

        public override string Namespace => SecurityNamespace;

        public override bool MustUnderstand => true;

        /// <summary>
        /// The hash input is the raw nonce bytes followed by the UTF-8 bytes of created, then
        /// password. With the 16-byte nonce, the 24-character created text and an 8-byte password,
        /// SHA-1 runs over 48 bytes, and its 20-byte result becomes 28 Base64 characters.
        /// </summary>
        public static string GetPasswordDigest(byte[] nonce, string created, string password)
        {
            var text = Encoding.UTF8.GetBytes(created + password);
            var data = new byte[nonce.Length + text.Length];
            Buffer.BlockCopy(nonce, 0, data, 0, nonce.Length);
            Buffer.BlockCopy(text, 0, data, nonce.Length, text.Length);
            return Convert.ToBase64String(SHA1.HashData(data));
        }

        protected override void OnWriteStartHeader(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            // The wsu prefix is declared on Security so the nested Created element can use it.
            // WriteHeaderAttributes adds the header attributes such as mustUnderstand, which
            // MustUnderstand sets true.
            writer.WriteStartElement("wsse", Name, Namespace);
            writer.WriteXmlnsAttribute("wsu", UtilityNamespace);
            WriteHeaderAttributes(writer, messageVersion);
        }

        protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
        {
            // A fresh nonce is drawn each time the header is written, so every serialization of a
            // message carries a different nonce and digest.
            var nonce = RandomNumberGenerator.GetBytes(16);
            // Formatted once and used both in the digest and in the Created element. The device
            // recomputes the digest from the Created text it receives, so the two must match
            // character for character. The format gives 24 characters: milliseconds and a literal
            // Z.
            var created = _created.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);

            writer.WriteStartElement("wsse", "UsernameToken", SecurityNamespace);
            writer.WriteElementString("wsse", "Username", SecurityNamespace, _user);
            writer.WriteStartElement("wsse", "Password", SecurityNamespace);
            writer.WriteAttributeString("Type", PasswordDigestType);
            writer.WriteString(GetPasswordDigest(nonce, created, _password));
            writer.WriteEndElement();
            writer.WriteStartElement("wsse", "Nonce", SecurityNamespace);
            writer.WriteAttributeString("EncodingType", Base64EncodingType);
            writer.WriteString(Convert.ToBase64String(nonce));
            writer.WriteEndElement();
            writer.WriteElementString("wsu", "Created", UtilityNamespace, created);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The base of the service clients: each call gets its own channel, is aborted when the
    /// context is cancelled, and a SOAP fault from the device comes out as OnvifFaultException.
    /// </summary>
    internal abstract class OnvifClientBase : IClient
    {
        protected OnvifClientBase(ClientEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        public Uri Address => Endpoint.Address;

        protected ClientEndpoint Endpoint { get; }
    }

    internal abstract class OnvifServiceClient<TChannel> : OnvifClientBase where TChannel : class
    {
        private readonly Lazy<ChannelFactory<TChannel>> _factory;

        protected OnvifServiceClient(ClientEndpoint endpoint)
            : base(endpoint)
        {
            // Built on the first Call and then shared by every call of this client across threads,
            // so the binding settings and credentials are fixed at that point.
            _factory = new Lazy<ChannelFactory<TChannel>>(endpoint.CreateChannelFactory<TChannel>, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        protected TResult Call<TResult>(Context context, Func<TChannel, TResult> call)
        {
            // A null context means the call cannot be cancelled.
            return Call(context?.CancellationToken ?? CancellationToken.None, call);
        }

        protected void Call(Context context, Action<TChannel> call)
        {
            Call(context, x =>
            {
                call(x);
                return true;
            });
        }

        protected TResult Call<TResult>(CancellationToken cancellationToken, Func<TChannel, TResult> call)
        {
            // Checked before a channel exists, so an already cancelled token causes no network
            // traffic.
            cancellationToken.ThrowIfCancellationRequested();

            var channel = _factory.Value.CreateChannel();
            var communicationObject = (ICommunicationObject)channel;
            try
            {
                TResult result;
                // A cancellation during the call aborts the channel, which makes the pending call
                // throw. The registration is disposed before Close, so a late cancellation cannot
                // abort a normal close.
                using (cancellationToken.Register(communicationObject.Abort))
                {
                    result = call(channel);
                }

                communicationObject.Close();
                return result;
            }
            catch (FaultException e)
            {
                // A faulted channel is aborted rather than closed, and the message fault travels
                // on inside OnvifFaultException.
                communicationObject.Abort();
                throw new OnvifFaultException(e.CreateMessageFault());
            }
            catch
            {
                communicationObject.Abort();
                // When the token caused the abort, OperationCanceledException replaces the
                // communication error; any other error is rethrown unchanged.
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }
    }
}
