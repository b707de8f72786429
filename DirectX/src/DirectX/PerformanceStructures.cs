/*
 * Result holds the measurements of one test run. Performance groups the results for one input type
 * and size, together with the limits a run must stay within. IsResultAcceptable checks one result
 * against those limits. FindLastAcceptable and FindLastValid scan the list from newest to oldest.
 * Assign copies a Performance either by sharing its result list or by keeping only its best single
 * result.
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
		public class Result
		{
			public uint outputWidth;
			public uint outputHeight;
			public uint decoderCount;
			public uint realDecoderCount;
			public uint valid;
			public uint result;
			public uint keyFrameOnly;
			public ulong time;
			public ulong keyFrameDataSize;
			public ulong keyFrameCount;
			public double systemUsageDecoder;
			public double systemUsage3d;
			public double systemUsageCpu;
			public double processUsageDecoder;
			public double processUsage3d;
			public double processUsageCpu;
			public double processing;
			public double decoding;
			public double converting;
			public uint frameCount;
			public double realRate;
			public double bestRate;
			public uint errorCount;
			public double systemMemoryUsageDedicated;
			public double systemMemoryUsageShared;
			public double systemMemoryUsage;
			public ulong processMemoryBytes;

			public Result()
			{
				outputWidth = 0;
				outputHeight = 0;
				decoderCount = 0;
				realDecoderCount = 0;
				valid = 0;
				// A fresh Result has result 1, which is not negative, but valid 0, so
				// IsResultAcceptable still rejects it.
				result = 1;
				keyFrameOnly = 0;
				time = 0;
				keyFrameDataSize = 0;
				keyFrameCount = 0;
				// -1.0 marks an unmeasured value. When the decoding or converting check is on, a
				// negative decoder or 3d usage makes the result unacceptable.
				systemUsageDecoder = -1.0;
				systemUsage3d = -1.0;
				systemUsageCpu = -1.0;
				processUsageDecoder = -1.0;
				processUsage3d = -1.0;
				processUsageCpu = -1.0;
				processing = -1.0;
				decoding = -1.0;
				converting = -1.0;
				frameCount = 0;
				realRate = -1.0;
				bestRate = -1.0;
				errorCount = 0;
				systemMemoryUsageDedicated = -1.0;
				systemMemoryUsageShared = -1.0;
				systemMemoryUsage = -1.0;
				processMemoryBytes = 0;
			}

			/// <summary>
			/// Every field is a value type, so the copy shares no state with the source.
			/// </summary>
			public Result Clone()
			{
				Result copy = new Result();

				if (null != copy)
				{
					copy.outputWidth = outputWidth;
					copy.outputHeight = outputHeight;
					copy.decoderCount = decoderCount;
					copy.realDecoderCount = realDecoderCount;
					copy.valid = valid;
					copy.result = result;
					copy.keyFrameOnly = keyFrameOnly;
					copy.time = time;
					copy.keyFrameDataSize = keyFrameDataSize;
					copy.keyFrameCount = keyFrameCount;
					copy.systemUsageDecoder = systemUsageDecoder;
					copy.systemUsage3d = systemUsage3d;
					copy.systemUsageCpu = systemUsageCpu;
					copy.processUsageDecoder = processUsageDecoder;
					copy.processUsage3d = processUsage3d;
					copy.processUsageCpu = processUsageCpu;
					copy.processing = processing;
					copy.decoding = decoding;
					copy.converting = converting;
					copy.frameCount = frameCount;
					copy.realRate = realRate;
					copy.bestRate = bestRate;
					copy.errorCount = errorCount;
					copy.systemMemoryUsageDedicated = systemMemoryUsageDedicated;
					copy.systemMemoryUsageShared = systemMemoryUsageShared;
					copy.systemMemoryUsage = systemMemoryUsage;
					copy.processMemoryBytes = processMemoryBytes;
				}

				return copy;
			}

			public double GetSkippedFrameRate()
			{
				// HINT: skipped frame rate = (bestRate - realRate) / bestRate
				var currentRate = this.realRate;

				// Example: bestRate 25 and realRate 20 give 0.2. If either rate is not positive,
				// or the real rate reaches the best rate, the result is 0.
				if ((0.0 < currentRate) && (0.0 < this.bestRate) && (currentRate < this.bestRate))
				{
					return ((this.bestRate - currentRate) / this.bestRate);
				}

				return 0.0;
			}

			public ulong GetAvgKeyFrameDataSize()
			{
				var count = this.keyFrameCount;

				if (0 == count)
				{
					return 0;
				}

				// Integer division truncates, so 1000 bytes over 3 key frames gives 333. The zero
				// check above avoids dividing by zero.
				return this.keyFrameDataSize / count;
			}
		};

		public class Performance
		{
			public uint inputType;
			public uint inputWidth;
			public uint inputHeight;
			public double maxAllowedSystemGpuUsage;
			public double maxAllowedProcessCpuUsage;
			public uint maxAllowedFrameProcessingTime;
			public List<Result> resultArray;

			public Performance()
			{
				inputType = 0;
				inputWidth = 0;
				inputHeight = 0;
				maxAllowedSystemGpuUsage = 90.0;
				maxAllowedProcessCpuUsage = 40.0;
				maxAllowedFrameProcessingTime = 40;
				resultArray = new List<Result>();
			}

			/// <summary>
			/// Assigning from itself or from null does nothing. The limits are always copied.
			/// Without detailed, the result list object is shared, so later additions show up in
			/// both objects. With detailed, the list holds at most one result: the newest
			/// acceptable one, otherwise the newest valid one, otherwise nothing.
			/// </summary>
			public void Assign(Performance copy, [MarshalAs(UnmanagedType.U1)] bool detailed)
			{
				if (this != copy)
				{
					if (null != copy)
					{
						this.inputType = copy.inputType;
						this.inputWidth = copy.inputWidth;
						this.inputHeight = copy.inputHeight;
						this.maxAllowedSystemGpuUsage = copy.maxAllowedSystemGpuUsage;
						this.maxAllowedProcessCpuUsage = copy.maxAllowedProcessCpuUsage;
						this.maxAllowedFrameProcessingTime = copy.maxAllowedFrameProcessingTime;

						if (false == detailed)
						{
							this.resultArray = copy.resultArray;
						}
						else
						{
							// A fresh own list is used, so a list shared from an earlier
							// plain Assign stays intact in the source.
							this.resultArray = new List<Result>();

							var lastResult = copy.FindLastAcceptable(true, true);

							if (null == lastResult)
							{
								lastResult = copy.FindLastValid();
							}

							if (null != lastResult)
							{
								this.resultArray.Add(lastResult);
							}
						}
					}
				}
			}

			/// <summary>
			/// Scans from the end, so the newest match wins. It always passes successful = true, so
			/// results with a negative result code are skipped. An empty list returns null.
			/// </summary>
			public Result FindLastAcceptable([MarshalAs(UnmanagedType.U1)] bool decoding, [MarshalAs(UnmanagedType.U1)] bool converting)
			{
				var result = default(Result);
				var index = this.resultArray.Count;

				if (0 != index)
				{
					do
					{
						index = index - 1;
						result = this.resultArray[index];

						if (false != this.IsResultAcceptable(result, decoding, converting, true))
						{
							return result;
						}
					}
					while (0 != index);
				}

				return null;
			}

			/// <summary>
			/// Returns the newest entry with a nonzero valid flag. Null entries are skipped, and
			/// null is returned if none qualifies.
			/// </summary>
			public Result FindLastValid()
			{
				var result = default(Result);
				var index = this.resultArray.Count;

				if (0 != index)
				{
					do
					{
						index = index - 1;
						result = this.resultArray[index];

						if ((null != result) && (0 != result.valid))
						{
							return result;
						}
					}
					while (0 != index);
				}

				return null;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsResultAcceptable(Result result, [MarshalAs(UnmanagedType.U1)] bool decoding, [MarshalAs(UnmanagedType.U1)] bool converting, [MarshalAs(UnmanagedType.U1)] bool successful)
			{
				// A null result or one with valid 0 is never acceptable. After that, each limit is
				// checked in turn and the first one broken returns false.
				if ((null != result) && (0 != result.valid))
				{
					// Casting to int makes codes with the high bit set negative, so they count as
					// failed.
					if ((false != successful) && ((int)result.result < 0))
					{
						return false;
					}

					if (false != decoding)
					{
						var systemUsageDecoder = result.systemUsageDecoder;

						if ((0.0 > systemUsageDecoder) || (systemUsageDecoder > this.maxAllowedSystemGpuUsage))
						{
							return false;
						}
					}

					if (false != converting)
					{
						var systemUsage3d = result.systemUsage3d;

						if ((0.0 > systemUsage3d) || (systemUsage3d > this.maxAllowedSystemGpuUsage))
						{
							return false;
						}
					}

					// Only an upper limit is checked, so the unmeasured -1.0 passes this check and
					// the processing check below.
					if (result.processUsageCpu > this.maxAllowedProcessCpuUsage)
					{
						return false;
					}

					if (result.processing > this.maxAllowedFrameProcessingTime)
					{
						return false;
					}

					// The skipped-frame ratio is compared with maxAllowedFrameProcessingTime /
					// 1000. With the default 40 the limit is 0.04. For example, best 25 and real
					// 23 give 0.08, which is rejected.
					if (result.GetSkippedFrameRate() > (this.maxAllowedFrameProcessingTime / 1000.0))
					{
						return false;
					}

					return true;
				}

				return false;
			}
		};
	}
}

#pragma warning restore CS0649
