/*
 * Partial Excel Range COM interface exposing cell access, clearing, position, count, font,
 * resizing, and reading and writing of values, all dispatched through IDispatch by dispatch ID.
 * Gap methods reserve the unused vtable slots between declared members so each member keeps its
 * slot in the full interface. Object-typed parameters and results travel as VARIANTs, and callers
 * may omit [Optional] parameters.
 */
namespace Microsoft.Office.Interop.Excel;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

[Guid("00020846-0000-0000-C000-000000000046")]
[TypeIdentifier]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
public interface Range
{
    /// <summary>
    /// Each _VtblGap{n}_{count} method stands in for count skipped slots. Removing, resizing or
    /// reordering these shifts every later member to the wrong slot.
    /// </summary>
    [SpecialName]
    void _VtblGap1_21();
    
    [DispId(238)]
    Range Cells
    {
        [DispId(238)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [SpecialName]
    void _VtblGap2_3();
    
    /// <summary>
    /// ClearContents and ClearFormats return their VARIANT result as object instead of void.
    /// </summary>
    [DispId(113)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object ClearContents();
    
    [DispId(112)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object ClearFormats();
    
    [SpecialName]
    void _VtblGap3_2();

    [DispId(240)]
    int Column
    {
        [DispId(240)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        get;
    }    

    [SpecialName]
    void _VtblGap4_8();

    [DispId(118)]
    int Count
    {
        [DispId(118)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        get;
    }

    [SpecialName]
    void _VtblGap5_6();
    
    /// <summary>
    /// Default member with dispatch ID 0, indexed by row and column VARIANTs. Both reading and
    /// assigning a cell go through it.
    /// </summary>
    [IndexerName("_Default")]
    [DispId(0)]
    object this[
                [In][MarshalAs(UnmanagedType.Struct)][Optional] object RowIndex,
                [In][MarshalAs(UnmanagedType.Struct)][Optional] object ColumnIndex]
    {
        [DispId(0)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get;
        [DispId(0)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [param: In]
        [param: Optional]
        [param: MarshalAs(UnmanagedType.Struct)]
        set;
    }    

    [SpecialName]
    void _VtblGap6_16();
    
    [DispId(146)]
    Font Font
    {
        [DispId(146)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }

    [SpecialName]
    void _VtblGap7_74();

    /// <summary>
    /// Resize is a parameterized property, so its getter is declared as a plain method. It returns
    /// a Range sized by RowSize and ColumnSize.
    /// </summary>
    [SpecialName]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(256)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Range get_Resize([In][MarshalAs(UnmanagedType.Struct)][Optional] object RowSize,
                     [In][MarshalAs(UnmanagedType.Struct)][Optional] object ColumnSize);
    
    [DispId(257)]
    int Row
    {
        [DispId(257)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        get;
    }   

    [SpecialName]
    void _VtblGap8_33();

    /// <summary>
    /// Value is also parameterized, so get_Value and set_Value share dispatch ID 6.
    /// </summary>
    [SpecialName]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(6)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object get_Value([In][MarshalAs(UnmanagedType.Struct)][Optional] object RangeValueDataType);

    /// <summary>
    /// The new value goes in p1, after the optional RangeValueDataType.
    /// </summary>
    [SpecialName]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(6)]
    void set_Value([In][MarshalAs(UnmanagedType.Struct)][Optional] object RangeValueDataType,
        [In][MarshalAs(UnmanagedType.Struct)][Optional] object p1);
}
