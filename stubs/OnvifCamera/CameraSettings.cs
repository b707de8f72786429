// Stand-in for an ONVIF IP camera: its identity, channels and the one account it accepts.
using System;

namespace OnvifCamera
{
    public class CameraSettings
    {
        public string Manufacturer { get; set; } = "StandIn";

        public string Model { get; set; } = "Cam-1";

        public string FirmwareVersion { get; set; } = "1.0";

        public string SerialNumber { get; set; } = "SN1";

        public string HardwareId { get; set; } = "HW1";

        /// <summary>
        /// Video sources; each has a main and a sub stream profile.
        /// </summary>
        public int Channels { get; set; } = 2;

        public string User { get; set; } = "admin";

        public string Password { get; set; } = "admin";

        /// <summary>
        /// The RTSP port the stream URIs name (nothing listens there).
        /// </summary>
        public int RtspPort { get; set; } = 8554;

        /// <summary>
        /// The camera's clock minus the real one; WS-Security timestamps are checked against it.
        /// </summary>
        public TimeSpan ClockSkew { get; set; } = TimeSpan.Zero;
    }
}
