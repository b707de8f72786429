/*
 * Exception type for ONVIF errors, offering the three standard Exception constructors.
 */
using System;

namespace VMSManagedDevices.Onvif
{
	public class OnvifException : Exception
    {
		public OnvifException()
		{
		}

		public OnvifException(string message)
			: base(message)
		{
		}

		public OnvifException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
    }
}
