/*
 * Partial Excel Sheets collection that exposes a sheet count, an index lookup and IEnumerable, so
 * it works with foreach.
 */
namespace Microsoft.Office.Interop.Excel;

using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;



[Guid("000208D7-0000-0000-C000-000000000046")]
[TypeIdentifier]
[ComImport]

public interface Sheets : IEnumerable
{
    [SpecialName]
    void _VtblGap1_5();

    [DispId(118)]
    int Count
    {
        [DispId(118)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        get;
    }    
    [SpecialName]
    void _VtblGap2_12();
    
    /// <summary>
    /// Takes a VARIANT index and returns the sheet as an IDispatch object. Callers cast the result
    /// to the sheet interface they expect.
    /// </summary>
    [IndexerName("_Default")]
    [DispId(0)]
    object this[[In][MarshalAs(UnmanagedType.Struct)] object Index]
    {
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        get;
    }
}
