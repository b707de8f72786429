/*
 * Pairs an RTSP stream URI with the type of stream it carries.
 */
using VMSManagedDevices.Serialization.Data;

namespace VMSManagedDevices.Onvif
{
    internal class RtspConfig
	{
		public RtspStreamType RtspStreamType
		{
			get;
			set;
		}

		public string StreamUri
		{
			get;
			set;
		}
	}
}
