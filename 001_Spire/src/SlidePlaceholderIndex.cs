/*
 * Indexes a slide's placeholder shapes in two ways, by placeholder Index and by placeholder Type,
 * and relays text style change notifications. IndexSlide rebuilds both tables from the shapes that
 * slide.dzn() returns, keeping the first shape seen for each key. For each shape newly added to
 * the index table that is a LayoutHolder with a TextFrame2, it also wires the frame's style into
 * StyleChanged and LayoutChanged. RegisterShape and UnregisterShape add or remove that wiring and
 * the placeholders list entry for one shape, and act only when the shape's slide refers back to
 * this instance through dyw.
 */
using System.Collections;

using System.Collections.Generic;

using System;

internal class SlidePlaceholderIndex {

	internal event Spire.Presentation.TextParagraphProperties.gm StyleChanged;

	internal event Spire.Presentation.TextParagraphProperties.gm LayoutChanged;

private System.Collections.Hashtable shapesByIndex = new Hashtable();
private System.Collections.Hashtable shapesByType = new Hashtable();
private System.Collections.ArrayList placeholders = new ArrayList();

/// <summary>
/// Builds nothing: both arguments are ignored and the tables stay empty until IndexSlide runs.
/// </summary>
internal SlidePlaceholderIndex(Spire.Presentation.ActiveSlide slide, Spire.Presentation.ActiveSlide.ge kind)
{
}

internal SlidePlaceholderIndex(Spire.Presentation.ActiveSlide slide)
{
	this.IndexSlide(slide);
}

internal Spire.Presentation.Shape GetShapeByPlaceholder(Spire.Presentation.Placeholder placeholder) {
			// Hashtable lookup by the boxed Index returns null when nothing was stored under it,
			// for example for an Index of UInt32.MaxValue, which IndexSlide never stores.
			return (Spire.Presentation.Shape)this.shapesByIndex[(object)placeholder.Index];
}

/// <summary>
/// Only the source type is used, after collapsing related types: CenteredTitle looks up Title, and
/// Subtitle, Chart, Picture and the like look up Body, while any other type is looked up unchanged.
/// Returns null if no shape of that type was indexed.
/// </summary>
internal Spire.Presentation.Shape FindShapeByPlaceholderType(Spire.Presentation.Placeholder phSource, Spire.Presentation.Placeholder phTarget)
		{
			Spire.Presentation.PlaceholderType placeholderType = phSource.Type;
			Spire.Presentation.PlaceholderType type = placeholderType;
			switch (type)
			{
			case Spire.Presentation.PlaceholderType.Title:
			case Spire.Presentation.PlaceholderType.CenteredTitle:
				placeholderType = Spire.Presentation.PlaceholderType.Title;
				break;
			case Spire.Presentation.PlaceholderType.Body:
			case Spire.Presentation.PlaceholderType.Subtitle:
			case Spire.Presentation.PlaceholderType.Object:
			case Spire.Presentation.PlaceholderType.Chart:
			case Spire.Presentation.PlaceholderType.Table:
			case Spire.Presentation.PlaceholderType.ClipArt:
			case Spire.Presentation.PlaceholderType.Diagram:
			case Spire.Presentation.PlaceholderType.Media:
			case Spire.Presentation.PlaceholderType.Picture:
				placeholderType = Spire.Presentation.PlaceholderType.Body;
				break;
			}
			return (Spire.Presentation.Shape)this.shapesByType[placeholderType];
		}
internal void IndexSlide(Spire.Presentation.ActiveSlide slide) {
	this.shapesByIndex.Clear();
	this.shapesByType.Clear();
	System.Collections.ArrayList arrayList = slide.dzn();
	foreach (Spire.Presentation.Shape shape in arrayList)
	{
		Spire.Presentation.Placeholder placeholder = shape.Placeholder;
		// Shapes without a placeholder are left out of every table and list.
		if (placeholder == null)
		{
			continue;
		}
		this.placeholders.Add(placeholder);
		// An Index of UInt32.MaxValue is kept out of the index table, and for a duplicate Index
		// the first shape wins; only shapes that pass this check get their style events wired.
		if (placeholder.Index != UInt32.MaxValue && !this.shapesByIndex.Contains(placeholder.Index))
		{
			if (shape is LayoutHolder)
			{
				TextFrame2 textFrame = ((LayoutHolder)shape).__n4b227777d4dd1fc61c6f884f() as TextFrame2;
				if (textFrame != null)
				{
					// Forwards the frame's style changes to this index's StyleChanged, and lets
					// LayoutChanged notify the frame's StyleSource.
					textFrame.Style.m_styleChanged += new Spire.Presentation.TextParagraphProperties.gm(this.RaiseStyleChanged);
					this.LayoutChanged += new Spire.Presentation.TextParagraphProperties.gm(textFrame.StyleSource.acks);
				}
			}
			this.shapesByIndex.Add(placeholder.Index, (object)shape);
		}
		// The type table also keeps the first shape per type, but it accepts every placeholder,
		// including one whose Index was skipped above.
		if (!this.shapesByType.Contains(placeholder.Type))
		{
			this.shapesByType.Add(placeholder.Type, (object)shape);
		}
	}
}
internal void UnregisterShape(Spire.Presentation.Shape shape)
{
	// Removing a newly built delegate still unsubscribes the earlier one, because delegates
	// compare equal by target and method.
	if (shape.Placeholder != null && shape.Slide.dyw == this)
	{
		if (shape is LayoutHolder)
		{
			TextFrame2 textFrame = ((LayoutHolder)shape).__n4b227777d4dd1fc61c6f884f() as TextFrame2;
			if (textFrame != null)
			{
				textFrame.Style.m_styleChanged -= new Spire.Presentation.TextParagraphProperties.gm(this.RaiseStyleChanged);
				this.LayoutChanged -= new Spire.Presentation.TextParagraphProperties.gm(textFrame.StyleSource.acks);
			}
		}
		this.placeholders.Remove(shape.Placeholder);
	}
}
internal void RegisterShape(Spire.Presentation.Shape shape)
{
	// Touches only the placeholders list and the event wiring, not the two lookup tables.
	if (shape.Placeholder != null && shape.Slide.dyw == this)
	{
		if (shape is LayoutHolder)
		{
			TextFrame2 textFrame = ((LayoutHolder)shape).__n4b227777d4dd1fc61c6f884f() as TextFrame2;
			if (textFrame != null)
			{
				textFrame.Style.m_styleChanged += new Spire.Presentation.TextParagraphProperties.gm(this.RaiseStyleChanged);
				this.LayoutChanged += new Spire.Presentation.TextParagraphProperties.gm(textFrame.StyleSource.acks);
			}
		}
		this.placeholders.Add(shape.Placeholder);
	}
}
internal	 void RaiseStyleChanged(Spire.Presentation.TextParagraphProperties tpp)
{
	// The null check prevents invoking an event that has no subscribers.
	if (this.StyleChanged != null)
	{
		this.StyleChanged(tpp);
	}
}

internal	 void RaiseLayoutChanged(Spire.Presentation.TextParagraphProperties tpp)
	{
		// Layout subscribers run before style subscribers for the same paragraph properties.
		if (this.LayoutChanged != null)
		{
			this.LayoutChanged(tpp);
		}
		if (this.StyleChanged != null)
		{
			this.StyleChanged(tpp);
		}
	}
}
