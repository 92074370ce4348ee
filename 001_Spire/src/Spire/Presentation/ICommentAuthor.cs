// ICommentAuthor: written from its callers (this fragment holds no definition of it). An author of a presentation's
// comments, as CommentAuthorInfo and CommentAuthor2 implement it and CommentAuthorList hands it out: its id, name and
// initials, the index of its last comment and its colour index. Its CommentsList (the CommentCollection of the
// Comment class, both absent) and its ExtensionList (an internal type, which this public interface cannot name)
// are not declared.
namespace Spire.Presentation
{
    public interface ICommentAuthor
    {
        uint Id { get; }

        string Name { get; set; }

        string Initials { get; set; }

        int LastIndex { get; }

        int ColorIndex { get; }
    }
}
