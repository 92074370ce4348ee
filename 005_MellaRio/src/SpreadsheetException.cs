/*
 * Spreadsheet error type whose parameterless constructor passes an empty message, not null, to the
 * base.
 */
using System;
[Serializable]
internal partial class SpreadsheetException : System.ApplicationException
{
	public SpreadsheetException()
		: this("")
	{
	}
	public SpreadsheetException(string message)
		: base(message)
	{
	}
	public SpreadsheetException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}
}
