/*
 * Static converters between COM-style values and .NET types: VARIANT_BOOL shorts, BSTR strings
 * held in CComBSTR, and OLE Automation DATE doubles.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;

#pragma warning disable CS0649

namespace VMS
{
	namespace Shared
	{
		public class Conversion
		{
			[return: MarshalAs(UnmanagedType.U1)]
			public static bool FromCom(short value)
			{
				// Any nonzero short reads as true, not only -1.
				return (0 != value);
			}

			public static int FromCom(int value)
			{
				return value;
			}

			public static unsafe string FromCom(ATL.CComBSTR* value)
			{
				// Reads the CComBSTR's first field as a char pointer and copies characters up to
				// the first null, so an embedded null ends the string early.
				return new string(*(char**)value);
			}

			public static short ToCom([MarshalAs(UnmanagedType.U1)] bool value)
			{
				// true maps to -1 (all bits set), the VARIANT_BOOL value for true.
				return value ? (short)-1 : (short)0;
			}

			public static int ToCom(int value)
			{
				return value;
			}

			public static DateTime FromDATE(double value)
			{
				// Zero or negative dates map to DateTime.MinValue. Together with ToDATE this gives
				// a round trip: MinValue becomes -1.0 and back again.
				if (0.0 >= value)
				{
					return DateTime.MinValue;
				}

				return DateTime.FromOADate(value);
			}

			public static double ToDATE(DateTime value)
			{
				if (DateTime.MinValue == value)
				{
					return -1.0;
				}

				return value.ToOADate();
			}
		};
	}
}

#pragma warning restore CS0649
