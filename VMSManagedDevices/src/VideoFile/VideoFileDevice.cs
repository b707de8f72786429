/*
 * Presents a video file as an `IDevice` source; PTZ, network settings, edge recording and logs are
 * no-ops or fixed empty answers. `SetConfigData` parses a `VideoFileConfiguration` from the
 * channel data and stores it with the audio flag under a lock. It then pushes a
 * `TransportConfigVideoFile` built from a snapshot of those values to the handler.
 */
using System;
using System.Collections.Generic;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.VideoFile
{
    public class VideoFileDevice : IDevice
    {
        private readonly IDeviceEventHandler _handler;
        /// <summary>
        /// Written together in `SetConfigData` and read together in `GetTransportConfiguration`,
        /// both under `_lock`.
        /// </summary>
        private VideoFileConfiguration _configuration;
        private bool _audio;
        private readonly object _lock = new object();

        public VideoFileDevice(IDeviceEventHandler h, int resourceId, string resourceTitle)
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

        public TransportType GetTransportType()
        {
            return TransportType.VideoFile;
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
        /// Network settings are ignored; only `SetConfigData` produces a transport notification for
        /// this device.
        /// </summary>
        public void SetDeviceConfig(string deviceTitle, NetworkConfig config,
            List<DigitalOutputConfig> digitalOutputConfigList, string advancedConfig)
        {
        }

        /// <summary>
        /// The handler is notified on every call, even when no configuration element is found,
        /// because `GetTransportConfiguration` never returns null.
        /// </summary>
        public void SetConfigData(int channelId, string data, bool enableAudio, string state)
        {
            var configuration = ConfigSerializer.Default.GetElement<VideoFileConfiguration>(data, DeviceModelFeature.ChannelVideoFile);
            lock (_lock)
            {
                _configuration = configuration;
                _audio = enableAudio;
            }
            _handler?.OnTransportConfigurationUpdated(channelId, GetTransportConfiguration());
        }

        private ITransportConfiguration GetTransportConfiguration()
        {
            VideoFileConfiguration configuration;
            bool audio;
            lock (_lock)
            {
                configuration = _configuration;
                audio = _audio;
            }
            // With no parsed configuration, an empty `TransportConfigVideoFile` is returned and
            // the stored audio flag is not applied.
            if (configuration == null)
            {
                return new TransportConfigVideoFile();
            }
            // Each missing delay falls back to 40 on its own. For example, `DelayMs` 100 with no
            // `SubstreamDelayMs` gives 100 and 40.
            return new TransportConfigVideoFile
            {
                Path = configuration.Path,
                DelayMs = configuration.DelayMs ?? 40,
                SubstreamPath = configuration.SubstreamPath,
                SubstreamDelayMs = configuration.SubstreamDelayMs ?? 40,
                Audio = audio
            };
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
        /// Only the `AudioInputs` flag is handled; other requested flags leave the result empty.
        /// </summary>
        public ConfigurationData GetConfigurationData(int channelId, ConfigurationFlags flags)
        {
            var ret = new ConfigurationData();
            if (flags.HasFlag(ConfigurationFlags.AudioInputs))
            {
                // One fixed input with id "1" is reported, whether or not audio is enabled.
                ret.AudioInputs = new List<AudioInput>
                {
                    new AudioInput
                    {
                        Id = "1",
                        Title = "AVI Audio"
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
    }
}
