/*
 * Applies mDNS service advertising on a dedicated worker thread started by the constructor.
 * UpdateConfiguration stores the latest configuration under a lock and signals an auto-reset
 * event. The worker then wakes, copies the configuration, starts or stops the advertiser, and
 * advertises or withdraws the http, rtsp and vms services. Because the event does not count
 * signals, several updates made before the worker wakes lead to one pass that sees only the last
 * configuration. Terminate cancels the token and blocks until the worker thread ends.
 */
using System;
using System.Threading;
using Clt.Localization;
using NLog;

namespace SystemReports
{
    /// <summary>
    /// A port of 0 makes the manager withdraw the matching service instead of advertising it.
    /// </summary>
    public class MulticastDnsConfiguration
    {
        public bool Enabled { get; set; }
        public int VmsServerPort { get; set; }
        public int HttpServerPort { get; set; }
        public int RtspServerPort { get; set; }
        public string VmsServerName { get; set; }
    }

    class MulticastDnsManager : IMulticastDnsManager
    {
        public MulticastDnsManager()
        {
            _updateConfigurationEvent = new AutoResetEvent(false);
            _cancellationTokenSource = new CancellationTokenSource();
            _mdnsAdvertiser = new MulticastDnsServiceAdvertiser();

            if (!Helpers.GetTable().TryGetValue("ProductName", out string oemName))
                oemName = string.Empty;

            // The same two properties are attached to every advertised service.
            _mdnsServicesProperties = new MulticastDnsServiceProperty[]
            {
                new MulticastDnsServiceProperty("IsVms", "Yes"),
                new MulticastDnsServiceProperty("OemName", oemName)
            };

            _thread = new Thread(() => WorkerThread(_cancellationTokenSource.Token));
            _thread.Start();
        }

        public void Terminate()
        {
            _cancellationTokenSource.Cancel();
            _thread.Join();
        }

        public void UpdateConfiguration(MulticastDnsConfiguration configuration)
        {
            Logger.Info("UpdateConfiguration was called");
            lock (_lock)
                _configuration = configuration;
            _updateConfigurationEvent.Set();
        }

        private void WorkerThread(CancellationToken cancellationToken)
        {
            Logger.Info("WorkerThread was started");

            using (var _mdnsTimer = new IntervalTriggerTimer())
            {
                WaitHandle[] waitHandles = new WaitHandle[] { cancellationToken.WaitHandle, _updateConfigurationEvent };

                while (true)
                {
                    // WaitAny returns the lowest signaled index, so a pending cancellation wins
                    // over a pending update.
                    int index = WaitHandle.WaitAny(waitHandles);
                    if (index == 0) // cancellationToken
                        break;

                    try
                    {
                        if (index == 1) // updateConfigurationEvent
                        {
                            Logger.Info("New configuration event was received");

                            MulticastDnsConfiguration configurationLocal;
                            lock (_lock)
                                configurationLocal = _configuration;

                            // A null configuration passed through UpdateConfiguration throws here
                            // and is logged by the catch below, leaving the advertiser as it was.
                            if (configurationLocal.Enabled)
                            {
                                // Starting is skipped when the advertiser is already running, so
                                // repeated enabled updates just re-advertise the services with the
                                // current ports and name.
                                if (!_mdnsAdvertiser.IsStarted)
                                    _mdnsAdvertiser.Start();

                                if (configurationLocal.HttpServerPort != 0)
                                    _mdnsAdvertiser.AdvertiseService("http", configurationLocal.VmsServerName, configurationLocal.HttpServerPort, _mdnsServicesProperties);
                                else
                                    _mdnsAdvertiser.UnadvertiseService("http");

                                if (configurationLocal.RtspServerPort != 0)
                                    _mdnsAdvertiser.AdvertiseService("rtsp", configurationLocal.VmsServerName, configurationLocal.RtspServerPort, _mdnsServicesProperties);
                                else
                                    _mdnsAdvertiser.UnadvertiseService("rtsp");

                                if (configurationLocal.VmsServerPort != 0)
                                    _mdnsAdvertiser.AdvertiseService("vms", configurationLocal.VmsServerName, configurationLocal.VmsServerPort, _mdnsServicesProperties);
                                else
                                    _mdnsAdvertiser.UnadvertiseService("vms");
                            }
                            else
                            {
                                _mdnsAdvertiser.Stop();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Trace(ex);
                        // The full exception goes to Trace and only its message goes to Warn; the
                        // loop then keeps waiting for the next event.
                        Logger.Warn(() => { return ex.Message ?? ""; });
                    }
                }
            }
        }

        private readonly Thread _thread;
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly AutoResetEvent _updateConfigurationEvent;
        private readonly MulticastDnsServiceAdvertiser _mdnsAdvertiser;
        private readonly MulticastDnsServiceProperty[] _mdnsServicesProperties;

        private readonly object _lock = new object();
        /// <summary>
        /// Defaults to disabled with all ports at 0 until the first UpdateConfiguration.
        /// </summary>
        private MulticastDnsConfiguration _configuration = new MulticastDnsConfiguration();

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
