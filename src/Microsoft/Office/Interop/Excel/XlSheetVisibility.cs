/*
 * Excel sheet visibility states: visible is -1, hidden is 0 and very hidden is 2.
 */
namespace Microsoft.Office.Interop.Excel;

using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

[TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlSheetVisibility")]
public enum XlSheetVisibility
{
    xlSheetHidden = 0,
    xlSheetVeryHidden = 2,
    xlSheetVisible = -1,
}
