/*
 * Base exception for this library's internal errors, which the parse and state record exceptions
 * derive from; it keeps the four standard Exception constructors, including the serialization
 * constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("EBC25CF6-9120-4283-B972-0E5520D00006")]
internal class CoreException : Exception {
    public CoreException() {
    }

    public CoreException(string message) : base(message) {
    }

    public CoreException(string message, Exception innerException) : base(message, innerException) {
    }

    protected CoreException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
