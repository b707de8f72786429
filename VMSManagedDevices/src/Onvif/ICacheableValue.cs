using System;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// A value to cache together with the time it stops being valid.
    /// </summary>
    internal interface ICacheableValue<T>
    {
        T Value { get; }

        DateTimeOffset AbsoluteExpiration { get; }
    }
}
