/*
 * Maps the ONVIF device management and device IO services onto WCF client contracts: the XML
 * types, the wrapped request and response messages, and the two port interfaces whose operations
 * send them. Each message contract is wrapped in an element named after the operation in its
 * service's namespace. The XmlSerializer writes and reads fields and parameters by their names, so
 * those names are wire names and cannot be renamed freely. Relay output calls appear on both
 * ports, and the device IO port reuses the device service's relay messages, so both ports send the
 * same body element under different actions.
 */
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace Wcf.MessageContracts.Onvif
{
    [XmlType(Namespace = OnvifNamespaces.Device)]
    public class DeviceSecurityCapabilities
    {
        /// <summary>
        /// Written as an attribute of the Security element, not as a child element.
        /// </summary>
        [XmlAttribute]
        public bool HttpDigest;

        /// <summary>
        /// Uses the XmlSerializer's name-plus-Specified pattern: it is set to true on read when the
        /// attribute was present, and the attribute is written only when it is true. If the device
        /// leaves the attribute out, both fields stay false, which lets a reader tell a capability
        /// the device did not state from one it stated as false.
        /// </summary>
        [XmlIgnore]
        public bool HttpDigestSpecified;

        [XmlAttribute]
        public bool UsernameToken;

        /// <summary>
        /// Same Specified pairing as HttpDigestSpecified, here for UsernameToken.
        /// </summary>
        [XmlIgnore]
        public bool UsernameTokenSpecified;
    }

    [XmlType(Namespace = OnvifNamespaces.Device)]
    public class DeviceServiceCapabilities
    {
        /// <summary>
        /// Null when the device sends no Security element.
        /// </summary>
        public DeviceSecurityCapabilities Security;
    }

    /// <summary>
    /// Given an explicit type name and the schema namespace, unlike the device-namespace types
    /// around it, so it is read in that namespace inside each Service entry.
    /// </summary>
    [XmlType("OnvifVersion", Namespace = OnvifNamespaces.Schema)]
    public class OnvifVersion
    {
        /// <summary>
        /// Major and Minor are child elements in this order; an element the device leaves out reads
        /// as 0.
        /// </summary>
        public int Major;
        public int Minor;
    }

    /// <summary>
    /// One service of a device as GetServices lists it: its WSDL namespace and address.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Device)]
    public class Service
    {
        /// <summary>
        /// Identifies the service by its namespace URI. The value is the anyURI text exactly as the
        /// device wrote it; nothing here parses or normalises it.
        /// </summary>
        [XmlElement(DataType = "anyURI")]
        public string Namespace;

        /// <summary>
        /// The address that service's requests go to, also kept as unparsed anyURI text.
        /// </summary>
        [XmlElement(DataType = "anyURI")]
        public string XAddr;

        /// <summary>
        /// Null when the device leaves Version out. Any other child of a service entry, such as its
        /// capabilities, has no field here and is skipped on read.
        /// </summary>
        public OnvifVersion Version;
    }

    /// <summary>
    /// Has no body members, so the request is only the empty GetDeviceInformation wrapper element.
    /// </summary>
    [MessageContract(WrapperName = "GetDeviceInformation", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetDeviceInformationRequest
    {
    }

    [MessageContract(WrapperName = "GetDeviceInformationResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetDeviceInformationResponse
    {
        /// <summary>
        /// The Order values 0 to 4 fix the sequence in which the five parts are written and read
        /// inside the wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        public string Manufacturer;

        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 1)]
        public string Model;

        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 2)]
        public string FirmwareVersion;

        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 3)]
        public string SerialNumber;

        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 4)]
        public string HardwareId;
    }

    [MessageContract(WrapperName = "GetCapabilities", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetCapabilitiesRequest
    {
        /// <summary>
        /// Each entry becomes its own Category element directly inside the wrapper, with no
        /// enclosing list element; a null or empty array sends none.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        [XmlElement("Category")]
        public CapabilityCategory[] Category;
    }

    [MessageContract(WrapperName = "GetCapabilitiesResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetCapabilitiesResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        public Capabilities9 Capabilities;
    }

    [MessageContract(WrapperName = "GetServices", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetServicesRequest
    {
        /// <summary>
        /// Always written, because this bool has no Specified partner. False asks the device to
        /// leave per-service capabilities out, and Service has no field to hold them.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        public bool IncludeCapability;
    }

    [MessageContract(WrapperName = "GetServicesResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetServicesResponse
    {
        /// <summary>
        /// One Service element per array entry, repeated directly inside the wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        [XmlElement("Service")]
        public Service[] Service;
    }

    [MessageContract(WrapperName = "GetNetworkProtocols", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetNetworkProtocolsRequest
    {
    }

    [MessageContract(WrapperName = "GetNetworkProtocolsResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetNetworkProtocolsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        [XmlElement("NetworkProtocols")]
        public NetworkProtocol[] NetworkProtocols;
    }

    /// <summary>
    /// GetRelayOutputs and SetRelayOutputState are device service elements; the DeviceIO service
    /// uses the same ones.
    /// </summary>
    [MessageContract(WrapperName = "GetRelayOutputs", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetRelayOutputsRequest
    {
    }

    [MessageContract(WrapperName = "GetRelayOutputsResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class GetRelayOutputsResponse
    {
        /// <summary>
        /// Both ports' GetRelayOutputs operations use this class, so the reply is read in the
        /// device namespace even when it arrives through IDeviceIOPort.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        [XmlElement("RelayOutputs")]
        public RelayOutput[] RelayOutputs;
    }

    [MessageContract(WrapperName = "SetRelayOutputState", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class SetRelayOutputStateRequest
    {
        /// <summary>
        /// Names the relay to switch. The Order values put it before LogicalState in the body.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 0)]
        public string RelayOutputToken;

        [MessageBodyMember(Namespace = OnvifNamespaces.Device, Order = 1)]
        public RelayLogicalState LogicalState;
    }

    [MessageContract(WrapperName = "SetRelayOutputStateResponse", WrapperNamespace = OnvifNamespaces.Device, IsWrapped = true)]
    public class SetRelayOutputStateResponse
    {
    }

    /// <summary>
    /// The device management service (tds).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Device)]
    [XmlSerializerFormat]
    public interface IDevicePort
    {
        /// <summary>
        /// This is not a message contract, so WCF builds the GetSystemDateAndTime wrapper itself,
        /// and MessageParameter tells it to take the reply's SystemDateAndTime element as the
        /// return value. ReplyAction "*" on this port's operations accepts a reply whatever its
        /// action header says.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Device + "/GetSystemDateAndTime", ReplyAction = "*")]
        [return: MessageParameter(Name = "SystemDateAndTime")]
        SystemDateTime GetSystemDateAndTime();

        [OperationContract(Action = OnvifNamespaces.Device + "/GetServiceCapabilities", ReplyAction = "*")]
        [return: MessageParameter(Name = "Capabilities")]
        DeviceServiceCapabilities GetServiceCapabilities();

        [OperationContract(Action = OnvifNamespaces.Device + "/GetDeviceInformation", ReplyAction = "*")]
        GetDeviceInformationResponse GetDeviceInformation(GetDeviceInformationRequest request);

        [OperationContract(Action = OnvifNamespaces.Device + "/GetCapabilities", ReplyAction = "*")]
        GetCapabilitiesResponse GetCapabilities(GetCapabilitiesRequest request);

        [OperationContract(Action = OnvifNamespaces.Device + "/GetServices", ReplyAction = "*")]
        GetServicesResponse GetServices(GetServicesRequest request);

        [OperationContract(Action = OnvifNamespaces.Device + "/GetNetworkProtocols", ReplyAction = "*")]
        GetNetworkProtocolsResponse GetNetworkProtocols(GetNetworkProtocolsRequest request);

        [OperationContract(Action = OnvifNamespaces.Device + "/GetRelayOutputs", ReplyAction = "*")]
        GetRelayOutputsResponse GetRelayOutputs(GetRelayOutputsRequest request);

        /// <summary>
        /// The plain parameters become child elements named exactly RelayOutputToken and
        /// Properties, in that order, inside a SetRelayOutputSettings wrapper in the device
        /// namespace. The void return still waits for the device's reply, and a SOAP fault surfaces
        /// as an exception.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Device + "/SetRelayOutputSettings", ReplyAction = "*")]
        void SetRelayOutputSettings(string RelayOutputToken, RelayOutputSettings Properties);

        [OperationContract(Action = OnvifNamespaces.Device + "/SetRelayOutputState", ReplyAction = "*")]
        SetRelayOutputStateResponse SetRelayOutputState(SetRelayOutputStateRequest request);
    }

    /// <summary>
    /// The DeviceIO service's capabilities. The counts are attributes, and any count the device
    /// leaves out reads as 0.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.DeviceIO)]
    public class DeviceIOCapabilities
    {
        [XmlAttribute]
        public int DigitalInputs;

        [XmlAttribute]
        public int RelayOutputs;
    }

    [XmlType(Namespace = OnvifNamespaces.DeviceIO)]
    public class RelayOutputOptions
    {
        /// <summary>
        /// The lowercase field name is the attribute name on the wire.
        /// </summary>
        [XmlAttribute]
        public string token;

        /// <summary>
        /// One Mode element for each relay mode the output supports.
        /// </summary>
        [XmlElement("Mode")]
        public RelayMode[] Mode;

        /// <summary>
        /// Kept as the text the device sent, not split into numbers. How its values are read
        /// depends on Discrete, so anything filling DigitalOutput.PulseTimeList from it must parse
        /// it first.
        /// </summary>
        public string DelayTimes;

        public bool Discrete;

        /// <summary>
        /// False when the device omits Discrete; Discrete then reads as false as well.
        /// </summary>
        [XmlIgnore]
        public bool DiscreteSpecified;
    }

    /// <summary>
    /// A separate class from the media service's GetAudioOutputsRequest because the wrapper name is
    /// the same but the namespace is DeviceIO. Its reply carries only tokens.
    /// </summary>
    [MessageContract(WrapperName = "GetAudioOutputs", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDeviceIOAudioOutputsRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioOutputsResponse", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDeviceIOAudioOutputsResponse
    {
        /// <summary>
        /// One Token element per audio output.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.DeviceIO, Order = 0)]
        [XmlElement("Token")]
        public string[] Token;
    }

    [MessageContract(WrapperName = "GetAudioSources", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDeviceIOAudioSourcesRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioSourcesResponse", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDeviceIOAudioSourcesResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.DeviceIO, Order = 0)]
        [XmlElement("Token")]
        public string[] Token;
    }

    [MessageContract(WrapperName = "GetDigitalInputs", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDigitalInputsRequest
    {
    }

    [MessageContract(WrapperName = "GetDigitalInputsResponse", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetDigitalInputsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.DeviceIO, Order = 0)]
        [XmlElement("DigitalInputs")]
        public DigitalInput[] DigitalInputs;
    }

    [MessageContract(WrapperName = "GetRelayOutputOptions", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetRelayOutputOptionsRequest
    {
        /// <summary>
        /// Asks for the options of one relay, but the reply is still an array.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.DeviceIO, Order = 0)]
        public string RelayOutputToken;
    }

    [MessageContract(WrapperName = "GetRelayOutputOptionsResponse", WrapperNamespace = OnvifNamespaces.DeviceIO, IsWrapped = true)]
    public class GetRelayOutputOptionsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.DeviceIO, Order = 0)]
        [XmlElement("RelayOutputOptions")]
        public RelayOutputOptions[] RelayOutputOptions;
    }

    /// <summary>
    /// The device IO service (tmd).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.DeviceIO)]
    [XmlSerializerFormat]
    public interface IDeviceIOPort
    {
        /// <summary>
        /// Shares its name with IDevicePort.GetServiceCapabilities. The two are told apart by the
        /// DeviceIO action and namespace, and this one returns the DeviceIO capabilities type.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetServiceCapabilities", ReplyAction = "*")]
        [return: MessageParameter(Name = "Capabilities")]
        DeviceIOCapabilities GetServiceCapabilities();

        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetAudioOutputs", ReplyAction = "*")]
        GetDeviceIOAudioOutputsResponse GetAudioOutputs(GetDeviceIOAudioOutputsRequest request);

        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetAudioSources", ReplyAction = "*")]
        GetDeviceIOAudioSourcesResponse GetAudioSources(GetDeviceIOAudioSourcesRequest request);

        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetDigitalInputs", ReplyAction = "*")]
        GetDigitalInputsResponse GetDigitalInputs(GetDigitalInputsRequest request);

        /// <summary>
        /// Sends the device-namespace GetRelayOutputs messages under the DeviceIO action.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetRelayOutputs", ReplyAction = "*")]
        GetRelayOutputsResponse GetRelayOutputs(GetRelayOutputsRequest request);

        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/GetRelayOutputOptions", ReplyAction = "*")]
        GetRelayOutputOptionsResponse GetRelayOutputOptions(GetRelayOutputOptionsRequest request);

        /// <summary>
        /// Unlike the device port's operation of the same name, this one takes the whole
        /// RelayOutput as a single parameter, sent as a RelayOutput element inside the DeviceIO
        /// wrapper.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/SetRelayOutputSettings", ReplyAction = "*")]
        void SetRelayOutputSettings(RelayOutput RelayOutput);

        /// <summary>
        /// Uses the same shared message pair as IDevicePort.SetRelayOutputState; only the action
        /// differs.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.DeviceIO + "/SetRelayOutputState", ReplyAction = "*")]
        SetRelayOutputStateResponse SetRelayOutputState(SetRelayOutputStateRequest request);
    }
}
