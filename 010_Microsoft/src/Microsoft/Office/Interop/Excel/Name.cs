/*
 * Declares the dispatch-only COM interface for one Excel defined name, exposing only its default
 * member, which is read through DISPID 0 as a BSTR string.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [CompilerGenerated, Guid("000208B9-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("_Default"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Name
    {
        /// <summary>
        /// DISPID 0 is the COM default value, so this is what late-bound callers read when they
        /// evaluate the Name object itself.
        /// </summary>
        [DispId(0)]
        string _Default { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
