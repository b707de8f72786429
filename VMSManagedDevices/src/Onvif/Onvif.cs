/*
 * Wraps a `System.Runtime.Caching` `ObjectCache` and holds two small helpers for device work. On
 * write, null values are stored as `DBNull.Value`, and on read they turn back into null, so a
 * cached null is told apart from a miss. Every cache helper also works with a null cache: it then
 * computes or ignores the value instead. `Delay` keeps a retry interval that grows through a
 * caller-supplied function, clamped to a range. `DeviceChannel` holds one channel's parsed
 * configuration, its per-stream profile tokens, its enabled event handlers grouped by source, and
 * a mutable set of configuration flags.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Onvif.Clients;
using VMSManagedDevices;
using VMSManagedDevices.Serialization.Data;
using VMSManagedDevices.Common;
using System.Runtime.Caching;

namespace VMSManagedDevices.Onvif
{
    /// <summary>
    /// Extension helpers that log each hit, miss and insert at trace level and route every stored
    /// value through `GetCachableValue` and `GetRealValue`.
    /// </summary>
    internal static class CacheHelpers
    {
        /// <summary>
        /// Returns null both on a miss and when null was cached, so callers cannot tell these apart
        /// through this method.
        /// </summary>
        public static object Get(this ObjectCache cache, string key)
        {
            var item = cache?.Get(key);
            if (item == null)
            {
                return null;
            }

            Logger.Default.LogTrace("Use cached " + key);
            return GetRealValue(item);
        }

        /// <summary>
        /// With no cache, `create` runs on every call. On a miss, the new entry expires at the
        /// returned `AbsoluteExpiration` and is also evicted when any entry named in `dependencies`
        /// changes.
        /// </summary>
        public static T GetOrCreate<T>(this ObjectCache cache, string key, Func<ICacheableValue<T>> create, params string[] dependencies)
        {
            if (cache == null)
            {
                Logger.Default.LogTrace("No cache. " + key);
                return create().Value;
            }
            var item = cache.Get(key);
            if (item != null)
            {
                Logger.Default.LogTrace("Use cached " + key);
                return (T)GetRealValue(item);
            }
            Logger.Default.LogTrace("Key not found " + key);
            var t = create();
            Logger.Default.LogTrace($"Item created {key}: HasValue:{t.Value != null} AbsoluteExpiration:{t.AbsoluteExpiration}");
            // Null values are stored as `DBNull`, so a null return here always means this call
            // inserted the entry. A non-null return means another caller stored the key first;
            // that value wins and `t` is discarded.
            var exist = cache.AddOrGetExisting(key, GetCachableValue(t.Value),
                cache.GetPolicy(t.AbsoluteExpiration, dependencies));
            if (exist != null)
            {
                Logger.Default.LogTrace("Another entry already in store " + key);
            }
            return exist != null ? (T)GetRealValue(exist) : t.Value;
        }

        /// <summary>
        /// Entries added here never expire by time and get `NotRemovable` priority; only a change
        /// to a dependency key removes them. `getDependencies` runs only on a miss, after `create`.
        /// </summary>
        public static object GetOrCreate(this ObjectCache cache, string key, Func<object> create, Func<ICollection<string>> getDependencies)
        {
            if (cache == null)
            {
                Logger.Default.LogTrace("No cache. " + key);
                return create();
            }
            var item = cache[key];
            if (item != null)
            {
                Logger.Default.LogTrace("Use cached " + key);
                return GetRealValue(item);
            }
            Logger.Default.LogTrace("Key not found " + key);
            var t = create();
            var dependencies = getDependencies();
            var p = cache.GetPolicy(ObjectCache.InfiniteAbsoluteExpiration, dependencies);
            var value = GetCachableValue(t);
            var exist = cache.AddOrGetExisting(key, value, p);
            if (exist == null)
            {
                return t;
            }
            return GetRealValue(exist);
        }

        public static void Set(this ObjectCache cache, string key, object value, DateTimeOffset absoluteExpiration,
            params string[] dependencies)
        {
            if (cache == null)
            {
                return;
            }
            Logger.Default.LogTrace("Set " + key);
            cache.Set(key, value, cache.GetPolicy(absoluteExpiration, dependencies));
        }

        private static object GetCachableValue(object value)
        {
            return value ?? DBNull.Value;
        }

        private static CacheItemPolicy GetPolicy(this ObjectCache cache, DateTimeOffset absoluteExpiration, ICollection<string> dependencies)
        {
            // `NotRemovable` is used only for infinite expiration, so time-limited entries stay
            // evictable under memory pressure.
            var policy = new CacheItemPolicy
            {
                Priority = absoluteExpiration == ObjectCache.InfiniteAbsoluteExpiration ? CacheItemPriority.NotRemovable : CacheItemPriority.Default,
                AbsoluteExpiration = absoluteExpiration,
            };
            if (dependencies == null)
            {
                return policy;
            }
            // A change monitor is attached only when there is at least one dependency key; null
            // and empty lists give a policy without one.
            if (dependencies.Count > 0)
            {
                policy.ChangeMonitors.Add(cache.CreateCacheEntryChangeMonitor(dependencies));
            }
            return policy;
        }

        private static object GetRealValue(object value)
        {
            return value == DBNull.Value ? null : value;
        }
    }

    /// <summary>
    /// Retry interval that starts at `MinInterval` and is only changed by `Increase` and `Reset`.
    /// </summary>
    public class Delay
    {
        public Delay(TimeSpan minInterval, TimeSpan maxInterval, Func<TimeSpan, TimeSpan> calculateNextInterval)
        {
            MinInterval = minInterval;
            MaxInterval = maxInterval;
            CalculateNextInterval = calculateNextInterval;
            Reset();
        }

        public TimeSpan Interval { get; private set; }
        public TimeSpan MinInterval { get; set; }
        public TimeSpan MaxInterval { get; set; }
        public Func<TimeSpan, TimeSpan> CalculateNextInterval { get; set; }

        public void Reset()
        {
            Interval = MinInterval;
        }

        /// <summary>
        /// Example: min 1s, max 30s, doubling function. Successive calls give 2, 4, 8, 16, then 32
        /// clamped to 30, and each returns false. True is returned only when the function yields
        /// less than `MinInterval` and the value is raised to it.
        /// </summary>
        public bool Increase()
        {
            var newValue = CalculateNextInterval(Interval);
            Interval = Clamp(newValue, MinInterval, MaxInterval);
            return Interval > newValue;
        }

        public override string ToString()
        {
            return $"{Interval}";
        }

        private static TimeSpan Clamp(TimeSpan value, TimeSpan min, TimeSpan max)
        {
            if (value < min)
            {
                return min;
            }
            if (value > max)
            {
                return max;
            }
            return value;
        }
    }

    internal class DeviceChannel
    {
        public DeviceChannel(int id, ChannelConfiguration configuration,
            ChannelConfigurationOptions configurationOptions, string dataHash, CancellationToken cancellationToken)
        {
            Id = id;
            Configuration = configuration;
            ConfigurationOptions = configurationOptions;
            DataHash = dataHash;
            CancellationToken = cancellationToken;

            // `GetProfileToken` indexes this array by casting `StreamKind` to int, so this order
            // must match the numeric values of `MainStream` and `SubStream`. Either entry is null
            // when that stream has no configuration.
            _profileTokens = new[]
            {
                GetVideoStreamConfiguration(StreamKind.MainStream)?.ProfileToken,
                GetVideoStreamConfiguration(StreamKind.SubStream)?.ProfileToken
            };

            // Null when the configuration, its events configuration or its event list is missing.
            // Disabled handlers are dropped before grouping, so a source whose handlers are all
            // disabled has no key.
            ActiveMessageHandlers = configuration?.EventsConfiguration?.Events
                ?.Where(x => x.IsEnabled)
                .GroupBy(x => x.MessageSource)
                .ToDictionary(x => x.Key, x => x.ToArray());
        }

        public string AudioOutputProfileToken { get; set; }
        public CancellationToken CancellationToken { get; }
        public ChannelConfiguration Configuration { get; }
        public ChannelConfigurationOptions ConfigurationOptions { get; }
        public Dictionary<MessageSource, MessageHandler[]> ActiveMessageHandlers { get; }
        public TransportConfigRtsp TransportConfigRtsp { get; set; }
        public ConfigurationFlags ConfigurationFlags { get; private set; }
        public string DataHash { get; }
        public int Id { get; }
        private readonly string[] _profileTokens;
        /// <summary>
        /// A `StreamKind` whose numeric value lies outside the array's two slots throws
        /// `IndexOutOfRangeException`.
        /// </summary>
        public string GetProfileToken(StreamKind stream)
        {
            return _profileTokens[(int)stream];
        }

        public IEnumerable<string> GetProfileTokens()
        {
            return _profileTokens;
        }

        /// <summary>
        /// Any stream kind other than main and sub gives null, as does missing ONVIF configuration.
        /// </summary>
        public VideoStreamConfiguration GetVideoStreamConfiguration(StreamKind stream)
        {
            switch (stream)
            {
                case StreamKind.MainStream:
                    return Configuration?.OnvifConfiguration?.MainStreamConfiguration;
                case StreamKind.SubStream:
                    return Configuration?.OnvifConfiguration?.SubStreamConfiguration;
            }
            return null;
        }

        /// <summary>
        /// Sets or clears only the given bits, leaving the others. Example: flags A|B with (B,
        /// false) gives A.
        /// </summary>
        public void SetConfigurationFlag(ConfigurationFlags configurationFlags, bool value)
        {
            if (value)
                ConfigurationFlags |= configurationFlags;
            else
                ConfigurationFlags &= ~configurationFlags;
        }
    }
}
