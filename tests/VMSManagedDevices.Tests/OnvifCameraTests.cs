/*
 * Runs ONVIF device search and recognition against local Camera instances on loopback, each
 * configured through CameraSettings and started before use. The search test sets the static
 * DeviceOnvifSearch.DiscoveryAddress, which persists for the whole process, to one camera's
 * discovery port. It then waits until the handler has received the found devices followed by a
 * null end marker. The recognition tests send a request with ports and credentials built by
 * Request and check the models that come back. Models are grouped by the camera's hardware
 * identity, with their ports, the credentials that worked, channel indexes and no secure ports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OnvifCamera;
using VMSManagedDevices;
using VMSManagedDevices.Onvif;
using VMSManagedDevices.Serialization.Data;
using Xunit;

namespace VMSManagedDevices.Tests
{
    /// <summary>
    /// Search and recognition against camera stand-ins on 127.0.0.1.
    /// </summary>
    public class OnvifCameraTests
    {
        [Fact]
        public void SearchFindsTheCameraOnLoopbackThenSendsTheEndMarker()
        {
            using (var camera = new Camera(new CameraSettings(), 0))
            {
                camera.Start();
                camera.StartDiscovery(0);
                // The soap.udp address with this camera's discovery port sends the probe straight
                // to it rather than to a multicast group.
                DeviceOnvifSearch.DiscoveryAddress = new Uri($"soap.udp://127.0.0.1:{camera.DiscoveryPort}");
                var handler = new SearchHandler();

                new DeviceOnvifSearch().StartSearch(handler);

                // Done is set only by the null call; the 30-second bound turns a lost end marker
                // into a failure instead of a hang.
                Assert.True(handler.Done.Wait(TimeSpan.FromSeconds(30)));
                // Exactly two callbacks are expected: one list holding the single camera, then
                // null.
                Assert.Equal(2, handler.Calls.Count);
                var device = Assert.Single(handler.Calls[0]);
                Assert.Equal("127.0.0.1", device.Host);
                Assert.Equal(new[] { camera.HttpPort }, device.Ports);
                Assert.Empty(device.SecurePorts);
                Assert.Null(handler.Calls[1]);
            }
        }

        /// <summary>
        /// The camera's clock runs two hours ahead, so the sign-in's timestamp must follow the
        /// device's clock to be taken.
        /// </summary>
        [Fact]
        public void RecognitionRefusesTheWrongPasswordAndTakesTheRightOne()
        {
            using (var camera = new Camera(new CameraSettings { Password = "secret", ClockSkew = TimeSpan.FromHours(2) }, 0))
            {
                camera.Start();
                var wrong = new DeviceRecognitionCredential { User = "admin", Password = "wrong" };
                var right = new DeviceRecognitionCredential { User = "admin", Password = "secret" };

                // The wrong credential is tried as well as the right one; only the credential that
                // worked may be recorded.
                var models = new DeviceOnvifRecognition().Recognize(Request(new[] { camera.HttpPort }, wrong, right));

                var model = Assert.Single(models);
                Assert.Equal("ManagedDevices\\Onvif", model.DriverId);
                Assert.Equal("StandIn\\Cam-1", model.ModelName);
                Assert.Equal(new[] { camera.HttpPort }, model.Ports);
                Assert.Empty(model.SecurePorts);
                Assert.Equal(new[] { 0, 1 }, model.Channels);
                // Assert.Same requires the very credential object from the request to be returned,
                // not an equal copy.
                Assert.Same(right, Assert.Single(model.Credentials));
                // Camera certificates are accepted per ONVIF client, not for the whole process.
                Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
            }
        }

        [Fact]
        public void RecognitionWithOnlyWrongCredentialsFindsNothing()
        {
            // The first credential has the wrong password and the second the wrong user, so
            // neither signs in and no model is produced.
            using (var camera = StartCamera("secret", 1, "HW1"))
            {
                var models = new DeviceOnvifRecognition().Recognize(Request(new[] { camera.HttpPort },
                    new DeviceRecognitionCredential { User = "admin", Password = "wrong" },
                    new DeviceRecognitionCredential { User = "other", Password = "secret" }));

                Assert.Empty(models);
            }
        }

        /// <summary>
        /// Ports answering with the same device identity make one model: their ports, the
        /// credentials that worked on each, channels up to the largest count. Another identity
        /// makes its own model, and a port where nothing answers adds nothing.
        /// </summary>
        [Fact]
        public void RecognitionGroupsPortsAndCredentialsByDeviceIdentity()
        {
            using (var first = StartCamera("one", 1, "HW1"))
            using (var second = StartCamera("two", 3, "HW1"))
            using (var other = StartCamera("one", 1, "HW2"))
            {
                var one = new DeviceRecognitionCredential { User = "admin", Password = "one" };
                var two = new DeviceRecognitionCredential { User = "admin", Password = "two" };
                // Nothing listens on this port, so that entry must add nothing to the results.
                int closedPort = GetClosedPort();

                var models = new DeviceOnvifRecognition().Recognize(Request(new[] { first.HttpPort, second.HttpPort, other.HttpPort, closedPort }, one, two));

                Assert.Equal(2, models.Count);
                // The HW1 cameras share one identity, so their model is the only one with two
                // ports.
                var grouped = models.Single(x => x.Ports.Count == 2);
                Assert.Equal(new[] { first.HttpPort, second.HttpPort }, grouped.Ports);
                Assert.Equal(new[] { one, two }, grouped.Credentials);
                // Channels go up to the largest count among grouped ports: the first camera has 1
                // and the second 3, giving indexes 0, 1 and 2.
                Assert.Equal(new[] { 0, 1, 2 }, grouped.Channels);
                var single = models.Single(x => x != grouped);
                Assert.Equal(new[] { other.HttpPort }, single.Ports);
                // The HW2 camera accepts only "one", so "two" is not recorded for it.
                Assert.Equal(new[] { one }, single.Credentials);
            }
        }

        private static Camera StartCamera(string password, int channels, string hardwareId)
        {
            var camera = new Camera(new CameraSettings { Password = password, Channels = channels, HardwareId = hardwareId }, 0);
            camera.Start();
            return camera;
        }

        private static DeviceRecognitionRequest Request(int[] ports, params DeviceRecognitionCredential[] credentials)
        {
            return new DeviceRecognitionRequest
            {
                IpAddress = "127.0.0.1",
                Ports = ports.ToList(),
                Credentials = credentials.ToList()
            };
        }

        private static int GetClosedPort()
        {
            // Binding to port 0 and stopping at once yields a port that was free a moment ago,
            // with no listener left on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Records each callback's list in arrival order, including the null end marker, which also
        /// sets Done so the search test can stop waiting.
        /// </summary>
        private class SearchHandler : IDeviceSearchEventHandler
        {
            public List<List<FoundDevice>> Calls { get; } = new List<List<FoundDevice>>();

            public ManualResetEventSlim Done { get; } = new ManualResetEventSlim();

            public void OnFoundDevices(List<FoundDevice> foundDevices)
            {
                // Null is stored too, so the test can count the end marker as a call and check its
                // position.
                Calls.Add(foundDevices);
                if (foundDevices == null)
                {
                    Done.Set();
                }
            }
        }
    }
}
