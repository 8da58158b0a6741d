/*
 * Declares the dispatch-only COM interface for Excel's collection of defined names, reduced to the
 * default accessor that looks up and returns a single Name.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    [DefaultMember("_Default"), Guid("000208B8-0000-0000-C000-000000000046"), TypeIdentifier, ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), CompilerGenerated]
    public interface Names
    {
        /// <summary>
        /// Each of the three selectors travels as a VARIANT and may be left out, and the result is
        /// marshaled back as an interface pointer typed as Name.
        /// </summary>
        [DispId(0), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Microsoft.Office.Interop.Excel.Name _Default([Optional, In, MarshalAs(UnmanagedType.Struct)] object Index, [Optional, In, MarshalAs(UnmanagedType.Struct)] object IndexLocal, [MarshalAs(UnmanagedType.Struct), Optional, In] object RefersTo);
    }
}
