// Stand-in for the native decoder benchmark's callback interface (DecoderPerformance.TestEventHandler
// of the C++/CLI half of DirectX.dll). The members are the ones the wizard's handlers implement.
using DirectX.Performance;

namespace DecoderPerformance
{
	public interface TestEventHandler
	{
		void OnTestStarted(TestParameters testParameters);

		void OnTestCompleted(int result);

		void OnDisplayDetected(Display display);

		void OnAdapterTestStarted(Adapter adapter);

		void OnAdapterTestProgress(Adapter adapter, uint progress);

		void OnAdapterTestCompleted(Adapter adapter);

		void OnAdapterEngineMappingDetected(Adapter adapter, int engineType, int result);

		void OnAdapterInputTestStarted(Adapter adapter, int inputWidth, int inputHeight);

		void OnAdapterInputTestCompleted(Adapter adapter, int inputWidth, int inputHeight, Performance newPerformance);

		void OnTraceMessage(string message, int result);
	}
}
