/*
 * Exception type for layout errors that passes a message, and optionally an inner exception, on to
 * ProcessingException.
 */
using System;

internal class LayoutException : ProcessingException {
    public LayoutException(string message) : base(message) {
    }
    public LayoutException(string message, System.Exception innerException) : base(message, innerException) {
    }
}
