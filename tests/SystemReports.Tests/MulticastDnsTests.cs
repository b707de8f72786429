/*
 * The test process starts a second run of this assembly under unshare -rn, in new user and network
 * namespaces where only loopback is brought up and multicast is routed to it. It then waits up to
 * 90 seconds for the exit code. That child run enters through Program.Main with ChildArgument. It
 * starts a MulticastService browser, enables and then disables MulticastDnsManager, and checks
 * that the expected announcement records and then goodbye records arrive. The child reports back
 * only through its exit code and console text, which the parent puts in its assert message.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;
using Xunit;

namespace SystemReports.Tests
{
    public class MulticastDnsTests
    {
        /// <summary>
        /// Must match the argument that Program.Main compares before running
        /// AdvertiseAndSayGoodbye.
        /// </summary>
        const string ChildArgument = "mdns-in-namespace";

        /// <summary>
        /// Runs <see cref="AdvertiseAndSayGoodbye"/> in this assembly's own process inside a new
        /// network namespace that has only loopback, so no mDNS packet leaves the machine.
        /// </summary>
        [Fact]
        public async Task ManagerAdvertisesServicesAndSaysGoodbye()
        {
            // DOTNET_HOST_PATH names the dotnet host running the tests when it is set. Otherwise
            // dotnet is looked up on PATH.
            string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
            var startInfo = new ProcessStartInfo("unshare")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (string argument in new[] { "-rn", "sh", "-c",
                    "ip link set lo up && ip link set lo multicast on && ip route add 224.0.0.0/4 dev lo && exec \"$0\" \"$1\" \"$2\"",
                    dotnet, typeof(MulticastDnsTests).Assembly.Location, ChildArgument })
            {
                startInfo.ArgumentList.Add(argument);
            }

            using var process = Process.Start(startInfo);
            // Both streams are read while the process runs, so a full output pipe cannot block the
            // child before it exits.
            var stdout = process.StandardOutput.ReadToEndAsync();
            var stderr = process.StandardError.ReadToEndAsync();
            bool exited = true;
            using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(90)))
            {
                try
                {
                    await process.WaitForExitAsync(timeout.Token);
                }
                catch (OperationCanceledException)
                {
                    exited = false;
                    // On timeout the whole process tree is killed and then awaited, so the streams
                    // end and can be awaited below.
                    process.Kill(true);
                    await process.WaitForExitAsync();
                }
            }

            // ExitCode is read only when the process ended by itself, because it is not meaningful
            // for a killed run.
            string output = $"exit code {(exited ? process.ExitCode.ToString() : "none (killed after 90 s)")}\n{await stdout}\n{await stderr}";
            Assert.True(exited && process.ExitCode == 0, "mDNS run in a private network namespace (unshare -rn, iproute2) failed: " + output);
        }

        /// <summary>
        /// The namespaced part: a browser on loopback watches what MulticastDnsManager announces.
        /// </summary>
        internal static int AdvertiseAndSayGoodbye()
        {
            // When run as the child, the entry assembly is this test assembly. Its product name is
            // what the TXT record must carry as OemName.
            string product = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyProductAttribute>().Product;
            var records = new BlockingCollection<ResourceRecord>();
            // WaitFor removes records from the blocking collection, so a second queue keeps every
            // record for the rtsp check below.
            var seen = new ConcurrentQueue<ResourceRecord>();
            using var browser = new MulticastService { UseIpv6 = false };
            browser.AnswerReceived += (sender, e) =>
            {
                // Additional records are included too, since SRV, TXT and A records may arrive
                // there rather than in the answers.
                foreach (ResourceRecord record in e.Message.Answers.Concat(e.Message.AdditionalRecords))
                {
                    records.Add(record);
                    seen.Enqueue(record);
                }
            };
            browser.Start();

            var manager = new MulticastDnsManager();
            try
            {
                manager.UpdateConfiguration(new MulticastDnsConfiguration
                {
                    Enabled = true,
                    VmsServerPort = 8080,
                    HttpServerPort = 80,
                    RtspServerPort = 0,
                    VmsServerName = "Test VMS Server"
                });

                // Each entry pairs a label for the failure text with a predicate. TTL above zero
                // separates live announcements from goodbyes.
                var expected = new (string What, Func<ResourceRecord, bool> Match)[]
                {
                    ("PTR _http._tcp", r => r is PTRRecord p && r.TTL > TimeSpan.Zero && p.Name.ToString() == "_http._tcp.local" && p.DomainName.Labels[0] == "Test VMS Server"),
                    ("PTR _vms._tcp", r => r is PTRRecord p && r.TTL > TimeSpan.Zero && p.Name.ToString() == "_vms._tcp.local" && p.DomainName.Labels[0] == "Test VMS Server"),
                    ("SRV port 80", r => r is SRVRecord s && s.Port == 80 && s.Name.ToString().EndsWith("._http._tcp.local")),
                    ("SRV port 8080", r => r is SRVRecord s && s.Port == 8080 && s.Name.ToString().EndsWith("._vms._tcp.local")),
                    ("TXT IsVms/OemName", r => r is TXTRecord t && t.Strings.Contains("IsVms=Yes") && t.Strings.Contains("OemName=" + product)),
                    ("A 127.0.0.1", r => r is ARecord a && a.Address.ToString() == "127.0.0.1"),
                };
                if (!WaitFor(records, expected, "advertising"))
                    return 1;
                // With RtspServerPort 0, no _rtsp._tcp PTR may appear among any record seen so
                // far.
                if (seen.Any(r => r is PTRRecord p && p.Name.ToString() == "_rtsp._tcp.local"))
                {
                    Console.WriteLine("rtsp was advertised although its port is 0");
                    return 1;
                }

                // Disabling should announce PTR records with TTL zero, which withdraw the
                // services.
                manager.UpdateConfiguration(new MulticastDnsConfiguration { Enabled = false });
                var goodbyes = new (string What, Func<ResourceRecord, bool> Match)[]
                {
                    ("goodbye PTR _http._tcp", r => r is PTRRecord p && r.TTL == TimeSpan.Zero && p.Name.ToString() == "_http._tcp.local"),
                    ("goodbye PTR _vms._tcp", r => r is PTRRecord p && r.TTL == TimeSpan.Zero && p.Name.ToString() == "_vms._tcp.local"),
                };
                if (!WaitFor(records, goodbyes, "disabling"))
                    return 1;
            }
            finally
            {
                // Terminate runs on its own thread so that a hang is bounded by the join timeout.
                // Environment.Exit then ends the child even with the stuck thread.
                var terminate = new Thread(manager.Terminate);
                terminate.Start();
                if (!terminate.Join(TimeSpan.FromSeconds(10)))
                {
                    Console.WriteLine("Terminate did not end the worker thread");
                    Environment.Exit(1);
                }
            }

            Console.WriteLine("mDNS advertising and goodbyes seen on loopback");
            return 0;
        }

        static bool WaitFor(BlockingCollection<ResourceRecord> records,
                (string What, Func<ResourceRecord, bool> Match)[] expected, string step)
        {
            // Each record removes every expectation it matches. The loop stops once none are left
            // or once a take times out at the shared 20-second deadline.
            var missing = expected.ToList();
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            while (missing.Count != 0 && records.TryTake(out ResourceRecord record, Max(deadline - DateTime.UtcNow)))
                missing.RemoveAll(x => x.Match(record));

            if (missing.Count == 0)
                return true;

            Console.WriteLine($"After {step}, not seen within 20 s: " + string.Join(", ", missing.Select(x => x.What)));
            return false;
        }

        /// <summary>
        /// Clamps the remaining time at zero, because TryTake rejects negative timeouts other than
        /// the infinite one.
        /// </summary>
        static TimeSpan Max(TimeSpan timeSpan) => timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan;
    }
}
