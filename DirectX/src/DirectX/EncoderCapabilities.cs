/*
 * Holds one encoder codec's size limits and alignment. IsSupported decides whether the entry
 * counts when Adapter checks encoding support.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace DirectX
{
	namespace Performance
	{
		public class EncoderCapabilities
		{
            public int codecId;
			public int minWidth;
			public int minHeight;
			public int maxWidth;
			public int maxHeight;
			public int alignWidth;
			public int alignHeight;

			public EncoderCapabilities()
			{
				codecId = 0;
				minWidth = 0;
				minHeight = 0;
				maxWidth = 0;
				maxHeight = 0;
				alignWidth = 0;
				alignHeight = 0;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			public bool IsSupported()
			{
				// Every part must hold: a nonzero codec id, positive minimum sizes, and minimum no
				// larger than maximum in each dimension. The all-zero default fails on codecId
				// alone. Alignment is not checked.
				return ((0 != this.codecId) && (0 < this.minWidth) && (0 < this.minHeight) && (this.minWidth <= this.maxWidth) && (this.minHeight <= this.maxHeight));
			}
		};
	}
}

#pragma warning restore CS0649
