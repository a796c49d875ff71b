namespace Microsoft.Office.Interop.Excel;

using System.Runtime.InteropServices;

/// <summary>
/// An Excel workbook, as Workbooks.Add and Workbooks.Open return it. None of its members is
/// called, so none is declared.
/// </summary>
[Guid("000208DA-0000-0000-C000-000000000046")]
[TypeIdentifier]
[ComImport]
public interface Workbook
{
}
