/*
 * Exception for unexpected records, built only from a caller-supplied message and inner exception
 * passed to ApplicationException.
 */
using System;

[Serializable]
internal partial class UnexpectedRecordException : ApplicationException {
    private const string DefaultMessage = "Unexpected record.";

    private const string MessageFormat = "Unexpected record {0}.";

    public UnexpectedRecordException(string A_0, Exception A_1) : base(A_0, A_1) {
    }
}
