/*
 * Partial Excel Workbooks collection. Add creates a workbook, optionally from a template, and Open
 * loads a file. Gap methods reserve the vtable slots between them; the collection is enumerable
 * and uses _Default as its default member.
 */
namespace Microsoft.Office.Interop.Excel;

using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

[Guid("000208DB-0000-0000-C000-000000000046")]
[TypeIdentifier]
[DefaultMember("_Default")]
[ComImport]

public interface Workbooks : IEnumerable
{
    [SpecialName]
    void _VtblGap1_3();
    
    /// <summary>
    /// LCIDConversion(1) makes the runtime insert a locale ID as the second unmanaged argument,
    /// after Template.
    /// </summary>
    [DispId(181)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [LCIDConversion(1)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Workbook Add([In][MarshalAs(UnmanagedType.Struct)][Optional] object Template);
    
    [SpecialName]
    void _VtblGap2_8();
  
    /// <summary>
    /// Only Filename is required, and the fourteen other VARIANT options may be omitted.
    /// LCIDConversion(15) places the locale ID after all fifteen managed arguments.
    /// </summary>
    [LCIDConversion(15)]
    [DispId(1923)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Workbook Open([In][MarshalAs(UnmanagedType.BStr)] string Filename,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object UpdateLinks,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object ReadOnly,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Format,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Password,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object WriteResPassword,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object IgnoreReadOnlyRecommended,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Origin,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Delimiter,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Editable,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Notify,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Converter,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object AddToMru,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object Local,
       [In][MarshalAs(UnmanagedType.Struct)][Optional] object CorruptLoad);
}
