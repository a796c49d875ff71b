/*
 * Minimal Excel Font COM interface that declares only Bold. Bold is reached through IDispatch with
 * dispatch ID 96 and carried as a VARIANT object rather than a bool.
 */
namespace Microsoft.Office.Interop.Excel;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

[Guid("0002084D-0000-0000-C000-000000000046")]
[TypeIdentifier]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[ComImport]
public interface Font
{
    /// <summary>
    /// Reserves five vtable slots so that Bold's accessors sit after the interface's earlier,
    /// undeclared members.
    /// </summary>
    [SpecialName]
    void _VtblGap1_5();
    
    [DispId(96)]
    object Bold
    {
        [DispId(96)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get;
        [DispId(96)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [param: In]
        [param: MarshalAs(UnmanagedType.Struct)]
        set;
    }
}
