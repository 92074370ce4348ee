/*
 * Defines a serializable exception for unexpected records; this constructor hands the message and
 * inner exception unchanged to ApplicationException.
 */
using System;

[Serializable]
internal partial class UnexpectedRecordException : ApplicationException
{
    #region Fields

    private const string DefaultMessage = "Unexpected record.";
    /// <summary>
    /// Has a single placeholder, {0}, so formatting it needs at least one argument.
    /// </summary>
    private const string MessageFormat = "Unexpected record {0}.";

    #endregion

    public UnexpectedRecordException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
