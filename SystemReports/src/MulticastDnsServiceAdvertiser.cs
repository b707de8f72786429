/*
 * Keeps a set of named services advertised over mDNS on every network interface that has an IPv4
 * address, with one NetworkAdvertiser per interface. The outer class guards the service table, the
 * advertiser list and two one-shot timers with a single lock. Address-change events are debounced
 * into a rebuild, and a periodic watchdog probe rebuilds all advertisers when probes stop coming
 * back. Each NetworkAdvertiser owns its own multicast service and service discovery, re-registers
 * its profiles whenever one changes, and sends a short burst of unsolicited announcements.
 * Services added before Start are kept in the table and published by the first rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;
using NLog;

namespace SystemReports
{
    /// <summary>
    /// Advertises services via mDNS/DNS-SD on each usable network interface. The advertisement is rebuilt
    /// when the network configuration changes, and a watchdog probe restarts the mDNS stack when it stops
    /// receiving.
    /// </summary>
    public class MulticastDnsServiceAdvertiser : IDisposable
    {
        /// <summary>
        /// A DNS label holds at most 63 bytes, so longer instance names are clamped by
        /// NormalizeInstanceName.
        /// </summary>
        const int MaxInstanceNameBytes = 63;
        /// <summary>
        /// Consecutive watchdog ticks that find a probe still pending before everything is rebuilt;
        /// with a 30-second interval that is about a minute after the first unanswered probe.
        /// </summary>
        const int MissedProbesBeforeRestart = 2;
        /// <summary>
        /// Caps the watchdog backoff: the interval is shifted left by the restart count, at most 5,
        /// so it grows 30 s, 60 s, 120 s and so on up to 960 s.
        /// </summary>
        const int MaxWatchdogBackoffShift = 5;
        /// <summary>
        /// Quiet period after the last address-change event before the interfaces are re-read; each
        /// new event pushes it back.
        /// </summary>
        static readonly TimeSpan NetworkChangeSettleDelay = TimeSpan.FromSeconds(2);
        static readonly TimeSpan WatchdogInterval = TimeSpan.FromSeconds(30);

        static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Guards the service table, the advertiser list, the signatures, the counters and
        /// IsStarted; the public methods and both timer callbacks take it.
        /// </summary>
        readonly object _sync = new object();

        /// <summary>
        /// Both timers are one-shot: they are armed only through ScheduleTimer with an infinite
        /// period, so each arming fires once and the watchdog re-arms itself on every tick.
        /// </summary>
        readonly Timer _networkChangeTimer;
        readonly Timer _watchdogTimer;

        /// <summary>
        /// Service table keyed by service name; it survives Stop and Start, so every rebuild
        /// re-advertises each entry on the new interfaces.
        /// </summary>
        readonly Dictionary<string, (string Name, int Port, MulticastDnsServiceProperty[] Properties)> _services =
                                     new Dictionary<string, (string, int, MulticastDnsServiceProperty[])>();

        /// <summary>
        /// One advertiser per usable interface; replaced wholesale by Rebuild and emptied by
        /// TearDown.
        /// </summary>
        readonly List<NetworkAdvertiser> _networkAdvertisers = new List<NetworkAdvertiser>();

        /// <summary>
        /// Snapshot of all interfaces and their addresses at the last rebuild, used to ignore
        /// change events that altered nothing; the usable one covers only interfaces with addresses
        /// and decides whether goodbyes are sent.
        /// </summary>
        string _networkSignature;
        string _usableNetworkSignature;
        /// <summary>
        /// Ticks in a row with a pending probe; the restart count below counts rebuilds since the
        /// last received probe and drives the backoff.
        /// </summary>
        int _missedProbes;
        int _watchdogRestarts;
        bool _disposed;

        public MulticastDnsServiceAdvertiser()
        {
            // Timers are constructed disarmed; Start and the address-change handler arm them.
            _networkChangeTimer = new Timer(_ => OnNetworkChangeSettled());
            _watchdogTimer = new Timer(_ => OnWatchdogTick());
        }

        public void Dispose()
        {
            // Stop runs under the lock before _disposed is set, so a concurrent Start either
            // returns early or throws; a timer callback already queued finds IsStarted false and
            // returns.
            lock (_sync)
            {
                Stop();
                _disposed = true;
            }

            // A callback racing with this disposal hits ObjectDisposedException inside
            // ScheduleTimer, which swallows it.
            _networkChangeTimer.Dispose();
            _watchdogTimer.Dispose();
        }

        public bool IsStarted { get; private set; }

        public void Start()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(MulticastDnsServiceAdvertiser));
                }

                if (IsStarted)
                {
                    return;
                }

                IsStarted = true;
                // No goodbyes are needed because no advertisers exist yet; the first watchdog tick
                // comes one interval later.
                Rebuild(GetNetworks(), false);
                // The handler is attached after the first rebuild; an event arriving meanwhile
                // only arms the settle timer, whose callback waits for the lock.
                NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                ScheduleTimer(_watchdogTimer, WatchdogInterval);
            }
        }

        public void Stop()
        {
            lock (_sync)
            {
                if (!IsStarted)
                {
                    return;
                }

                IsStarted = false;
                // Detaching first stops new settle timers from being armed before both timers are
                // disarmed; TearDown with goodbyes tells peers the services are gone, while the
                // service table is kept for the next Start.
                NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                ScheduleTimer(_networkChangeTimer, Timeout.InfiniteTimeSpan);
                ScheduleTimer(_watchdogTimer, Timeout.InfiniteTimeSpan);
                TearDown(true);
            }
        }

        /// <summary>
        /// Advertises one service mDNS SRV/PTR/TXT set. <paramref name="serviceInstanceName"/> must fit a
        /// DNS label (63 bytes of UTF-8), otherwise it is clamped at a whole-character boundary.
        /// Re-advertising a service with the same name, instance name, port and property set does nothing.
        /// </summary>
        public void AdvertiseService(
            string serviceName, string serviceInstanceName, int servicePort,
            MulticastDnsServiceProperty[] serviceProperties = null)
        {
            // Validation runs before taking the lock; a null, empty or whitespace-only instance
            // name throws here.
            string instanceName = NormalizeInstanceName(serviceInstanceName);
            if (servicePort < 1 || servicePort > 65535)
            {
                throw new ArgumentOutOfRangeException(nameof(servicePort));
            }

            if (serviceProperties == null)
            {
                serviceProperties = Array.Empty<MulticastDnsServiceProperty>();
            }

            lock (_sync)
            {
                // An unchanged re-registration is a no-op, so repeated calls send no
                // announcements; the property comparison is order-sensitive and uses the struct's
                // value equality.
                if (_services.TryGetValue(serviceName, out var current) &&
                        current.Name == instanceName && current.Port == servicePort &&
                        current.Properties.SequenceEqual(serviceProperties))
                {
                    return;
                }

                var record = (instanceName, servicePort, serviceProperties);
                // The warning fires for any change made by normalization, including mere trimming
                // of surrounding whitespace.
                if (instanceName != serviceInstanceName)
                {
                    Logger.Warn(() =>
                            $"Service instance name '{serviceInstanceName}' does not fit an mDNS label " +
                            $"(at most {MaxInstanceNameBytes} bytes of UTF-8), advertising '{serviceName}' as '{instanceName}'");
                }

                _services[serviceName] = record;
                // Each advertiser replaces any earlier profile of this name and then sends a fresh
                // announcement burst; while stopped the list is empty and only the table is
                // updated.
                foreach (NetworkAdvertiser networkAdvertiser in _networkAdvertisers)
                {
                    networkAdvertiser.Advertise(serviceName, record);
                    networkAdvertiser.ScheduleAnnounce();
                }
            }
        }

        public void UnadvertiseService(string serviceName)
        {
            lock (_sync)
            {
                // Unknown names return without touching advertisers; no announcement follows a
                // removal.
                if (!_services.Remove(serviceName))
                {
                    return;
                }

                foreach (NetworkAdvertiser networkAdvertiser in _networkAdvertisers)
                {
                    networkAdvertiser.Unadvertise(serviceName);
                }
            }
        }

        void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            // Re-arming on every event debounces bursts: the rebuild runs once, 2 seconds after
            // the last event.
            ScheduleTimer(_networkChangeTimer, NetworkChangeSettleDelay);
        }

        void OnWatchdogTick()
        {
            try
            {
                lock (_sync)
                {
                    if (!IsStarted)
                    {
                        return;
                    }

                    // An advertiser still Pending never saw the probe it was sent on the previous
                    // tick.
                    var pendingAdvertisers = _networkAdvertisers.Where(x => x.ProbeState == MdnsProbeState.Pending).ToArray();
                    if (pendingAdvertisers.Length != 0)
                    {
                        // Example: tick 1 sends probes; tick 2 finds one pending (missed 1); tick
                        // 3 finds one pending again (missed 2), rebuilds all advertisers and
                        // raises the restart count, lengthening the next interval.
                        if (++_missedProbes >= MissedProbesBeforeRestart)
                        {
                            Logger.Warn("mDNS stack stopped receiving; restarting mDNS advertising");
                            _missedProbes = 0;
                            _watchdogRestarts++;
                            Rebuild(GetNetworks(), false);
                        }
                    }
                    else if (_networkAdvertisers.Any(x => x.ProbeState == MdnsProbeState.Received))
                    {
                        // Only a tick with no pending probe and at least one received probe resets
                        // both counters, returning the interval to 30 seconds.
                        _missedProbes = 0;
                        _watchdogRestarts = 0;
                    }

                    // Every advertiser, including ones just rebuilt, gets a new probe and stays
                    // pending until its query is seen.
                    foreach (NetworkAdvertiser networkAdvertiser in _networkAdvertisers)
                    {
                        networkAdvertiser.SendProbe();
                    }

                    // Example: after 3 restarts without a received probe the next tick comes 30 s
                    // << 3 = 240 s later; from 5 restarts on it stays at 960 s.
                    TimeSpan dueTime = TimeSpan.FromTicks(WatchdogInterval.Ticks <<
                            Math.Min(_watchdogRestarts, MaxWatchdogBackoffShift));
                    ScheduleTimer(_watchdogTimer, dueTime);
                }
            }
            catch (Exception e)
            {
                // On failure the watchdog re-arms at the base interval so monitoring does not
                // stop.
                Logger.Warn(e, "mDNS watchdog failed");
                ScheduleTimer(_watchdogTimer, WatchdogInterval);
            }
        }

        void OnNetworkChangeSettled()
        {
            try
            {
                lock (_sync)
                {
                    if (!IsStarted)
                    {
                        return;
                    }

                    var networks = GetNetworks();
                    // The full signature also covers interfaces without addresses; if nothing
                    // differs, the event is ignored.
                    if (GetNetworkSignature(networks) == _networkSignature)
                    {
                        return;
                    }

                    bool addressesChanged = GetNetworkSignature(GetUsableNetworks(networks)) != _usableNetworkSignature;
                    Logger.Info(() => "Network configuration changed, restarting mDNS advertising " +
                            $"(addresses {(addressesChanged ? "changed" : "unchanged")})");
                    Rebuild(networks, addressesChanged);
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; no retry is armed here, so the next address-change event
                // triggers the next attempt.
                Logger.Warn(e, "Restarting mDNS advertising after a network change failed");
            }
        }

        void Rebuild(List<(NetworkInterface Nic, IPAddress[] Addresses)> networks, bool sayGoodbye)
        {
            // Old advertisers are closed before new ones open their multicast services on the same
            // interfaces.
            TearDown(sayGoodbye);

            var usableNetworks = GetUsableNetworks(networks);
            // Signatures are recorded before the advertisers are created, so the next change event
            // compares against this snapshot.
            _networkSignature = GetNetworkSignature(networks);
            _usableNetworkSignature = GetNetworkSignature(usableNetworks);
            foreach ((NetworkInterface nic, IPAddress[] addresses) in usableNetworks)
            {
                var networkAdvertiser = new NetworkAdvertiser(nic, addresses);
                _networkAdvertisers.Add(networkAdvertiser);
                // Each new advertiser receives the whole service table and announces only after
                // all profiles are in.
                foreach (KeyValuePair<string, (string Name, int Port, MulticastDnsServiceProperty[] Properties)> service in _services)
                {
                    networkAdvertiser.Advertise(service.Key, service.Value);
                }

                networkAdvertiser.ScheduleAnnounce();
            }
        }

        void TearDown(bool sayGoodbye)
        {
            foreach (var networkAdvertiser in _networkAdvertisers)
            {
                networkAdvertiser.Close(sayGoodbye);
            }

            // Cleared signatures cannot match any later comparison until Rebuild sets them again.
            _networkAdvertisers.Clear();
            _networkSignature = null;
            _usableNetworkSignature = null;
        }

        static void ScheduleTimer(Timer timer, TimeSpan dueTime)
        {
            try
            {
                // An infinite period makes every arming fire once; disposal can race with
                // callbacks and handlers, so ObjectDisposedException is ignored.
                timer.Change(dueTime, Timeout.InfiniteTimeSpan);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        static List<(NetworkInterface Nic, IPAddress[] Addresses)> GetNetworks()
        {
            // Only interfaces reported by the mDNS library are considered, each paired with its
            // IPv4 unicast addresses.
            return MulticastService.GetNetworkInterfaces().Select(
                    nic => (nic, GetNetworkInterfaceLocalAddresses(nic))).ToList();
        }

        static List<(NetworkInterface Nic, IPAddress[] Addresses)> GetUsableNetworks(
            IEnumerable<(NetworkInterface Nic, IPAddress[] Addresses)> networks)
        {
            // Interfaces with no IPv4 address are dropped, so no advertiser is created for them.
            return networks.Where(x => x.Addresses.Length != 0).ToList();
        }

        static string GetNetworkSignature(IEnumerable<(NetworkInterface Nic, IPAddress[] Addresses)> networks)
        {
            return string.Join(";", networks.Select(x => x.Nic.Id + "=" +
                    string.Join(",", x.Addresses.Select(a => a.ToString()).OrderBy(a => a))).OrderBy(x => x));
        }

        static IPAddress[] GetNetworkInterfaceLocalAddresses(NetworkInterface nic)
        {
            // Only IPv4 addresses are kept, matching the IPv4-only multicast service each
            // advertiser opens.
            return nic.GetIPProperties().UnicastAddresses.Select(x => x.Address).Where(
                    x => x.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray();
        }

        static string NormalizeInstanceName(string serviceInstanceName)
        {
            // Null is treated as empty, and surrounding whitespace is removed before the length is
            // measured.
            string instanceName = (serviceInstanceName ?? string.Empty).Trim();
            if (System.Text.Encoding.UTF8.GetByteCount(instanceName) > MaxInstanceNameBytes)
            {
                var sb = new System.Text.StringBuilder();
                int length = 0;
                // Cutting by text elements keeps surrogate pairs and combining sequences whole.
                // Example: 40 precomposed 'é' characters take 80 bytes; 31 fit in 62 bytes and the
                // 32nd would reach 64, so 31 are kept.
                var textElements = System.Globalization.StringInfo.GetTextElementEnumerator(instanceName);
                while (textElements.MoveNext())
                {
                    string textElement = textElements.GetTextElement();
                    length += System.Text.Encoding.UTF8.GetByteCount(textElement);
                    if (length > MaxInstanceNameBytes)
                    {
                        break;
                    }

                    sb.Append(textElement);
                }

                // Trailing spaces left at the cut are removed, which can make the result shorter
                // than the limit.
                instanceName = sb.ToString().TrimEnd();
            }

            // Besides blank input, this also throws when the first text element alone exceeds 63
            // bytes, since the cut then keeps nothing.
            if (instanceName.Length == 0)
            {
                throw new ArgumentException("Service instance name is empty.", nameof(serviceInstanceName));
            }

            return instanceName;
        }
    }

    /// <summary>
    /// TXT property with value equality, which AdvertiseService uses to detect unchanged
    /// registrations.
    /// </summary>
    public readonly struct MulticastDnsServiceProperty : IEquatable<MulticastDnsServiceProperty>
    {
        public MulticastDnsServiceProperty(string name, string value)
        {
            // DNS-SD writes a TXT entry as key=value and splits it at the first '=', so the key
            // must be non-empty and free of '='.
            if (string.IsNullOrEmpty(name) || name.IndexOf('=') >= 0)
            {
                throw new ArgumentException("A TXT record key must be non-empty and must not contain '='.", nameof(name));
            }

            Name = name;
            // A null value becomes empty, so equality never has to compare null against empty.
            Value = value ?? string.Empty;
        }

        public string Name { get; }

        public string Value { get; }

        public bool Equals(MulticastDnsServiceProperty other)
        {
            return Name == other.Name && Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is MulticastDnsServiceProperty other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (Name, Value).GetHashCode();
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }

    /// <summary>
    /// Owns one IPv4-only multicast service bound to a single interface plus the profiles
    /// advertised on it; profile changes happen under _lock and become no-ops once closed.
    /// </summary>
    public sealed class NetworkAdvertiser : IDisposable
    {
        /// <summary>
        /// With these values an announcement goes out 250 ms after scheduling and once more 1
        /// second later (1 &lt;&lt; 0); each further repeat would double the gap.
        /// </summary>
        static readonly TimeSpan AnnouncementDelay = TimeSpan.FromMilliseconds(250);
        const int AnnouncementRepeatCount = 2;
        static readonly long AnnouncementRepeatInterval = 1;

        /// <summary>
        /// One random probe name per process, shared by all advertisers, so any query carrying it
        /// is taken as the watchdog's own.
        /// </summary>
        static readonly DomainName ProbeName =
                new DomainName("_" + Guid.NewGuid().ToString("N") + "._probe._udp.local");

        readonly object _lock = new object();
        readonly Dictionary<string, ServiceProfile> _profiles = new Dictionary<string, ServiceProfile>();
        readonly IPAddress[] _addresses;
        ServiceDiscovery _serviceDiscovery;
        /// <summary>
        /// Incremented by each ScheduleAnnounce; an announcement loop whose version is no longer
        /// current stops.
        /// </summary>
        int _announceVersion;
        /// <summary>
        /// Held as an int so Volatile can read and write it.
        /// </summary>
        int _probeState; // of MdnsProbeState
        bool _closed;

        public NetworkAdvertiser(NetworkInterface networkInterface, IPAddress[] addresses)
        {
            _addresses = addresses;
            // The interface filter returns only this interface, so the service listens and sends
            // there alone; the query handler is attached before Start so no probe is missed.
            Mdns = new MulticastService(
                    _ => new[] { networkInterface })
            {
                UseIpv4 = true,
                UseIpv6 = false,
            };
            Mdns.QueryReceived += OnQueryReceived;
            _serviceDiscovery = new ServiceDiscovery(Mdns);
            Mdns.Start();
        }

        public MulticastService Mdns { get; }

        /// <summary>
        /// Outcome of the last watchdog probe. It is written from the receive thread, so it is read and
        /// written with <see cref="Volatile"/>.
        /// </summary>
        public MdnsProbeState ProbeState => (MdnsProbeState)Volatile.Read(ref _probeState);

        public void Dispose()
        {
            Close(true);
        }

        public void Close(bool sayGoodbye)
        {
            lock (_lock)
            {
                if (_closed)
                {
                    return;
                }

                _closed = true;
                if (sayGoodbye)
                {
                    // Keys are copied because SayGoodbye removes entries during the loop.
                    foreach (string serviceName in _profiles.Keys.ToArray())
                    {
                        SayGoodbye(serviceName);
                    }
                }

                // Stop and disposal happen with or without goodbyes; _closed turns later
                // Advertise, Unadvertise and announcements into no-ops.
                Mdns.Stop();
                _serviceDiscovery.Dispose();
                Mdns.Dispose();
            }
        }

        public void Advertise(string serviceName, (string Name, int Port, MulticastDnsServiceProperty[] Properties) service)
        {
            lock (_lock)
            {
                if (_closed)
                {
                    return;
                }

                // Any earlier profile for this name is unadvertised first, so a new port or
                // instance name does not leave both versions registered.
                SayGoodbye(serviceName);
                // Example: service name "Http" becomes the service type "_http._tcp".
                var serviceProfile = new ServiceProfile(
                        new DomainName(new[] { service.Name }), // instance name
                        "_" + serviceName.ToLowerInvariant() + "._tcp",
                        (ushort)service.Port,
                        _addresses);
                foreach (MulticastDnsServiceProperty property in service.Properties)
                {
                    serviceProfile.AddProperty(property.Name, property.Value);
                }

                _profiles[serviceName] = serviceProfile;
                // The service discovery is recreated with the full profile set after every change.
                RebuildServiceDiscovery();
            }
        }

        public void Unadvertise(string serviceName)
        {
            lock (_lock)
            {
                if (!_closed && SayGoodbye(serviceName))
                {
                    RebuildServiceDiscovery();
                }
            }
        }

        public void ScheduleAnnounce()
        {
            // Each call supersedes any announcement loop still running, because BuildAnnouncement
            // checks the version before every send.
            int version = Interlocked.Increment(ref _announceVersion);
            // The task is not awaited; send failures end the loop inside AnnounceAsync.
            _ = AnnounceAsync(version);
        }

        /// <summary>
        /// Sends one probe query for the watchdog. The probe state turns to received once the query is
        /// seen on the wire; otherwise the watchdog counts it as a missed probe.
        /// </summary>
        public void SendProbe()
        {
            // Set before sending, so a reply arriving while the send is in progress is not
            // overwritten afterwards.
            Volatile.Write(ref _probeState, (int)MdnsProbeState.Pending);
            try
            {
                Mdns.SendQuery(ProbeName, DnsClass.IN, DnsType.PTR);
            }
            catch (Exception)
            {
                // the socket is dying
            }
        }

        async Task AnnounceAsync(int version)
        {
            for (int i = 0; i < AnnouncementRepeatCount; i++)
            {
                // Example with the constants above: first send after 250 ms, second 1 s later.
                await Task.Delay(
                        i == 0 ? AnnouncementDelay : TimeSpan.FromSeconds(AnnouncementRepeatInterval << (i - 1))).ConfigureAwait(false);
                var announcement = BuildAnnouncement(version);
                if (announcement == null)
                {
                    return;
                }

                try
                {
                    Mdns.SendAnswer(announcement, false);
                }
                catch (Exception)
                {
                    // the socket is stopping or gone; the watchdog will rebind it
                    break;
                }
            }
        }

        Message BuildAnnouncement(int version)
        {
            lock (_lock)
            {
                // Returns null, ending the loop, when closed, superseded by a newer schedule, or
                // left with nothing to announce.
                if (_closed || version != Volatile.Read(ref _announceVersion) || _profiles.Count == 0)
                {
                    return null;
                }

                var message = new Message { QR = true };
                foreach (var profile in _profiles.Values)
                {
                    // Each profile contributes a PTR from the service type to the instance plus
                    // copies of its own resource records.
                    message.Answers.Add(new PTRRecord
                    {
                        Name = profile.QualifiedServiceName,
                        DomainName = profile.FullyQualifiedName,
                    });
                    foreach (ResourceRecord resource in profile.Resources)
                    {
                        // Records are cloned so the profile's own records keep their class; the
                        // top bit of the class is the mDNS cache-flush flag, telling peers to
                        // replace cached data for these names.
                        var record = (ResourceRecord)resource.Clone();
                        record.Class = (DnsClass)((ushort)record.Class | 0x8000);
                        message.Answers.Add(record);
                    }
                }

                return message;
            }
        }

        void OnQueryReceived(object sender, MessageEventArgs e)
        {
            // A query naming the probe marks this advertiser's probe as received.
            if (e.Message.Questions.Any(q => ProbeName.Equals(q.Name)))
            {
                Volatile.Write(ref _probeState, (int)MdnsProbeState.Received);
            }
        }

        bool SayGoodbye(string serviceName)
        {
            // Returns whether a profile was removed, so Unadvertise rebuilds only when something
            // changed.
            if (!_profiles.TryGetValue(serviceName, out ServiceProfile serviceProfile))
            {
                return false;
            }

            _profiles.Remove(serviceName);
            try
            {
                // The profile is already out of the table, so even a failing call leaves it
                // unregistered here.
                _serviceDiscovery.Unadvertise(serviceProfile);
            }
            catch (Exception)
            {
                // the advertiser is stopping; the goodbye is best-effort
            }

            return true;
        }

        void RebuildServiceDiscovery()
        {
            // drop all advertised profiles of the old service discovery without an extra goodbye round
            _serviceDiscovery.Dispose();
            // All remaining profiles are registered on the fresh instance.
            _serviceDiscovery = new ServiceDiscovery(Mdns);
            foreach (ServiceProfile profile in _profiles.Values)
            {
                _serviceDiscovery.Advertise(profile);
            }
        }
    }
}
