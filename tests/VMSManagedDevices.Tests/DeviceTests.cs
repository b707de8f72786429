/*
 * Tests for the device classes and the ONVIF logger. Each device is built around a DeviceHandler
 * that records every transport configuration the device pushes, in order, so each test can check
 * how many updates came and what each one held. The RTSP tests show that network settings and
 * channel settings are joined into one TransportConfigRtsp, and that either can be set first. The
 * video file test checks the configuration a file-backed device builds. The logger test shows
 * which log entries are kept for each device id and how GetLog filters them by time stamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VMSManagedDevices;
using VMSManagedDevices.Onvif;
using VMSManagedDevices.Serialization;
using VMSManagedDevices.Serialization.Data;
using VMSManagedDevices.VideoFile;
using Xunit;

namespace VMSManagedDevices.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void RtspDeviceJoinsNetworkAndChannelSettingsWithItsDefaults()
        {
            var handler = new DeviceHandler();
            var device = new RtspDevice.RtspDevice(handler, 1, "camera");

            // Network settings alone push nothing, because no channel has been configured yet.
            device.SetDeviceConfig("camera", new NetworkConfig("10.1.2.3", 80, "user", "pass", false), new List<DigitalOutputConfig>(), null);
            Assert.Empty(handler.Updates);
            // Only the paths come from the channel JSON. Ports, RTP modes and options all come
            // from defaults, and the test expects AudioEnabled to be true when true is passed
            // here.
            device.SetConfigData(3, "{\"ChannelRstpDevice\":{\"Path\":\"/live\",\"SubstreamPath\":\"/sub\"}}", true, null);

            // Exactly one update, for channel 3. Host and credentials come from the earlier
            // NetworkConfig, and paths come from this call.
            var (channel, configuration) = Assert.Single(handler.Updates);
            Assert.Equal(3, channel);
            var rtsp = Assert.IsType<TransportConfigRtsp>(configuration);
            Assert.Equal("10.1.2.3", rtsp.Host);
            // When the channel JSON gives no substream host, the substream host falls back to the
            // network host.
            Assert.Equal("10.1.2.3", rtsp.SubstreamHost);
            Assert.Equal("user", rtsp.Username);
            Assert.Equal("pass", rtsp.Password);
            Assert.Equal("/live", rtsp.Path);
            Assert.Equal("/sub", rtsp.SubstreamPath);
            Assert.Equal(554, rtsp.Port);
            Assert.Equal(554, rtsp.SubstreamPort);
            Assert.Equal(554, rtsp.AudioOutputPort);
            Assert.Equal(RtpMode.Udp, rtsp.RtpMode);
            Assert.Equal(RtpMode.Tcp, rtsp.AudioOutputRtpMode);
            Assert.Equal(RtspOption.AddAcceptHeaderForDescribe, rtsp.RtspOptions);
            Assert.Equal(RtspOption2.Unknown, rtsp.RtspOptions2);
            Assert.True(rtsp.AudioEnabled);

            // The serialized configuration also publishes the default plain RTSP port (554) and
            // the default secure RTSP port (322), and exposes one audio input.
            var data = device.GetConfigurationData(3, ConfigurationFlags.Configuration | ConfigurationFlags.AudioInputs);
            var options = ConfigSerializer.Default.GetElement<RtspConfigurationOptions>(data.Configuration, DeviceModelFeature.ChannelRtsp);
            Assert.Equal(554, options.DefaultPort);
            Assert.Equal(322, options.DefaultSecureRtspPort);
            Assert.Equal("RTSP Audio", Assert.Single(data.AudioInputs).Title);
        }

        /// <summary>
        /// UseRtsps moves all three ports to the secure default and forces TCP; an explicit port
        /// wins over either default.
        /// </summary>
        [Theory]
        [InlineData("{\"UseRtsps\":true}", 322, RtspOption2.ForceTcpRtsps)]
        [InlineData("{\"UseRtsps\":true,\"Port\":7000}", 7000, RtspOption2.ForceTcpRtsps)]
        [InlineData("{\"Port\":8554,\"UseBasicAuth\":true,\"RtspStreamType\":\"RtpOverHttp\"}", 8554, RtspOption2.Unknown)]
        public void RtspDevicePortsFollowUseRtspsAndAnExplicitPort(string channelRtsp, int port, RtspOption2 options2)
        {
            var handler = new DeviceHandler();
            var device = new RtspDevice.RtspDevice(handler, 1, "camera");
            device.SetDeviceConfig("camera", new NetworkConfig("127.0.0.1", 80, "u", "p", false), null, null);

            // The ChannelRtsp object from each data row is placed next to the fixed path object.
            device.SetConfigData(0, "{\"ChannelRstpDevice\":{\"Path\":\"/live\"},\"ChannelRtsp\":" + channelRtsp + "}", false, null);

            var rtsp = Assert.IsType<TransportConfigRtsp>(handler.Updates.Single().Item2);
            // The main, substream and audio output ports always move together. For example, the
            // second row sets UseRtsps but also gives 7000, so all three ports are 7000 rather
            // than 322.
            Assert.Equal(new[] { port, port, port }, new[] { rtsp.Port, rtsp.SubstreamPort, rtsp.AudioOutputPort });
            Assert.Equal(options2, rtsp.RtspOptions2);
            // UseBasicAuth adds Basic to the default AddAcceptHeaderForDescribe flag. Without it,
            // only the default flag is set.
            Assert.Equal(channelRtsp.Contains("UseBasicAuth") ? RtspOption.Basic | RtspOption.AddAcceptHeaderForDescribe : RtspOption.AddAcceptHeaderForDescribe, rtsp.RtspOptions);
            Assert.Equal(channelRtsp.Contains("RtpOverHttp") ? RtpMode.Http : RtpMode.Udp, rtsp.RtpMode);
        }

        /// <summary>
        /// Channel settings given before any network settings still push an update. The network
        /// call then pushes a second update that holds both host and path.
        /// </summary>
        [Fact]
        public void RtspDeviceTakesChannelSettingsBeforeTheNetworkSettings()
        {
            var handler = new DeviceHandler();
            var device = new RtspDevice.RtspDevice(handler, 1, "camera");

            device.SetConfigData(0, "{\"ChannelRstpDevice\":{\"Path\":\"/live\"}}", false, null);
            device.SetDeviceConfig("camera", new NetworkConfig("127.0.0.1", 80, "u", "p", false), null, null);

            Assert.Equal(2, handler.Updates.Count);
            var rtsp = Assert.IsType<TransportConfigRtsp>(handler.Updates.Last().Item2);
            Assert.Equal(("127.0.0.1", "/live"), (rtsp.Host, rtsp.Path));
        }

        [Fact]
        public void VideoFileDeviceGivesTheFileWithDefaultDelays()
        {
            var handler = new DeviceHandler();
            var device = new VideoFileDevice(handler, 2, "file");

            // Only the substream delay is given here. The main delay is left to its default.
            device.SetConfigData(1, "{\"ChannelVideoFile\":{\"Path\":\"/v/a.avi\",\"SubstreamPath\":\"/v/b.avi\",\"SubstreamDelayMs\":80}}", true, null);

            var (channel, configuration) = Assert.Single(handler.Updates);
            Assert.Equal(1, channel);
            var file = Assert.IsType<TransportConfigVideoFile>(configuration);
            Assert.Equal("/v/a.avi", file.Path);
            // 40 ms is the default delay when the JSON gives none.
            Assert.Equal(40, file.DelayMs);
            Assert.Equal("/v/b.avi", file.SubstreamPath);
            Assert.Equal(80, file.SubstreamDelayMs);
            Assert.True(file.Audio);
            Assert.Equal(TransportType.VideoFile, device.GetTransportType());
            Assert.Equal("AVI Audio", Assert.Single(device.GetConfigurationData(1, ConfigurationFlags.AudioInputs).AudioInputs).Title);
        }

        /// <summary>
        /// Entries logged in a device's scope are kept once its log is started; GetLog gives
        /// those after the stamp asked from, and nothing once the log is removed.
        /// </summary>
        [Fact]
        public void OnvifLoggerKeepsEachStartedDeviceLogSinceATimeStamp()
        {
            // Only device 7001 has a started log. Device 7002 has none, so GetLog returns null for
            // it and its entries are dropped.
            OnvifLogger.StartLog(7001);
            Assert.Null(OnvifLogger.GetLog(7002, new LogRequest()));

            LogInScope(7001, "first entry");
            LogInScope(7002, "not kept");
            var first = OnvifLogger.GetLog(7001, new LogRequest { TimeStamp = 0 });
            LogInScope(7001, "second entry");
            // Passing the stamp returned by the previous call yields only the entries logged after
            // it.
            var second = OnvifLogger.GetLog(7001, new LogRequest { TimeStamp = first.TimeStamp });

            Assert.Contains("first entry", Assert.Single(first.Entries));
            Assert.Contains("second entry", Assert.Single(second.Entries));
            Assert.True(second.TimeStamp > first.TimeStamp);

            // Once the log is removed, GetLog returns null again.
            OnvifLogger.RemoveLog(7001, TimeSpan.Zero);
            Assert.Null(OnvifLogger.GetLog(7001, new LogRequest()));
        }

        private static void LogInScope(int deviceId, string message)
        {
            // The logger takes the device id from the "DeviceId" key of the active scope.
            using (Logger.Default.BeginScope(new Dictionary<string, object> { ["DeviceId"] = deviceId }))
            {
                Logger.Default.LogInformation(message);
            }
        }

        /// <summary>
        /// Stands in for the device's event sink. It records each (channel, configuration) pair in
        /// the order the device sends them.
        /// </summary>
        private class DeviceHandler : IDeviceEventHandler
        {
            public List<(int, ITransportConfiguration)> Updates { get; } = new List<(int, ITransportConfiguration)>();

            public void OnTransportConfigurationUpdated(int channelId, ITransportConfiguration configuration)
            {
                Updates.Add((channelId, configuration));
            }
        }
    }
}
