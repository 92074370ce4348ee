/*
 * A ProcessingException subtype from which InvalidFormatException and MissingPartException derive;
 * it adds no state.
 */
using System;

internal class ValidationException : ProcessingException
{
	public ValidationException()
	{
	}

	public ValidationException(string message)
		: base(message)
	{
	}

	public ValidationException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
