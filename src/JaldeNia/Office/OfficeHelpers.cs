/*
 * Formats a COMException as its hex error code followed by its message, returning an empty string
 * for null.
 */
using System.Runtime.InteropServices;

namespace JaldeNia.Office
{
	public static class OfficeHelpers
	{
		public static string GetFormattedComExceptionString(COMException e, string messageFormatString = "Error 0x{0:X}: {1}")
		{
			if (e == null)
			{
				return string.Empty;
			}
			return string.Format(messageFormatString, e.ErrorCode, e.Message);
		}
	}
}
