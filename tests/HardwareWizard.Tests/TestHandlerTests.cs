/*
 * Calls TestHandler's tester callbacks in the order a run delivers them and checks the
 * configuration the handler was given, along with what its LineLogged, AdapterTestProgress and
 * AdapterTestCompleted events carry. The constructor attaches the handlers to lists; xUnit makes a
 * new instance for each test, so every test starts with empty lists and an empty configuration. A
 * final test checks how Adapter.GetStatus derives a status from the support flag, the result code
 * and the performance results.
 */
using System.Collections.Generic;
using System.Linq;
using DirectX.Performance;
using Garvanex.Infrastructure.Utililities.Controls;
using Garvanex.Wizards.Wizards.HardwareWizard;
using Xunit;

namespace Garvanex.Wizards.Tests
{
    /// <summary>
    /// TestHandler turns the tester's callbacks into the tested configuration, progress events and
    /// log lines.
    /// </summary>
    public class TestHandlerTests
    {
        /// <summary>
        /// The well-known "no such interface" result code, used here as a failing result for
        /// adapters and runs.
        /// </summary>
        private const uint NoInterface = 0x80004002;

        /// <summary>
        /// The handler writes the tested displays, parameters and adapters into this configuration.
        /// </summary>
        private readonly Configuration _configuration = new Configuration();
        private readonly TestHandler _handler;
        private readonly List<LogLineEventArgs> _lines = new List<LogLineEventArgs>();
        private readonly List<TestHandler.AdapterTestProgressEventArgs> _progress = new List<TestHandler.AdapterTestProgressEventArgs>();
        private readonly List<Adapter> _completed = new List<Adapter>();

        public TestHandlerTests()
        {
            _handler = new TestHandler(_configuration);
            _handler.LineLogged += (s, e) => _lines.Add(e);
            _handler.AdapterTestProgress += (s, e) => _progress.Add(e);
            _handler.AdapterTestCompleted += (s, e) => _completed.Add(e.Adapter);
        }

        /// <summary>
        /// Results differ only in decoder usage and in the valid flag; valid 0 marks a run that
        /// does not count.
        /// </summary>
        private static Result Measured(double decoderUsage, uint valid = 1)
        {
            return new Result { valid = valid, result = 0, systemUsageDecoder = decoderUsage, systemUsage3d = 10, keyFrameCount = 2, keyFrameDataSize = 4096 };
        }

        [Fact]
        public void ARun_IsRecordedOnTheStoredAdapter_KeepingOneResultPerInput()
        {
            // An adapter from an earlier run; the test expects it to be gone once the new run has
            // been recorded.
            _configuration.adapterArray.Add(new Adapter { interfaceId = "old" });
            var parameters = new TestParameters();
            var adapter = new Adapter { interfaceId = "gpu", luidLow = 7, supported = 1 };

            _handler.OnTestStarted(parameters);
            _handler.OnDisplayDetected(new Display { name = "display", primary = 1 });
            _handler.OnAdapterTestStarted(adapter);
            // Of decoder usages 20, 40 and 95, the stored result is expected to be the 40 one.
            var fullHd = new Performance { inputWidth = 1920, inputHeight = 1080, resultArray = { Measured(20), Measured(40), Measured(95) } };
            _handler.OnAdapterInputTestCompleted(adapter, 1920, 1080, fullHd);
            // Here the stored result is expected to be the one with 99, not the 95 or the invalid
            // 50.
            var uhd = new Performance { inputWidth = 3840, inputHeight = 2160, resultArray = { Measured(95), Measured(99), Measured(50, valid: 0) } };
            _handler.OnAdapterInputTestCompleted(adapter, 3840, 2160, uhd);
            // The tester may report the end on another object of the same adapter (same LUID).
            var report = new Adapter { interfaceId = "gpu", luidLow = 7, canDecode = 1, canRender = 1, result = 0, encode = { 1 } };
            _handler.OnAdapterTestCompleted(report);

            Assert.Same(parameters, _configuration.testParameters);
            Assert.Equal("display", _configuration.displayArray.Single().name);
            var stored = _configuration.adapterArray.Single();
            // The report's values (canDecode, encode) land on the adapter object passed to
            // OnAdapterTestStarted, which stays the stored one, while the completed event carries
            // the report itself.
            Assert.Same(adapter, stored);
            Assert.Equal(40, stored.performanceArray[0].resultArray.Single().systemUsageDecoder);
            Assert.Equal(99, stored.performanceArray[1].resultArray.Single().systemUsageDecoder);
            Assert.Equal(1u, stored.canDecode);
            Assert.Equal(new uint[] { 1 }, stored.encode);
            Assert.Equal(GpuStatus.Passed, stored.GetStatus());
            // A single progress event is expected, with progress 0 and the adapter's interface id.
            Assert.Equal(0, _progress.Single().Progress);
            Assert.Equal("gpu", _progress.Single().Id);
            Assert.Same(report, _completed.Single());
        }

        [Fact]
        public void ResultCodes_MapToSeverities_AndKnownFailuresAreExplained()
        {
            // The decoder engine mapping "2" shows up in the log line as [2]; the NoInterface
            // result makes the adapter fail.
            var adapter = new Adapter { interfaceId = "gpu", luidLow = 7, name = "gpu", engineDecoder = "2", result = NoInterface };

            _handler.OnAdapterEngineMappingDetected(adapter, (int)GpuAdapterData.EngineType.EngineDecoder, 0);
            _handler.OnAdapterTestCompleted(adapter);
            _handler.OnTraceMessage("trace", 0);
            _handler.OnTestCompleted(1);

            // Lines are checked by position: 1 is the engine mapping as Info, 2 the failed adapter
            // as Error, 3 the explanation of NoInterface, 4 the trace as Debug, and 5 the end of
            // the test with code 1 as Warning.
            Assert.Equal("Mapping of \"EngineDecoder\" engine has been found: [2]", _lines[1].Text);
            Assert.Equal(EventSeverity.Info, _lines[1].Severity);
            Assert.Equal(EventSeverity.Error, _lines[2].Severity);
            Assert.Equal("Hardware decoding is not supported by decoder library", _lines[3].Text);
            Assert.Equal(EventSeverity.Debug, _lines[4].Severity);
            Assert.Equal(EventSeverity.Warning, _lines[5].Severity);
        }

        [Fact]
        public void Status_FollowsSupportResultAndPerformance()
        {
            // An adapter that is not supported is Unsupported; a supported one with a nonzero
            // result code is Failed, whatever that code is.
            Assert.Equal(GpuStatus.Unsupported, new Adapter { supported = 0, result = 0 }.GetStatus());
            Assert.Equal(GpuStatus.Failed, new Adapter { supported = 1, result = NoInterface }.GetStatus());
            // Supported, result 0 and no performance results gives Unknown: it has not been
            // tested.
            Assert.Equal(GpuStatus.Unknown, new Adapter { supported = 1, result = 0 }.GetStatus());
            Assert.Equal(GpuStatus.Failed, new Adapter { supported = 1, result = 1 }.GetStatus());
            var failedRun = new Performance { resultArray = { new Result { result = NoInterface } } };
            // A run whose only result failed makes the adapter Failed.
            Assert.Equal(GpuStatus.Failed, new Adapter { supported = 1, result = 0, performanceArray = { failedRun } }.GetStatus());
            var run = new Performance { resultArray = { new Result { result = NoInterface }, new Result { result = 0 } } };
            // One passing result among the results of a run is enough for Passed.
            Assert.Equal(GpuStatus.Passed, new Adapter { supported = 1, result = 0, performanceArray = { run } }.GetStatus());
        }
    }
}
