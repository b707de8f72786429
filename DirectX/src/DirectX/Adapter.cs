/*
 * Describes one graphics adapter for the performance tests: its identity (two LUID halves, vendor
 * and device ids), yes/no flags stored as uint, measured entries per input format, and encoder
 * data. FindPerformance picks the entry for one input type and size. CanEncode and IsEncodeEnabled
 * answer encoding questions by asking each EncoderCapabilities entry whether it is supported.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class Adapter
		{
			public string interfaceId;
			public uint luidLow;
			public uint luidHigh;
			public string name;
			public string driverName;
			public string driverVersion;
			public string driverDate;
			public uint index;
			public uint vendorId;
			public uint deviceId;
			public uint isPresent;
			public uint hasProblem;
			public uint canRender;
			public uint canDecode;
			public uint render;
			public uint decode;
			public uint legacy;
			public uint copyDecodedTexture;
			public uint canReadDefaultTexture;
			public uint supported;
			public uint result;
			public uint h265Enabled;
			public uint h265Supported;
			public double h265Factor;
			public string engineDecoder;
			public string engine3d;
			public string testTime;
			public uint remoteSessionId;
			public List<Performance> performanceArray;
			public List<uint> encode;
			public List<EncoderCapabilities> encoderCapsArray;

			public Adapter()
			{
				this.luidLow = 0;
				this.luidHigh = 0;
				this.index = 0;
				this.vendorId = 0;
				this.deviceId = 0;
				this.isPresent = 0;
				this.hasProblem = 0;
				this.canRender = 0;
				this.canDecode = 0;
				this.render = 0;
				this.decode = 0;
				this.legacy = 0;
				this.copyDecodedTexture = 0;
				this.canReadDefaultTexture = 0;
				this.supported = 0;
				this.result = 1;
				this.h265Enabled = 0;
				this.h265Supported = 0;
				this.h265Factor = -1.0;
				// GpuAdapterData.IsRemote reads uint.MaxValue as "no remote session", and this
				// field starts at the same value.
				this.remoteSessionId = uint.MaxValue;
				this.performanceArray = new List<Performance>();
				this.encode = new List<uint>();
				this.encoderCapsArray = new List<EncoderCapabilities>();
			}

			/// <summary>
			/// Does a linear scan and returns the first entry whose type, width and height all
			/// match, or null if none does. Width and height are int but the stored sizes are uint,
			/// so the comparison is done as long. A negative width such as -1 therefore never
			/// matches.
			/// </summary>
			public Performance FindPerformance(uint inputType, int inputWidth, int inputHeight)
			{
				foreach (var performance in this.performanceArray)
				{
					if ((inputType == performance.inputType) && (inputWidth == performance.inputWidth) && (inputHeight == performance.inputHeight))
					{
						return performance;
					}
				}

				return null;
			}

			/// <summary>
			/// Returns true as soon as any non-null capability entry reports IsSupported. An empty
			/// or null list gives false.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool CanEncode()
			{
				var capsArray = this.encoderCapsArray;

				if (null != capsArray)
				{
					foreach(var caps in capsArray)
					{
						if ((null != caps) && (caps.IsSupported()))
						{
							return true;
						}
					}
				}

				return false;
			}

			/// <summary>
			/// Needs a codec id from the encode list that equals the codecId of a supported
			/// capability entry. For example, encode [5] with a supported entry whose codecId is 5
			/// gives true. If every entry for 5 is unsupported, or 5 is missing from the
			/// capabilities, the result is false.
			/// </summary>
			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsEncodeEnabled()
			{
				var encodeArray = this.encode;

				if ((null != encodeArray) && (null != this.encoderCapsArray))
				{
					foreach (var codecId in encodeArray)
					{
						foreach(var caps in this.encoderCapsArray)
						{
							if ((null != caps) && ((int)codecId == caps.codecId) && (caps.IsSupported()))
							{
								return true;
							}
						}
					}
				}

				return false;
			}
		};
	}
}

#pragma warning restore CS0649
