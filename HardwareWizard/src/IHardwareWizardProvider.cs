using System.Threading;
using DecoderPerformance;
using DirectX.Performance;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// The machine's GPUs and their decoder test, as the wizard sees them.
    /// </summary>
    public interface IHardwareWizardProvider
    {
        GpuAdapterData[] GetGpuAdapters();

        string GetDefaultAdapterInterfaceId();

        /// <summary>
        /// Runs the test to its end, or until the token is cancelled; results arrive through the
        /// handler.
        /// </summary>
        void Test(TestParameters parameters, TestEventHandler configurationBuilder, CancellationToken cancellationToken);
    }
}
