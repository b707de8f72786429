/*
 * Settings for a test run, with default values set by the constructor. Clear resets them in place
 * when the enclosing Configuration is cleared.
 */
using System.Runtime;
using System.Collections.Generic;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class TestParameters
		{
			public uint frameDelay;
			public uint duration;
			public uint coolDown;
			public uint keyFrameOnly;
			public uint trace;
			public uint performH265Tests;
			public string renderAdapterInterfaceId;
			public List<string> decodeAdapterInterfaceIdArray;
			public List<int> testFrameIndexArray;

			public TestParameters()
			{
				this.frameDelay = 40;
				this.duration = 1;
				this.coolDown = 4;
				this.keyFrameOnly = 0;
				this.trace = 0;
				this.performH265Tests = 1;
				this.renderAdapterInterfaceId = null;
				this.decodeAdapterInterfaceIdArray = new List<string>();
				this.testFrameIndexArray = new List<int>();
			}

			/// <summary>
			/// Clear empties testFrameIndexArray but leaves renderAdapterInterfaceId and
			/// decodeAdapterInterfaceIdArray untouched, so the adapter selection survives
			/// Configuration.Clear.
			/// </summary>
			public void Clear()
			{
				// These values must match the constructor's, so that a cleared object equals a new
				// one apart from the two adapter fields.
				this.frameDelay = 40;
				this.duration = 1;
				this.coolDown = 4;
				this.keyFrameOnly = 0;
				this.trace = 0;
				this.performH265Tests = 1;

				if (null != this.testFrameIndexArray)
				{
					this.testFrameIndexArray.Clear();
				}
			}
		};
	}
}

#pragma warning restore CS0649
