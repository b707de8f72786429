/*
 * Presents a plain RTSP source as an `IDevice`; PTZ, edge recording, logs, commands and outputs
 * answer with no-ops or fixed empty values. Two inputs feed it: `SetDeviceConfig` supplies host
 * and credentials, and `SetConfigData` supplies the channel's paths and RTSP options. After either
 * call, the stored pieces are combined under one lock into a `TransportConfigRtsp` and pushed to
 * the handler. `GetConfigurationData` advertises which RTSP options and defaults the device
 * supports, and whether it exposes a single audio input.
 */
using System;
using System.Collections.Generic;
using VMSManagedDevices;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Serialization.Data;
using VMSManagedDevices.Onvif;

namespace VMSManagedDevices.RtspDevice
{
    public class RtspDevice : IDevice
    {
        /// <summary>
        /// Fallback ports, used only when the channel's RTSP settings give no `Port`; `UseRtsps`
        /// selects between the two.
        /// </summary>
        private const int RtspPort = 554;
        private const int SecureRtspPort = 322;

        /// <summary>
        /// May be null; every notification uses a null-conditional call.
        /// </summary>
        private readonly IDeviceEventHandler _handler;
        private bool _audio;
        /// <summary>
        /// This field and the other three stored settings are written and read only inside `_lock`,
        /// so a snapshot never mixes two updates.
        /// </summary>
        private RstpDeviceConfiguration _configuration;
        private NetworkConfig _networkConfig;
        private RtspConfiguration _rtspConfiguration;
        private readonly object _lock = new object();

        public RtspDevice(IDeviceEventHandler h, int resourceId, string resourceTitle)
        {
            _handler = h;
        }

        #region IDevice

        public void ActivateChannel(int channelId, bool activate)
        {

        }

        public void Terminate()
        {

        }

        /// <summary>
        /// Live streams use RTSP transport, while edge transport is reported as `System`.
        /// </summary>
        public TransportType GetTransportType()
        {
            return TransportType.Rtsp;
        }

        public TransportType GetEdgeTransportType()
        {
            return TransportType.System;
        }

        public EdgeRecordingData GetEdgeRecordingData(int channelId, DateTime from, DateTime till)
        {
            return null;
        }

        public void CheckConfiguration(int channelId)
        {

        }

        public void UpdateMonitoringStatus(int channelId, bool activate)
        {
        }

        /// <summary>
        /// Notifications from here always use channel 0. None is sent until `SetConfigData` has
        /// stored a channel configuration, because `GetTransportConfiguration` returns null before
        /// then.
        /// </summary>
        public void SetDeviceConfig(string deviceTitle, NetworkConfig config,
            List<DigitalOutputConfig> digitalOutputConfigList, string advancedConfig)
        {
            lock (_lock)
            {
                _networkConfig = config;
            }
            var conf = GetTransportConfiguration();
            if (conf != null)
            {
                _handler?.OnTransportConfigurationUpdated(0, conf);
            }
        }

        /// <summary>
        /// Both elements are parsed from the same data string before the lock is taken, so parsing
        /// never holds it.
        /// </summary>
        public void SetConfigData(int channelId, string data, bool enableAudio, string state)
        {
            var configuration = ConfigSerializer.Default.GetElement<RstpDeviceConfiguration>(data, DeviceModelFeature.ChannelRstpDevice);
            var rtspConfiguration = ConfigSerializer.Default.GetElement<RtspConfiguration>(data, DeviceModelFeature.ChannelRtsp);
            lock (_lock)
            {
                _configuration = configuration;
                _rtspConfiguration = rtspConfiguration;
                _audio = enableAudio;
            }
            // Unlike `SetDeviceConfig`, this always notifies. Before network settings arrive, it
            // sends an empty `TransportConfigRtsp`.
            ITransportConfiguration conf = GetTransportConfiguration() ?? new TransportConfigRtsp();
            _handler?.OnTransportConfigurationUpdated(channelId, conf);
        }

        public PtzCapabilityFlag GetPtzCapabilityFlags(int channelId)
        {
            return PtzCapabilityFlag.None;
        }

        public void PtzReset(int channelId)
        {
        }

        public int GetPtzPresetCount(int channelId)
        {
            return 0;
        }

        public string GetPtzPresetName(int channelId, int index)
        {
            return null;
        }

        public void ActivatePtzPreset(int channelId, int index)
        {
        }

        public void SavePtzPreset(int channelId, int index, string name, PtzPresetSaveFlags flags)
        {
        }

        public PtzControlPropertyInformation GetPtzPropertyInformation(int channelId, PTZControlProperty property)
        {
            return null;
        }

        public void SetPtzProperty(int channelId, PTZControlProperty property, PtzPropertySetMode mode, double v1, double v2)
        {
        }

        public DeviceConfigurationData GetConfigurationData(DeviceConfigurationFlags flags)
        {
            return null;
        }

        public PtzViewPointCapabilityFlag GetPtzViewPointCapabilityFlags(int channelId)
        {
            return PtzViewPointCapabilityFlag.None;
        }

        public void PanTiltTo(int channelId, int streamId, double x, double y)
        {

        }

        public void PanTiltZoomTo(int channelId, int streamId, double x, double y, double w, double h)
        {
        }

