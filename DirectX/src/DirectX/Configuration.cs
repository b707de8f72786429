/*
 * Root object of a performance configuration, holding the adapter list, the display list and the
 * test parameters. Clear resets it in place without replacing the lists. FindAdapter looks an
 * adapter up by its two LUID halves.
 */
using System.Runtime;
using System.Collections.Generic;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class Configuration
		{
			public uint version = 1;
			public string time = null;
			public List<Adapter> adapterArray = new List<Adapter>();
			public List<Display> displayArray = new List<Display>();
			public TestParameters testParameters = new TestParameters();
			private static uint currentVersion = 1;

			public void Clear()
			{
				// Clear writes currentVersion, so a version number read in earlier is replaced.
				this.version = currentVersion;
				this.time = null;

				var adapterArray = this.adapterArray;

				if (null != adapterArray)
				{
					adapterArray.Clear();
				}

				var displayArray = this.displayArray;

				if (null != displayArray)
				{
					displayArray.Clear();
				}

				var testParameters = this.testParameters;

				if (null != testParameters)
				{
					testParameters.Clear();
				}
			}

			public Adapter FindAdapter(uint luidLow, uint luidHigh)
			{
				// An all-zero LUID returns null at once, even if some adapter in the list stores 0
				// and 0.
				if ((0 != luidLow) || (0 != luidHigh))
				{
					foreach (var adapter in this.adapterArray)
					{
						if ((adapter.luidLow == luidLow) && (adapter.luidHigh == luidHigh))
						{
							return adapter;
						}
					}
				}

				return null;
			}
		}
	}
}

#pragma warning restore CS0649
