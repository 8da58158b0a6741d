/*
 * Declares the dispatch-only COM interface for an Excel cell range, limited to the members the
 * form letter generator calls: counting, indexed access, text replacement and row selection. Each
 * member is reached by its DISPID through IDispatch.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [CompilerGenerated, ComImport, Guid("00020846-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface Range
    {
        /// <summary>
        /// Number of items in the range; read on the Rows of a used range, it gives the row count
        /// that sizes each form copy.
        /// </summary>
        [DispId(118)]
        int Count { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(118)] get; }

        /// <summary>
        /// Default indexed property at DISPID 0; both indexes are VARIANTs, so callers pass row
        /// numbers or any other index value Excel accepts, and the setter writes through the same
        /// DISPID.
        /// </summary>
        [DispId(0), IndexerName("_Default")]
        object this[[Optional, In, MarshalAs(UnmanagedType.Struct)] object RowIndex, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ColumnIndex]
        {
            [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In, Optional, MarshalAs(UnmanagedType.Struct)]
            set;
        }

        /// <summary>
        /// Only What and Replacement are required; the generator passes Type.Missing for the six
        /// trailing options, leaving their values to Excel.
        /// </summary>
        [DispId(0xe2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Replace([MarshalAs(UnmanagedType.Struct), In] object What, [In, MarshalAs(UnmanagedType.Struct)] object Replacement, [Optional, MarshalAs(UnmanagedType.Struct), In] object LookAt, [MarshalAs(UnmanagedType.Struct), In, Optional] object SearchOrder, [Optional, In, MarshalAs(UnmanagedType.Struct)] object MatchCase, [MarshalAs(UnmanagedType.Struct), Optional, In] object MatchByte, [MarshalAs(UnmanagedType.Struct), In, Optional] object SearchFormat, [Optional, MarshalAs(UnmanagedType.Struct), In] object ReplaceFormat);

        /// <summary>
        /// Returns the rows as another Range, which is why Rows.Count and Rows[n] can be used on
        /// the result.
        /// </summary>
        [DispId(0x102)]
        Microsoft.Office.Interop.Excel.Range Rows { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x102)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
