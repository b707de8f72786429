using System;
using System.Collections.Generic;

namespace VMSManagedDevices.Serialization.Data
{
    public enum TransportType
    {
        System,
        Rtsp,
        VideoFile
    }

    /// <summary>
    /// What the server needs to open a channel's streams; each transport type has its own kind.
    /// </summary>
    public interface ITransportConfiguration
    {
    }

    public enum RtpMode
    {
        Udp,
        Tcp,
        Http
    }

    public enum RtspStreamType
    {
        RtpUnicast,
        RtpOverUdp,
        RtpOverTcp,
        RtpOverHttp
    }

    public static class RtspStreamTypeExtensions
    {
        /// <summary>
        /// The way RTP packets travel for a stream type: plain unicast goes over UDP.
        /// </summary>
        public static RtpMode ToRtpMode(this RtspStreamType streamType)
        {
            switch (streamType)
            {
                case RtspStreamType.RtpOverTcp:
                    return RtpMode.Tcp;
                case RtspStreamType.RtpOverHttp:
                    return RtpMode.Http;
                default:
                    return RtpMode.Udp;
            }
        }
    }

    public enum StreamKind
    {
        MainStream = 0,
        SubStream = 1
    }

    [Flags]
    public enum RtspOption
    {
        Unknown = 0,
        Basic = 1,
        UsePortForDescribe = 2,
        AddAcceptHeaderForDescribe = 4,
        JpegDimensionOverflow = 8,
        RtpExtension = 16
    }

    [Flags]
    public enum RtspOption2
    {
        Unknown = 0,
        ForceTcpRtsps = 1
    }

    public class TransportConfigRtsp : ITransportConfiguration
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public string Path { get; set; }

        public string SubstreamHost { get; set; }

        public int SubstreamPort { get; set; }

        public string SubstreamPath { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public RtpMode RtpMode { get; set; }

        public RtpMode AudioOutputRtpMode { get; set; }

        public int AudioOutputPort { get; set; }

        public RtspOption RtspOptions { get; set; }

        public RtspOption2 RtspOptions2 { get; set; }

        public bool AudioEnabled { get; set; }
    }

    public class TransportConfigVideoFile : ITransportConfiguration
    {
        public string Path { get; set; }

        public int DelayMs { get; set; }

        public string SubstreamPath { get; set; }

        public int SubstreamDelayMs { get; set; }

        public bool Audio { get; set; }
    }

    /// <summary>
    /// Per-channel stream settings (feature ChannelRtsp); an unset value takes the driver's
    /// default.
    /// </summary>
    public class RtspConfiguration
    {
        public RtspStreamType? RtspStreamType { get; set; }

        public RtspStreamType? AudioOutputStreamType { get; set; }

        public int? Port { get; set; }

        public bool? UseBasicAuth { get; set; }

        public bool? UsePortForDescribe { get; set; }

        public bool? AddAcceptHeaderForDescribe { get; set; }

        public bool? JpegDimensionOverflow { get; set; }

        public bool? ProcessRtpExtensionData { get; set; }

        public bool? UseRtsps { get; set; }
    }

    /// <summary>
    /// What the configuration UI may offer for RtspConfiguration, with the driver's defaults.
    /// </summary>
    public class RtspConfigurationOptions
    {
        public List<RtspStreamType> SupportedRtspStreamTypes { get; set; }

        public int DefaultPort { get; set; }

        public int DefaultSecureRtspPort { get; set; }

        public bool HasUsePortForDescribe { get; set; }

        public bool DefaultUsePortForDescribe { get; set; }

        public bool HasAddAcceptHeaderForDescribe { get; set; }

        public bool HasJpegDimensionOverflow { get; set; }

        public bool DefaultJpegDimensionOverflow { get; set; }

        public bool HasProcessRtpExtensionData { get; set; }

        public bool DefaultProcessRtpExtensionData { get; set; }

        public RtspStreamType DefaultAudioOutputStreamType { get; set; }

        public List<RtspStreamType> SupportedAudioOutputStreamTypes { get; set; }

        public bool HasUseRtsps { get; set; }
    }

    /// <summary>
    /// Stream paths of a plain RTSP camera (feature ChannelRstpDevice).
    /// </summary>
    public class RstpDeviceConfiguration
    {
        public string Path { get; set; }

        public string SubstreamPath { get; set; }
    }

    /// <summary>
    /// A video file played as a camera (feature ChannelVideoFile); the delays are the frame
    /// intervals in milliseconds.
    /// </summary>
    public class VideoFileConfiguration
    {
        public string Path { get; set; }

        public int? DelayMs { get; set; }

        public string SubstreamPath { get; set; }

        public int? SubstreamDelayMs { get; set; }
    }

    /// <summary>
    /// The keys of the device configuration JSON, one per feature.
    /// </summary>
    public static class DeviceModelFeature
    {
        public const string ChannelRtsp = "ChannelRtsp";
        public const string ChannelRstpDevice = "ChannelRstpDevice";
        public const string ChannelVideoFile = "ChannelVideoFile";
        public const string ChannelOnvif = "ChannelOnvif";
        public const string ChannelEdge = "ChannelEdge";
        public const string ChannelEvents = "ChannelEvents";
    }
}
