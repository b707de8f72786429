/*
 * Holds a value together with the absolute time at which it expires.
 */
namespace VMSManagedDevices.Onvif
{
	internal class CacheableValue<T> : ICacheableValue<T>
    {
		public T Value
		{
			get;
			set;
		}

		public System.DateTimeOffset AbsoluteExpiration
		{
			get;
			set;
		}
    }
}
