// Stand-in for the native half of DecoderPerformance.Tester (DirectX.dll's C++/CLI GPU decoder
// benchmark). There is no GPU here: the adapters come from a small settings file, StandInGpus.xml
// beside this assembly (or the file named by the GPU_STANDIN_FILE environment variable), and a test
// run walks the given TestParameters on a worker thread, timing each step by the parameters and
// reporting through the TestEventHandler callbacks with one Adapter object per tested adapter.
// As on Windows there is always a default adapter: where the file gives none that can be (or is
// missing or malformed), a software one like the basic render driver is added as the default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using DirectX.Performance;
using Shared = VMS.Shared;

namespace DecoderPerformance
{
	public partial class Tester
	{
		private const int S_OK = 0;
		private const int E_ABORT = unchecked((int)0x80004004);
		private const int E_NOINTERFACE = unchecked((int)0x80004002);
		private const int E_NOTSUPPORTED = unchecked((int)0x80070032);

		// Decoder counts tried per input, until the GPU usage limit is passed.
		private static readonly uint[] DecoderCounts = { 1, 2, 4, 8, 16 };

		private readonly object _sync = new object();
		private bool _stopping;
		private Thread _worker;

		public Tester()
		{
			m_pNative = new Shared.ComObjectHandle();
		}

		/// <summary>
		/// The adapters of the machine; the stand-in GPUs are idle, so every usage reads 0.
		/// <paramref name="sampleInterval"/> (ms) is the native sampling period; idle usage needs
		/// no sampling.
		/// </summary>
		public GpuStatisticsData GetStatisticsData(int sampleInterval)
		{
			var gpus = StandInGpu.Load();

			return new GpuStatisticsData
			{
				adapterDataArray = gpus.Select(x => x.Data).ToArray(),
				deviceCount = (uint)gpus.Count,
				systemCpuUsage = 0.0,
				processCpuUsage = 0.0
			};
		}

		/// <summary>
		/// The adapter that drives the primary display.
		/// </summary>
		public string GetDefaultAdapterInterfaceId()
		{
			return StandInGpu.GetDefault(StandInGpu.Load())?.Data.interfaceId;
		}

