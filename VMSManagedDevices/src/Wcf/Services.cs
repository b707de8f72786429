/*
 * Declares the client contracts for the ONVIF imaging, PTZ, analytics and event services, with the
 * message contracts and service-specific types they need. The shared tt data types come from the
 * schema classes. Each interface uses XmlSerializerFormat, and each Action is the service
 * namespace followed by a path, so both the SOAP action and the XML namespaces come from
 * OnvifNamespaces. WCF wraps operations with scalar parameters in an element named after the
 * operation, using the parameter names as child element names. Message contracts set the wrapper
 * and member order themselves.
 */
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace Wcf.MessageContracts.Onvif
{
    /// <summary>
    /// The imaging service (timg).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Imaging)]
    [XmlSerializerFormat]
    public interface IImagingPort
    {
        [OperationContract(Action = OnvifNamespaces.Imaging + "/GetImagingSettings", ReplyAction = "*")]
        [return: MessageParameter(Name = "ImagingSettings")]
        ImagingSettings20 GetImagingSettings(string VideoSourceToken);

        [OperationContract(Action = OnvifNamespaces.Imaging + "/SetImagingSettings", ReplyAction = "*")]
        void SetImagingSettings(string VideoSourceToken, ImagingSettings20 ImagingSettings, bool ForcePersistence);

        [OperationContract(Action = OnvifNamespaces.Imaging + "/GetOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "ImagingOptions")]
        ImagingOptions20 GetOptions(string VideoSourceToken);

        [OperationContract(Action = OnvifNamespaces.Imaging + "/GetMoveOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "MoveOptions")]
        MoveOptions20 GetMoveOptions(string VideoSourceToken);

        [OperationContract(Action = OnvifNamespaces.Imaging + "/Move", ReplyAction = "*")]
        void Move(string VideoSourceToken, FocusMove Focus);

        [OperationContract(Action = OnvifNamespaces.Imaging + "/Stop", ReplyAction = "*")]
        void Stop(string VideoSourceToken);
    }

    /// <summary>
    /// The class has no members, so the body is an empty GetNodes element in the PTZ namespace.
    /// </summary>
    [MessageContract(WrapperName = "GetNodes", WrapperNamespace = OnvifNamespaces.Ptz, IsWrapped = true)]
    public class GetNodesRequest
    {
    }

    [MessageContract(WrapperName = "GetNodesResponse", WrapperNamespace = OnvifNamespaces.Ptz, IsWrapped = true)]
    public class GetNodesResponse
    {
        /// <summary>
        /// Each node arrives as a repeated PTZNode element, and a reply with none leaves the array
        /// null.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Ptz, Order = 0)]
        [XmlElement("PTZNode")]
        public PTZNode[] PTZNode;
    }

    [MessageContract(WrapperName = "GetPresets", WrapperNamespace = OnvifNamespaces.Ptz, IsWrapped = true)]
    public class GetPresetsRequest
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Ptz, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetPresetsResponse", WrapperNamespace = OnvifNamespaces.Ptz, IsWrapped = true)]
    public class GetPresetsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Ptz, Order = 0)]
        [XmlElement("Preset")]
        public PTZPreset[] Preset;
    }

    /// <summary>
    /// The PTZ service (tptz).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Ptz)]
    [XmlSerializerFormat]
    public interface IPtzPort
    {
        [OperationContract(Action = OnvifNamespaces.Ptz + "/GetNodes", ReplyAction = "*")]
        GetNodesResponse GetNodes(GetNodesRequest request);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/GetNode", ReplyAction = "*")]
        [return: MessageParameter(Name = "PTZNode")]
        PTZNode GetNode(string NodeToken);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/GetConfigurationOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "PTZConfigurationOptions")]
        PTZConfigurationOptions GetConfigurationOptions(string ConfigurationToken);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/ContinuousMove", ReplyAction = "*")]
        void ContinuousMove(string ProfileToken, PTZSpeed Velocity);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/Stop", ReplyAction = "*")]
        void Stop(string ProfileToken, bool PanTilt, bool Zoom);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/GetPresets", ReplyAction = "*")]
        GetPresetsResponse GetPresets(GetPresetsRequest request);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/SetPreset", ReplyAction = "*")]
        [return: MessageParameter(Name = "PresetToken")]
        string SetPreset(string ProfileToken, string PresetName, string PresetToken);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/RemovePreset", ReplyAction = "*")]
        void RemovePreset(string ProfileToken, string PresetToken);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/GotoPreset", ReplyAction = "*")]
        void GotoPreset(string ProfileToken, string PresetToken);

        [OperationContract(Action = OnvifNamespaces.Ptz + "/GotoHomePosition", ReplyAction = "*")]
        void GotoHomePosition(string ProfileToken);
    }

    [XmlType(Namespace = OnvifNamespaces.Analytics)]
    public class AnalyticsEngineCapabilities
    {
        [XmlAttribute]
        public bool RuleSupport;

        /// <summary>
        /// Each bool attribute is written only when its Specified flag is set. On read, the flag
        /// shows whether the device sent the attribute, since an absent attribute also leaves the
        /// bool false.
        /// </summary>
        [XmlIgnore]
        public bool RuleSupportSpecified;

        [XmlAttribute]
        public bool AnalyticsModuleSupport;

        [XmlIgnore]
        public bool AnalyticsModuleSupportSpecified;

        [XmlAttribute]
        public bool SupportedMetadata;

        [XmlIgnore]
        public bool SupportedMetadataSpecified;
    }

    /// <summary>
    /// The rule engine port of the analytics service (tan).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Analytics)]
    [XmlSerializerFormat]
    public interface IRuleEnginePort
    {
        [OperationContract(Action = OnvifNamespaces.Analytics + "/GetSupportedRules", ReplyAction = "*")]
        [return: MessageParameter(Name = "SupportedRules")]
        SupportedRules GetSupportedRules(string ConfigurationToken);
    }

    /// <summary>
    /// The analytics engine port of the analytics service (tan).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Analytics)]
    [XmlSerializerFormat]
    public interface IAnalyticsEnginePort
    {
        [OperationContract(Action = OnvifNamespaces.Analytics + "/GetServiceCapabilities", ReplyAction = "*")]
        [return: MessageParameter(Name = "Capabilities")]
        AnalyticsEngineCapabilities GetServiceCapabilities();
    }

    /// <summary>
    /// wstop:TopicSet: a tree of topic elements, those marked wstop:topic="true" carrying a
    /// tt:MessageDescription.
    /// </summary>
    [XmlType(Namespace = TopicNamespace)]
    public class TopicSet
    {
        /// <summary>
        /// TopicSet's own type and the response's TopicSet element both use this OASIS topic
        /// namespace.
        /// </summary>
        public const string TopicNamespace = "http://docs.oasis-open.org/wsn/t-1";

        /// <summary>
        /// XmlAnyElement keeps every child of TopicSet, whatever its name, as a raw DOM element,
        /// and walking the tree is left to the caller.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] Any;
    }

    [MessageContract(WrapperName = "GetEventProperties", WrapperNamespace = OnvifNamespaces.Events, IsWrapped = true)]
    public class GetEventPropertiesRequest
    {
    }

    [MessageContract(WrapperName = "GetEventPropertiesResponse", WrapperNamespace = OnvifNamespaces.Events, IsWrapped = true)]
    public class GetEventPropertiesResponse
    {
        /// <summary>
        /// Each location is a repeated TopicNamespaceLocation element written as xs:anyURI.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Events, Order = 0)]
        [XmlElement("TopicNamespaceLocation", DataType = "anyURI")]
        public string[] TopicNamespaceLocation;

        /// <summary>
        /// FixedTopicSet lives in the WS-BaseNotification namespace, not the events namespace, and
        /// Order places it between the locations and the topic set.
        /// </summary>
        [MessageBodyMember(Namespace = "http://docs.oasis-open.org/wsn/b-2", Order = 1)]
        public bool FixedTopicSet;

        [MessageBodyMember(Namespace = TopicSet.TopicNamespace, Order = 2)]
        public TopicSet TopicSet;
    }

    /// <summary>
    /// The event service (tev).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Events)]
    [XmlSerializerFormat]
    public interface IEventPort
    {
        /// <summary>
        /// Unlike the other actions in these files, this one adds the port type name and a Request
        /// suffix after the namespace.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Events + "/EventPortType/GetEventPropertiesRequest", ReplyAction = "*")]
        GetEventPropertiesResponse GetEventProperties(GetEventPropertiesRequest request);
    }
}
