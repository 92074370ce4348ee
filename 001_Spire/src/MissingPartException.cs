/*
 * Another ValidationException subtype, offering the three standard constructors and adding no
 * fields.
 */
using System;

internal class MissingPartException : ValidationException
{
	public MissingPartException()
	{
	}

	public MissingPartException(string message)
		: base(message)
	{
	}

	public MissingPartException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
