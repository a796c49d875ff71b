using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;


namespace JaldeNia.Debugging
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Diagnostics;

    /// <summary>
    /// Utility methods for debugging.
    /// </summary>
    public static class DebuggingHelpers
    {
        /// <summary>
        /// Converts the byte array to string.
        /// </summary>
        /// <param name="byteArray">The byte array.</param>
        /// <returns></returns>
        public static string ByteArrayToString(byte[] byteArray)
        {
            // Each byte becomes two lowercase hex digits, so the capacity is exactly twice the
            // length; for example, { 0x0A, 0xFF } gives "0aff". A null array throws here.
            var sb = new StringBuilder(byteArray.Length * 2);
            foreach (var b in byteArray) {
                sb.AppendFormat("{0:x2}", b);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the string chars.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string GetStringChars(string text)
        {
            // Null and empty both give an empty string rather than throwing.
            if (string.IsNullOrEmpty(text)) {
                return string.Empty;
            }

            // Four digits plus one '+' per character; values above 9999 only grow the buffer.
            var sb = new StringBuilder(5 * text.Length);

            for (int i = 0; i < text.Length; i++) {
                if (i > 0) {
                    sb.Append('+');
                }

                // Each UTF-16 code unit is written as a zero-padded decimal of at least four
                // digits, so "Ab" gives "0065+0098". A surrogate pair appears as two numbers.
                sb.Append(((int)text[i]).ToString("D4"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Debugs the string chars.
        /// </summary>
        /// <param name="text">The text to be printed.</param>
        /// <param name="outputText">True if the actual text should be printed along with the characters.</param>
        [Conditional("DEBUG")]
        public static void DebugStringChars(string text, bool outputText = true)
        {
            // Because of the Conditional attribute, calls to this method are removed from
            // non-DEBUG builds, arguments included.
            if (text == null || text == String.Empty) {
                return;
            }

            var sb = new StringBuilder(5 * text.Length);

            for (int i = 0; i < text.Length; i++) {
                if (i > 0) {
                    sb.Append('+');
                }

                sb.Append(((int)text[i]).ToString("D4"));
            }

			Debug.Write(sb.ToString());
			// The line is always ended, even when the text is not echoed.
			Debug.WriteLine(outputText ? " [text: " + text + "]" : string.Empty);
        }

        /// <summary>
        /// Prints a separator line to the debug output.
        /// </summary>
        /// <param name="text">If a text filled here its just silently ignored</param>
        [Conditional("DEBUG")]
        public static void PrintSeparator(string text)
        {
            string separator = new string('-', 100);

            // A separator is printed only when the text is null or empty; any other text prints
            // nothing.
            if (string.IsNullOrEmpty(text)) {
                Debug.WriteLine(separator);
            }
        }

        /// <summary>
        /// Prints an enumerable collection to the debug output.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        /// <param name="separator"></param>
        [Conditional("DEBUG")]
        public static void Print<T>(this IEnumerable<T> collection, string separator = "; ")
        {
            StringBuilder sb = new StringBuilder();
            // The flag is true once the first element has been written, so the separator goes only
            // between elements.
            var first = false;
            foreach (var e in collection) {
                if (first) {
                    sb.Append(separator);
                }
                else {
                    first = true;
                }

                sb.Append(e.ToString());
            }

            // An empty collection writes nothing, not a blank line.
            if (sb.Length > 0) {
                Debug.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Prints as a string a 1D array to the debug output.
        /// </summary>
        /// <param name="arr"></param>
        /// <typeparam name="T"></typeparam>
        public static void DebugPrintArray1D<T>(this T[] arr)
        {
            if (arr.Length == 0) {
                return;
            }

            // The bounds come from the array itself, so a non-zero lower bound is honoured; the
            // last element ends the line instead of taking "; ".
            for (int i = arr.GetLowerBound(0); i <= arr.GetUpperBound(0); ++i) {
                Debug.Write(i != arr.GetUpperBound(0) ? arr[i] + "; " : arr[i] + Environment.NewLine);
            }
        }

        /// <summary>
        /// Prints as a string a 2D array to the debug output.
        /// </summary>
        /// <param name="arr"></param>
        /// <typeparam name="T"></typeparam>
        public static void DebugPrintArray2D<T>(this T[,] arr)
        {
            if (arr.Length == 0) {
                return;
            }

            // Each row is written on its own line, with columns separated by "; ".
            for (int i = arr.GetLowerBound(0); i <= arr.GetUpperBound(0); ++i) {
                for (int j = arr.GetLowerBound(1); j <= arr.GetUpperBound(1); ++j) {
                    Debug.Write(j != arr.GetUpperBound(1) ? arr[i, j] + "; " : arr[i, j] + Environment.NewLine);
                }
            }
        }
    }
}
