/*
 * Stores one comment author's id, name, initials, last comment index and color index. These are
 * exposed only through explicit ICommentAuthor members, so callers reach them through the
 * interface. There, the id, last index and color index are read-only, while the name and initials
 * can be set.
 */
using Spire.License;
using System.Windows.Forms;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;


internal sealed class CommentAuthorInfo : ICommentAuthor
{
	private uint authorId;
	private string authorName;
	private string authorInitials;
	internal PresentationContext Presentation;
	private CommentCollection commentList;
	internal ExtensionList Extensions = new ExtensionList();
	internal int LastCommentIndex;
	internal int CommentColorIndex;

	/// <summary>
	/// This shorter form sets the last comment index to 0 and the color index to -1.
	/// </summary>
	internal CommentAuthorInfo(PresentationContext presentation, uint id, string name, string initials)
		: this(presentation, id, name, initials, 0, -1)
	{
	}

	internal CommentAuthorInfo(PresentationContext presentation, uint id, string name, string initials, int
		 lastIndex, int colorIndex)
	{
		Presentation = presentation;
		authorId = id;
		authorName = name;
		authorInitials = initials;
		LastCommentIndex = lastIndex;
		CommentColorIndex = colorIndex;
		// Each author gets its own CommentCollection, created once with this author passed in and
		// returned by CommentsList.
		commentList = new CommentCollection(this);
	}

	uint ICommentAuthor.Id
	{
		get
		{
			return authorId;
		}
	}

	string ICommentAuthor.Name
	{
		get
		{
			return authorName;
		}
		set
		{
			authorName = value;
		}
	}

	string ICommentAuthor.Initials
	{
		get
		{
			return authorInitials;
		}
		set
		{
			authorInitials = value;
		}
	}

	CommentCollection ICommentAuthor.CommentsList
	{
		get
		{
			return commentList;
		}
	}

	ExtensionList ICommentAuthor.ExtensionList
	{
		get
		{
			return Extensions;
		}
	}

	int ICommentAuthor.LastIndex
	{
		get
		{
			return LastCommentIndex;
		}
	}

	int ICommentAuthor.ColorIndex
	{
		get
		{
			return CommentColorIndex;
		}
	}
}
