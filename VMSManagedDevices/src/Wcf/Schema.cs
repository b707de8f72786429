/*
 * Declares the shared ONVIF schema (tt) data types that the service contracts send and receive,
 * plus the namespace constants from which the contracts build their actions and XML namespaces.
 * Each class is a plain field bag that XmlSerializer maps to XML. XmlType sets the namespace and,
 * where the C# name differs, the schema type name. XmlAttribute and XmlElement decide attribute
 * versus element and repeated versus wrapped arrays, and a bool Specified field marked XmlIgnore
 * makes the matching value optional. Media 1.0 and media 2 variants of similar types sit side by
 * side and cannot stand in for each other.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Wcf.MessageContracts.Onvif
{
    /// <summary>
    /// The XML namespaces of the ONVIF schema and of each service's WSDL (which is also the
    /// service's name in GetServices).
    /// </summary>
    public static class OnvifNamespaces
    {
        /// <summary>
        /// Every XmlType in this file uses this tt namespace.
        /// </summary>
        public const string Schema = "http://www.onvif.org/ver10/schema";
        public const string Device = "http://www.onvif.org/ver10/device/wsdl";
        public const string DeviceIO = "http://www.onvif.org/ver10/deviceIO/wsdl";
        public const string Media = "http://www.onvif.org/ver10/media/wsdl";
        /// <summary>
        /// XML namespaces compare as exact strings, so a ver10/ver20 mix-up in one of these values
        /// makes no element match.
        /// </summary>
        public const string Media2 = "http://www.onvif.org/ver20/media/wsdl";
        public const string Imaging = "http://www.onvif.org/ver20/imaging/wsdl";
        public const string Ptz = "http://www.onvif.org/ver20/ptz/wsdl";
        public const string Analytics = "http://www.onvif.org/ver20/analytics/wsdl";
        public const string Events = "http://www.onvif.org/ver10/events/wsdl";
        public const string Recording = "http://www.onvif.org/ver10/recording/wsdl";
        public const string Replay = "http://www.onvif.org/ver10/replay/wsdl";
        public const string Search = "http://www.onvif.org/ver10/search/wsdl";
        public const string Error = "http://www.onvif.org/ver10/error";
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class FloatRange
    {
        /// <summary>
        /// Min and Max are kept as the device gave them, and nothing here checks that Min is at
        /// most Max.
        /// </summary>
        public float Min;
        public float Max;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class IntRange
    {
        public int Min;
        public int Max;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Vector2D
    {
        /// <summary>
        /// The coordinates are attributes on the vector element, so a pan/tilt speed looks like
        /// &lt;PanTilt x="0.5" y="-0.2"/&gt;.
        /// </summary>
        [XmlAttribute]
        public float x;

        [XmlAttribute]
        public float y;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Vector1D
    {
        [XmlAttribute]
        public float x;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZSpeed
    {
        /// <summary>
        /// A null PanTilt or Zoom is not written, which lets a speed carry only one of the two.
        /// </summary>
        public Vector2D PanTilt;
        public Vector1D Zoom;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Space2DDescription
    {
        public string URI;
        public FloatRange XRange;
        public FloatRange YRange;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Space1DDescription
    {
        public string URI;
        public FloatRange XRange;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZSpaces
    {
        /// <summary>
        /// Each space kind is a run of repeated elements with no wrapper, in the order these fields
        /// are declared. A kind absent from the XML reads as null.
        /// </summary>
        [XmlElement("RelativePanTiltTranslationSpace")]
        public Space2DDescription[] RelativePanTiltTranslationSpace;

        [XmlElement("ContinuousPanTiltVelocitySpace")]
        public Space2DDescription[] ContinuousPanTiltVelocitySpace;

        [XmlElement("ContinuousZoomVelocitySpace")]
        public Space1DDescription[] ContinuousZoomVelocitySpace;

        [XmlElement("PanTiltSpeedSpace")]
        public Space1DDescription[] PanTiltSpeedSpace;

        [XmlElement("ZoomSpeedSpace")]
        public Space1DDescription[] ZoomSpeedSpace;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PanTiltLimits
    {
        public Space2DDescription Range;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ZoomLimits
    {
        public Space1DDescription Range;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public int UseCount;
        public string NodeToken;
        public string DefaultContinuousPanTiltVelocitySpace;
        public string DefaultContinuousZoomVelocitySpace;
        public PTZSpeed DefaultPTZSpeed;
        public PanTiltLimits PanTiltLimits;
        public ZoomLimits ZoomLimits;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZConfigurationOptions
    {
        public PTZSpaces Spaces;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZNode
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public PTZSpaces SupportedPTZSpaces;
        /// <summary>
        /// MaximumNumberOfPresets and HomeSupported have no Specified flag, so a missing element
        /// leaves 0 and false.
        /// </summary>
        public int MaximumNumberOfPresets;
        public bool HomeSupported;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class PTZPreset
    {
        [XmlAttribute]
        public string token;

        public string Name;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoSource
    {
        [XmlAttribute]
        public string token;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoSourceConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public int UseCount;
        public string SourceToken;
    }

    /// <summary>
    /// XmlType gives the schema type name VideoResolution while keeping the C# name distinct from
    /// media 2's VideoResolution2.
    /// </summary>
    [XmlType("VideoResolution", Namespace = OnvifNamespaces.Schema)]
    public class OnvifVideoResolution
    {
        public int Width;
        public int Height;
    }

    /// <summary>
    /// VideoEncoding values are serialized by member name. A value such as H265 in a media 1.0
    /// reply has no matching member and makes deserialization throw.
    /// </summary>
    public enum VideoEncoding
    {
        JPEG,
        MPEG4,
        H264
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoRateControl
    {
        /// <summary>
        /// This media 1.0 rate control has an integer frame rate plus EncodingInterval, unlike the
        /// float-only VideoRateControl2.
        /// </summary>
        public int FrameRateLimit;
        public int EncodingInterval;
        public int BitrateLimit;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Mpeg4Configuration
    {
        /// <summary>
        /// GovLength is an element here, whereas media 2 carries it as an attribute.
        /// </summary>
        public int GovLength;
        public string Mpeg4Profile;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class H264Configuration
    {
        public int GovLength;
        public string H264Profile;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class IPAddress
    {
        public string Type;
        public string IPv4Address;
        public string IPv6Address;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class MulticastConfiguration
    {
        public IPAddress Address;
        public int Port;
        public int TTL;
        public bool AutoStart;
    }

    /// <summary>
    /// tt:VideoEncoderConfiguration of media 1.0. Multicast and SessionTimeout are kept because a
    /// configuration is written back whole.
    /// </summary>
    [XmlType("VideoEncoderConfiguration", Namespace = OnvifNamespaces.Schema)]
    public class OnvifVideoEncoderConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public int UseCount;
        public VideoEncoding Encoding;
        public OnvifVideoResolution Resolution;
        public float Quality;
        public VideoRateControl RateControl;
        /// <summary>
        /// MPEG4 and H264 are separate optional elements, and either is left out when null.
        /// </summary>
        public Mpeg4Configuration MPEG4;
        public H264Configuration H264;
        public MulticastConfiguration Multicast;
        /// <summary>
        /// SessionTimeout is kept as raw text, and no duration parsing happens here.
        /// </summary>
        public string SessionTimeout;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class EncoderOptions
    {
        /// <summary>
        /// Each supported size is a repeated ResolutionsAvailable element.
        /// </summary>
        [XmlElement("ResolutionsAvailable")]
        public OnvifVideoResolution[] ResolutionsAvailable;

        public IntRange GovLengthRange;
        public IntRange FrameRateRange;
    }

    [XmlType("VideoEncoderConfigurationOptions", Namespace = OnvifNamespaces.Schema)]
    public class OnvifVideoEncoderConfigurationOptions
    {
        /// <summary>
        /// These are integer quality bounds, whereas media 2 options use a FloatRange.
        /// </summary>
        public IntRange QualityRange;
        /// <summary>
        /// Each codec has its own options block, and a block missing from the reply stays null.
        /// </summary>
        public EncoderOptions JPEG;
        public EncoderOptions MPEG4;
        public EncoderOptions H264;
    }

    public enum StreamType
    {
        /// <summary>
        /// XmlEnum supplies the hyphenated wire text, which is not a valid C# identifier, so
        /// RTPUnicast goes out as RTP-Unicast.
        /// </summary>
        [XmlEnum("RTP-Unicast")]
        RTPUnicast,

        [XmlEnum("RTP-Multicast")]
        RTPMulticast
    }

    public enum TransportProtocol
    {
        /// <summary>
        /// The wire values are the member names exactly as written, so case matters and "udp" would
        /// not parse.
        /// </summary>
        UDP,
        TCP,
        RTSP,
        HTTP
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Transport
    {
        public TransportProtocol Protocol;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class StreamSetup
    {
        /// <summary>
        /// Stream is written before Transport, following the field order.
        /// </summary>
        public StreamType Stream;
        public Transport Transport;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class MediaUri
    {
        public string Uri;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioSource
    {
        [XmlAttribute]
        public string token;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioOutput
    {
        [XmlAttribute]
        public string token;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioEncoderConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioDecoderConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioOutputConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public string OutputToken;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AudioOutputConfigurationOptions
    {
        /// <summary>
        /// Each available token is a repeated OutputTokensAvailable element.
        /// </summary>
        [XmlElement("OutputTokensAvailable")]
        public string[] OutputTokensAvailable;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ProfileExtension
    {
        /// <summary>
        /// Media 1.0 keeps the audio output and decoder configurations in the profile's Extension,
        /// not beside the other configurations.
        /// </summary>
        public AudioOutputConfiguration AudioOutputConfiguration;
        public AudioDecoderConfiguration AudioDecoderConfiguration;
    }

    /// <summary>
    /// A media 1.0 profile with the configurations it holds.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Profile
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public VideoSourceConfiguration VideoSourceConfiguration;
        public OnvifVideoEncoderConfiguration VideoEncoderConfiguration;
        public AudioEncoderConfiguration AudioEncoderConfiguration;
        public PTZConfiguration PTZConfiguration;
        public ProfileExtension Extension;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class SimpleItem
    {
        /// <summary>
        /// Name and Value are both attributes, so an item reads like &lt;SimpleItem Name="..."
        /// Value="..."/&gt;, and Value stays text whatever type the item has.
        /// </summary>
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Value;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ItemListElementItem
    {
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// XmlAnyElement captures the child element, whatever its name, as a DOM node and leaves
        /// its content unparsed.
        /// </summary>
        [XmlAnyElement]
        public XmlElement Any;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ItemList
    {
        [XmlElement("SimpleItem")]
        public SimpleItem[] SimpleItem;

        [XmlElement("ElementItem")]
        public ItemListElementItem[] ElementItem;
    }

    /// <summary>
    /// An analytics module or rule: its name, type and parameters.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Config
    {
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// For an XmlQualifiedName attribute, the prefix in the text is resolved while reading
        /// against the namespace declarations in scope, giving a namespace plus a local name.
        /// </summary>
        [XmlAttribute]
        public XmlQualifiedName Type;

        public ItemList Parameters;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class AnalyticsEngineConfiguration
    {
        /// <summary>
        /// Modules, and rules in RuleEngineConfiguration, are repeated elements directly under
        /// their engine element.
        /// </summary>
        [XmlElement("AnalyticsModule")]
        public Config[] AnalyticsModule;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class RuleEngineConfiguration
    {
        [XmlElement("Rule")]
        public Config[] Rule;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class VideoAnalyticsConfiguration
    {
        [XmlAttribute]
        public string token;

        public string Name;
        public int UseCount;
        public AnalyticsEngineConfiguration AnalyticsEngineConfiguration;
        public RuleEngineConfiguration RuleEngineConfiguration;
    }

    /// <summary>
    /// The cell grid of a cell motion engine; the counts are xs:integer, kept as text.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class CellLayout
    {
        [XmlAttribute]
        public string Columns;

        [XmlAttribute]
        public string Rows;
    }

    /// <summary>
    /// Type is an xs:QName kept as its text: message descriptions are also read from event topic
    /// trees captured as xs:any, where the prefixes declared on the envelope are no longer known.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class SimpleItemDescription
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Type;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ItemListDescription
    {
        [XmlElement("SimpleItemDescription")]
        public SimpleItemDescription[] SimpleItemDescription;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class MessageDescription
    {
        [XmlAttribute]
        public bool IsProperty;

        /// <summary>
        /// IsProperty is written only when this flag is true. On read, a missing attribute leaves
        /// both fields false, so IsProperty false alone does not mean the device said false.
        /// </summary>
        [XmlIgnore]
        public bool IsPropertySpecified;

        public ItemListDescription Source;
        public ItemListDescription Key;
        public ItemListDescription Data;
    }

    /// <summary>
    /// A message a rule or event topic sends, with the topic it belongs to.
    /// </summary>
    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ConfigDescriptionMessages : MessageDescription
    {
        /// <summary>
        /// ParentTopic is written after the inherited Source, Key and Data elements, because
        /// XmlSerializer puts base-class members first.
        /// </summary>
        public string ParentTopic;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ConfigDescription
    {
        /// <summary>
        /// Name is resolved from its prefix in the same way as Config.Type.
        /// </summary>
        [XmlAttribute]
        public XmlQualifiedName Name;

        public ItemListDescription Parameters;

        [XmlElement("Messages")]
        public ConfigDescriptionMessages[] Messages;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class SupportedRules
    {
        /// <summary>
        /// Each location is written as xs:anyURI text.
        /// </summary>
        [XmlElement("RuleContentSchemaLocation", DataType = "anyURI")]
        public string[] RuleContentSchemaLocation;

        [XmlElement("RuleDescription")]
        public ConfigDescription[] RuleDescription;
    }

    public enum AutoFocusMode
    {
        AUTO,
        MANUAL
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class FocusConfiguration20
    {
        /// <summary>
        /// The mode travels as the text AUTO or MANUAL, and any other text fails deserialization.
        /// </summary>
        public AutoFocusMode AutoFocusMode;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ImagingSettings20
    {
        /// <summary>
        /// Each float is sent only when its Specified flag is true, so a settings object can carry
        /// just the values to change. The elements are written in declaration order, with Focus
        /// between Contrast and Sharpness.
        /// </summary>
        public float Brightness;

        [XmlIgnore]
        public bool BrightnessSpecified;

        public float ColorSaturation;

        [XmlIgnore]
        public bool ColorSaturationSpecified;

        public float Contrast;

        [XmlIgnore]
        public bool ContrastSpecified;

        /// <summary>
        /// A null Focus is omitted.
        /// </summary>
        public FocusConfiguration20 Focus;

        public float Sharpness;

        [XmlIgnore]
        public bool SharpnessSpecified;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class FocusOptions20
    {
        /// <summary>
        /// Each supported mode is a repeated AutoFocusModes element.
        /// </summary>
        [XmlElement("AutoFocusModes")]
        public AutoFocusMode[] AutoFocusModes;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ImagingOptions20
    {
        public FloatRange Brightness;
        public FloatRange ColorSaturation;
        public FloatRange Contrast;
        public FocusOptions20 Focus;
        public FloatRange Sharpness;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ContinuousFocus
    {
        public float Speed;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class FocusMove
    {
        public ContinuousFocus Continuous;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class ContinuousFocusOptions
    {
        public FloatRange Speed;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class MoveOptions20
    {
        public ContinuousFocusOptions Continuous;
    }

    public enum RelayMode
    {
        Monostable,
        Bistable
    }

    public enum RelayIdleState
    {
        /// <summary>
        /// The lower-case member names are the exact wire values.
        /// </summary>
        closed,
        open
    }

    public enum RelayLogicalState
    {
        active,
        inactive
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class RelayOutputSettings
    {
        public RelayMode Mode;
        /// <summary>
        /// DelayTime stays raw text, and no duration parsing happens here.
        /// </summary>
        public string DelayTime;
        public RelayIdleState IdleState;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class RelayOutput
    {
        [XmlAttribute]
        public string token;

        public RelayOutputSettings Properties;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class DigitalInput
    {
        [XmlAttribute]
        public string token;
    }

    public enum NetworkProtocolType
    {
        HTTP,
        HTTPS,
        RTSP
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class NetworkProtocol
    {
        /// <summary>
        /// Name is serialized as HTTP, HTTPS or RTSP, and any other text fails deserialization.
        /// </summary>
        public NetworkProtocolType Name;
        public bool Enabled;

        /// <summary>
        /// Several ports appear as repeated Port elements.
        /// </summary>
        [XmlElement("Port")]
        public int[] Port;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class XAddrCapabilities
    {
        /// <summary>
        /// The service address is xs:anyURI text, and an absent element leaves it null.
        /// </summary>
        [XmlElement(DataType = "anyURI")]
        public string XAddr;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class CapabilitiesExtension
    {
        /// <summary>
        /// The DeviceIO, Recording, Search and Replay addresses sit under Extension rather than
        /// beside the other services.
        /// </summary>
        public XAddrCapabilities DeviceIO;
        public XAddrCapabilities Recording;
        public XAddrCapabilities Search;
        public XAddrCapabilities Replay;
    }

    /// <summary>
    /// tt:Capabilities, the answer of the device's GetCapabilities: where each service is.
    /// </summary>
    [XmlType("Capabilities", Namespace = OnvifNamespaces.Schema)]
    public class Capabilities9
    {
        /// <summary>
        /// Each service address is null when the reply leaves that element out.
        /// </summary>
        public XAddrCapabilities Analytics;
        public XAddrCapabilities Device;
        public XAddrCapabilities Events;
        public XAddrCapabilities Imaging;
        public XAddrCapabilities Media;
        public XAddrCapabilities PTZ;
        public CapabilitiesExtension Extension;
    }

    public enum CapabilityCategory
    {
        All,
        Analytics,
        Device,
        Events,
        Imaging,
        Media,
        PTZ
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Time
    {
        /// <summary>
        /// These are plain integers, not a .NET DateTime, so combining them and checking their
        /// ranges is left to the caller.
        /// </summary>
        public int Hour;
        public int Minute;
        public int Second;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class Date
    {
        public int Year;
        public int Month;
        public int Day;
    }

    [XmlType("DateTime", Namespace = OnvifNamespaces.Schema)]
    public class OnvifDateTime
    {
        /// <summary>
        /// Time is declared before Date, so XmlSerializer writes it first.
        /// </summary>
        public Time Time;
        public Date Date;
    }

    [XmlType(Namespace = OnvifNamespaces.Schema)]
    public class SystemDateTime
    {
        /// <summary>
        /// Only the UTC time is mapped, and XmlSerializer skips the other elements of a
        /// SystemDateTime reply on read.
        /// </summary>
        public OnvifDateTime UTCDateTime;
    }
}
