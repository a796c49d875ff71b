using System;

namespace JaldeNia.Office.Excel
{
    /// <summary>
    /// A worksheet row of an <see cref="ExcelData"/> table.
    /// </summary>
    public class ExcelRow
    {
        /// <summary>
        /// Initializes a new instance of the ExcelRow class.
        /// </summary>
        /// <param name="index">1-based worksheet row number.</param>
        /// <param name="cellValues">Cell values, one for each column of the table.</param>
        public ExcelRow(int index, object[] cellValues)
        {
            Index = index;
            CellValues = cellValues ?? new object[0];
        }

        /// <summary>
        /// Gets the 1-based worksheet row number.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the cell values, indexed by <see cref="ExcelColumn.ArrayIndex"/>: double, string,
        /// bool, DateTime, decimal, an Excel error value (see <see cref="ExcelHelpers"/>) or null
        /// for an empty cell.
        /// </summary>
        public object[] CellValues { get; }

        /// <summary>
        /// Gets a cell value as text; an empty cell gives an empty string.
        /// </summary>
        /// <param name="arrayIndex">Position in <see cref="CellValues"/>.</param>
        /// <returns>The text of the cell value, never null.</returns>
        public string CellValueString(int arrayIndex)
        {
            return Convert.ToString(CellValues[arrayIndex]) ?? string.Empty;
        }

        /// <summary>
        /// Gets the type of a cell value.
        /// </summary>
        /// <param name="arrayIndex">Position in <see cref="CellValues"/>.</param>
        /// <returns>The value type.</returns>
        public ExcelValueType CellValueType(int arrayIndex)
        {
            return ExcelHelpers.GetCellValueType(CellValues[arrayIndex]);
        }
    }
}
