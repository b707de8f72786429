/*
 * Declares the message shapes and client contract for the ONVIF media 2 service. Schema types in
 * the tt namespace describe encoder settings and options. Profile types in the tr2 namespace group
 * one configuration of each kind. Request and response message contracts wrap these types for
 * IMedia2Port. The contract uses XmlSerializerFormat, so the XmlAttribute, XmlElement and
 * XmlIgnore markers on the fields decide the wire form: attribute versus element, repeated
 * elements with no array wrapper, and optional values gated by a matching Specified flag.
 * Operations with scalar parameters have no message contract, so WCF wraps them in an element
 * named after the operation and uses each parameter name as a child element name.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace Wcf.MessageContracts.Onvif
{
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoResolution2
    {
        /// <summary>
        /// Width and Height are written as child elements in declaration order, so swapping the two
        /// fields changes the order on the wire.
        /// </summary>
        public int Width;
        public int Height;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoRateControl2
    {
        /// <summary>
        /// FrameRateLimit is a float here, while media 1.0's VideoRateControl holds an int and also
        /// an EncodingInterval, so the two classes cannot stand in for each other.
        /// </summary>
        public float FrameRateLimit;
        public int BitrateLimit;
    }

    /// <summary>
    /// tt:VideoEncoder2Configuration of media 2; Encoding is the MIME subtype (JPEG, H264, H265).
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoEncoder2Configuration
    {
        /// <summary>
        /// Unlike the members below, token travels as an unqualified attribute on the configuration
        /// element.
        /// </summary>
        [XmlAttribute]
        public string token;

        [XmlAttribute]
        public int GovLength;

        /// <summary>
        /// XmlSerializer writes the GovLength attribute only when this flag is true, and sets the
        /// flag when it reads the attribute. With the flag false, the 0 left by an absent attribute
        /// is not sent back as if the device had set it.
        /// </summary>
        [XmlIgnore]
        public bool GovLengthSpecified;

        /// <summary>
        /// A null Profile leaves the attribute out.
        /// </summary>
        [XmlAttribute]
        public string Profile;

        public string Name;
        /// <summary>
        /// Value-type fields without a Specified flag are always written, and a missing element on
        /// read leaves 0, for example UseCount 0 or Quality 0.0.
        /// </summary>
        public int UseCount;
        /// <summary>
        /// Encoding is plain text, so a subtype outside the media 1.0 VideoEncoding enum is read
        /// without failing deserialization.
        /// </summary>
        public string Encoding;
        public VideoResolution2 Resolution;
        public VideoRateControl2 RateControl;
        /// <summary>
        /// A null Multicast is left out when the configuration is written.
        /// </summary>
        public MulticastConfiguration Multicast;
        public float Quality;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoEncoder2ConfigurationOptions
    {
        [XmlAttribute]
        public string GovLengthRange;

        [XmlAttribute]
        public string FrameRatesSupported;

        public string Encoding;
        /// <summary>
        /// QualityRange is a FloatRange here, whereas media 1.0's options use an IntRange.
        /// </summary>
        public FloatRange QualityRange;

        /// <summary>
        /// XmlElement makes each resolution a repeated ResolutionsAvailable element directly under
        /// the options, with no wrapping list element. When no such element arrives, the array
        /// stays null rather than empty.
        /// </summary>
        [XmlElement("ResolutionsAvailable")]
        public VideoResolution2[] ResolutionsAvailable;

        public IntRange BitrateRange;
    }

    /// <summary>
    /// ConfigurationSet is declared in the tr2 namespace, so its child elements such as VideoSource
    /// and VideoEncoder are tr2-qualified, while each configuration's own content stays in tt.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Media2)]
    public class ConfigurationSet
    {
        public VideoSourceConfiguration VideoSource;
        /// <summary>
        /// VideoEncoder holds the media 2 encoder type, not media 1.0's
        /// OnvifVideoEncoderConfiguration.
        /// </summary>
        public VideoEncoder2Configuration VideoEncoder;
        public AudioEncoderConfiguration AudioEncoder;
        public VideoAnalyticsConfiguration Analytics;
        public PTZConfiguration PTZ;
        public AudioOutputConfiguration AudioOutput;
        public AudioDecoderConfiguration AudioDecoder;
    }

    [XmlType(Namespace = OnvifNamespaces.Media2)]
    public class MediaProfile
    {
        [XmlAttribute]
        public string token;

        public string Name;
        /// <summary>
        /// A configuration element missing from the reply leaves its field in Configurations null.
        /// </summary>
        public ConfigurationSet Configurations;
    }

    [XmlType(Namespace = OnvifNamespaces.Media2)]
    public class ConfigurationRef
    {
        /// <summary>
        /// Type and Token are tr2 elements because ConfigurationRef is declared in that namespace.
        /// </summary>
        public string Type;
        public string Token;
    }

    /// <summary>
    /// Media 2 asks for any kind of configuration with an optional configuration and profile
    /// token; with a profile token only the configurations compatible with that profile come back.
    /// </summary>
    [MessageContract(IsWrapped = true)]
    public abstract class Media2ConfigurationRequest
    {
        /// <summary>
        /// Order places ConfigurationToken before ProfileToken in the body. Each derived request
        /// inherits both members and only supplies its own wrapper name.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        public string ConfigurationToken;

        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 1)]
        public string ProfileToken;
    }

    [MessageContract(WrapperName = "GetProfiles", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetProfiles2Request
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        public string Token;

        /// <summary>
        /// Type is written as repeated Type elements, one per array entry, and a null array sends
        /// none.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 1)]
        [XmlElement("Type")]
        public string[] Type;
    }

    [MessageContract(WrapperName = "GetProfilesResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetProfiles2Response
    {
        /// <summary>
        /// Each profile arrives as its own Profiles element directly under the response wrapper.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Profiles")]
        public MediaProfile[] Profiles;
    }

    [MessageContract(WrapperName = "GetVideoSourceConfigurations", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetVideoSourceConfigurations2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetVideoSourceConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetVideoSourceConfigurations2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Configurations")]
        public VideoSourceConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetVideoEncoderConfigurationOptions", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetVideoEncoderConfigurationOptions2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetVideoEncoderConfigurationOptionsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetVideoEncoderConfigurationOptions2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Options")]
        public VideoEncoder2ConfigurationOptions[] Options;
    }

    [MessageContract(WrapperName = "GetAudioEncoderConfigurations", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioEncoderConfigurations2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioEncoderConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioEncoderConfigurations2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Configurations")]
        public AudioEncoderConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetAudioDecoderConfigurations", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioDecoderConfigurations2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioDecoderConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioDecoderConfigurations2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Configurations")]
        public AudioDecoderConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetAudioOutputConfigurations", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioOutputConfigurations2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetAudioOutputConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAudioOutputConfigurations2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Configurations")]
        public AudioOutputConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "GetAnalyticsConfigurations", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAnalyticsConfigurations2Request : Media2ConfigurationRequest
    {
    }

    [MessageContract(WrapperName = "GetAnalyticsConfigurationsResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class GetAnalyticsConfigurations2Response
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        [XmlElement("Configurations")]
        public VideoAnalyticsConfiguration[] Configurations;
    }

    [MessageContract(WrapperName = "AddConfiguration", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class AddConfiguration2Request
    {
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 0)]
        public string ProfileToken;

        /// <summary>
        /// Several configurations can go in one call, each as its own Configuration element after
        /// ProfileToken.
        /// </summary>
        [MessageBodyMember(Namespace = OnvifNamespaces.Media2, Order = 1)]
        [XmlElement("Configuration")]
        public ConfigurationRef[] Configuration;
    }

    /// <summary>
    /// The class has no members, so the reply body is just the empty AddConfigurationResponse
    /// wrapper.
    /// </summary>
    [MessageContract(WrapperName = "AddConfigurationResponse", WrapperNamespace = OnvifNamespaces.Media2, IsWrapped = true)]
    public class AddConfiguration2Response
    {
    }

    /// <summary>
    /// The media service 2 (tr2).
    /// </summary>
    [ServiceContract(Namespace = OnvifNamespaces.Media2)]
    [XmlSerializerFormat]
    public interface IMedia2Port
    {
        /// <summary>
        /// Each Action here is the tr2 namespace followed by the operation name.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetProfiles", ReplyAction = "*")]
        GetProfiles2Response GetProfiles(GetProfiles2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetVideoSourceConfigurations", ReplyAction = "*")]
        GetVideoSourceConfigurations2Response GetVideoSourceConfigurations(GetVideoSourceConfigurations2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetVideoEncoderConfigurationOptions", ReplyAction = "*")]
        GetVideoEncoderConfigurationOptions2Response GetVideoEncoderConfigurationOptions(GetVideoEncoderConfigurationOptions2Request request);

        /// <summary>
        /// This operation has no message contract, so WCF wraps the argument in a
        /// SetVideoEncoderConfiguration element, and the parameter name Configuration becomes the
        /// child element name; renaming the parameter changes the message.
        /// </summary>
        [OperationContract(Action = OnvifNamespaces.Media2 + "/SetVideoEncoderConfiguration", ReplyAction = "*")]
        void SetVideoEncoderConfiguration(VideoEncoder2Configuration Configuration);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetStreamUri", ReplyAction = "*")]
        [return: MessageParameter(Name = "Uri")]
        string GetStreamUri(string Protocol, string ProfileToken);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetAudioEncoderConfigurations", ReplyAction = "*")]
        GetAudioEncoderConfigurations2Response GetAudioEncoderConfigurations(GetAudioEncoderConfigurations2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetAudioDecoderConfigurations", ReplyAction = "*")]
        GetAudioDecoderConfigurations2Response GetAudioDecoderConfigurations(GetAudioDecoderConfigurations2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetAudioOutputConfigurations", ReplyAction = "*")]
        GetAudioOutputConfigurations2Response GetAudioOutputConfigurations(GetAudioOutputConfigurations2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetAudioOutputConfigurationOptions", ReplyAction = "*")]
        [return: MessageParameter(Name = "Options")]
        AudioOutputConfigurationOptions GetAudioOutputConfigurationOptions(string ConfigurationToken, string ProfileToken);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/GetAnalyticsConfigurations", ReplyAction = "*")]
        GetAnalyticsConfigurations2Response GetAnalyticsConfigurations(GetAnalyticsConfigurations2Request request);

        [OperationContract(Action = OnvifNamespaces.Media2 + "/AddConfiguration", ReplyAction = "*")]
        AddConfiguration2Response AddConfiguration(AddConfiguration2Request request);
    }
}
