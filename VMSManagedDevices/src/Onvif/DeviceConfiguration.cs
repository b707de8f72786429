/*
 * Holds a device's media service version and its video source configurations; the list starts
 * empty and the property cannot be reassigned.
 */
using System;
using System.Collections.Generic;

namespace VMSManagedDevices.Onvif
{
    internal class DeviceConfiguration
    {
		public Version MediaVersion
		{
			get;
			set;
		}

		public List<VideoSourceConfiguration> VideoSourceConfigurations
		{
			get;
		} = new List<VideoSourceConfiguration>();
	}
}
