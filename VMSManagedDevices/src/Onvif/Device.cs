using System;
using System.Runtime.Caching;
using System.Threading;
using VMSManagedDevices.Onvif.Clients;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// One ONVIF device as the driver talks to it: its client and the cache its answers are kept
    /// in. Without a cache given, the device keeps its own for its lifetime.
    /// </summary>
    internal class Device : IDisposable
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly MemoryCache _ownCache;
        private readonly ObjectCache _cache;

        public Device(NetworkConfig networkConfig, ObjectCache cache, int deviceId, OnvifClientOptions onvifClientOptions, CancellationToken cancellationToken)
        {
            NetworkConfig = networkConfig;
            DeviceId = deviceId;
            if (cache == null)
            {
                _ownCache = new MemoryCache($"Onvif.Device.{deviceId}.{networkConfig.Host}.{networkConfig.Port}");
                cache = _ownCache;
            }

            _cache = cache;
            _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            Client = new OnvifClient(networkConfig, onvifClientOptions);
        }

        public int DeviceId { get; }

        public NetworkConfig NetworkConfig { get; }

        public OnvifClient Client { get; }

        /// <summary>
        /// A context for a piece of work, cancelled by the given token, or when that cannot be
        /// cancelled, when the device is disposed.
        /// </summary>
        public Context GetContext(CancellationToken cancellationToken)
        {
            return new Context(_cache, cancellationToken.CanBeCanceled ? cancellationToken : _cancellationTokenSource.Token);
        }

        public void Dispose()
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            _ownCache?.Dispose();
        }
    }
}