		/// <summary>
		/// Returns at once; the test runs on a worker thread until it completes or Stop is called.
		/// </summary>
		public void Start(TestEventHandler handler, TestParameters parameters)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}

			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}

			Stop();

			var gpus = StandInGpu.Load();

			lock (_sync)
			{
				_stopping = false;
			}

			_worker = new Thread(() => Run(handler, parameters, gpus))
			{
				IsBackground = true,
				Name = "Decoder performance test"
			};
			_worker.Start();
		}

		/// <summary>
		/// Interrupts a running test and waits for its last callbacks; does nothing when no test
		/// runs, so it may be called any number of times.
		/// </summary>
		public void Stop()
		{
			var worker = _worker;

			if (worker == null)
			{
				return;
			}

			lock (_sync)
			{
				_stopping = true;
				Monitor.PulseAll(_sync);
			}

			if (worker != Thread.CurrentThread)
			{
				worker.Join();
			}

			_worker = null;
		}

		/// <summary>
		/// Sleeps for the given time; true when Stop was called meanwhile.
		/// </summary>
		private bool WaitStopped(int milliseconds)
		{
			var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);

			lock (_sync)
			{
				while (!_stopping)
				{
					var left = deadline - DateTime.UtcNow;

					if (left <= TimeSpan.Zero)
					{
						return false;
					}

					Monitor.Wait(_sync, left);
				}

				return true;
			}
		}

		private void Run(TestEventHandler handler, TestParameters parameters, IList<StandInGpu> gpus)
		{
			int result = S_OK;

			handler.OnTestStarted(parameters);

			var renderGpu = gpus.FirstOrDefault(x => x.Data.interfaceId == parameters.renderAdapterInterfaceId) ?? StandInGpu.GetDefault(gpus);

			if (renderGpu != null)
			{
				handler.OnDisplayDetected(new Display
				{
					id = @"\\.\DISPLAY1",
					name = "Stand-in display",
					adapter = renderGpu.Data.interfaceId,
					resolution = "1920x1080",
					primary = 1
				});
			}

			bool first = true;

			foreach (var interfaceId in parameters.decodeAdapterInterfaceIdArray ?? new List<string>())
			{
				var gpu = gpus.FirstOrDefault(x => x.Data.interfaceId == interfaceId);

				if (gpu == null)
				{
					handler.OnTraceMessage("Adapter not found: " + interfaceId, E_NOINTERFACE);
					continue;
				}

				// The GPU cools down between two adapter tests.
				if (!first && WaitStopped((int)parameters.coolDown * 1000))
				{
					result = E_ABORT;
					break;
				}

				first = false;

				if (!TestAdapter(handler, parameters, gpu))
				{
					result = E_ABORT;
					break;
				}
			}

			handler.OnTestCompleted(result);
		}

		/// <summary>
		/// False when the test was stopped; the adapter is then reported completed with E_ABORT.
		/// </summary>
		private bool TestAdapter(TestEventHandler handler, TestParameters parameters, StandInGpu gpu)
		{
			var adapter = gpu.CreateAdapter(parameters.renderAdapterInterfaceId);

			handler.OnAdapterTestStarted(adapter);

			if (!gpu.Supported || !gpu.CanDecode)
			{
				adapter.result = unchecked((uint)(gpu.Supported ? E_NOINTERFACE : E_NOTSUPPORTED));
				handler.OnAdapterTestProgress(adapter, 100);
				handler.OnAdapterTestCompleted(adapter);

				return true;
			}

			handler.OnAdapterEngineMappingDetected(adapter, (int)GpuAdapterData.EngineType.EngineDecoder, S_OK);
			handler.OnAdapterEngineMappingDetected(adapter, (int)GpuAdapterData.EngineType.Engine3D, S_OK);

			var inputs = new List<StandInInput>
			{
				new StandInInput(0, 1920, 1080, 1.0),
				new StandInInput(0, 3840, 2160, 1.0)
			};

			if (parameters.performH265Tests != 0 && gpu.H265)
			{
				inputs.Add(new StandInInput(1, 1920, 1080, adapter.h265Factor));
				inputs.Add(new StandInInput(1, 3840, 2160, adapter.h265Factor));
			}

			int stepCount = inputs.Count * DecoderCounts.Length;

			for (int i = 0; i < inputs.Count; i++)
			{
				var input = inputs[i];

				handler.OnAdapterInputTestStarted(adapter, input.Width, input.Height);

				var performance = new Performance
				{
					inputType = input.Type,
					inputWidth = (uint)input.Width,
					inputHeight = (uint)input.Height
				};

				for (int step = 0; step < DecoderCounts.Length; step++)
				{
					var measured = Measure(gpu, parameters, input, DecoderCounts[step]);

					if (measured == null)
					{
						adapter.result = unchecked((uint)E_ABORT);
						handler.OnAdapterTestCompleted(adapter);

						return false;
					}

					performance.resultArray.Add(measured);

					if (parameters.trace != 0)
					{
						handler.OnTraceMessage(string.Format(CultureInfo.InvariantCulture, "{0}x{1}, {2} decoder(s): decoder usage {3:N1}%",
							input.Width, input.Height, measured.decoderCount, measured.systemUsageDecoder), S_OK);
					}

					handler.OnAdapterTestProgress(adapter, (uint)((i * DecoderCounts.Length + step + 1) * 100 / stepCount));

					// More decoders would only load the GPU further.
					if (measured.systemUsageDecoder > performance.maxAllowedSystemGpuUsage)
					{
						break;
					}
				}

				handler.OnAdapterInputTestCompleted(adapter, input.Width, input.Height, performance);
				handler.OnAdapterTestProgress(adapter, (uint)((i + 1) * 100 / inputs.Count));
			}

			adapter.result = S_OK;
			handler.OnAdapterTestCompleted(adapter);

			return true;
		}

		/// <summary>
		/// Decodes for the step's share of the test duration, one frame every frameDelay ms per
		/// decoder; null when stopped meanwhile.
		/// </summary>
		private Result Measure(StandInGpu gpu, TestParameters parameters, StandInInput input, uint decoderCount)
		{
			int frameDelay = Math.Max(1, (int)parameters.frameDelay);
			int stepTime = Math.Max(frameDelay, (int)(Math.Max(1u, parameters.duration) * 1000 / DecoderCounts.Length));
			uint frames = (uint)(stepTime / frameDelay);
			var started = DateTime.UtcNow;

			if (WaitStopped(stepTime))
			{
				return null;
			}

			double pixels = input.Width * (double)input.Height / (1920.0 * 1080.0);
			double decoderUsage = gpu.DecoderLoad * decoderCount * pixels * input.Factor;
			double usage3d = gpu.Engine3dLoad * decoderCount * pixels;
			// Beyond a fully loaded decoder engine frames are late and some are skipped.
			double bestRate = decoderCount * 1000.0 / frameDelay;
			double realRate = decoderUsage > 100.0 ? bestRate * 100.0 / decoderUsage : bestRate;
			double processing = frameDelay * Math.Min(decoderUsage, 100.0) / 100.0;
			uint frameCount = (uint)(frames * decoderCount * realRate / bestRate);

			return new Result
			{
				outputWidth = (uint)input.Width,
				outputHeight = (uint)input.Height,
				decoderCount = decoderCount,
				realDecoderCount = decoderCount,
				valid = 1,
				result = S_OK,
				keyFrameOnly = parameters.keyFrameOnly,
				time = (ulong)(DateTime.UtcNow - started).TotalMilliseconds,
				keyFrameCount = parameters.keyFrameOnly != 0 ? frameCount : frameCount / 25,
				keyFrameDataSize = (parameters.keyFrameOnly != 0 ? frameCount : frameCount / 25) * (ulong)(input.Width * input.Height / 8),
				systemUsageDecoder = Math.Min(decoderUsage, 100.0),
				systemUsage3d = Math.Min(usage3d, 100.0),
				systemUsageCpu = Math.Min(gpu.CpuLoad * decoderCount, 100.0),
				processUsageDecoder = Math.Min(decoderUsage, 100.0),
				processUsage3d = Math.Min(usage3d, 100.0),
				processUsageCpu = Math.Min(gpu.CpuLoad * decoderCount, 100.0),
				processing = processing,
				decoding = processing * 0.8,
				converting = processing * 0.2,
				frameCount = frameCount,
				realRate = realRate,
				bestRate = bestRate,
				errorCount = 0,
				processMemoryBytes = (ulong)(decoderCount * input.Width * input.Height * 6)
			};
		}

		private sealed class StandInInput
		{
			public StandInInput(uint type, int width, int height, double factor)
			{
				Type = type;
				Width = width;
				Height = height;
				Factor = factor > 0 ? factor : 1.0;
			}

			public uint Type { get; }

			public int Width { get; }

			public int Height { get; }

			public double Factor { get; }
		}

		/// <summary>
		/// One GPU of the settings file: its adapter data and how it behaves under the test.
		/// </summary>
		private sealed class StandInGpu
		{
			public GpuAdapterData Data;
			public bool IsDefault;
			public bool CanRender;
			public bool CanDecode;
			public bool Supported;
			public bool H265;
			public int[] Encoders;
			public double DecoderLoad;
			public double Engine3dLoad;
			public double CpuLoad;

			private static readonly XElement BasicRender = XElement.Parse(
				@"<gpu interfaceId=""ROOT\BasicRender\STANDIN_DEFAULT"" description=""Stand-in basic render driver"" vendorId=""5140"" deviceId=""140"" type=""AdapterSoftware"" default=""true"" render=""true"" />");

			public static string FileName
			{
				get
				{
					var fileName = Environment.GetEnvironmentVariable("GPU_STANDIN_FILE");

					if (!string.IsNullOrEmpty(fileName))
					{
						return fileName;
					}

					return Path.Combine(Path.GetDirectoryName(typeof(Tester).Assembly.Location), "StandInGpus.xml");
				}
			}

			public static IList<StandInGpu> Load()
			{
				var fileName = FileName;
				IEnumerable<XElement> elements = Enumerable.Empty<XElement>();

				if (File.Exists(fileName))
				{
					try
					{
						elements = XDocument.Load(fileName).Root.Elements("gpu");
					}
					catch (XmlException)
					{
						// A malformed file counts as a missing one.
					}
				}

				var gpus = new List<StandInGpu>();
				int index = 0;

				// The basic render adapter comes last, and only when the file's adapters give no default.
				foreach (var element in elements.Concat(new[] { BasicRender }.Where(x => GetDefault(gpus) == null)))
				{
					gpus.Add(new StandInGpu
					{
						Data = new GpuAdapterData
						{
							interfaceId = (string)element.Attribute("interfaceId"),
							description = (string)element.Attribute("description"),
							driverName = (string)element.Attribute("driverName") ?? (string)element.Attribute("description"),
							driverVersion = (string)element.Attribute("driverVersion"),
							driverDate = (string)element.Attribute("driverDate"),
							vendorId = (uint?)element.Attribute("vendorId") ?? 0,
							deviceId = (uint?)element.Attribute("deviceId") ?? 0,
							luidLow = (uint?)element.Attribute("luidLow") ?? 0,
							luidHigh = (int?)element.Attribute("luidHigh") ?? 0,
							type = (GpuAdapterData.AdapterType)Enum.Parse(typeof(GpuAdapterData.AdapterType), (string)element.Attribute("type") ?? "AdapterHardware"),
							remoteSessionId = (uint?)element.Attribute("remoteSessionId") ?? uint.MaxValue,
							enumIndex = index++,
							isPresent = true,
							isSupported = (bool?)element.Attribute("supported") ?? true,
							render = (bool?)element.Attribute("render") ?? false,
							decode = (bool?)element.Attribute("decode") ?? false,
							encode = !string.IsNullOrEmpty((string)element.Attribute("encoders")),
							systemUsageDecoder = 0.0,
							systemUsage3d = 0.0,
							processUsageDecoder = 0.0,
							processUsage3d = 0.0,
							totalDedicatedVideo = ((ulong?)element.Attribute("memoryMB") ?? 0) * 1024 * 1024
						},
						IsDefault = (bool?)element.Attribute("default") ?? false,
						CanRender = (bool?)element.Attribute("render") ?? false,
						CanDecode = (bool?)element.Attribute("decode") ?? false,
						Supported = (bool?)element.Attribute("supported") ?? true,
						H265 = (bool?)element.Attribute("h265") ?? false,
						Encoders = ((string)element.Attribute("encoders") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x.Trim(), CultureInfo.InvariantCulture)).ToArray(),
						DecoderLoad = (double?)element.Attribute("decoderLoad") ?? 10.0,
						Engine3dLoad = (double?)element.Attribute("engine3dLoad") ?? 5.0,
						CpuLoad = (double?)element.Attribute("cpuLoad") ?? 2.0
					});
				}

				return gpus;
			}

			public static StandInGpu GetDefault(IList<StandInGpu> gpus)
			{
				return gpus.FirstOrDefault(x => x.IsDefault) ?? gpus.FirstOrDefault(x => x.Data.IsHardware());
			}

			public Adapter CreateAdapter(string renderAdapterInterfaceId)
			{
				return new Adapter
				{
					interfaceId = Data.interfaceId,
					luidLow = Data.luidLow,
					luidHigh = (uint)Data.luidHigh,
					name = Data.description,
					driverName = Data.driverName,
					driverVersion = Data.driverVersion,
					driverDate = Data.driverDate,
					index = (uint)Data.enumIndex,
					vendorId = Data.vendorId,
					deviceId = Data.deviceId,
					isPresent = 1,
					hasProblem = 0,
					canRender = CanRender ? 1u : 0u,
					canDecode = CanDecode ? 1u : 0u,
					render = Data.interfaceId == renderAdapterInterfaceId ? 1u : 0u,
					decode = CanDecode ? 1u : 0u,
					copyDecodedTexture = 1,
					canReadDefaultTexture = CanRender ? 1u : 0u,
					supported = Supported ? 1u : 0u,
					h265Supported = H265 ? 1u : 0u,
					h265Enabled = H265 ? 1u : 0u,
					h265Factor = H265 ? 1.25 : -1.0,
					engineDecoder = CanDecode ? "2" : null,
					engine3d = "0",
					testTime = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture),
					remoteSessionId = Data.remoteSessionId,
					encoderCapsArray = Encoders.Select(codecId => new EncoderCapabilities
					{
						codecId = codecId,
						minWidth = 128,
						minHeight = 128,
						maxWidth = 4096,
						maxHeight = 4096,
						alignWidth = 16,
						alignHeight = 16
					}).ToList()
				};
			}
		}
	}
}
