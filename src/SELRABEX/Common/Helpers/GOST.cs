/*
 * Declares managed layouts for Windows property-storage interop. PROPSPEC names a property either
 * by string pointer or by numeric id, which share one offset. PROPVARIANT holds a type tag,
 * reserved words and a value union, and the small structs describe counted arrays and blobs.
 * KeyType names the key algorithm kinds.
 */
namespace SELRABEX.Common.Helpers
{
	using System;
	using System.Runtime.InteropServices;

	#region Native structures

	[StructLayout(LayoutKind.Explicit)]
	internal struct PROPSPECunion
	{
		[FieldOffset(0)]
		internal nint name;
		[FieldOffset(0)]
		internal UInt32 propId;
	}

	internal struct PROPSPEC
	{
		internal UInt32      propType;

		internal PROPSPECunion union;
	}

	internal struct CArray
	{
		public UInt32 cElems;
		public nint   pElems;
	}

	internal struct CY
	{
		public UInt32 Lo;
		public Int32  Hi;
	}

	internal struct BSTRBLOB
	{
		public UInt32 cbSize;
		public nint   pData;
	};

	internal struct BLOB
	{
		public UInt32 cbSize;
		public nint   pBlobData;
	}

	internal struct PROPVARIANT
	{
		internal VARTYPE       vt;
		internal UInt16        wReserved1;
		internal UInt16        wReserved2;
		internal UInt16        wReserved3;
		internal PropVariantUnion union;
	}

	internal enum PropSpecType
	{
		Name = 0,
		Id   = 1
	}

	#endregion
	
	public enum KeyType
	{
		DSA,
		RSA,
		GOST,
		GOST2012
	}
}
