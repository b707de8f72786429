using System;
using System.Runtime.Caching;
using System.Threading;

namespace VMSManagedDevices.Onvif.Clients
{
    /// <summary>
    /// What one piece of work with a device carries through the clients: its cancellation and the
    /// device's cache, where answers are kept for CacheDuration so that the same question is not
    /// asked twice.
    /// </summary>
    internal class Context
    {
        public static readonly TimeSpan DefaultCacheDuration = TimeSpan.FromMinutes(1);

        public Context(ObjectCache cache, CancellationToken cancellationToken)
        {
            Cache = cache;
            CancellationToken = cancellationToken;
        }

        public ObjectCache Cache { get; }

        public CancellationToken CancellationToken { get; }

        public TimeSpan CacheDuration { get; set; } = DefaultCacheDuration;

        public T GetOrCreate<T>(string key, Func<Context, T> create)
        {
            return Cache.GetOrCreate<T>(key, () => new CacheableValue<T>
            {
                Value = create(this),
                AbsoluteExpiration = DateTimeOffset.Now + CacheDuration
            });
        }

        /// <summary>
        /// Forgets cached answers that a change on the device has made stale.
        /// </summary>
        public void Remove(params string[] keys)
        {
            foreach (var key in keys)
            {
                Cache?.Remove(key);
            }
        }
    }
}
