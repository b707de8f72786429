/*
 * Puts a recording IMulticastDnsManager behind a global stub in an RpcCore under a fresh group id.
 * It then calls the manager through the generated proxy over RpcRemoteCore and checks that each
 * call arrives in order with its arguments intact.
 */
using System;
using System.Collections.Generic;
using Elnonex.Rpc.Managed;
using Xunit;

namespace SystemReports.Tests
{
    public class RpcTests
    {
        /// <summary>
        /// Records each configuration and counts Terminate calls instead of doing any mDNS work.
        /// </summary>
        class RecordingManager : IMulticastDnsManager
        {
            public readonly List<MulticastDnsConfiguration> Configurations = new List<MulticastDnsConfiguration>();
            public int Terminated;

            public void Terminate()
            {
                Terminated++;
            }

            public void UpdateConfiguration(MulticastDnsConfiguration configuration)
            {
                Configurations.Add(configuration);
            }
        }

        [Fact]
        public void ProxyCallsReachTheManagerThroughRpcCore()
        {
            // A new group id per run keeps this stub apart from any other registration.
            var group = Guid.NewGuid();
            var manager = new RecordingManager();
            var core = new RpcCore();
            core.RegisterGlobalStub(group, Stub_IMulticastDnsManager.CreateStub(manager));
            IMulticastDnsManager proxy = Proxy_IMulticastDnsManager.CreateProxy(group, new RpcRemoteCore(core));

            // Non-ASCII characters and a name over 300 characters long check that string
            // marshalling keeps both the text and its length.
            string name = "Ünïcode VMS Server " + new string('x', 300);
            proxy.UpdateConfiguration(new MulticastDnsConfiguration
            {
                Enabled = true,
                VmsServerPort = 8080,
                HttpServerPort = 80,
                RtspServerPort = 554,
                VmsServerName = name
            });
            // A null argument must arrive as null, as the assert on the second recorded call
            // checks.
            proxy.UpdateConfiguration(null);
            proxy.Terminate();

            Assert.Equal(2, manager.Configurations.Count);
            MulticastDnsConfiguration received = manager.Configurations[0];
            Assert.True(received.Enabled);
            Assert.Equal(8080, received.VmsServerPort);
            Assert.Equal(80, received.HttpServerPort);
            Assert.Equal(554, received.RtspServerPort);
            Assert.Equal(name, received.VmsServerName);
            Assert.Null(manager.Configurations[1]);
            Assert.Equal(1, manager.Terminated);
        }
    }
}