        /// <summary>
        /// Each flag is checked on its own, so both parts can be filled; with neither flag the
        /// result has no configuration and no audio inputs.
        /// </summary>
        public ConfigurationData GetConfigurationData(int channelId, ConfigurationFlags flags)
        {
            var ret = new ConfigurationData();
            if (flags.HasFlag(ConfigurationFlags.Configuration))
            {
                // Stored under the same `ChannelRtsp` key that `SetConfigData` reads
                // `RtspConfiguration` from.
                var cd = new Dictionary<string, object>
                {
                    { DeviceModelFeature.ChannelRtsp, GetRtspConfigurationOptions() },
                };
                ret.Configuration = ConfigSerializer.Default.Serialize(cd);
            }
            if (flags.HasFlag(ConfigurationFlags.AudioInputs))
            {
                // One fixed input with id "1" is reported, whether or not audio is enabled.
                ret.AudioInputs = new List<AudioInput>
                {
                    new AudioInput
                    {
                        Id = "1",
                        Title = "RTSP Audio"
                    }
                };
            }
            return ret;
        }

        public void SetDigitalOutputState(string outputId, bool activate)
        {
        }

        public string GetDeviceLog(string requestData, out bool isCompressed)
        {
            isCompressed = false;
            return String.Empty;
        }

        public void UpdateDeviceStatus(int channelId, DeviceStatus status)
        {
        }

        public void SaveToDeviceLog(int channelId, int level, string text)
        {
        }

        public string ExecuteDeviceCommand(int channelId, string text)
        {
            return String.Empty;
        }

        #endregion

        public void ProcessTransportCustomData(int channelId, string data)
        {
        }

        /// <summary>
        /// False gives 554 and true gives 322.
        /// </summary>
        private int GetRtspPort(bool secure)
        {
            if (secure)
            {
                return SecureRtspPort;
            }
            return RtspPort;
        }

        /// <summary>
        /// The defaults advertised here match the fallbacks in `GetTransportConfiguration`: TCP for
        /// audio output, and false for port-for-describe, JPEG overflow and RTP extension data.
        /// Changing one side without the other makes the UI default differ from the applied value.
        /// </summary>
        private RtspConfigurationOptions GetRtspConfigurationOptions()
        {
            return new RtspConfigurationOptions
            {
                SupportedRtspStreamTypes = new List<RtspStreamType>
                    {RtspStreamType.RtpOverUdp, RtspStreamType.RtpOverHttp, RtspStreamType.RtpOverTcp},
                DefaultPort = RtspPort,
                DefaultSecureRtspPort = SecureRtspPort,
                HasUsePortForDescribe = true,
                DefaultUsePortForDescribe = false,

                HasAddAcceptHeaderForDescribe = true,

                HasJpegDimensionOverflow = true,
                DefaultJpegDimensionOverflow = false,

                HasProcessRtpExtensionData = true,
                DefaultProcessRtpExtensionData = false,

                DefaultAudioOutputStreamType = RtspStreamType.RtpOverTcp,
                SupportedAudioOutputStreamTypes = new List<RtspStreamType>() { RtspStreamType.RtpOverUdp, RtspStreamType.RtpOverTcp },

                HasUseRtsps = true,
            };
        }

        /// <summary>
        /// Snapshot of all four fields under the lock keeps network and channel settings consistent
        /// with each other. Returns null until both channel configuration and network
        /// configuration are set.
        /// </summary>
        private ITransportConfiguration GetTransportConfiguration()
        {
            NetworkConfig networkConfig;
            RstpDeviceConfiguration configuration;
            RtspConfiguration rtspConfiguration;
            bool audio;
            lock (_lock)
            {
                networkConfig = _networkConfig;
                configuration = _configuration;
                rtspConfiguration = _rtspConfiguration;
                audio = _audio;
            }
            if (configuration == null || networkConfig == null)
            {
                return null;
            }
            // Defaults when no stream settings exist: UDP for video, TCP for audio output, and the
            // accept header enabled. Basic is set when UseBasicAuth is true and cleared when it
            // is false or missing. All three ports share one value, e.g. no Port with UseRtsps
            // true gives 322 for each.
            var transportConfigRtsp = new TransportConfigRtsp
            {
                Host = networkConfig.Host,
                SubstreamHost = networkConfig.Host,
                Username = networkConfig.User,
                Password = networkConfig.Password,
                RtpMode = (rtspConfiguration?.RtspStreamType ?? RtspStreamType.RtpOverUdp).ToRtpMode(),
                AudioOutputRtpMode = (rtspConfiguration?.AudioOutputStreamType ?? RtspStreamType.RtpOverTcp).ToRtpMode(),
                RtspOptions =
                    (rtspConfiguration?.UseBasicAuth ?? false ? RtspOption.Basic : RtspOption.Unknown) |
                    (rtspConfiguration?.UsePortForDescribe ?? false ? RtspOption.UsePortForDescribe : RtspOption.Unknown) |
                    (rtspConfiguration?.AddAcceptHeaderForDescribe ?? true ? RtspOption.AddAcceptHeaderForDescribe : RtspOption.Unknown) |
                    (rtspConfiguration?.JpegDimensionOverflow ?? false ? RtspOption.JpegDimensionOverflow : RtspOption.Unknown) |
                    (rtspConfiguration?.ProcessRtpExtensionData ?? false ? RtspOption.RtpExtension : RtspOption.Unknown),
                RtspOptions2 = RtspOption2.Unknown | (rtspConfiguration?.UseRtsps ?? false ? RtspOption2.ForceTcpRtsps : RtspOption2.Unknown),

                Path = configuration.Path,
                SubstreamPath = configuration.SubstreamPath,
                Port = rtspConfiguration?.Port ?? GetRtspPort(rtspConfiguration?.UseRtsps ?? false),
                SubstreamPort = rtspConfiguration?.Port ?? GetRtspPort(rtspConfiguration?.UseRtsps ?? false),
                AudioOutputPort = rtspConfiguration?.Port ?? GetRtspPort(rtspConfiguration?.UseRtsps ?? false),
                AudioEnabled = audio
            };
            return transportConfigRtsp;
        }
    }
}
