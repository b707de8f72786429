// Does the VMS server's part for the device drivers of VMSManagedDevices: searches for ONVIF
// cameras, recognises the one found, and configures an RTSP camera and a video file as devices,
// printing what the drivers hand back. The camera is the stand-in from stubs/OnvifCamera, run
// here on 127.0.0.1; the search is pointed at it, so nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Threading;
using OnvifCamera;
using VMSManagedDevices;
using VMSManagedDevices.Onvif;
using VMSManagedDevices.RtspDevice;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Serialization.Data;
using VMSManagedDevices.VideoFile;

namespace VmsServerExample
{
    public static class Program
    {
        public static void Main()
        {
            var settings = new CameraSettings { User = "admin", Password = "secret" };
            using (var camera = new Camera(settings, 0))
            {
                camera.Start();
                camera.StartDiscovery(0);
                Console.WriteLine($"Camera stand-in at {camera.DeviceServiceAddress}");

                // 1. Search: the probe goes to the stand-in's discovery port on loopback.
                DeviceOnvifSearch.DiscoveryAddress = new Uri($"soap.udp://127.0.0.1:{camera.DiscoveryPort}");
                var searchHandler = new SearchHandler();
                new DeviceOnvifSearch().StartSearch(searchHandler);
                searchHandler.Done.Wait();

                // 2. Recognition with a wrong and a right password.
                var request = new DeviceRecognitionRequest
                {
                    IpAddress = "127.0.0.1",
                    Ports = { camera.HttpPort },
                    Credentials =
                    {
                        new DeviceRecognitionCredential { User = "admin", Password = "wrong" },
                        new DeviceRecognitionCredential { User = "admin", Password = "secret" }
                    }
                };
                foreach (var model in new DeviceOnvifRecognition().Recognize(request))
                {
                    Console.WriteLine($"Recognised {model.ModelName} ({model.DriverId}): ports [{string.Join(",", model.Ports)}], " +
                        $"secure ports [{string.Join(",", model.SecurePorts)}], channels [{string.Join(",", model.Channels)}], " +
                        $"credentials [{string.Join(",", model.Credentials.ConvertAll(x => x.User + "/" + x.Password))}]");
                }

                // 3. A plain RTSP camera: network settings, then channel data.
                var deviceHandler = new DeviceHandler();
                var rtspDevice = new RtspDevice(deviceHandler, 1, "RTSP camera");
                rtspDevice.SetDeviceConfig("RTSP camera", new NetworkConfig("127.0.0.1", camera.HttpPort, "admin", "secret", false), new List<DigitalOutputConfig>(), null);
                rtspDevice.SetConfigData(0, "{\"ChannelRstpDevice\":{\"Path\":\"/Profile_0_0\",\"SubstreamPath\":\"/Profile_0_1\"},\"ChannelRtsp\":{\"RtspStreamType\":\"RtpOverTcp\"}}", true, null);
                var rtspData = rtspDevice.GetConfigurationData(0, ConfigurationFlags.Configuration | ConfigurationFlags.AudioInputs);
                Console.WriteLine($"RTSP device options: {rtspData.Configuration}; audio input: {rtspData.AudioInputs[0].Title}");

                // 4. A video file as a camera.
                var videoFileDevice = new VideoFileDevice(deviceHandler, 2, "Video file");
                videoFileDevice.SetConfigData(0, "{\"ChannelVideoFile\":{\"Path\":\"/videos/entrance.avi\",\"SubstreamDelayMs\":80}}", false, null);
                Console.WriteLine($"Video file device audio input: {videoFileDevice.GetConfigurationData(0, ConfigurationFlags.AudioInputs).AudioInputs[0].Title}");
            }
        }

        private class SearchHandler : IDeviceSearchEventHandler
        {
            public ManualResetEventSlim Done { get; } = new ManualResetEventSlim();

            public void OnFoundDevices(List<FoundDevice> foundDevices)
            {
                if (foundDevices == null)
                {
                    Console.WriteLine("Search finished");
                    Done.Set();
                    return;
                }

                foreach (var device in foundDevices)
                {
                    Console.WriteLine($"Found ONVIF device {device.Host}: ports [{string.Join(",", device.Ports)}], secure ports [{string.Join(",", device.SecurePorts)}]");
                }
            }
        }

        private class DeviceHandler : IDeviceEventHandler
        {
            public void OnTransportConfigurationUpdated(int channelId, ITransportConfiguration configuration)
            {
                Console.WriteLine($"Channel {channelId} transport {configuration.GetType().Name}: {ConfigSerializer.Default.Serialize(configuration)}");
            }
        }
    }
}
