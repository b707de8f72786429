/*
 * Plain record for one display: ids, adapter name, resolution text, and a primary flag held as
 * uint that starts at 0.
 */
using System.Runtime;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class Display
		{
			public string id;
			public string name;
			public string adapter;
			public string resolution;
			public uint primary;

			public Display()
			{
				this.primary = 0u;
			}
		};
	}
}

#pragma warning restore CS0649
