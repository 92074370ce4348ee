/*
 * A ProcessingException subtype with the standard constructors and no extra state.
 */
using System;

internal class ReadException : ProcessingException
{
	public ReadException()
	{
	}

	public ReadException(string message)
		: base(message)
	{
	}

	public ReadException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
