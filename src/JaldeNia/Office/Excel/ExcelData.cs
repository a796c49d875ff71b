using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace JaldeNia.Office.Excel
{
    /// <summary>
    /// A table of cell values read from or written to one worksheet of an Excel workbook (.xlsx or
    /// .xls). Reading loads the worksheet's used range: one <see cref="ExcelColumn"/> per column and
    /// one <see cref="ExcelRow"/> per row of it, empty ones included.
    /// </summary>
    public class ExcelData
    {
        private readonly List<ExcelColumn> _columns = new List<ExcelColumn>();
        private readonly List<ExcelRow> _rows = new List<ExcelRow>();

        /// <summary>
        /// Gets the columns in worksheet order.
        /// </summary>
        public List<ExcelColumn> Columns => _columns;

        /// <summary>
        /// Gets the rows in worksheet order.
        /// </summary>
        public List<ExcelRow> Rows => _rows;

        /// <summary>
        /// Gets the name of the loaded worksheet; empty if none was loaded.
        /// </summary>
        public string LoadedWorksheetName { get; private set; } = string.Empty;

        /// <summary>
        /// Gets the 0-based position of the loaded worksheet in its workbook; -1 if none was loaded.
        /// </summary>
        public int LoadedWorksheetIndex { get; private set; } = -1;

        /// <summary>
        /// Gets or sets whether <see cref="SaveToFile"/> writes the first row in bold.
        /// </summary>
        public bool FormatFirstRowBold { get; set; }

        /// <summary>
        /// Loads the used range of a worksheet. The contents loaded before are replaced.
        /// </summary>
        /// <param name="filePath">Path of an .xlsx or .xls file.</param>
        /// <param name="worksheetName">Name of the worksheet; empty for the workbook's active
        /// worksheet (the first visible one if the active one is hidden).</param>
        /// <param name="maxRows">Most rows to load; -1 loads all.</param>
        /// <returns>True if the workbook was read (a workbook without worksheets leaves
        /// <see cref="LoadedWorksheetIndex"/> at -1); false if the named worksheet does not exist.</returns>
        public bool CreateFromFile(string filePath, string worksheetName, int maxRows)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            _columns.Clear();
            _rows.Clear();
            LoadedWorksheetName = string.Empty;
            LoadedWorksheetIndex = -1;

            IWorkbook workbook = OpenWorkbook(filePath);
            if (workbook.NumberOfSheets == 0)
            {
                return true;
            }

            int sheetIndex;
            if (string.IsNullOrEmpty(worksheetName))
            {
                sheetIndex = workbook.ActiveSheetIndex;
                if (sheetIndex < 0 || sheetIndex >= workbook.NumberOfSheets || workbook.IsSheetHidden(sheetIndex))
                {
                    sheetIndex = Enumerable.Range(0, workbook.NumberOfSheets).FirstOrDefault(i => !workbook.IsSheetHidden(i));
                }
            }
            else
            {
                sheetIndex = workbook.GetSheetIndex(worksheetName);
                if (sheetIndex < 0)
                {
                    return false;
                }
            }

            ISheet sheet = workbook.GetSheetAt(sheetIndex);
            LoadedWorksheetIndex = sheetIndex;
            LoadedWorksheetName = sheet.SheetName;

            // The used range: the rows and columns between the first and the last non-blank cell.
            // An empty worksheet gives the single cell A1, as in Excel.
            int firstRow = int.MaxValue, lastRow = -1, firstCol = int.MaxValue, lastCol = -1;
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                {
                    continue;
                }
                foreach (ICell cell in row.Cells.Where(c => c.CellType != CellType.Blank))
                {
                    firstRow = System.Math.Min(firstRow, r);
                    lastRow = System.Math.Max(lastRow, r);
                    firstCol = System.Math.Min(firstCol, cell.ColumnIndex);
                    lastCol = System.Math.Max(lastCol, cell.ColumnIndex);
                }
            }
            if (lastRow < 0)
            {
                firstRow = lastRow = firstCol = lastCol = 0;
            }
            if (maxRows >= 0 && lastRow - firstRow + 1 > maxRows)
            {
                lastRow = firstRow + maxRows - 1;
            }

            for (int c = firstCol; c <= lastCol; c++)
            {
                AddColumn(c + 1, c - firstCol);
            }
            for (int r = firstRow; r <= lastRow; r++)
            {
                IRow row = sheet.GetRow(r);
                var values = new object[lastCol - firstCol + 1];
                for (int c = firstCol; row != null && c <= lastCol; c++)
                {
                    values[c - firstCol] = GetCellValue(row.GetCell(c));
                }
                AddRow(r + 1, values);
            }

            return true;
        }

        /// <summary>
        /// Adds a column to write.
        /// </summary>
        /// <param name="columnIndex">1-based worksheet column number.</param>
        /// <param name="arrayIndex">0-based position of the column's values in the row arrays.</param>
        public void AddColumn(int columnIndex, int arrayIndex)
        {
            _columns.Add(new ExcelColumn(columnIndex, arrayIndex));
        }

        /// <summary>
        /// Adds a row to write.
        /// </summary>
        /// <param name="rowIndex">1-based worksheet row number.</param>
        /// <param name="cellValues">Cell values indexed by the columns' array positions; null
        /// leaves the cell empty.</param>
        public void AddRow(int rowIndex, object[] cellValues)
        {
            _rows.Add(new ExcelRow(rowIndex, cellValues));
        }

        /// <summary>
        /// Writes the rows and columns to a worksheet at their worksheet positions and saves the file.
        /// </summary>
        /// <param name="filePath">Path of the .xlsx or .xls file.</param>
        /// <param name="worksheetName">Name of the worksheet to write.</param>
        /// <param name="useExistingWorkbook">True to write into the workbook already at
        /// <paramref name="filePath"/>: the named worksheet (created if missing) is cleared and
        /// rewritten and the other worksheets are kept. False to save a new workbook with the one
        /// worksheet, replacing any file at the path.</param>
        /// <returns>True if the file was saved.</returns>
        public bool SaveToFile(string filePath, string worksheetName, bool useExistingWorkbook)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (string.IsNullOrEmpty(worksheetName))
            {
                worksheetName = "Sheet1";
            }

            IWorkbook workbook;
            if (useExistingWorkbook && File.Exists(filePath))
            {
                workbook = OpenWorkbook(filePath);
            }
            else if (string.Equals(Path.GetExtension(filePath), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                workbook = new HSSFWorkbook();
            }
            else
            {
                workbook = new XSSFWorkbook();
            }

            ISheet sheet = workbook.GetSheet(worksheetName) ?? workbook.CreateSheet(worksheetName);
            // Clear the old contents and formats.
            foreach (IRow oldRow in Enumerable.Range(sheet.FirstRowNum, sheet.LastRowNum - sheet.FirstRowNum + 1)
                                              .Select(sheet.GetRow).Where(r => r != null).ToList())
            {
                sheet.RemoveRow(oldRow);
            }

            ICellStyle dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
            ICellStyle boldStyle = null;
            if (FormatFirstRowBold)
            {
                IFont boldFont = workbook.CreateFont();
                boldFont.IsBold = true;
                boldStyle = workbook.CreateCellStyle();
                boldStyle.SetFont(boldFont);
            }

            int firstRowIndex = _rows.Count > 0 ? _rows.Min(r => r.Index) : 0;
            foreach (ExcelRow row in _rows)
            {
                IRow sheetRow = sheet.GetRow(row.Index - 1) ?? sheet.CreateRow(row.Index - 1);
                foreach (ExcelColumn column in _columns)
                {
                    object value = column.ArrayIndex < row.CellValues.Length ? row.CellValues[column.ArrayIndex] : null;
                    if (value == null)
                    {
                        continue;
                    }

                    ICell cell = sheetRow.CreateCell(column.Index - 1);
                    SetCellValue(cell, value, dateStyle);
                    if (boldStyle != null && row.Index == firstRowIndex)
                    {
                        cell.CellStyle = boldStyle;
                    }
                }
            }

            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
            workbook.Close();
            return true;
        }

        /// <summary>
        /// Sets <see cref="ExcelColumn.HasValues"/> on each column that holds a non-empty cell.
        /// </summary>
        public void CheckEmptyColumns()
        {
            foreach (ExcelColumn column in _columns)
            {
                column.HasValues = _rows.Any(r => column.ArrayIndex < r.CellValues.Length && r.CellValueString(column.ArrayIndex) != string.Empty);
            }
        }

        /// <summary>
        /// Gets the number of columns marked by <see cref="CheckEmptyColumns"/> as holding values.
        /// </summary>
        /// <returns>Number of non-empty columns.</returns>
        public int GetNonEmptyColumnCount()
        {
            return _columns.Count(c => c.HasValues);
        }

        private static IWorkbook OpenWorkbook(string filePath)
        {
            // The whole workbook is read into memory, so the file is free again afterwards.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return WorkbookFactory.Create(stream);
            }
        }

        private static object GetCellValue(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }

            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        return cell.DateCellValue;
                    }
                    return cell.NumericCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.Error:
                    return ExcelHelpers.GetErrorValue(cell.ErrorCellValue);
                default:
                    return null;
            }
        }

        private static void SetCellValue(ICell cell, object value, ICellStyle dateStyle)
        {
            value = ExcelHelpers.GetValidCellValue(value);
            switch (value)
            {
                case string text:
                    cell.SetCellValue(text);
                    break;
                case bool flag:
                    cell.SetCellValue(flag);
                    break;
                case DateTime date:
                    cell.SetCellValue(date);
                    cell.CellStyle = dateStyle;
                    break;
                case double number:
                    cell.SetCellValue(number);
                    break;
                case decimal number:
                    cell.SetCellValue((double)number);
                    break;
                default:
                    cell.SetCellErrorValue((byte)ExcelHelpers.GetErrorCode(value));
                    break;
            }
        }
    }
}
