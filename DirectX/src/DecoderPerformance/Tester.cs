/*
 * Ties a native handle's lifetime to a Tester. The finalizer and both Dispose paths call Stop and
 * then release the handle. Only an explicit Dispose also disposes the handle object.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Security;
using Shared = VMS.Shared;
using System.Runtime.CompilerServices;

#pragma warning disable CS0649

namespace DecoderPerformance
{
	public partial class Tester : IDisposable
	{
		internal readonly Shared.ComObjectHandle m_pNative;

		~Tester()
		{
			this.Stop();
			this.m_pNative.Release();
		}

		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (false != disposing)
			{
				try
				{
					this.Stop();
					this.m_pNative.Release();
				}
				finally
				{
					// This runs in finally so the handle object is disposed even if Stop or
					// Release throws.
					this.m_pNative.Dispose();
				}
			}
			else
			{
				this.Stop();
				this.m_pNative.Release();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	};
}

#pragma warning restore CS0649
