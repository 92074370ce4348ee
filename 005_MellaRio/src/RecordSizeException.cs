/*
 * Serializable exception type derived from ApplicationException, offering parameterless, message,
 * and message-plus-cause constructors.
 */
using System;

/// <exclude/>
[global::System.Serializable]
internal partial class RecordSizeException : global::System.ApplicationException
{
public RecordSizeException() : this("") {}
public RecordSizeException(string message) : base(message) {}
/// <summary>
/// Passes the causing exception to the base constructor, which stores it as InnerException.
/// </summary>
public RecordSizeException(string message, global::System.Exception innerException) : base(message, innerException) {}
}
