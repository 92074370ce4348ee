/*
 * A second member-free CoreException subtype, separate from the parse exception, so handlers can
 * tell the two failure kinds apart; its constructors only forward to CoreException.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("EBC25CF6-9120-4283-B972-0E5520D0000A")]
internal class RecordStateException : CoreException {
    public RecordStateException() {
    }

    public RecordStateException(string message) : base(message) {
    }

    public RecordStateException(string message, Exception innerException) : base(message, innerException) {
    }

    protected RecordStateException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
