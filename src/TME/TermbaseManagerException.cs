/*
 * Exception subtype whose three constructors pass an optional message and inner exception to the
 * base class.
 */
using System;

namespace TME
{
	public class TermbaseManagerException : Exception
	{
		public TermbaseManagerException()
		{
		}
		public TermbaseManagerException(string message)
			: base(message)
		{
		}
		public TermbaseManagerException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
