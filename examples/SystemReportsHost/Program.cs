using System;
using System.Linq;
using System.Threading;
using Elnonex.Rpc.Managed;
using NLog;
using SystemReports;

namespace SystemReportsHost
{
    /// <summary>
    /// Does the server process's part for the system-reports service: creates the RPC core,
    /// registers the stub over a MulticastDnsManager and drives it through the proxy.
    /// Arguments: [--enable] [VmsServerPort HttpServerPort RtspServerPort VmsServerName]. Without
    /// --enable the configuration only switches advertising off, so nothing goes on the network;
    /// with it, run inside a private network namespace (see README).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Shows the manager's own log lines, so the calls can be seen arriving.
            LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().FilterMinLevel(LogLevel.Info).WriteToConsole("${level:uppercase=true} ${logger:shortName=true}: ${message}"));

            bool enable = args.Contains("--enable");
            string[] values = args.Where(x => x != "--enable").ToArray();
            var configuration = new MulticastDnsConfiguration
            {
                Enabled = enable,
                VmsServerPort = values.Length > 0 ? int.Parse(values[0]) : 8080,
                HttpServerPort = values.Length > 1 ? int.Parse(values[1]) : 80,
                RtspServerPort = values.Length > 2 ? int.Parse(values[2]) : 0,
                VmsServerName = values.Length > 3 ? values[3] : Environment.MachineName + " VMS Server"
            };

            var groupId = Guid.NewGuid();
            var core = new RpcCore();
            var manager = new MulticastDnsManager();
            core.RegisterGlobalStub(groupId, Stub_IMulticastDnsManager.CreateStub(manager));

            IMulticastDnsManager proxy = Proxy_IMulticastDnsManager.CreateProxy(groupId, new RpcRemoteCore(core));
            Console.WriteLine($"UpdateConfiguration: Enabled={configuration.Enabled} Vms={configuration.VmsServerPort} Http={configuration.HttpServerPort} Rtsp={configuration.RtspServerPort} Name='{configuration.VmsServerName}'");
            proxy.UpdateConfiguration(configuration);

            // Gives the worker time to apply the configuration and send its announcements.
            Thread.Sleep(TimeSpan.FromSeconds(2));

            Console.WriteLine("Terminate");
            proxy.Terminate();
            LogManager.Shutdown();
        }
    }
}
