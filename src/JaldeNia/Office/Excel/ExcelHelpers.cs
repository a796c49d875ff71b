using System;
using System.Linq;

namespace JaldeNia.Office.Excel
{
    /// <summary>
    /// Cell value helpers. An Excel error cell (#N/A, #DIV/0! ...) is held as an Int32 the way
    /// Excel hands it out (0x800A07D0 plus the error code, e.g. #N/A = 0x800A07FA).
    /// </summary>
    public static class ExcelHelpers
    {
        /// <summary>
        /// Most characters a cell can hold.
        /// </summary>
        public const int MaxCellTextLength = 32767;

        private const int ErrorValueBase = unchecked((int)0x800A07D0);

        // #NULL!, #DIV/0!, #VALUE!, #REF!, #NAME?, #NUM!, #N/A
        private static readonly byte[] ErrorCodes = { 0x00, 0x07, 0x0F, 0x17, 0x1D, 0x24, 0x2A };

        /// <summary>
        /// Turns a value into one that can be written to a cell: null and DBNull give null; string,
        /// double, bool, DateTime, decimal and error values stay; other numbers become double;
        /// anything else becomes its text. Text is cut to <see cref="MaxCellTextLength"/>.
        /// </summary>
        /// <param name="value">Any value.</param>
        /// <returns>A cell value.</returns>
        public static object GetValidCellValue(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }

            if (value is double || value is bool || value is DateTime || value is decimal || IsErrorValue(value))
            {
                return value;
            }

            if (value is float || value is int || value is long || value is short || value is byte
                || value is sbyte || value is uint || value is ulong || value is ushort)
            {
                return Convert.ToDouble(value);
            }

            string text = value.ToString();
            return text.Length > MaxCellTextLength ? text.Substring(0, MaxCellTextLength) : text;
        }

        /// <summary>
        /// Gets the Excel type of a cell value.
        /// </summary>
        /// <param name="value">Cell value.</param>
        /// <returns>The value type; <see cref="ExcelValueType.NonExcel"/> for a value no cell holds.</returns>
        public static ExcelValueType GetCellValueType(object value)
        {
            switch (value)
            {
                case null:
                    return ExcelValueType.Null;
                case double _:
                    return ExcelValueType.Double;
                case string _:
                    return ExcelValueType.String;
                case DateTime _:
                    return ExcelValueType.DateTime;
                case bool _:
                    return ExcelValueType.Boolean;
                case decimal _:
                    return ExcelValueType.Decimal;
            }

            return IsErrorValue(value) ? ExcelValueType.Error : ExcelValueType.NonExcel;
        }

        /// <summary>
        /// Gets the letter name of a worksheet column ("A" for 1, "AA" for 27).
        /// </summary>
        /// <param name="columnIndex">1-based column number.</param>
        /// <returns>The column letters.</returns>
        internal static string GetColumnName(int columnIndex)
        {
            string name = string.Empty;
            for (int n = columnIndex; n > 0; n = (n - 1) / 26)
            {
                name = (char)('A' + (n - 1) % 26) + name;
            }

            return name;
        }

        /// <summary>
        /// Gets the cell value for an Excel error code.
        /// </summary>
        internal static int GetErrorValue(byte errorCode)
        {
            return ErrorValueBase + errorCode;
        }

        /// <summary>
        /// Gets the Excel error code of an error value, or -1 if the value is none.
        /// </summary>
        internal static int GetErrorCode(object value)
        {
            if (value is int i)
            {
                int code = unchecked(i - ErrorValueBase);
                if (code >= 0 && code <= 0x2A && ErrorCodes.Contains((byte)code))
                {
                    return code;
                }
            }

            return -1;
        }

        private static bool IsErrorValue(object value)
        {
            return GetErrorCode(value) >= 0;
        }
    }
}
