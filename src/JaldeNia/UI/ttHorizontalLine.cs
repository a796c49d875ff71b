/*
 * Enums for drawing a line: its 3D look, and its direction, which includes two diagonals.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using System.Windows.Forms;

namespace JaldeNia.UI
{
    public enum Line3DStyle
    {
        Flat,
        Inset,
        Outset
    }
    public enum LineOrientation
    {
        Horizontal,
        Vertical,
        DiagonalUp,
        DiagonalDown
    }
}
