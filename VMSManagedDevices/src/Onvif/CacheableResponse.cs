/*
 * Wraps the result of a call with its elapsed time, any exception and an expiry time; it counts as
 * successful only when no exception is stored.
 */
using System;

namespace VMSManagedDevices.Onvif
{
	internal class CacheableResponse<T> : ICacheableValue<T>
    {
	    public TimeSpan Elapsed { get; set; }

		public Exception Exception { get; set; }

		public bool IsSuccess => Exception == null;

		public T Value { get; set; }

		public DateTimeOffset AbsoluteExpiration { get; set; }

		public static implicit operator T(CacheableResponse<T> response)
		{
			// A null response throws here.
			return response.Value;
		}
	}
}
