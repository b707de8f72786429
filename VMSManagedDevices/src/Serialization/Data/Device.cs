using System;
using System.Collections.Generic;

namespace VMSManagedDevices.Serialization.Data
{
    [Flags]
    public enum ConfigurationFlags
    {
        None = 0,
        Configuration = 1,
        AudioInputs = 2
    }

    /// <summary>
    /// A channel's answer to GetConfigurationData: the configuration options as JSON keyed by
    /// feature, and the audio inputs.
    /// </summary>
    public class ConfigurationData
    {
        public string Configuration { get; set; }

        public List<AudioInput> AudioInputs { get; set; }
    }

    public class AudioInput
    {
        public string Id { get; set; }

        public string Title { get; set; }
    }

    [Flags]
    public enum DeviceConfigurationFlags
    {
        None = 0
    }

    public class DeviceConfigurationData
    {
        public string Configuration { get; set; }
    }

    public class EdgeRecordingData
    {
    }

    public enum DeviceStatus
    {
        Unknown
    }

    [Flags]
    public enum PtzCapabilityFlag
    {
        None = 0,
        Pan = 1 << 0,
        Tilt = 1 << 1,
        Zoom = 1 << 2,
        Autofocus = 1 << 3,
        Presets = 1 << 4,
        SetPresetSupported = 1 << 5,
        GotoPresetSupported = 1 << 6,
        GotoHomeSupported = 1 << 7,
        AbsolutePanSupported = 1 << 8,
        RelativeMoveSupportedBasedOnFov = 1 << 9,
        Initiated = 1 << 30
    }

    [Flags]
    public enum PtzViewPointCapabilityFlag
    {
        None = 0
    }

    [Flags]
    public enum PtzPresetSaveFlags
    {
        None = 0
    }

    public enum PTZControlProperty
    {
        Pan,
        Tilt,
        Zoom,
        Focus
    }

    public enum PtzPropertySetMode
    {
        Absolute,
        Relative,
        Continuous
    }

    public class PtzControlPropertyInformation
    {
    }

    /// <summary>
    /// A relay output of a device with what it can do.
    /// </summary>
    public class DigitalOutput
    {
        [Flags]
        public enum Capability
        {
            None = 0,
            Normal = 1,
            Inverted = 2,
            Monostable = 4,
            Bistable = 8,
            DiscreteTimeSupported = 16,
            CustomTimeSupported = 32,
            Get = 64,
            Set = 128
        }

        public enum OutputMode
        {
            Normal,
            Inverted,
            Monostable
        }

        public string Token { get; set; }

        public Capability Capabilities { get; set; }

        /// <summary>
        /// The pulse times in seconds a discrete-time output accepts.
        /// </summary>
        public List<float> PulseTimeList { get; set; }
    }

    /// <summary>
    /// How the server wants a relay output set: mode, pulse time in seconds and idle state
    /// (true for open).
    /// </summary>
    public class DigitalOutputConfig
    {
        public string Token { get; set; }

        public DigitalOutput.OutputMode Mode { get; set; }

        public double PulseTime { get; set; }

        public bool IdleState { get; set; }
    }

    public class DeviceRecognitionCredential
    {
        public string User { get; set; }

        public string Password { get; set; }
    }

    public class DeviceRecognitionRequest
    {
        public string IpAddress { get; set; }

        public List<int> Ports { get; set; } = new List<int>();

        public List<int> SecurePorts { get; set; } = new List<int>();

        public List<DeviceRecognitionCredential> Credentials { get; set; } = new List<DeviceRecognitionCredential>();
    }

    /// <summary>
    /// One device model found at an address: the ports and credentials it answered with and its
    /// channels.
    /// </summary>
    public class DeviceRecognitionModel
    {
        public string DriverId { get; set; }

        public string ModelName { get; set; }

        public List<int> Ports { get; set; }

        public List<int> SecurePorts { get; set; }

        public List<int> Channels { get; set; }

        public List<DeviceRecognitionCredential> Credentials { get; set; }
    }

    /// <summary>
    /// Asks for a device's log entries written after TimeStamp (0 for all kept).
    /// </summary>
    public class LogRequest
    {
        public long TimeStamp { get; set; }
    }

    public class LogResponse
    {
        /// <summary>
        /// The stamp of the last entry, to ask from next time.
        /// </summary>
        public long TimeStamp { get; set; }

        public List<string> Entries { get; set; }
    }
}
