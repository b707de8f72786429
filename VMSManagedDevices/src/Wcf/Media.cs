/*
 * Maps the ONVIF media 1.0 service onto a WCF client contract: wrapped message types for the list
 * and compatibility queries, and IMediaPort with the operations that send them. List queries carry
 * an empty wrapper and get back an array written as repeated elements. The per-profile queries
 * carry a ProfileToken and return the configurations that fit that profile. A configuration is
 * attached with the matching Add operation, which takes that profile token and one configuration's
 * token, such as a token from the compatible list. WCF wraps the operations that take plain
 * parameters itself, so their parameter names become element names.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace Wcf.MessageContracts.Onvif
{
    /// <summary>
    /// Has an empty body: only the GetProfiles wrapper in the media namespace is sent.
    /// </summary>
    [MessageContract(WrapperName = "GetProfiles", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetProfilesRequest
    {
    }

    [MessageContract(WrapperName = "GetProfilesResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetProfilesResponse
    {
        /// <summary>
        /// Each profile is its own Profiles element directly inside the response wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Profiles")]
        public Profile[] Profiles;
    }

    [MessageContract(WrapperName = "GetVideoSources", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoSourcesRequest
    {
    }

    [MessageContract(WrapperName = "GetVideoSourcesResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoSourcesResponse
    {
        /// <summary>
        /// One VideoSources element for each video source the device reports.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("VideoSources")]
        public VideoSource[] VideoSources;
    }

    [MessageContract(WrapperName = "GetVideoSourceConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoSourceConfigurationsRequest
    {
    }

    [MessageContract(WrapperName = "GetVideoSourceConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoSourceConfigurationsResponse
    {
        /// <summary>
        /// The configuration lists in this service all use the element name Configurations, so the
        /// field's type alone decides what is read.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public VideoSourceConfiguration[] Configurations;
    }

    /// <summary>
    /// Has the same wrapper name as the DeviceIO GetAudioSources message but sits in the media
    /// namespace, so the two are kept as separate classes. Its reply holds full AudioSource entries
    /// rather than tokens.
    /// </summary>
    [MessageContract(WrapperName = "GetAudioSources", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioSourcesRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioSourcesResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioSourcesResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("AudioSources")]
        public AudioSource[] AudioSources;
    }

    [MessageContract(WrapperName = "GetAudioOutputs", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioOutputsRequest
    {
    }

    /// <summary>
    /// Returns full AudioOutput entries, whereas the DeviceIO reply of the same name holds only
    /// tokens.
    /// </summary>
    [MessageContract(WrapperName = "GetAudioOutputsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioOutputsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("AudioOutputs")]
        public AudioOutput[] AudioOutputs;
    }

    /// <summary>
    /// Lists every audio decoder configuration on the device, not only those fitting one profile.
    /// </summary>
    [MessageContract(WrapperName = "GetAudioDecoderConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioDecoderConfigurationsRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioDecoderConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioDecoderConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public AudioDecoderConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetAudioOutputConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioOutputConfigurationsRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioOutputConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetAudioOutputConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public AudioOutputConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetVideoAnalyticsConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoAnalyticsConfigurationsRequest
    {
    }

    [MessageContract(WrapperName = "GetVideoAnalyticsConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetVideoAnalyticsConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public VideoAnalyticsConfiguration[] Configurations;
    }

    /// <summary>
    /// The profile token limits the reply to audio encoder configurations that can be added to that
    /// profile.
    /// </summary>
    [MessageContract(WrapperName = "GetCompatibleAudioEncoderConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioEncoderConfigurationsRequest
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetCompatibleAudioEncoderConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioEncoderConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public AudioEncoderConfiguration[] Configurations;
    }

    /// <summary>
    /// Same per-profile filter as the encoder query, for audio decoder configurations.
    /// </summary>
    [MessageContract(WrapperName = "GetCompatibleAudioDecoderConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioDecoderConfigurationsRequest
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetCompatibleAudioDecoderConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioDecoderConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public AudioDecoderConfiguration[] Configurations;
    }

    /// <summary>
    /// Same per-profile filter, for audio output configurations.
    /// </summary>
    [MessageContract(WrapperName = "GetCompatibleAudioOutputConfigurations", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioOutputConfigurationsRequest
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetCompatibleAudioOutputConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media, IsWrapped = true)]
    public class GetCompatibleAudioOutputConfigurationsResponse
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media, Order = 0)]
        [XmlElement("Configurations")]
        public AudioOutputConfiguration[] Configurations;
    }

    /// <summary>
    /// The media service 1.0 (trt).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Media)]
    [XmlSerializerFormat]
    public interface IMediaPort
    {
        /// <summary>
        /// ReplyAction "*" on each operation of this port accepts a reply whatever its action
        /// header says.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/GetProfiles", ReplyAction = "*")]
        GetProfilesResponse GetProfiles(GetProfilesRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetVideoSources", ReplyAction = "*")]
        GetVideoSourcesResponse GetVideoSources(GetVideoSourcesRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetVideoSourceConfigurations", ReplyAction = "*")]
        GetVideoSourceConfigurationsResponse GetVideoSourceConfigurations(GetVideoSourceConfigurationsRequest request);

        /// <summary>
        /// Sends ConfigurationToken and then ProfileToken, in parameter order, inside a
        /// GetVideoEncoderConfigurationOptions wrapper. The reply's Options element is read as the
        /// return value.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/GetVideoEncoderConfigurationOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "Options")]
        OnvifVideoEncoderConfigurationOptions GetVideoEncoderConfigurationOptions(string ConfigurationToken, string ProfileToken);

        /// <summary>
        /// Configuration and ForcePersistence are written as child elements in this order. The void
        /// return still waits for the device's reply, and a SOAP fault comes back as an exception.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/SetVideoEncoderConfiguration", ReplyAction = "*")]
        void SetVideoEncoderConfiguration(OnvifVideoEncoderConfiguration Configuration, bool ForcePersistence);

        /// <summary>
        /// StreamSetup is written before ProfileToken because of the parameter order. The MediaUri
        /// element of the reply is returned.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/GetStreamUri", ReplyAction = "*")]
        [return: MessageParameter(Name = "MediaUri")]
        MediaUri GetStreamUri(StreamSetup StreamSetup, string ProfileToken);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetAudioSources", ReplyAction = "*")]
        GetAudioSourcesResponse GetAudioSources(GetAudioSourcesRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetAudioOutputs", ReplyAction = "*")]
        GetAudioOutputsResponse GetAudioOutputs(GetAudioOutputsRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetAudioDecoderConfigurations", ReplyAction = "*")]
        GetAudioDecoderConfigurationsResponse GetAudioDecoderConfigurations(GetAudioDecoderConfigurationsRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetAudioOutputConfigurations", ReplyAction = "*")]
        GetAudioOutputConfigurationsResponse GetAudioOutputConfigurations(GetAudioOutputConfigurationsRequest request);

        /// <summary>
        /// Same shape as GetVideoEncoderConfigurationOptions: two tokens go in and the Options
        /// element comes out.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/GetAudioOutputConfigurationOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "Options")]
        AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(string ConfigurationToken, string ProfileToken);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetVideoAnalyticsConfigurations", ReplyAction = "*")]
        GetVideoAnalyticsConfigurationsResponse GetVideoAnalyticsConfigurations(GetVideoAnalyticsConfigurationsRequest request);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetCompatibleAudioEncoderConfigurations", ReplyAction = "*")]
        GetCompatibleAudioEncoderConfigurationsResponse GetCompatibleAudioEncoderConfigurations(GetCompatibleAudioEncoderConfigurationsRequest request);

        /// <summary>
        /// Attaches the configuration named by ConfigurationToken to the profile named by
        /// ProfileToken. A token from GetCompatibleAudioEncoderConfigurations for the same profile
        /// fits this call.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/AddAudioEncoderConfiguration", ReplyAction = "*")]
        void AddAudioEncoderConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetCompatibleAudioDecoderConfigurations", ReplyAction = "*")]
        GetCompatibleAudioDecoderConfigurationsResponse GetCompatibleAudioDecoderConfigurations(GetCompatibleAudioDecoderConfigurationsRequest request);

        /// <summary>
        /// The decoder counterpart of AddAudioEncoderConfiguration; the tokens go in the same
        /// order.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/AddAudioDecoderConfiguration", ReplyAction = "*")]
        void AddAudioDecoderConfiguration(string ProfileToken, string ConfigurationToken);

        [OperationContract(Action = OnvifNamespaces.Media + "/GetCompatibleAudioOutputConfigurations", ReplyAction = "*")]
        GetCompatibleAudioOutputConfigurationsResponse GetCompatibleAudioOutputConfigurations(GetCompatibleAudioOutputConfigurationsRequest request);

        /// <summary>
        /// The output counterpart, with tokens taken from GetCompatibleAudioOutputConfigurations
        /// for the same profile.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media + "/AddAudioOutputConfiguration", ReplyAction = "*")]
        void AddAudioOutputConfiguration(string ProfileToken, string ConfigurationToken);
    }
}
