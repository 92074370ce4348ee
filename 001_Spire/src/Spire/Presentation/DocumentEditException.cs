using System;

namespace Spire.Presentation
{
    // DocumentEditException: thrown where a document cannot be changed as asked (a value of a type a property
    // cannot hold, a shape or part that cannot be added or removed). Written from its callers: this fragment holds
    // no definition of it.
    public class DocumentEditException : Exception
    {
        public DocumentEditException(string message) : base(message)
        {
        }
    }
}
