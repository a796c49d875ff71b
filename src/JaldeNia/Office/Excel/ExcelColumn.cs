namespace JaldeNia.Office.Excel
{
    /// <summary>
    /// A worksheet column of an <see cref="ExcelData"/> table.
    /// </summary>
    public class ExcelColumn
    {
        /// <summary>
        /// Initializes a new instance of the ExcelColumn class.
        /// </summary>
        /// <param name="index">1-based worksheet column number.</param>
        /// <param name="arrayIndex">0-based position of the column's values in <see cref="ExcelRow.CellValues"/>.</param>
        public ExcelColumn(int index, int arrayIndex)
        {
            Index = index;
            ArrayIndex = arrayIndex;
            Name = ExcelHelpers.GetColumnName(index);
        }

        /// <summary>
        /// Gets the 1-based worksheet column number.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the 0-based position of the column's values in <see cref="ExcelRow.CellValues"/>.
        /// </summary>
        public int ArrayIndex { get; }

        /// <summary>
        /// Gets the column's letter name ("A", "B", ..., "AA").
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets whether any loaded cell of the column holds a value; set by
        /// <see cref="ExcelData.CheckEmptyColumns"/>.
        /// </summary>
        public bool HasValues { get; set; }
    }
}
