/*
 * Holds the option sets for the edge, ONVIF, RTSP and events parts of a channel. Unlike
 * ChannelConfiguration, every part is settable and stays null until assigned.
 */
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
    internal class ChannelConfigurationOptions
    {
        public EdgeConfigurationOptions EdgeConfigurationOptions
        {
            get;
            set;
        }

        public OnvifConfigurationOptions OnvifConfigurationOptions
        {
            get;
            set;
        }

        public RtspConfigurationOptions RtspConfigurationOptions
        {
            get;
            set;
        }

        public EventsConfigurationOptions EventsConfigurationOptions
        {
            get;
            set;
        }
    }
}
