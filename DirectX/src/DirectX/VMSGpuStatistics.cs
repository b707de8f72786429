/*
 * GpuAdapterData is a snapshot of one adapter: identity, type, capability flags, per-engine usage
 * and memory counters. Nested enums give the adapter types and engine kinds. GpuStatisticsData
 * gathers one array of these with system and process CPU and virtual-memory figures. Doubles start
 * at -1.0, counters at 0 and the adapter array at null, so readers can tell values that were never
 * filled.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class GpuAdapterData
		{
			public enum AdapterType : int
			{
				AdapterUnknown = 0,
				AdapterHardware = 1,
				AdapterSoftware = 2
			}

			public enum EngineType : int
			{
				/// <summary>
				/// -1 lies outside the 0 to 12 range of the single engines, so it cannot be
				/// mistaken for one of them.
				/// </summary>
				EngineAll = -1,
				Engine3D = 0,
				EngineDecoder = 1,
				EngineCopy = 2,
				EngineEncoder = 3,
				EngineVideoProcessing = 4,
				EngineSceneAssembly = 5,
				EngineLegacyOverlay = 6,
				EngineCrypto = 7,
				EngineGdi = 8,
				EngineCompute = 9,
				EngineGraphics = 10,
				EngineCuda = 11,
				EngineSecurity = 12
			}

			public uint luidLow;
			/// <summary>
			/// luidHigh is signed here but unsigned in Adapter and in Configuration.FindAdapter, so
			/// matching the two needs a cast.
			/// </summary>
			public int luidHigh;
			public uint vendorId;
			public uint deviceId;
			public AdapterType type;
			public int enumIndex;
			public uint remoteSessionId;
			public string interfaceId;
			public string description;
			public string driverName;
			public string driverVersion;
			public string driverDate;
			public bool isPresent;
			public bool hasProblem;
			public bool isSupported;
			public bool isLegacy;
			public bool render;
			public bool decode;
			public bool encode;
			public double systemUsageDecoder;
			public double systemUsage3d;
			public double processUsageDecoder;
			public double processUsage3d;
			public double systemSharedMemoryUsage;
			public double systemDedicatedMemoryUsage;
			public ulong processBytesCommittedShared;
			public ulong processBytesCommittedDedicated;
			public ulong processBytesAllocated;
			public ulong systemBytesCommittedShared;
			public ulong systemBytesCommittedDedicated;
			public ulong totalDedicatedVideo;
			public ulong totalDedicatedSystem;
			public ulong totalSharedSystem;
			public uint deviceCount;

			public GpuAdapterData()
			{
				this.luidLow = 0;
				this.luidHigh = 0;
				this.vendorId = 0;
				this.deviceId = 0;
				this.type = AdapterType.AdapterUnknown;
				// -1 means no enumeration index has been assigned yet.
				this.enumIndex = -1;
				// IsRemote reads uint.MaxValue as "no remote session", so a new object is not
				// remote on this ground.
				this.remoteSessionId = uint.MaxValue;
				this.isPresent = false;
				this.hasProblem = false;
				this.isSupported = false;
				this.isLegacy = false;
				this.render = false;
				this.decode = false;
				this.encode = false;
				this.systemUsageDecoder = -1.0;
				this.systemUsage3d = -1.0;
				this.processUsageDecoder = -1.0;
				this.processUsage3d = -1.0;
				this.systemSharedMemoryUsage = -1.0;
				this.systemDedicatedMemoryUsage = -1.0;
				this.processBytesCommittedShared = 0;
				this.processBytesCommittedDedicated = 0;
				this.processBytesAllocated = 0;
				this.systemBytesCommittedShared = 0;
				this.systemBytesCommittedDedicated = 0;
				this.totalDedicatedVideo = 0;
				this.totalDedicatedSystem = 0;
				this.totalSharedSystem = 0;
				this.deviceCount = 0;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsRemote()
			{
				// One fixed vendor and device id pair counts as remote whatever the session id is.
				// Otherwise the adapter is remote whenever a session id has been set.
				if ((5140 == this.vendorId) && (140 == this.deviceId))
				{
					return true;
				}

				return (uint.MaxValue != this.remoteSessionId);
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsSoftware()
			{
				// AdapterUnknown is neither software nor hardware, so both IsSoftware and
				// IsHardware can be false.
				return (AdapterType.AdapterSoftware == this.type);
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsHardware()
			{
				return (AdapterType.AdapterHardware == this.type);
			}
		};

		public class GpuStatisticsData
		{
			/// <summary>
			/// Starts as null rather than empty, so readers must check for null before indexing.
			/// </summary>
			public GpuAdapterData[] adapterDataArray;
			public double systemCpuUsage;
			public double processCpuUsage;
			public double orocessVmUsage;
			public ulong processVmAvailable;
			public ulong processVmTotal;
			public uint deviceCount;
			public uint textureCount;

			public GpuStatisticsData()
			{
				this.adapterDataArray = null;
				this.systemCpuUsage = -1.0;
				this.processCpuUsage = -1.0;
				this.orocessVmUsage = -1.0;
				this.processVmAvailable = 0;
				this.processVmTotal = 0;
				this.deviceCount = 0;
				this.textureCount = 0;
			}
		};
	}
}

#pragma warning restore CS0649
