/*
 * Represents one presentation comment author behind the ICommentAuthor interface, holding its id,
 * name, initials, last comment index and color index along with its own comment collection and
 * extension list. Through the interface the id, last index and color index are read-only, while
 * name and initials can be reassigned. The internal fields stay writable by other code in the
 * assembly.
 */
using System;


using Collections = Spire.Presentation.Collections;
using Drawing = Spire.Presentation.Drawing;

internal sealed class CommentAuthor2 : Spire.Presentation.ICommentAuthor
{
	/// <summary>
	/// Creates an author with no comment history: last comment index 0 and color index -1.
	/// </summary>
	internal CommentAuthor2(SlideShapeConverter converter, uint id, string name, string initials) : this(converter, id, name, initials, 0, -1)
	{
	}

	internal CommentAuthor2(SlideShapeConverter converter, uint id, string name, string initials, int lastCommentIndex, int colorIndex)
	{
		Converter = converter;
		this.id = id;
		this.name = name;
		this.initials = initials;
		LastCommentIndex = lastCommentIndex;
		ColorIndex = colorIndex;
		// The collection is built with this author as its owner, so each author holds its own
		// comment list.
		comments = new Collections.CommentCollection(this);
	}

	uint Spire.Presentation.ICommentAuthor.Id
	{
		get
		{
			return id;
		}
	}

	string Spire.Presentation.ICommentAuthor.Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	string Spire.Presentation.ICommentAuthor.Initials
	{
		get
		{
			return initials;
		}
		set
		{
			initials = value;
		}
	}

	Collections.CommentCollection Spire.Presentation.ICommentAuthor.CommentsList
	{
		get
		{
			return comments;
		}
	}

	Spire.Presentation.Drawing.ExtensionList Spire.Presentation.ICommentAuthor.ExtensionList
	{
		get
		{
			return Extensions;
		}
	}

	int Spire.Presentation.ICommentAuthor.LastIndex
	{
		get
		{
			return LastCommentIndex;
		}
	}

	int Spire.Presentation.ICommentAuthor.ColorIndex
	{
		get
		{
			return ColorIndex;
		}
	}

	internal SlideShapeConverter Converter;

	private uint id;

	private string name;

	private string initials;

	private Collections.CommentCollection comments;

	internal int LastCommentIndex;

	internal int ColorIndex;

	internal Drawing.ExtensionList Extensions = new Drawing.ExtensionList();
}
