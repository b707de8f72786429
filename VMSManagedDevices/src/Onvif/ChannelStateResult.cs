/*
 * Holds what a channel state request produced: an audio output profile token, configuration flags
 * and RTSP transport settings.
 */
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
	internal class ChannelStateResult
	{
		public string AudioOutputProfileToken
		{
			get;
			set;
		}

		public ConfigurationFlags ConfigurationFlags
		{
			get;
			set;
		}

		public TransportConfigRtsp Transport
		{
			get;
			set;
		}
	}
}
