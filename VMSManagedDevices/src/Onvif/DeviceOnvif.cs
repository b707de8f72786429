using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using VMSManagedDevices.Onvif.Clients;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// The ONVIF device driver's channel set-up.
    /// </summary>
    internal class DeviceOnvif
    {
        /// <summary>
        /// Builds a channel from the server's channel data: the channel number picks the device's
        /// video source (in the order the device lists them); the ChannelOnvif element picks its
        /// main and sub stream profiles. A profile the data does not name, or names but the source
        /// does not have, defaults to the source's first profile for the main stream and its
        /// second for the sub stream.
        /// </summary>
        public static DeviceChannel CreateChannel(Device device, ChannelConfig channelConfig, Model model, CancellationToken cancellationToken, Context context)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var deviceConfiguration = device.Client.GetConfiguration(context);
            var source = deviceConfiguration?.VideoSourceConfigurations.ElementAtOrDefault(channelConfig.ChannelId);
            var profiles = source?.ProfileConfigurations ?? new List<ProfileConfiguration>();

            var data = channelConfig.Data;
            var onvifConfiguration = ConfigSerializer.Default.GetElement<OnvifConfiguration>(data, DeviceModelFeature.ChannelOnvif) ?? new OnvifConfiguration();
            onvifConfiguration.MainStreamConfiguration = ResolveStream(onvifConfiguration.MainStreamConfiguration, profiles, StreamKind.MainStream);
            onvifConfiguration.SubStreamConfiguration = ResolveStream(onvifConfiguration.SubStreamConfiguration, profiles, StreamKind.SubStream);

            var configuration = new ChannelConfiguration(
                onvifConfiguration,
                ConfigSerializer.Default.GetElement<RtspConfiguration>(data, DeviceModelFeature.ChannelRtsp),
                ConfigSerializer.Default.GetElement<EdgeConfiguration>(data, DeviceModelFeature.ChannelEdge),
                ConfigSerializer.Default.GetElement<EventsConfiguration>(data, DeviceModelFeature.ChannelEvents));

            return new DeviceChannel(channelConfig.ChannelId, configuration, model.GetChannelConfigurationOptions(source), GetHash(data), cancellationToken);
        }

        private static VideoStreamConfiguration ResolveStream(VideoStreamConfiguration configured, List<ProfileConfiguration> profiles, StreamKind stream)
        {
            if (configured?.ProfileToken != null && profiles.Any(x => x.Token == configured.ProfileToken))
            {
                return configured;
            }

            var profile = profiles.ElementAtOrDefault((int)stream);
            return profile == null ? null : new VideoStreamConfiguration { ProfileToken = profile.Token };
        }

        private static string GetHash(string data)
        {
            if (data == null)
            {
                return null;
            }

            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(data)));
        }

        /// <summary>
        /// What the server gives for a channel: as in IDevice.SetConfigData.
        /// </summary>
        public class ChannelConfig
        {
            public ChannelConfig(int channelId, string data, bool enableAudio, string state)
            {
                ChannelId = channelId;
                Data = data;
                EnableAudio = enableAudio;
                State = state;
            }

            public int ChannelId { get; }

            public string Data { get; }

            public bool EnableAudio { get; }

            public string State { get; }
        }
    }

    /// <summary>
    /// The ONVIF device model: what the driver offers the server to configure on a channel.
    /// </summary>
    internal class Model
    {
        private const int RtspPort = 554;

        public ChannelConfigurationOptions GetChannelConfigurationOptions(VideoSourceConfiguration source)
        {
            return new ChannelConfigurationOptions
            {
                OnvifConfigurationOptions = new OnvifConfigurationOptions
                {
                    VideoSourceConfiguration = source?.GetVideoSourceConfiguration()
                },
                RtspConfigurationOptions = new RtspConfigurationOptions
                {
                    SupportedRtspStreamTypes = new List<RtspStreamType> { RtspStreamType.RtpUnicast, RtspStreamType.RtpOverTcp, RtspStreamType.RtpOverHttp },
                    DefaultPort = RtspPort,
                    DefaultAudioOutputStreamType = RtspStreamType.RtpOverTcp,
                    SupportedAudioOutputStreamTypes = new List<RtspStreamType> { RtspStreamType.RtpOverUdp, RtspStreamType.RtpOverTcp }
                },
                EdgeConfigurationOptions = new EdgeConfigurationOptions(),
                EventsConfigurationOptions = new EventsConfigurationOptions()
            };
        }
    }

    internal static class Helpers
    {
        /// <summary>
        /// Brings an encoder configuration within what the device's options for its encoding
        /// allow: quality, frame rate, bitrate and GOP length clamped into their ranges, and a
        /// resolution the encoder does not offer replaced by the offered one nearest in size.
        /// </summary>
        public static void Normalize(VideoEncoderConfiguration configuration, List<VideoEncoderConfigurationOptions> options)
        {
            var encoderOptions = options?.FirstOrDefault(x => string.Equals(x.Encoding, configuration?.Encoding, StringComparison.OrdinalIgnoreCase));
            if (configuration == null || encoderOptions == null)
            {
                return;
            }

            if (encoderOptions.QualityRange != null)
            {
                configuration.Quality = Math.Clamp(configuration.Quality, encoderOptions.QualityRange.Min, encoderOptions.QualityRange.Max);
            }

            if (encoderOptions.FrameRateRange != null)
            {
                configuration.FrameRateLimit = Math.Clamp(configuration.FrameRateLimit, encoderOptions.FrameRateRange.Min, encoderOptions.FrameRateRange.Max);
            }

            if (encoderOptions.BitrateRange != null)
            {
                configuration.BitrateLimit = Math.Clamp(configuration.BitrateLimit, encoderOptions.BitrateRange.Min, encoderOptions.BitrateRange.Max);
            }

            if (encoderOptions.GovLengthRange != null && configuration.GovLength.HasValue)
            {
                configuration.GovLength = Math.Clamp(configuration.GovLength.Value, encoderOptions.GovLengthRange.Min, encoderOptions.GovLengthRange.Max);
            }

            var resolutions = encoderOptions.Resolutions;
            if (resolutions != null && resolutions.Count > 0)
            {
                var current = configuration.Resolution;
                if (current == null || !resolutions.Any(x => x.Width == current.Width && x.Height == current.Height))
                {
                    long area = current == null ? 0 : (long)current.Width * current.Height;
                    var nearest = resolutions.OrderBy(x => Math.Abs((long)x.Width * x.Height - area)).First();
                    configuration.Resolution = new VideoResolution { Width = nearest.Width, Height = nearest.Height };
                }
            }
        }
    }
}
