/*
 * Wraps the device, DeviceIO, analytics engine and event services as thin clients; most methods
 * send one request through Call and return a field of the reply. GetCapabilities and GetServices
 * are the only answers here kept in the Context's cache, under fixed keys for its CacheDuration.
 * GetConfigDescriptionMessages walks the device's event topic tree and flattens every message
 * description into a list, each tagged with its topic path. The relay operations sit behind
 * IDeviceIOClientPart, so either the device service or the DeviceIO service can serve them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Wcf.MessageContracts.Onvif;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// The relay output operations, which both the device service and the DeviceIO service have.
    /// </summary>
    internal interface IDeviceIOClientPart
    {
        RelayOutput[] GetRelayOutputs(Context context);

        void SetRelayOutputSettings(RelayOutput relayOutput, Context context);

        void SetRelayOutputState(string token, RelayLogicalState state, Context context);
    }

    internal class DeviceClient10 : OnvifServiceClient<IDevicePort>, IDeviceIOClientPart
    {
        public DeviceClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        public DeviceInformation GetDeviceInformation(Context context)
        {
            var response = Call(context, x => x.GetDeviceInformation(new GetDeviceInformationRequest()));
            return new DeviceInformation(response.Manufacturer, response.Model, response.FirmwareVersion, response.SerialNumber, response.HardwareId);
        }

        public DeviceServiceCapabilities GetServiceCapabilities(Context context)
        {
            return Call(context, x => x.GetServiceCapabilities());
        }

        public TimeSpan? GetDeviceTimeDifference(Context context)
        {
            // Not cached: each call asks the device again. A null context means no cancellation.
            return GetDeviceTimeOffset(context?.CancellationToken ?? CancellationToken.None);
        }

        /// <summary>
        /// The device's UTC clock minus this machine's, or null when the device tells no UTC time.
        /// </summary>
        public TimeSpan? GetDeviceTimeOffset(CancellationToken cancellationToken)
        {
            var dateTime = Call(cancellationToken, x => x.GetSystemDateAndTime());
            var utc = dateTime?.UTCDateTime;
            // Null when the reply, its UTCDateTime, or either its Date or Time part is missing.
            if (utc?.Date == null || utc.Time == null)
            {
                return null;
            }

            // Whole seconds only. The local clock is read after the reply arrives, so the result
            // includes the round trip; for example, device 10:00:05 and local 10:00:02.4 give +2.6
            // s. Out-of-range fields make the DateTime constructor throw.
            var deviceTime = new DateTime(utc.Date.Year, utc.Date.Month, utc.Date.Day, utc.Time.Hour, utc.Time.Minute, utc.Time.Second, DateTimeKind.Utc);
            return deviceTime - DateTime.UtcNow;
        }

        public Capabilities9 GetCapabilities(Context context)
        {
            // The fixed key in the device's cache makes repeated calls within CacheDuration reuse
            // the first reply. Category All asks for every category, which ClientFactory's
            // selectors read from.
            return context.GetOrCreate("DeviceClient10.GetCapabilities", c => Call(c, x => x.GetCapabilities(new GetCapabilitiesRequest
            {
                Category = new[] { CapabilityCategory.All }
            }).Capabilities));
        }

        /// <summary>
        /// Null when the device has no GetServices (an ONVIF 1.0 device).
        /// </summary>
        public Service[] GetServices(Context context)
        {
            return context.GetOrCreate("DeviceClient10.GetServices", c =>
            {
                try
                {
                    // IncludeCapability false asks only for the service list itself, the
                    // namespaces and XAddrs ClientFactory matches on.
                    return Call(c, x => x.GetServices(new GetServicesRequest { IncludeCapability = false }).Service);
                }
                catch (Exception e) when (e is OnvifFaultException || e is ProtocolException)
                {
                    Logger.Default.LogDebug(e);
                    return null;
                }
            });
        }

        public NetworkProtocol[] GetNetworkProtocols(Context context)
        {
            return Call(context, x => x.GetNetworkProtocols(new GetNetworkProtocolsRequest()).NetworkProtocols);
        }

        public RelayOutput[] GetRelayOutputs(Context context)
        {
            return Call(context, x => x.GetRelayOutputs(new GetRelayOutputsRequest()).RelayOutputs);
        }

        public void SetRelayOutputSettings(RelayOutput relayOutput, Context context)
        {
            // The device service takes the token and the properties separately, whereas DeviceIO
            // takes the whole RelayOutput.
            Call(context, x => x.SetRelayOutputSettings(relayOutput.token, relayOutput.Properties));
        }

        public void SetRelayOutputState(string token, RelayLogicalState state, Context context)
        {
            Call(context, x => x.SetRelayOutputState(new SetRelayOutputStateRequest { RelayOutputToken = token, LogicalState = state }));
        }
    }

    internal class DeviceIOClient10 : OnvifServiceClient<IDeviceIOPort>, IDeviceIOClientPart
    {
        public DeviceIOClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        public DeviceIOCapabilities GetServiceCapabilities(Context context)
        {
            return Call(context, x => x.GetServiceCapabilities());
        }

        public string[] GetAudioOutputs(Context context)
        {
            return Call(context, x => x.GetAudioOutputs(new GetDeviceIOAudioOutputsRequest()).Token);
        }

        public string[] GetAudioSources(Context context)
        {
            return Call(context, x => x.GetAudioSources(new GetDeviceIOAudioSourcesRequest()).Token);
        }

        public DigitalInput[] GetDigitalInputs(Context context)
        {
            return Call(context, x => x.GetDigitalInputs(new GetDigitalInputsRequest()).DigitalInputs);
        }

        public RelayOutputOptions[] GetRelayOutputOptions(Context context)
        {
            return Call(context, x => x.GetRelayOutputOptions(new GetRelayOutputOptionsRequest()).RelayOutputOptions);
        }

        public RelayOutput[] GetRelayOutputs(Context context)
        {
            return Call(context, x => x.GetRelayOutputs(new GetRelayOutputsRequest()).RelayOutputs);
        }

        public void SetRelayOutputSettings(RelayOutput relayOutput, Context context)
        {
            Call(context, x => x.SetRelayOutputSettings(relayOutput));
        }

        public void SetRelayOutputState(string token, RelayLogicalState state, Context context)
        {
            Call(context, x => x.SetRelayOutputState(new SetRelayOutputStateRequest { RelayOutputToken = token, LogicalState = state }));
        }
    }

    internal class AnalyticsEngineClient10 : OnvifServiceClient<IAnalyticsEnginePort>
    {
        public AnalyticsEngineClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        public AnalyticsEngineCapabilities GetServiceCapabilities(Context context)
        {
            return Call(context, x => x.GetServiceCapabilities());
        }
    }

    internal class EventPortServiceClient10 : OnvifServiceClient<IEventPort>
    {
        /// <summary>
        /// Built once and reused. An XmlSerializer made with a root override is not cached by the
        /// framework, so constructing one per call would generate a new assembly each time.
        /// </summary>
        private static readonly XmlSerializer MessageSerializer = new XmlSerializer(
            typeof(ConfigDescriptionMessages), new XmlRootAttribute("MessageDescription") { Namespace = OnvifNamespaces.Schema });

        public EventPortServiceClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }

        /// <summary>
        /// The message descriptions of the device's event topics, each with the topic path it
        /// belongs to (e.g. tns1:RuleEngine/CellMotionDetector/Motion) as ParentTopic.
        /// </summary>
        public IList<ConfigDescriptionMessages> GetConfigDescriptionMessages(Context context)
        {
            var topicSet = Call(context, x => x.GetEventProperties(new GetEventPropertiesRequest()).TopicSet);
            var result = new List<ConfigDescriptionMessages>();
            // A missing TopicSet or Any yields an empty list.
            foreach (var topic in topicSet?.Any ?? Array.Empty<XmlElement>())
            {
                // The root segment keeps whatever prefix the device wrote, e.g. tns1:RuleEngine,
                // so the resulting paths depend on that prefix.
                CollectMessages(topic, string.IsNullOrEmpty(topic.Prefix) ? topic.LocalName : topic.Prefix + ":" + topic.LocalName, result);
            }

            return result;
        }

        /// <summary>
        /// Descends depth first. A MessageDescription element in the ONVIF schema namespace is
        /// recorded and ends that branch; any other element adds "/" and its local name, without
        /// prefix, to the path. Text and whitespace nodes are skipped, and a topic with two
        /// descriptions gives two entries with the same path.
        /// </summary>
        private static void CollectMessages(XmlElement topic, string path, List<ConfigDescriptionMessages> result)
        {
            foreach (var child in topic.ChildNodes.OfType<XmlElement>())
            {
                if (child.LocalName == "MessageDescription" && child.NamespaceURI == OnvifNamespaces.Schema)
                {
                    using (var reader = new XmlNodeReader(child))
                    {
                        var message = (ConfigDescriptionMessages)MessageSerializer.Deserialize(reader);
                        message.ParentTopic = path;
                        result.Add(message);
                    }
                }
                else
                {
                    CollectMessages(child, path + "/" + child.LocalName, result);
                }
            }
        }
    }

    /// <summary>
    /// The device's event service as a source of notifications.
    /// </summary>
    internal class EventMonitor : OnvifClientBase
    {
        /// <summary>
        /// Holds only its endpoint: it derives from OnvifClientBase, not OnvifServiceClient, so it
        /// has no channel factory or Call helper.
        /// </summary>
        public EventMonitor(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    /// <summary>
    /// Like EventMonitor, this client and the replay and search clients below hold only their
    /// endpoint and Address.
    /// </summary>
    internal class RecordingClient10 : OnvifClientBase
    {
        public RecordingClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    internal class ReplayClient10 : OnvifClientBase
    {
        public ReplayClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }

    internal class SearchClient10 : OnvifClientBase
    {
        public SearchClient10(ClientEndpoint endpoint)
            : base(endpoint)
        {
        }
    }
}
