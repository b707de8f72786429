using System;
using System.Collections.Generic;
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices
{
    /// <summary>
    /// A device driver as the VMS server sees it: the server creates one per device resource and
    /// drives it through these calls; the driver answers through its IDeviceEventHandler.
    /// </summary>
    public interface IDevice
    {
        void ActivateChannel(int channelId, bool activate);

        void Terminate();

        TransportType GetTransportType();

        TransportType GetEdgeTransportType();

        EdgeRecordingData GetEdgeRecordingData(int channelId, DateTime from, DateTime till);

        void CheckConfiguration(int channelId);

        void UpdateMonitoringStatus(int channelId, bool activate);

        void SetDeviceConfig(string deviceTitle, NetworkConfig config, List<DigitalOutputConfig> digitalOutputConfigList, string advancedConfig);

        void SetConfigData(int channelId, string data, bool enableAudio, string state);

        PtzCapabilityFlag GetPtzCapabilityFlags(int channelId);

        void PtzReset(int channelId);

        int GetPtzPresetCount(int channelId);

        string GetPtzPresetName(int channelId, int index);

        void ActivatePtzPreset(int channelId, int index);

        void SavePtzPreset(int channelId, int index, string name, PtzPresetSaveFlags flags);

        PtzControlPropertyInformation GetPtzPropertyInformation(int channelId, PTZControlProperty property);

        void SetPtzProperty(int channelId, PTZControlProperty property, PtzPropertySetMode mode, double v1, double v2);

        DeviceConfigurationData GetConfigurationData(DeviceConfigurationFlags flags);

        PtzViewPointCapabilityFlag GetPtzViewPointCapabilityFlags(int channelId);

        void PanTiltTo(int channelId, int streamId, double x, double y);

        void PanTiltZoomTo(int channelId, int streamId, double x, double y, double w, double h);

        ConfigurationData GetConfigurationData(int channelId, ConfigurationFlags flags);

        void SetDigitalOutputState(string outputId, bool activate);

        string GetDeviceLog(string requestData, out bool isCompressed);

        void UpdateDeviceStatus(int channelId, DeviceStatus status);

        void SaveToDeviceLog(int channelId, int level, string text);

        string ExecuteDeviceCommand(int channelId, string text);
    }

    /// <summary>
    /// The server's side of a device: a driver reports what the server must use to reach a
    /// channel's streams.
    /// </summary>
    public interface IDeviceEventHandler
    {
        void OnTransportConfigurationUpdated(int channelId, ITransportConfiguration configuration);
    }

    /// <summary>
    /// Looks for devices on the network; results arrive through the handler, then null as the
    /// end marker.
    /// </summary>
    public interface IDeviceSearch
    {
        void StartSearch(IDeviceSearchEventHandler handler);

        void AbortSearch();
    }

    public interface IDeviceSearchEventHandler
    {
        void OnFoundDevices(List<FoundDevice> foundDevices);
    }

    /// <summary>
    /// Tells which device models answer at an address with the given ports and credentials.
    /// </summary>
    public interface IDeviceRecognition
    {
        List<DeviceRecognitionModel> Recognize(DeviceRecognitionRequest request);

        void AbortRecognition();
    }

    public class FoundDevice
    {
        public string Host { get; set; }

        public List<int> Ports { get; set; }

        public List<int> SecurePorts { get; set; }
    }

    /// <summary>
    /// How a device is reached: host, port, scheme and the credentials to sign in with.
    /// </summary>
    public class NetworkConfig
    {
        public NetworkConfig(string host, int port, string user, string password, bool secure)
        {
            Host = host;
            Port = port;
            User = user;
            Password = password;
            Secure = secure;
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool Secure { get; set; }
    }
}
