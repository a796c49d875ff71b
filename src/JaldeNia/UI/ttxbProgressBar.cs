/*
 * COM interop declaration for the Windows shell taskbar list interface, together with the taskbar
 * progress states and a separate progress bar state enum.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JaldeNia.UI
{
    /// <summary>
    /// With ComImport and InterfaceIsIUnknown, each method maps to a vtable slot in declaration
    /// order, so methods must not be reordered, removed or inserted.
    /// </summary>
    [ComImport]
    [Guid("ea1afb91-9e28-4b86-90e9-9e9f8a5eefaf")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITaskbarList3
    {
        /// <summary>
        /// PreserveSig with a void return leaves the HRESULT of these calls unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void HrInit();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void AddTab(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void DeleteTab(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ActivateTab(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetActiveAlt(IntPtr hwnd);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        void MarkFullscreenWindow(IntPtr hwnd, [MarshalAs(UnmanagedType.Bool)] bool fFullscreen);

        /// <summary>
        /// The fraction ullCompleted over ullTotal sets the fill, e.g. 25 and 100 fill a quarter.
        /// </summary>
        void SetProgressValue(IntPtr hwnd, ulong ullCompleted, ulong ullTotal);

        void SetProgressState(IntPtr hwnd, ThumbnailProgressState tbpFlags);
    }

    /// <summary>
    /// Values go unchanged to SetProgressState, so they must keep the shell's native flag numbers.
    /// </summary>
    public enum ThumbnailProgressState
    {
        NoProgress = 0,
        Indeterminate = 1,
        Normal = 2,
        Error = 4,
        Paused = 8
    }

    /// <summary>
    /// Error is 2 here and 4 in ThumbnailProgressState, so a cast between the two enums gives the
    /// wrong state.
    /// </summary>
    public enum ProgressBarState
    {
        Normal = 1,
        Error = 2,
        Pause = 3
    }
}
