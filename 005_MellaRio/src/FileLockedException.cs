/*
 * Serializable application exception for a file held open and locked by another caller, carrying a
 * message and an inner exception.
 */
using System;

[Serializable]
internal class FileLockedException : ApplicationException
{
	private const string akfw = "Access denied because another caller has the file open and locked.";
	/// <summary>
	/// The {0} slot takes extra detail text in composite formatting.
	/// </summary>
	private const string akfx = "Access denied because another caller has the file open and locked. {0}.";

	public FileLockedException(string message, Exception innerException) : base(message, innerException)
	{
	}
}
