/*
 * A CoreException subtype with no members of its own, so catch blocks can separate this failure
 * from other CoreException errors; each constructor passes straight to the base.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

[Guid("EBC25CF6-9120-4283-B972-0E5520D0000B")]
internal class RecordParseException : CoreException {
    public RecordParseException() {
    }

    public RecordParseException(string message) : base(message) {
    }

    public RecordParseException(string message, Exception innerException) : base(message, innerException) {
    }

    protected RecordParseException(SerializationInfo info, StreamingContext context) : base(info, context) {
    }
}
