/*
 * Tests for three static pieces of the ONVIF client and for the Delay type. ResolvePtzNode picks a
 * PTZ node. ResolveContinuousPtzSpeed works out the largest pan, tilt and zoom speeds. Delay is a
 * bounded, growing retry interval. The node tests use the PtzClient stub, whose direct lookup and
 * node list are fixed per test. The speed tests build PTZ spaces with the Space1D and Space2D
 * helpers and pass a fallback callback that counts its calls, so the tests can check when the
 * fallback spaces are asked for.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VMSManagedDevices.Onvif;
using VMSManagedDevices.Onvif.Clients;
using Wcf.MessageContracts.Onvif;
using Xunit;

namespace VMSManagedDevices.Tests
{
    public class PtzAndDelayTests
    {
        private const string PanTiltVelocity = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/VelocityGenericSpace";
        private const string ZoomVelocity = "http://www.onvif.org/ver10/tptz/ZoomSpaces/VelocityGenericSpace";
        private const string PanTiltSpeed = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/GenericSpeedSpace";

        /// <summary>
        /// A single context, with a null first argument and no cancellation, is shared by every
        /// resolution call.
        /// </summary>
        private static readonly Context Context = new Context(null, CancellationToken.None);

        [Fact]
        public void ResolvePtzNodeTakesTheDirectLookupThenAUniqueTokenOrNameMatch()
        {
            var a = new PTZNode { token = "A", Name = "Main" };
            var b = new PTZNode { token = "B", Name = "Aux" };
            var direct = new PTZNode { token = "D" };

            // The stub's direct lookup succeeds only for "D". "B" and "Main" therefore reach the
            // node list, where "B" matches a token and "Main" matches a name.
            Assert.Same(direct, OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, b }, direct), "D", Context));
            Assert.Same(b, OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, b }), "B", Context));
            Assert.Same(a, OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, b }), "Main", Context));
        }

        [Fact]
        public void ResolvePtzNodeGivesNullWhenAmbiguousAndTheOnlyNodeWithoutAUsableToken()
        {
            var a = new PTZNode { token = "A", Name = "Same" };
            var b = new PTZNode { token = "B", Name = "Same" };

            // Two nodes share token "A", so the token match is ambiguous and gives null.
            Assert.Null(OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, new PTZNode { token = "A" } }), "A", Context));
            Assert.Null(OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, b }), "Same", Context));
            Assert.Null(OnvifClient.ResolvePtzNode(new PtzClient(new[] { a, b }), null, Context));
            // A list with a single node gives that node even when the token matches nothing.
            Assert.Same(a, OnvifClient.ResolvePtzNode(new PtzClient(new[] { a }), "unknown", Context));
            Assert.Null(OnvifClient.ResolvePtzNode(new PtzClient(null), "A", Context));
            // A null client throws, while a client returning a null node list gives null.
            Assert.Throws<ArgumentNullException>(() => OnvifClient.ResolvePtzNode(null, "A", Context));
        }

        [Fact]
        public void ResolveContinuousPtzSpeedUsesThePrimarySpacesWithoutAskingForTheFallback()
        {
            var configuration = new PTZConfiguration { DefaultContinuousPanTiltVelocitySpace = PanTiltVelocity, DefaultContinuousZoomVelocitySpace = ZoomVelocity };
            var primary = new PTZSpaces
            {
                ContinuousPanTiltVelocitySpace = new[] { Space2D(PanTiltVelocity, -1, 1, -0.5f, 0.5f) },
                ContinuousZoomVelocitySpace = new[] { Space1D(ZoomVelocity, -2, 1) }
            };
            int fallbackCalls = 0;

            // The fallback is a callback so that it is asked for only when needed. Here it returns
            // null, so any use of it would leave axes empty.
            var speed = OnvifClient.ResolveContinuousPtzSpeed(configuration, primary, () =>
            {
                fallbackCalls++;
                return null;
            });

            Assert.Equal(0, fallbackCalls);
            // Each axis takes the larger absolute bound of its range. Pan is 1 from -1..1, tilt is
            // 0.5 from -0.5..0.5, and zoom is 2 from -2..1.
            Assert.Equal(new PtzSpeed { Pan = 1, Tilt = 0.5, Zoom = 2 }, speed);
        }

        /// <summary>
        /// An axis the primary spaces leave open is filled from the fallback spaces (asked for
        /// once), then from the generic speed spaces; an axis already found keeps its value.
        /// </summary>
        [Fact]
        public void ResolveContinuousPtzSpeedFillsMissingAxesFromFallbackThenGenericSpeedSpaces()
        {
            var configuration = new PTZConfiguration { DefaultContinuousPanTiltVelocitySpace = PanTiltVelocity, DefaultContinuousZoomVelocitySpace = ZoomVelocity };
            var primary = new PTZSpaces
            {
                ContinuousZoomVelocitySpace = new[] { Space1D(ZoomVelocity, -3, 3) },
                PanTiltSpeedSpace = new[] { Space1D(PanTiltSpeed, 0, 4) }
            };
            var fallback = new PTZSpaces
            {
                ContinuousPanTiltVelocitySpace = new[] { Space2D(PanTiltVelocity, -1, 1, 0, 0) },
                ContinuousZoomVelocitySpace = new[] { Space1D(ZoomVelocity, -9, 9) }
            };
            int fallbackCalls = 0;

            var speed = OnvifClient.ResolveContinuousPtzSpeed(configuration, primary, () =>
            {
                fallbackCalls++;
                return fallback;
            });

            Assert.Equal(1, fallbackCalls);
            // Zoom is 3 from the primary space and keeps that value over the fallback's 9. Pan is
            // 1 from the fallback X range. The fallback Y range 0..0 gives tilt 0, which is
            // treated as missing, so tilt is filled with 4 from the primary PanTiltSpeedSpace.
            Assert.Equal(new PtzSpeed { Pan = 1, Tilt = 4, Zoom = 3 }, speed);
            // Without a PTZ configuration the result is empty, even though spaces are supplied.
            Assert.True(OnvifClient.ResolveContinuousPtzSpeed(null, primary, () => fallback).IsEmpty);
        }

        /// <summary>
        /// The interval steps from the minimum and is held at the maximum; Increase says true only
        /// when the step fell below the minimum and was raised to it.
        /// </summary>
        [Fact]
        public void DelayGrowsWithinItsBoundsAndResets()
        {
            // The interval starts at the 1 s minimum. Each step doubles it, and the 60 s maximum
            // caps it.
            var delay = new Delay(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(60), x => TimeSpan.FromTicks(x.Ticks * 2));

            var intervals = new List<double>();
            for (int i = 0; i < 8; i++)
            {
                Assert.False(delay.Increase());
                intervals.Add(delay.Interval.TotalSeconds);
            }

            // 32 doubled is 64, which is held at 60. Every later step also stays at 60.
            Assert.Equal(new double[] { 2, 4, 8, 16, 32, 60, 60, 60 }, intervals);
            delay.Reset();
            Assert.Equal(TimeSpan.FromSeconds(1), delay.Interval);

            // A step function returning zero puts the next interval below the minimum. Increase
            // raises it back to 1 s and reports true.
            delay.CalculateNextInterval = x => TimeSpan.Zero;
            Assert.True(delay.Increase());
            Assert.Equal(TimeSpan.FromSeconds(1), delay.Interval);
        }

        /// <summary>
        /// Builds a 2D space description: XRange feeds pan and YRange feeds tilt in the speed
        /// tests.
        /// </summary>
        private static Space2DDescription Space2D(string uri, float xMin, float xMax, float yMin, float yMax)
        {
            return new Space2DDescription
            {
                URI = uri,
                XRange = new FloatRange { Min = xMin, Max = xMax },
                YRange = new FloatRange { Min = yMin, Max = yMax }
            };
        }

        /// <summary>
        /// Builds a 1D space description used for zoom velocity and generic speed spaces.
        /// </summary>
        private static Space1DDescription Space1D(string uri, float min, float max)
        {
            return new Space1DDescription { URI = uri, XRange = new FloatRange { Min = min, Max = max } };
        }

        /// <summary>
        /// A PTZ service whose direct node lookup gives one node (or none) and whose node list is
        /// fixed.
        /// </summary>
        private class PtzClient : IPtzClient
        {
            private readonly PTZNode[] _nodes;
            private readonly PTZNode _direct;

            public PtzClient(PTZNode[] nodes, PTZNode direct = null)
            {
                _nodes = nodes;
                _direct = direct;
            }

            /// <summary>
            /// Returns the direct node only when its token equals the one asked for. Otherwise it
            /// returns null, which makes the resolver fall back to the node list.
            /// </summary>
            public PTZNode GetNode(string nodeToken, Context context) => _direct?.token == nodeToken ? _direct : null;

            /// <summary>
            /// Returns the fixed array as given, which may be null.
            /// </summary>
            public PTZNode[] GetNodes(Context context) => _nodes;

            /// <summary>
            /// The remaining operations throw NotSupportedException. These tests need only GetNode
            /// and GetNodes.
            /// </summary>
            public void ContinuousMove(string profileToken, PTZSpeed speed, Context context) => throw new NotSupportedException();

            public void StopMove(string profileToken, bool panTilt, bool zoom, Context context) => throw new NotSupportedException();

            public IList<PTZPreset> GetPresets(string profileToken, Context context) => throw new NotSupportedException();

            public void SetPreset(string profileToken, string presetName, string presetToken, Context context) => throw new NotSupportedException();

            public void RemovePreset(string profileToken, string presetToken, Context context) => throw new NotSupportedException();

            public void GotoPreset(string profileToken, string presetToken, Context context) => throw new NotSupportedException();

            public void GotoHomePosition(string profileToken, Context context) => throw new NotSupportedException();

            public PTZConfigurationOptions GetPtzConfigurationOptions(string configurationToken, Context context) => throw new NotSupportedException();
        }
    }
}
