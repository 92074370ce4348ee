/*
 * Exception for parse failures, optionally wrapping an inner cause.
 */
using System;
internal partial class ParseException : Exception
{
	public ParseException(string msg)
		: base(msg)
	{
	}

	public ParseException(string msg, Exception throwable)
		: base(msg, throwable)
	{
	}
}
