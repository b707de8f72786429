/*
 * Receives callbacks from a hardware performance test, reports each step as a log line through the
 * LineLogged event, and merges the reported adapter, display and performance data into one shared
 * Configuration. Every callback that changes the configuration locks on that Configuration
 * instance. OnTestStarted clears it first. Later callbacks append displays and adapters or find
 * the stored adapter by its LUID and copy the new values onto it. Save writes the configuration as
 * JSON through a temporary file. ConfigurationHelpers adds extension methods that look up, reorder
 * and edit adapters by interfaceId, and turn the uint flag fields into bools and back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CentralServer;
using Garvanex.Infrastructure.Utililities;
using Garvanex.Infrastructure.Utililities.Controls;
using DecoderPerformance;
using DirectX.Performance;
using Newtonsoft.Json;
using Environment = System.Environment;
using Monitor = System.Threading.Monitor;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
	#region AdapterTestProgressEventArgs

	/// <summary>
	/// Implements TestEventHandler. Other code that reads the same Configuration while a test runs
	/// should lock on that instance, as every method here does.
	/// </summary>
	internal class TestHandler : TestEventHandler
	{
		/// <summary>
		/// HRESULT codes stored as uint. They are cast to int before being compared with
		/// adapter.result, so a code with the high bit set matches the negative int form of the
		/// same bits.
		/// </summary>
		protected static readonly uint _errorNoInterface = (uint)0x80004002;       // E_NOINTERFACE
		protected static readonly uint _errorNotSupported = (uint)0x80070032;     // ERROR_NOT_SUPPORTED

		/// <summary>
		/// Holds the collected test data and also serves as the lock object for every change made
		/// to it here.
		/// </summary>
		private readonly Configuration _configuration;

		/// <summary>
		/// When false, a newly stored performance entry keeps at most one result. The value is also
		/// passed to Performance.Assign when an existing entry is updated.
		/// </summary>
		public bool Trace;

		public TestHandler(Configuration configuration)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException("configuration");
			}
			_configuration = configuration;
		}

		public class AdapterTestProgressEventArgs : EventArgs
		{
			public AdapterTestProgressEventArgs(string id, int progress)
			{
				Id = id;
				Progress = progress;
			}

			public string Id { get; private set; }
			public int Progress { get; private set; }
		}

		#endregion

		/// <summary>
		/// Must run before the other callbacks. The configuration is cleared so that the adapters
		/// and displays of an earlier run are not mixed with this one, because the later callbacks
		/// only append to it.
		/// </summary>
		public void OnTestStarted(TestParameters testParameters)
		{
			WriteLogLine("Starting performance test");

			lock(_configuration)
			{
				_configuration.Clear();
				_configuration.time = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
				_configuration.testParameters = testParameters;
			}
		}

		public void OnTestCompleted(int result)
		{
			// Maps a result to a log severity: zero is Info, a negative value (a failure HRESULT)
			// is Error, and a positive value is Warning. For example 0x80004002 is negative as an
			// int, so it is logged as Error.
			EventSeverity severity = (result == 0) ? EventSeverity.Info : ((result < 0) ? EventSeverity.Error : EventSeverity.Warning);

			WriteLogLine(String.Format("Performance test has been completed, result 0x{0:X8}", result), severity);

			OnTestCompleted(new TestCompletedEventArgs(result));
		}

		#region TestCompletedEventArgs

		public class TestCompletedEventArgs : EventArgs
		{
			public TestCompletedEventArgs(int result)
			{
				Result = result;
			}

			public int Result { get; private set; }
		}

		#endregion

		/// <summary>
		/// A non-zero display.primary counts as primary. Displays are appended without any
		/// duplicate check.
		/// </summary>
		public void OnDisplayDetected(Display display)
		{
			WriteLogLine(String.Format("Display detected: \"{0}\", {1}primary",
				display.name, (0 != display.primary) ? "" : "NOT "));

			lock(_configuration)
			{
				_configuration.displayArray.Add(display);
			}
		}

		public void OnAdapterTestStarted(Adapter adapter)
		{
			WriteLogLine(String.Format("Starting performance test of \"{0}\" adapter ({1})",
				adapter.name, GetAdapterInfo(adapter)));

			lock(_configuration)
			{
				// Appended without a duplicate check. Later callbacks find this entry by LUID
				// through FindAdapter.
				_configuration.adapterArray.Add(adapter);
			}

			// Reports 0% keyed by interfaceId, so listeners can match it with later progress and
			// completion events.
			OnAdapterTestProgress(new AdapterTestProgressEventArgs(adapter.interfaceId, 0));
		}

		public void OnAdapterTestProgress(Adapter adapter, uint progress)
		{
			// The returned bool is ignored, so an adapter with no stored entry is still logged and
			// its progress is still raised.
			UpdateAdapter(adapter);

			WriteLogLine(String.Format("{0}% completed for \"{1}\" adapter ({2})",
				progress, adapter.name, GetAdapterInfo(adapter)), EventSeverity.Info);

			OnAdapterTestProgress(new AdapterTestProgressEventArgs(adapter.interfaceId, (int)progress));
		}

		public void OnAdapterTestCompleted(Adapter adapter)
		{
			int result;

			// Copies only the decode, render and encode capabilities and the result onto the
			// stored entry. UpdateAdapter copies a wider set of fields during progress.
			lock(_configuration)
			{
				Adapter adapterPreset = _configuration.FindAdapter(adapter.luidLow, adapter.luidHigh);
				if(adapterPreset != null)
				{
					adapterPreset.canDecode        = adapter.canDecode;
					adapterPreset.canRender        = adapter.canRender;
					adapterPreset.encode           = adapter.encode;
					adapterPreset.encoderCapsArray = adapter.encoderCapsArray;
					adapterPreset.result           = adapter.result;
				}
			}

			// adapter.result is an unsigned HRESULT. Casting it to int makes failure codes
			// negative, which the severity mapping and the comparisons below rely on.
			result = (int)adapter.result;
			EventSeverity severity = (result == 0) ? EventSeverity.Info : ((result < 0) ? EventSeverity.Error : EventSeverity.Warning);

			WriteLogLine(String.Format("Performance test of \"{0}\" adapter completed ({1}, result 0x{2:X8})",
				adapter.name, GetAdapterInfo(adapter), result), severity);

			if((int)_errorNoInterface == result)
			{
				WriteLogLine("Hardware decoding is not supported by decoder library", severity);
			}
			else if((int)_errorNotSupported == result)
			{
				WriteLogLine("Hardware decoding is not supported by OS", severity);
			}

			OnAdapterTestCompleted(new AdapterTestCompletedEventArgs(adapter));
		}

		/// <summary>
		/// Logs the decoder or 3D engine mapping that was found for an adapter and copies both
		/// mapping strings onto the stored adapter entry.
		/// </summary>
		public void OnAdapterEngineMappingDetected(Adapter adapter, int engineType, int result)
		{
			EventSeverity severity = (result == 0) ? EventSeverity.Info : ((result < 0) ? EventSeverity.Error : EventSeverity.Warning);

			WriteLogLine(String.Format("Engine mapping detected on adapter \"{0}\" ({1:X}:{2:X})",
				adapter.name, adapter.luidHigh, adapter.luidLow), severity);

			if(result == 0)
			{
				string mapping = "";
				// Any other engine type leaves the mapping empty in the log line.
				if((int)GpuAdapterData.EngineType.EngineDecoder == engineType)
				{
					mapping = adapter.engineDecoder;
				}
				else if((int)GpuAdapterData.EngineType.Engine3D == engineType)
				{
					mapping = adapter.engine3d;
				}

				WriteLogLine(String.Format("Mapping of \"{0}\" engine has been found: [{1}]",
				                           (GpuAdapterData.EngineType)engineType, mapping), severity);
			}
			else
			{
				WriteLogLine(String.Format("Mapping of \"{0}\" engine has NOT been found",
				                           (GpuAdapterData.EngineType)engineType), severity);
			}

			// copy mapping to preset adapter
			if(0 <= result)
			{
				// This runs for positive results as well as zero. A warning result therefore still
				// copies the mapping strings, even though it was logged as not found.
				lock(_configuration)
				{
					Adapter adapterPreset = _configuration.FindAdapter(adapter.luidLow, adapter.luidHigh);
					if(adapterPreset != null)
					{
						adapterPreset.engine3d = adapter.engine3d;
						adapterPreset.engineDecoder = adapter.engineDecoder;
					}
				}
			}
		}

		public void OnAdapterInputTestStarted(Adapter adapter, int inputWidth, int inputHeight)
		{
			WriteLogLine(String.Format("Starting performance test for {0}x{1} resolution", inputWidth, inputHeight));
		}

		public void OnAdapterInputTestCompleted(Adapter adapter, int inputWidth, int inputHeight, Performance newPerformance)
		{
			Result trueAcceptableResult;
			// The summary uses the last result that is acceptable for both decoding and
			// converting. If there is none, the log line has no summary.
			Result defaultResult = newPerformance.FindLastAcceptable(decoding: true, converting: true);
			string summary = "";

			if(defaultResult != null)
			{
				// Usage figures are shown as system(process) pairs with two decimals, and the
				// average key-frame size is divided by 1024 to give KB.
				summary = String.Format("\n\tDecoder(s): {0}" +
				                     "\n\tGPU usage: {1:N2}%({2:N2}%), {3:N2}%({4:N2}%)" +
				                     "\n\tCPU usage: {5:N2}%({6:N2}%)" +
				                     "\n\tAvg. size of key-frame: {7}KB",
				                     defaultResult.decoderCount,
				                     defaultResult.systemUsageDecoder, defaultResult.processUsageDecoder,
				                     defaultResult.systemUsage3d, defaultResult.processUsage3d,
				                     defaultResult.systemUsageCpu, defaultResult.processUsageCpu,
				                     defaultResult.GetAvgKeyFrameDataSize() / 1024);
			}

			WriteLogLine(String.Format("Performance test for {0}x{1} resolution completed{2}", inputWidth, inputHeight, summary));

			lock(_configuration)
			{
				Adapter adapterPreset = _configuration.FindAdapter(adapter.luidLow, adapter.luidHigh);
				if(adapterPreset != null)
				{
					// An entry is matched by input type and resolution. An existing entry is
					// updated in place through Assign. Otherwise the new one is added.
					Performance presetPerformance = adapterPreset.FindPerformance(newPerformance.inputType, inputWidth, inputHeight);
					if (presetPerformance != null)
					{
						presetPerformance.Assign(newPerformance, Trace);
					}
					else
					{
						// Without Trace, the result list is cut down to one result: the last
						// acceptable one, or else the last valid one, or none if neither exists.
						// With Trace, every result is kept.
						if (!Trace)
						{
							trueAcceptableResult = newPerformance.FindLastAcceptable(decoding: true, converting: true);
							if (trueAcceptableResult == null)
							{
								trueAcceptableResult = newPerformance.FindLastValid();
							}
							// The chosen result is taken before Clear, so it survives the clear
							// and is then re-added as the only element.
							newPerformance.resultArray.Clear();
							if (trueAcceptableResult != null)
							{
								newPerformance.resultArray.Add(trueAcceptableResult);
							}
						}
						// The same Performance instance that was passed in is stored, not a copy.
						adapterPreset.performanceArray.Add(newPerformance);
					}
				}
			}
		}

		public void OnTraceMessage(string message, int result)
		{
			// Unlike the other callbacks, a zero result is logged at Debug rather than Info.
			EventSeverity severity = (result == 0) ? EventSeverity.Debug : ((result < 0) ? EventSeverity.Error : EventSeverity.Warning);
			WriteLogLine(String.Format("*** Trace: \"{0}\", result 0x{1:X8}", message, result), severity);
		}

		public event EventHandler<AdapterTestCompletedEventArgs> AdapterTestCompleted;

		public event EventHandler<AdapterTestProgressEventArgs> AdapterTestProgress;

		public event EventHandler<LogLineEventArgs> LineLogged;

		/// <summary>
		/// Serializes under the lock, then writes the JSON to fileName.tmp and moves it into place.
		/// Any exception is logged and makes the method return false. On success it returns true.
		/// </summary>
		public bool Save(string fileName, bool backup)
		{
			string text;
			string fileNameTemp;
			string fileNameBackup;

			try
			{
				lock(_configuration)
				{
					text = JsonConvert.SerializeObject(_configuration);
				}

				// save to a temporary file
				fileNameTemp = fileName + ".tmp";
				fileNameBackup = fileName + ".bak";
				using(FileStream fs = new FileStream(fileNameTemp, FileMode.Create, FileAccess.Write))
				{
					using(StreamWriter sw = new StreamWriter(fs))
					{
						sw.Write(text);
					}
				}
				// create a backup if requested
				if(backup && File.Exists(fileName))
				{
					// File.Move throws if the destination exists, so an older .bak is deleted
					// first.
					if(File.Exists(fileNameBackup))
					{
						File.Delete(fileNameBackup);
					}
					File.Move(fileName, fileNameBackup);
				}
				// remove previous file if backup is not requested
				if(!backup && File.Exists(fileName))
				{
					// The target is removed for the same reason: File.Move will not overwrite it.
					File.Delete(fileName);
				}
				// move from temp file to physical file
				File.Move(fileNameTemp, fileName);
			}
			catch(Exception ex)
			{
				WriteLogLine(ex.ToString());
				return false;
			}
			return true;
		}

		public event EventHandler<TestCompletedEventArgs> TestCompleted;

		/// <summary>
		/// Builds a comma-separated list of the set flags. For example, supported and canDecode
		/// non-zero with no encoders gives "supported, canDecode". An adapter with no flags gives
		/// an empty string.
		/// </summary>
		private static string GetAdapterInfo(Adapter adapter)
		{
			string text = "";

			if(0 != adapter.supported)
			{
				text += "supported";
			}

			if(0 != adapter.legacy)
			{
				if(0 != text.Length)
				{
					text += ", ";
				}
				text += "legacy";
			}

			if(0 != adapter.canDecode)
			{
				if(0 != text.Length)
				{
					text += ", ";
				}
				text += "canDecode";
			}

			if(0 != adapter.canRender)
			{
				if(0 != text.Length)
				{
					text += ", ";
				}
				text += "canRender";
			}

			if(0 != adapter.h265Supported)
			{
				if(0 != text.Length)
				{
					text += ", ";
				}
				text += "h265";
			}

			string encoderInfo = GetEncoderInfo(adapter);
			if(encoderInfo != null)
			{
				if(0 != text.Length)
				{
					text += ", ";
				}

				text += encoderInfo;
			}

			return text;
		}

		/// <summary>
		/// Adds the codec's display name at most once, on the first non-null capability entry with
		/// a matching codec id that reports IsSupported. A null caps array adds nothing.
		/// </summary>
		private static void AddEncoderName(Adapter adapter, ImageCodec codec, System.Collections.Generic.ICollection<string> encoderNames)
		{
			if(adapter.encoderCapsArray == null)
				return;
			int searchCodecId = (int)codec;
			foreach(EncoderCapabilities caps in adapter.encoderCapsArray)
			{
				if(caps == null || caps.codecId != searchCodecId || !caps.IsSupported())
					continue;

				encoderNames.Add(codec.GetEnumDisplayName());
				break;
			}
		}

		/// <summary>
		/// Returns null when no encoder matches, so GetAdapterInfo leaves the encoder part out. AV1
		/// is checked only when the AV1 feature flag is on.
		/// </summary>
		private static string GetEncoderInfo(Adapter adapter)
		{
			System.Collections.Generic.List<string> encoderNames = new System.Collections.Generic.List<string>();
			AddEncoderName(adapter, ImageCodec.H264HighProfile, encoderNames);
			AddEncoderName(adapter, ImageCodec.H265, encoderNames);

			if(HardwareWizardFeatures.Av1EncodingEnabled)
				AddEncoderName(adapter, ImageCodec.AV1HighProfile, encoderNames);

			if(encoderNames.Count > 0)
				return "encoderCaps [" + String.Join(", ", encoderNames) + "]";
			else
				return null;
		}

		#region AdapterTestCompletedEventArgs

		public class AdapterTestCompletedEventArgs : EventArgs
		{
			public AdapterTestCompletedEventArgs(Adapter adapter)
			{
				Adapter = adapter;
			}

			public Adapter Adapter { get; private set; }
		}

		/// <summary>
		/// Joins the values with commas and no spaces. For example, {1, 2, 3} gives "1,2,3".
		/// </summary>
		private static string GetIndexArrayDump(uint[] indicies)
		{
			return string.Join(",", indicies);
		}

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot cause a NullReferenceException.
		/// </summary>
		private void OnAdapterTestCompleted(AdapterTestCompletedEventArgs e)
		{
			EventHandler<AdapterTestCompletedEventArgs> handler = AdapterTestCompleted;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		private void OnAdapterTestProgress(AdapterTestProgressEventArgs e)
		{
			EventHandler<AdapterTestProgressEventArgs> handler = AdapterTestProgress;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		private void OnTestCompleted(TestCompletedEventArgs e)
		{
			EventHandler<TestCompletedEventArgs> handler = TestCompleted;
			if(handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Returns false when no stored adapter has the same LUID. Otherwise it copies the
		/// capability, selection, H.265 and encoder fields onto the stored entry.
		/// </summary>
		private bool UpdateAdapter(Adapter adapter)
		{
			lock(_configuration)
			{
				Adapter adapterPreset = _configuration.FindAdapter(adapter.luidLow, adapter.luidHigh);
				if(adapterPreset == null)
				{
					return false;
				}

				adapterPreset.canRender            = adapter.canRender;
				adapterPreset.canDecode            = adapter.canDecode;
				adapterPreset.render               = adapter.render;
				adapterPreset.decode               = adapter.decode;
				adapterPreset.legacy               = adapter.legacy;
				adapterPreset.supported            = adapter.supported;
				adapterPreset.copyDecodedTexture   = adapter.copyDecodedTexture;
				adapterPreset.testTime             = adapter.testTime;
				adapterPreset.canReadDefaultTexture= adapter.canReadDefaultTexture;
				adapterPreset.h265Supported        = adapter.h265Supported;
				adapterPreset.h265Factor           = adapter.h265Factor;
				adapterPreset.h265Enabled          = adapter.h265Enabled;
				adapterPreset.encode               = adapter.encode;
				adapterPreset.encoderCapsArray     = adapter.encoderCapsArray;
			}

			return true;
		}

		/// <summary>
		/// With no LineLogged subscriber, the line is silently dropped.
		/// </summary>
		private void WriteLogLine(string text, EventSeverity severity = EventSeverity.Default)
		{
			EventHandler<LogLineEventArgs> handler = LineLogged;
			if(handler != null)
			{
				handler(this, new LogLineEventArgs(text, severity));
			}
		}
	}

	#endregion

	#region LogLineEventArgs

	public class LogLineEventArgs : EventArgs
	{
		public LogLineEventArgs(string text, EventSeverity severity)
		{
			Text = text;
			Severity = severity;
		}

		public EventSeverity Severity { get; private set; }

		public string Text { get; private set; }
	}

	#endregion

	#region Configuration extension methods

	/// <summary>
	/// None of these methods lock the configuration. Lookups use interfaceId, while the TestHandler
	/// callbacks match adapters by LUID.
	/// </summary>
	public static class ConfigurationHelpers
	{
		/// <summary>
		/// Replaces the first entry with the same interfaceId in place, which keeps its position. A
		/// negative index means no match, and the adapter is then appended.
		/// </summary>
		public static void AddOrUpdateAdapter(this Configuration configuration, Adapter adapter)
		{
			int index = configuration.adapterArray.IndexOfFirst(x => x.interfaceId == adapter.interfaceId);
			if(index < 0)
			{
				configuration.adapterArray.Add(adapter);
			}
			else
			{
				configuration.adapterArray[index] = adapter;
			}
		}
		
		/// <summary>
		/// Returns null when no adapter has the id.
		/// </summary>
		public static Adapter GetAdapter(this Configuration configuration, string interfaceId)
		{
			return configuration.adapterArray.FirstOrDefault(x => x.interfaceId == interfaceId);
		}

		public static bool GetCanDecode(this Adapter adapter)
		{
			return adapter.canDecode != 0;
		}

        public static bool GetH265Supported(this Adapter adapter)
        {
            return adapter.h265Supported != 0;
        }

		public static bool GetCanRender(this Adapter adapter)
		{
			return adapter.canRender != 0;
		}

		/// <summary>
		/// Checks what the hardware reported in encoderCapsArray. GetEncode checks the codec ids
		/// selected in adapter.encode instead. Both return false for a null adapter or a disabled
		/// codec.
		/// </summary>
		public static bool GetCanEncode(this Adapter adapter, ImageCodec codec)
		{
			if(!IsEncodingCodecEnabled(codec) || adapter == null || adapter.encoderCapsArray == null)
				return false;

			int searchCodecId = (int)codec;
		    foreach (EncoderCapabilities c in adapter.encoderCapsArray)
		    {
                if(c != null && c.codecId == searchCodecId && c.IsSupported())
                    return true;
		    }

		    return false;
		}

		public static bool GetDecode(this Adapter adapter)
		{
			return adapter.decode != 0;
		}

        public static bool GetDecodeH265(this Adapter adapter)
        {
            return adapter.h265Enabled != 0;
        }

		public static bool GetEncode(this Adapter adapter, ImageCodec codec)
		{
			if(!IsEncodingCodecEnabled(codec) || adapter == null || adapter.encode == null)
				return false;

		    return ContainsCodec(adapter.encode, codec);
		}

		public static bool GetRender(this Adapter adapter)
		{
			return adapter.render != 0;
		}

		/// <summary>
		/// The checks run in order. Unsupported comes first, then a negative result means Failed.
		/// With no performance data, a result of zero gives Unknown and a positive result gives
		/// Failed. Otherwise any single result of 0 or more in any performance entry gives Passed.
		/// Example: supported=1, result=0 and no performance gives Unknown.
		/// </summary>
		public static GpuStatus GetStatus(this Adapter adapter)
		{
			if(adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}

			if(adapter.supported == 0)
			{
				return GpuStatus.Unsupported;
			}

			if((int)adapter.result < 0)
			{
				return GpuStatus.Failed;
			}

			if(adapter.performanceArray == null || adapter.performanceArray.Count == 0)
			{
				if((int)adapter.result <= 0)
				{
					return GpuStatus.Unknown;
				}

				return GpuStatus.Failed;
			}

			foreach(Performance performance in adapter.performanceArray)
			{
				if(performance.resultArray != null)
				{
					foreach(Result result in performance.resultArray)
					{
						if(result != null && (int)result.result >= 0)
						{
							return GpuStatus.Passed;
						}
					}
				}
			}
			
			return GpuStatus.Failed;
		}

		/// <summary>
		/// H.264 High Profile is always listed. H.265 is added only when h265Supported is non-zero.
		/// </summary>
		public static ImageCodec[] GetSupportedCodecs(this Adapter adapter)
		{
			if(adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}

			return adapter.h265Supported == 0
				? new[] { ImageCodec.H264HighProfile }
				: new[] { ImageCodec.H264HighProfile, ImageCodec.H265 };
		}

		/// <summary>
		/// Removes every entry with the id, not only the first.
		/// </summary>
		public static void RemoveAdapter(this Configuration configuration, string interfaceId)
		{
			configuration.adapterArray.RemoveAll(x => x.interfaceId == interfaceId);
		}

		/// <summary>
		/// Collects the adapters whose ids are not in testParameters.decodeAdapterInterfaceIdArray
		/// and removes them. testParameters must already be set, as OnTestStarted does.
		/// </summary>
		public static void RemoveNonDecodingAdapters(this Configuration configuration)
		{
			string[] interfaceIdArrayDecoding = configuration.adapterArray.Select(x => x.interfaceId).Except(configuration.testParameters.decodeAdapterInterfaceIdArray).ToArray();

			foreach(string interfaceId in interfaceIdArrayDecoding)
			{
				configuration.adapterArray.RemoveAll(x => x.interfaceId == interfaceId);
			}
		}

		/// <summary>
		/// index is the adapter's final position, because removal happens before insertion. For
		/// example, [A,B,C] with Reorder(C,0) removes index 2 and inserts at 0, giving [C,A,B]. It
		/// returns false for an out-of-range index or an unknown id.
		/// </summary>
		public static bool Reorder(this Configuration configuration, string interfaceId, int index)
		{
			if(index >= configuration.adapterArray.Count)
			{
				return false;
			}

			if (index < 0)
			{
				return false;
			}

			if(configuration.adapterArray[index].interfaceId == interfaceId)
			{
				return true;
			}

			int oldIndex = configuration.adapterArray.IndexOfFirst(x => x.interfaceId == interfaceId);
			if(oldIndex < 0)
			{
				return false;
			}

			if(oldIndex == index)
			{
				return true;
			}

			Adapter adapter = configuration.adapterArray[oldIndex];
			configuration.adapterArray.RemoveAt(oldIndex);
			configuration.adapterArray.Insert(index, adapter);

			return true;
		}

		public static void SetCanDecode(this Adapter adapter, bool value)
		{
			adapter.canDecode = (uint)(value ? 1 : 0);
		}

		public static void SetCanRender(this Adapter adapter, bool value)
		{
			adapter.canRender = (uint)(value ? 1 : 0);
		}

		public static void SetDecode(this Adapter adapter, bool value)
		{
			adapter.decode = (uint)(value ? 1 : 0);
		}

		/// <summary>
		/// A disabled codec is forced to false, so asking to enable it removes it instead. Enabling
		/// adds the id once, creating the list if needed. Disabling removes every copy of the id.
		/// </summary>
		public static void SetEncode(this Adapter adapter, ImageCodec codec, bool value)
		{
			if (adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}

			if(!IsEncodingCodecEnabled(codec))
				value = false;

			uint codecId = (uint)codec;

			if (value)
			{
				if(adapter.encode == null)
				{
					adapter.encode = new System.Collections.Generic.List<uint>();
				}

				if(!ContainsCodec(adapter.encode, codec))
				{
					adapter.encode.Add(codecId);
				}
			}
			else if(adapter.encode != null)
			{
                // The loop walks backwards so that RemoveAt does not shift elements that have not
                // been checked yet.
                for(int i = adapter.encode.Count - 1; i >= 0; --i)
				{
                    if(adapter.encode[i] == codecId)
                    {
                        adapter.encode.RemoveAt(i);
                    }
				}
			}
		}

		public static void SetRender(this Adapter adapter, bool value)
		{
			adapter.render = (uint)(value ? 1 : 0);
		}

		/// <summary>
		/// Maps the GPU data onto a new Adapter. description becomes name, luidHigh and enumIndex
		/// are cast to uint, and result starts at 0.
		/// </summary>
		public static Adapter ToAdapter(this GpuAdapterData data)
		{
			return new Adapter
				       {
					       interfaceId = data.interfaceId,
					       luidLow = data.luidLow,
					       luidHigh = (uint)data.luidHigh,
					       vendorId = data.vendorId,
					       name = data.description,
					       driverName = data.driverName,
					       driverDate = data.driverDate,
					       driverVersion = data.driverVersion,
					       deviceId = data.deviceId,
					       index = (uint)data.enumIndex,
					       result = 0
				       };
		}

        private static bool ContainsCodec(System.Collections.Generic.IList<uint> codecIds, ImageCodec codec)
	    {
	        uint codecId = (uint)codec;
            for(int i = 0; i < codecIds.Count; ++i)
            {
                if(codecIds[i] == codecId)
                    return true;
            }

            return false;
	    }

		/// <summary>
		/// Only AV1 is gated, by the AV1 encoding feature flag. Every other codec counts as
		/// enabled.
		/// </summary>
		private static bool IsEncodingCodecEnabled(ImageCodec codec)
		{
			if(codec == ImageCodec.AV1HighProfile && !HardwareWizardFeatures.Av1EncodingEnabled)
			{
				return false;
			}

			return true;
		}
	}

	#endregion
}
