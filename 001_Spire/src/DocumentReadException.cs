using System;

// DocumentReadException: thrown where a document's content cannot be read, written from its callers: this
// fragment holds no definition of it.
internal class DocumentReadException : Exception
{
    public DocumentReadException(string message) : base(message)
    {
    }

    public DocumentReadException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
