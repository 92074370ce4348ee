/*
 * Reads and writes an XML element whose children are kept, in document order, as ChildElement
 * wrappers around SpanItem, ParagraphItem, FieldItem or BreakItem objects. ReadXmlContent builds
 * items from the reader, and WriteXmlContent emits the element again with each item under its
 * stored name. CreateItem, exposed through Handler, and AddItem append further items. The items
 * list exists only after InitializeEmpty, so that must run before anything adds to it or writes.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Spire.Presentation.Collections;

internal partial class RunCollection : XmlElementBase2
{
	/// <summary>
	/// Each wrapper keeps the element name it was created with, and WriteXmlContent uses that name
	/// both to choose the item type and as the written local name.
	/// </summary>
	private List<ChildElement> items;
	private ChildElement.ElementHandler handler;

	protected override void ReadXmlContent(XmlReader reader)
	{
		int key = 19;
		string elementName = reader.LocalName;
		ReadAttributes(reader);

		if (reader.IsEmptyElement)
			return;

		// Set after reader.Skip(), which already leaves the reader on the node after the skipped
		// subtree; the next pass then does not call Read, so that node is not passed over. At EOF
		// Read is still called, and its false result ends the loop.
		bool skiped = false;
		while (true)
		{
			if (!skiped || reader.EOF)
			{
				if (!reader.Read())
					return;
			}

			// Only the end tag carrying this element's own local name stops the loop.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				return;

			skiped = false;
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			string name = reader.LocalName;
			// The first branch whose name check matches wins, and the same
			// TextLineFormatCollection.b string is stored with the item so it can be matched again
			// on writing.
			if (name == TextLineFormatCollection.b("", key))
			{
				SpanItem span = new SpanItem(reader);
				items.Add(ChildElement.Create<SpanItem>(TextLineFormatCollection.b("", key), span));
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				ParagraphItem paragraph = new ParagraphItem(reader);
				items.Add(ChildElement.Create<ParagraphItem>(TextLineFormatCollection.b("", key), paragraph));
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				FieldItem field = new FieldItem(reader);
				items.Add(ChildElement.Create<FieldItem>(TextLineFormatCollection.b("", key), field));
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				BreakItem breakItem = new BreakItem(reader);
				items.Add(ChildElement.Create<BreakItem>(TextLineFormatCollection.b("", key), breakItem));
			}
			else
			{
				// Unrecognised elements are dropped with their whole subtree, so they are not
				// written back.
				reader.Skip();
				skiped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
	}

	public RunCollection(XmlReader reader) : base(reader)
	{
	}

	public RunCollection()
	{
	}

	protected override void InitializeEmpty()
	{
		items = new List<ChildElement>();
	}

	protected override void InitializeHandlers()
	{
		handler = new ChildElement.ElementHandler(CreateItem);
	}

	protected override void CreateChildren()
	{
	}

	public override void WriteXmlContent(string prefix, XmlWriter writer, string localName)
	{
		int key = 16;
		writer.WriteStartElement(prefix, localName, null);

		// An item with a null name, or with a name that matches no branch, is left out of the
		// output.
		foreach (ChildElement item in items)
		{
			string name = item.GetName();
			if (name == null)
				continue;

			if (name == TextLineFormatCollection.b("", key))
				item.GetValue<SpanItem>().WriteXmlContent(TextLineFormatCollection.b("", key), writer, item.GetName());
			else if (name == TextLineFormatCollection.b("", key))
				item.GetValue<ParagraphItem>().WriteXmlContent(TextLineFormatCollection.b("", key), writer, item.GetName());
			else if (name == TextLineFormatCollection.b("", key))
				item.GetValue<FieldItem>().WriteXmlContent(TextLineFormatCollection.b("", key), writer, item.GetName());
			else if (name == TextLineFormatCollection.b("", key))
				item.GetValue<BreakItem>().WriteXmlContent(TextLineFormatCollection.b("", key), writer, item.GetName());
		}

		writer.WriteEndElement();
	}

	public ChildElement.ElementHandler Handler
	{
		get { return handler; }
	}

	/// <summary>
	/// Target of Handler: makes an empty item for elementName, appends it and returns it for the
	/// caller to fill; an unmatched name throws an Exception whose message ends with elementName.
	/// </summary>
	private ChildElement CreateItem(string elementName)
	{
		int key = 8;
		ChildElement item;

		if (elementName == TextLineFormatCollection.b("", key))
			item = ChildElement.Create<SpanItem>(TextLineFormatCollection.b("", key), new SpanItem());
		else if (elementName == TextLineFormatCollection.b("", key))
			item = ChildElement.Create<ParagraphItem>(TextLineFormatCollection.b("", key), new ParagraphItem());
		else if (elementName == TextLineFormatCollection.b("", key))
			item = ChildElement.Create<FieldItem>(TextLineFormatCollection.b("", key), new FieldItem());
		else if (elementName == TextLineFormatCollection.b("", key))
			item = ChildElement.Create<BreakItem>(TextLineFormatCollection.b("", key), new BreakItem());
		else
			throw new Exception(TextLineFormatCollection.b("", key) + elementName);

		items.Add(item);
		return item;
	}

	public void AddItem(ChildElement item)
	{
		items.Add(item);
	}

	/// <summary>
	/// ToArray returns a new array, so changing the array leaves the collection unchanged, though
	/// the ChildElement objects are shared.
	/// </summary>
	public ChildElement[] GetItems()
	{
		return items.ToArray();
	}

	public delegate RunCollection ItemFactory();
	public delegate void ItemHandler(RunCollection collection);
	public delegate void ItemReceiver(RunCollection collection);
}
