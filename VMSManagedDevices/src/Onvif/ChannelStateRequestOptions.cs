/*
 * Holds the request option recorded with a channel state: whether audio is enabled.
 */
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
	internal class ChannelStateRequestOptions
    {
		public bool AudioEnabled
		{
			get;
			set;
		}
    }
}
