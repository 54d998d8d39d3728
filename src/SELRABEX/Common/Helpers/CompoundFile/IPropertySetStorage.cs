/*
 * Declares the COM property-set storage interface used for compound files, imported with ComImport
 * so that calls go to the native object. Because it is InterfaceIsIUnknown, the methods map to
 * vtable slots in their declared order, and reordering them would break every call.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace SELRABEX.Common.Helpers.CompoundFile
{
    /// <summary>
    /// The Guid is the interface id used when a COM object is cast to this type, so it must match
    /// the native interface.
    /// </summary>
    [ComImport,
    Guid("0000013A-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPropertySetStorage
    {
        void Create([In, MarshalAs(UnmanagedType.LPStruct)] ref Guid rfmtid, [In, MarshalAs(UnmanagedType.LPStruct)] ref Guid pclsid, [In] uint grfFlags, [In] uint grfMode, [Out] out IPropertyStorage ppprstg);
        /// <summary>
        /// PreserveSig makes Open return the raw HRESULT as an int instead of throwing, so callers
        /// must check it. The other methods throw on a failing HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Open([In, MarshalAs(UnmanagedType.LPStruct)] ref Guid rfmtid, [In] uint grfMode, [Out] out IPropertyStorage ppprstg);
        void Delete([In, MarshalAs(UnmanagedType.LPStruct)] ref Guid rfmtid);
        void Enum([Out] out IEnumSTATPROPSETSTG ppenum); // iid is IID_ IEnumSTATPROPSETSTG
    }
}
