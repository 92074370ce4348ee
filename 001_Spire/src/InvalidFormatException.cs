/*
 * A ValidationException subtype with the three standard constructors and no state of its own.
 */
using System;

internal class InvalidFormatException : ValidationException
{
	public InvalidFormatException()
	{
	}

	public InvalidFormatException(string message)
		: base(message)
	{
	}

	public InvalidFormatException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
