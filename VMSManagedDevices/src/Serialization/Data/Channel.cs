using System.Collections.Generic;

namespace VMSManagedDevices.Serialization.Data
{
    public class Range<T>
    {
        public T Min { get; set; }

        public T Max { get; set; }
    }

    public class ImagingConfiguration
    {
        public float? Brightness { get; set; }

        public float? ColorSaturation { get; set; }

        public float? Contrast { get; set; }

        public float? Sharpness { get; set; }

        public bool? AutoFocus { get; set; }
    }

    /// <summary>
    /// The ranges a video source accepts for ImagingConfiguration; null where the device has no
    /// such setting.
    /// </summary>
    public class ImagingConfigurationOptions
    {
        public Range<float> Brightness { get; set; }

        public Range<float> ColorSaturation { get; set; }

        public Range<float> Contrast { get; set; }

        public Range<float> Sharpness { get; set; }

        public bool AutoFocusSupported { get; set; }
    }

    public class VideoResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// A profile's video encoder settings; Encoding is the ONVIF name (JPEG, MPEG4, H264, H265).
    /// </summary>
    public class VideoEncoderConfiguration
    {
        public string Token { get; set; }

        public string Name { get; set; }

        public string Encoding { get; set; }

        public VideoResolution Resolution { get; set; }

        public float Quality { get; set; }

        public int FrameRateLimit { get; set; }

        public int BitrateLimit { get; set; }

        public int? GovLength { get; set; }
    }

    /// <summary>
    /// What an encoder accepts for one encoding.
    /// </summary>
    public class VideoEncoderConfigurationOptions
    {
        public string Encoding { get; set; }

        public List<VideoResolution> Resolutions { get; set; } = new List<VideoResolution>();

        public Range<float> QualityRange { get; set; }

        public Range<int> FrameRateRange { get; set; }

        public Range<int> BitrateRange { get; set; }

        public Range<int> GovLengthRange { get; set; }
    }

    public class ProfileConfiguration
    {
        public string Name { get; set; }

        public string Token { get; set; }

        public VideoEncoderConfiguration VideoEncoderConfiguration { get; set; }

        public List<VideoEncoderConfigurationOptions> VideoEncoderConfigurationOptions { get; set; }
    }

    /// <summary>
    /// A video source of the device (one channel) with the media profiles that stream it.
    /// </summary>
    public class VideoSourceConfiguration
    {
        public string Name { get; set; }

        public string Token { get; set; }

        public List<ProfileConfiguration> ProfileConfigurations { get; set; }
    }

    public class VideoStreamConfiguration
    {
        public string ProfileToken { get; set; }
    }

    /// <summary>
    /// Which media profiles a channel streams (feature ChannelOnvif).
    /// </summary>
    public class OnvifConfiguration
    {
        public VideoStreamConfiguration MainStreamConfiguration { get; set; }

        public VideoStreamConfiguration SubStreamConfiguration { get; set; }
    }

    /// <summary>
    /// The channel's video source with the profiles a stream may be set to.
    /// </summary>
    public class OnvifConfigurationOptions
    {
        public VideoSourceConfiguration VideoSourceConfiguration { get; set; }
    }

    public class EdgeConfiguration
    {
    }

    public class EdgeConfigurationOptions
    {
    }

    public enum MessageSource
    {
        Motion,
        DigitalInput,
        Analytics,
        Tampering
    }

    public class MessageHandler
    {
        public bool IsEnabled { get; set; }

        public MessageSource MessageSource { get; set; }
    }

    /// <summary>
    /// Which device events a channel handles (feature ChannelEvents).
    /// </summary>
    public class EventsConfiguration
    {
        public List<MessageHandler> Events { get; set; }
    }

    public class EventsConfigurationOptions
    {
    }
}
