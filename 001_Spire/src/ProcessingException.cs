/*
 * Base of this exception family; its constructors pass message and inner exception straight to
 * Exception.
 */
using System;
using System.Runtime.CompilerServices;

internal class ProcessingException : Exception
{
	public ProcessingException()
	{
	}

	public ProcessingException(string message)
		: base(message)
	{
	}

	public ProcessingException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
