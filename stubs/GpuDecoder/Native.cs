// Stand-in for the native COM and ATL types of DirectX.dll's C++/CLI half: there is no native
// decoder object here, so the COM interface is an empty struct and releasing a handle only drops
// its pointer.
namespace VMS
{
	namespace Shared
	{
		/// <summary>Native COM IUnknown; only ever used through a pointer.</summary>
		public struct IUnknown
		{
		}

		public partial class ComObjectHandle
		{
			/// <summary>
			/// Safe to call more than once: the pointer is cleared on the first call.
			/// </summary>
			public unsafe void Release()
			{
				m_pInterface = null;
			}
		}
	}
}

namespace ATL
{
	/// <summary>Native ATL CComBSTR: one BSTR pointer.</summary>
	public unsafe struct CComBSTR
	{
		public char* m_str;
	}
}
