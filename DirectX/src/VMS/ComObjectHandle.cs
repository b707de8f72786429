/*
 * Holds a raw IUnknown pointer that starts as null and is returned as-is by GetPtr. The finalizer
 * and both Dispose paths all call Release. Dispose suppresses finalization, so the finalizer does
 * not call Release a second time.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Shared = VMS.Shared;

#pragma warning disable CS0649

namespace VMS
{
	namespace Shared
	{
		public partial class ComObjectHandle : IDisposable
		{
			unsafe public ComObjectHandle()
			{
				m_pInterface = null;
			}

			~ComObjectHandle()
			{
				this.Release();
			}

			unsafe public IUnknown* GetPtr()
			{
				return m_pInterface;
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				this.Release();
			}

			public void Dispose()
			{
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			private unsafe IUnknown* m_pInterface;
		};
	}
}

#pragma warning restore CS0649
