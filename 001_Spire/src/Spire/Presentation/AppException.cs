// AppException: the exception the library throws when a document's content is not valid; written from its callers.
using System;

namespace Spire.Presentation
{
    public class AppException : Exception
    {
        public AppException(string message) : base(message)
        {
        }

        public AppException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
