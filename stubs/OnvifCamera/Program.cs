// Stand-in for an ONVIF IP camera, run on its own: serves SOAP on http://127.0.0.1:<port> and
// answers WS-Discovery probes on udp 127.0.0.1:<discovery-port> until Enter or Ctrl+C.
using System;
using System.Threading;

namespace OnvifCamera
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settings = new CameraSettings();
            int port = 18080;
            int discoveryPort = 3702;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--discovery-port": discoveryPort = int.Parse(args[i + 1]); break;
                    case "--user": settings.User = args[i + 1]; break;
                    case "--password": settings.Password = args[i + 1]; break;
                    case "--channels": settings.Channels = int.Parse(args[i + 1]); break;
                    default: throw new ArgumentException("Unknown option " + args[i]);
                }
            }

            using (var camera = new Camera(settings, port))
            {
                camera.Start();
                camera.StartDiscovery(discoveryPort);
                Console.WriteLine($"ONVIF camera stand-in {settings.Manufacturer} {settings.Model}: {camera.DeviceServiceAddress}, WS-Discovery on udp 127.0.0.1:{camera.DiscoveryPort}, user {settings.User}");

                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                if (Console.IsInputRedirected)
                {
                    stop.Wait();
                }
                else
                {
                    Console.ReadLine();
                }
            }
        }
    }
}
