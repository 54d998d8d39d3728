/*
 * Supplies interop pieces for document properties: variant type codes, a status record laid out
 * like its native counterpart, and numeric property ids.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SELRABEX.Common.Helpers
{
    #region enum VARTYPE : short

    /// <summary>
    /// Backed by short so that it fits the 16-bit variant type field. The members are standard
    /// VARENUM codes, listed out of numeric order.
    /// </summary>
    internal enum VARTYPE : short
    {
        VT_FILETIME = 64,
        VT_BSTR = 8,
        VT_LPSTR = 30,
    }

    #endregion enum VARTYPE : short

    #region struct STATPROPSTG

    /// <summary>
    /// A C# struct is laid out sequentially by default, so the field order must follow the native
    /// name, id and type order. The fields are private, and this struct has no members that set
    /// them.
    /// </summary>
    internal struct STATPROPSTG
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        string lpwstrName;
        UInt32 propid;
        VARTYPE vt;
    };

    #endregion struct STATPROPSTG

    #region static class PropertyId

    /// <summary>
    /// Title and Category share the value 0x02, so a propid of 2 matches both and the two cannot be
    /// told apart by value.
    /// </summary>
    internal static class PropertyId
    {
        internal const UInt32 Title = 0x02;
        internal const UInt32 Subject = 0x03;
        internal const UInt32 Creator = 0x04;
        internal const UInt32 Keywords = 0x05;
        internal const UInt32 Description = 0x06;
        internal const UInt32 LastModifiedBy = 0x08;
        internal const UInt32 Revision = 0x09;
        internal const UInt32 LastPrinted = 0x0b;
        internal const UInt32 DateCreated = 0x0c;
        internal const UInt32 DateModified = 0x0d;
        internal const UInt32 Category = 0x02;
        internal const UInt32 Identifier = 0x12;
        internal const UInt32 ContentType = 0x1a;
        internal const UInt32 Language = 0x1b;
        internal const UInt32 Version = 0x1c;
        internal const UInt32 ContentStatus = 0x1d;
    }

    #endregion static class PropertyId
}
