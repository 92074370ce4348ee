/*
 * Records a named, described entry tied to a slide and a source item, along with a revision
 * number, a timestamp and a position. The shorter constructor takes the revision from the source
 * at build time, so a null source fails there. ReplaceSource swaps the source and refreshes the
 * revision so it matches the new one.
 */
using Spire.Presentation.Collections;
using System;
using System.Drawing;

internal partial class SequenceEntry
{
	private NamedItem source;

	private string name;

	private string description;

	private uint revision;

	private DateTime timestamp;

	private Point position;

	internal SequenceEntry(Slide2 slide, NamedItem source, string name, string description, DateTime timestamp, Point position) : this(slide, source, name, description, source.GetRevision(), timestamp, position)
	{
	}

	internal SequenceEntry(Slide2 slide, NamedItem source, string name, string description, uint revision, DateTime timestamp, Point position)
	{
		this.slide = slide;
		this.source = source;
		this.name = name;
		this.description = description;
		this.revision = revision;
		this.timestamp = timestamp;
		this.position = position;
	}

	public NamedItem GetSource()
	{
		return this.source;
	}

	public void ReplaceSource(NamedItem value)
	{
		// Replacing with the current source does nothing and leaves the stored revision untouched.
		if (this.source == value)
		{
			return;
		}
		// The check compares the slide's owner with the owner of the source being replaced, before
		// the swap; on a mismatch nothing changes.
		if (this.slide.Owner != this.source.GetOwner())
		{
			throw new ArgumentException(AnimationEffectCollection.GetString("", 19));
		}
		this.source = value;
		this.revision = this.source.GetRevision();
	}

	public string GetName()
	{
		return this.name;
	}

	public void SetName(string value)
	{
		this.name = value;
	}

	public string GetDescription()
	{
		return this.description;
	}

	public void SetDescription(string value)
	{
		this.description = value;
	}

	internal uint GetRevision()
	{
		return this.revision;
	}

	internal void SetRevision(uint value)
	{
		this.revision = value;
	}

	public DateTime GetTimestamp()
	{
		return this.timestamp;
	}

	public void SetTimestamp(DateTime value)
	{
		this.timestamp = value;
	}

	public Point GetPosition()
	{
		return this.position;
	}

	public void SetPosition(Point value)
	{
		this.position = value;
	}

	internal Slide2 GetSlide()
	{
		return this.slide;
	}

	internal void SetSlide(Slide2 value)
	{
		this.slide = value;
	}
}
