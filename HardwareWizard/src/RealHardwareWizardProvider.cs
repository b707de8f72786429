/*
 * Implements the provider interface on top of Tester, and each method creates its own Tester and
 * disposes it before returning. Adapter queries return only hardware adapters that are not remote.
 * Test turns the event-driven test run into a blocking call. It wraps the caller's handler so that
 * test completion or token cancellation signals a shared wait event, after which the tester is
 * stopped.
 */
using System.Linq;
using System.Threading;
using DecoderPerformance;
using DirectX.Performance;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    internal class RealHardwareWizardProvider : IHardwareWizardProvider
    {
        #region CompletionTestEventHandler (class)

        /// <summary>
        /// Forwards every test event unchanged to the wrapped handler and, in addition, signals the
        /// wait event when the whole test completes.
        /// </summary>
        private class CompletionTestEventHandler : TestEventHandler
        {
            /// <summary>
            /// Owned and disposed by Test; this class only sets it.
            /// </summary>
            private readonly ManualResetEvent _completedWaitHandle;
            private readonly TestEventHandler _innerHandler;

            public CompletionTestEventHandler(TestEventHandler innerHandler, ManualResetEvent completedWaitHandle)
            {
                this._innerHandler = innerHandler;
                this._completedWaitHandle = completedWaitHandle;
            }

            public void OnTestStarted(TestParameters testParameters)
            {
                this._innerHandler.OnTestStarted(testParameters);
            }

            public void OnTestCompleted(int result)
            {
                try
                {
                    this._innerHandler.OnTestCompleted(result);
                }
                finally
                {
                    // Set in finally so the waiting thread is released even if the inner handler
                    // throws; that exception still propagates to whoever raised the event.
                    this._completedWaitHandle.Set();
                }
            }

            public void OnDisplayDetected(Display display)
            {
                this._innerHandler.OnDisplayDetected(display);
            }

            public void OnAdapterTestStarted(Adapter adapter)
            {
                this._innerHandler.OnAdapterTestStarted(adapter);
            }

            public void OnAdapterTestProgress(Adapter adapter, uint progress)
            {
                this._innerHandler.OnAdapterTestProgress(adapter, progress);
            }

            public void OnAdapterTestCompleted(Adapter adapter)
            {
                this._innerHandler.OnAdapterTestCompleted(adapter);
            }

            public void OnAdapterEngineMappingDetected(Adapter adapter, int engineType, int result)
            {
                this._innerHandler.OnAdapterEngineMappingDetected(adapter, engineType, result);
            }

            public void OnAdapterInputTestStarted(Adapter adapter, int inputWidth, int inputHeight)
            {
                this._innerHandler.OnAdapterInputTestStarted(adapter, inputWidth, inputHeight);
            }

            public void OnAdapterInputTestCompleted(Adapter adapter, int inputWidth, int inputHeight, Performance newPerformance)
            {
                this._innerHandler.OnAdapterInputTestCompleted(adapter, inputWidth, inputHeight, newPerformance);
            }

            public void OnTraceMessage(string message, int result)
            {
                this._innerHandler.OnTraceMessage(message, result);
            }
        }

        #endregion
        public GpuAdapterData[] GetGpuAdapters()
        {
            using (var tester = new Tester())
            {
                // Keeps only hardware adapters that are not remote, so ConfigurationManager works
                // solely with local hardware.
                var gpuAdapters = tester.GetStatisticsData(1000).adapterDataArray.Where(x => x.type == GpuAdapterData.AdapterType.AdapterHardware && !x.IsRemote()).ToArray();

                return gpuAdapters;
            }
        }

        public string GetDefaultAdapterInterfaceId()
        {
            using (var tester = new Tester())
            {
                return tester.GetDefaultAdapterInterfaceId();
            }
        }

        public void Test(TestParameters parameters, TestEventHandler configurationBuilder, CancellationToken cancellationToken)
        {
            // Disposal runs inner to outer: the cancellation registration goes first, so its
            // callback can no longer set the wait handle when the handle is disposed last.
            using (var waitHandle = new ManualResetEvent(false))
            {
                using (var tester = new Tester())
                {
                    // Cancelling only wakes the wait below; the test is halted by the Stop call
                    // that follows.
                    using (cancellationToken.Register(() => waitHandle.Set()))
                    {
                        var completionHandler = new CompletionTestEventHandler(configurationBuilder, waitHandle);

                        tester.Start(completionHandler, parameters);

                        // Waits with no timeout until completion or cancellation; on cancellation,
                        // Stop runs while the test may still be in progress.
                        waitHandle.WaitOne();

                        tester.Stop();
                    }
                }
            }
        }
    }
}
