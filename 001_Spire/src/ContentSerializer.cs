/*
 * Reads one XML element and keeps at most one typed child value from it, then writes that value
 * back out. ReadContent walks the element's children. A child whose local name is found in a
 * shared name-to-index map is parsed into one of six value types and stored in `item`; other
 * children are skipped. WriteXml writes the wrapper element and, inside it, the stored value if
 * its name is in a second map. CreateChild is the handler installed by RegisterHandler: it builds
 * an empty value by name and refuses a second one.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;

internal class ContentSerializer : XmlElementBase2
{
	/// <summary>
	/// Holds at most one child value, tagged with its element name through ChildElement. Reading,
	/// CreateChild and the Items setter all fill or replace this one field, and WriteXml writes
	/// only this field.
	/// </summary>
	private ChildElement item;
	/// <summary>
	/// Stays null until RegisterHandler runs, so ItemsHandler returns null before then.
	/// </summary>
	private ChildElement.ElementHandler itemsHandler;

	protected override void ReadContent(XmlReader reader)
	{
		// The name is captured before any Read so the loop can recognize this element's own
		// closing tag and stop there.
		string name = reader.LocalName;
		ReadAttributes(reader);
		// An empty element such as <x/> has no children and no end tag, so reading on would run
		// into the nodes after it.
		if (reader.IsEmptyElement)
		{
			return;
		}

		bool skipped = false;
		while (true)
		{
			// After reader.Skip() the reader already sits on the node after the skipped subtree,
			// so Read is not called again unless the reader is at EOF. Calling it would step over
			// that node unseen.
			if ((!skipped || reader.EOF) && !reader.Read())
			{
				break;
			}
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
			{
				break;
			}
			skipped = false;
			// Text, whitespace and comments between child elements are ignored.
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			string elementName = reader.LocalName;
			int index = -1;
			if (elementName != null)
			{
				// The map is built once, on first use, and kept on AttributeNames, where every
				// instance shares it.
				if (AttributeNames.ContentReadMap == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(6);
					map.Add(TextLineFormatCollection.LookupString("", 0), 0);
					map.Add(TextLineFormatCollection.LookupString("", 0), 1);
					map.Add(TextLineFormatCollection.LookupString("", 0), 2);
					map.Add(TextLineFormatCollection.LookupString("", 0), 3);
					map.Add(TextLineFormatCollection.LookupString("", 0), 4);
					map.Add(TextLineFormatCollection.LookupString("", 0), 5);
					AttributeNames.ContentReadMap = map;
				}
				if (!AttributeNames.ContentReadMap.TryGetValue(elementName, out index))
				{
					// TryGetValue leaves index at 0 on a miss, which would select the first case.
					// Resetting it to -1 sends unknown names to the skip branch.
					index = -1;
				}
			}

			// Each recognized child is parsed by its type's XmlReader constructor and replaces
			// item, so if several recognized children appear, the last one wins.
			switch (index)
			{
				case 0:
					item = ChildElement.Create<ElementMargins>(TextLineFormatCollection.LookupString("", 0), new ElementMargins(reader));
					break;
				case 1:
					item = ChildElement.Create<BulletFormat>(TextLineFormatCollection.LookupString("", 0), new BulletFormat(reader));
					break;
				case 2:
					item = ChildElement.Create<GradientFill>(TextLineFormatCollection.LookupString("", 0), new GradientFill(reader));
					break;
				case 3:
					item = ChildElement.Create<ColorScheme3>(TextLineFormatCollection.LookupString("", 0), new ColorScheme3(reader));
					break;
				case 4:
					item = ChildElement.Create<FontFormat>(TextLineFormatCollection.LookupString("", 0), new FontFormat(reader));
					break;
				case 5:
					item = ChildElement.Create<AlignmentFormat>(TextLineFormatCollection.LookupString("", 0), new AlignmentFormat(reader));
					break;
				default:
					// Unrecognized children are skipped together with their whole subtree.
					reader.Skip();
					skipped = true;
					break;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
	}

	public ContentSerializer(XmlReader reader)
		: base(reader)
	{
	}

	public ContentSerializer()
	{
	}

	protected override void Reset()
	{
	}

	protected override void RegisterHandler()
	{
		itemsHandler = new ChildElement.ElementHandler(CreateChild);
	}

	protected override void Initialize()
	{
	}

	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		// The wrapper element is always written; it stays empty when item is null or its name is
		// not in the write map.
		writer.WriteStartElement(prefix, localName, null);
		if (item != null)
		{
			string elementName = item.GetName();
			if (elementName != null)
			{
				// A separate map is used for writing, built lazily in the same way and keyed by
				// the stored item's name.
				if (AttributeNames.ContentWriteMap == null)
				{
					Dictionary<string, int> map = new Dictionary<string, int>(6);
					map.Add(TextLineFormatCollection.LookupString("", 6), 0);
					map.Add(TextLineFormatCollection.LookupString("", 6), 1);
					map.Add(TextLineFormatCollection.LookupString("", 6), 2);
					map.Add(TextLineFormatCollection.LookupString("", 6), 3);
					map.Add(TextLineFormatCollection.LookupString("", 6), 4);
					map.Add(TextLineFormatCollection.LookupString("", 6), 5);
					AttributeNames.ContentWriteMap = map;
				}
				int index;
				if (AttributeNames.ContentWriteMap.TryGetValue(elementName, out index))
				{
					switch (index)
					{
						case 0:
							// Case 0 calls WriteElement rather than WriteXml; in every case the
							// value is written under the name stored with it.
							item.GetValue<ElementMargins>().WriteElement(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
						case 1:
							item.GetValue<BulletFormat>().WriteXml(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
						case 2:
							item.GetValue<GradientFill>().WriteXml(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
						case 3:
							item.GetValue<ColorScheme3>().WriteXml(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
						case 4:
							item.GetValue<FontFormat>().WriteXml(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
						case 5:
							item.GetValue<AlignmentFormat>().WriteXml(TextLineFormatCollection.LookupString("", 6), writer, item.GetName());
							break;
					}
				}
			}
		}
		writer.WriteEndElement();
	}

	public ChildElement.ElementHandler ItemsHandler
	{
		get { return itemsHandler; }
	}

	private ChildElement CreateChild(string name)
	{
		// Only one child is allowed: once item is set, any further call throws before name is
		// examined.
		if (item != null)
		{
			throw new Exception(TextLineFormatCollection.LookupString("", 16));
		}
		if (name != null)
		{
			if (AttributeNames.ContentCreateMap == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>(6);
				map.Add(TextLineFormatCollection.LookupString("", 16), 0);
				map.Add(TextLineFormatCollection.LookupString("", 16), 1);
				map.Add(TextLineFormatCollection.LookupString("", 16), 2);
				map.Add(TextLineFormatCollection.LookupString("", 16), 3);
				map.Add(TextLineFormatCollection.LookupString("", 16), 4);
				map.Add(TextLineFormatCollection.LookupString("", 16), 5);
				AttributeNames.ContentCreateMap = map;
			}
			int index;
			// The new empty value is stored in item and also returned so the caller can fill it.
			if (AttributeNames.ContentCreateMap.TryGetValue(name, out index))
			{
				switch (index)
				{
					case 0:
						item = ChildElement.Create<ElementMargins>(TextLineFormatCollection.LookupString("", 16), new ElementMargins());
						return item;
					case 1:
						item = ChildElement.Create<BulletFormat>(TextLineFormatCollection.LookupString("", 16), new BulletFormat());
						return item;
					case 2:
						item = ChildElement.Create<GradientFill>(TextLineFormatCollection.LookupString("", 16), new GradientFill());
						return item;
					case 3:
						item = ChildElement.Create<ColorScheme3>(TextLineFormatCollection.LookupString("", 16), new ColorScheme3());
						return item;
					case 4:
						item = ChildElement.Create<FontFormat>(TextLineFormatCollection.LookupString("", 16), new FontFormat());
						return item;
					case 5:
						item = ChildElement.Create<AlignmentFormat>(TextLineFormatCollection.LookupString("", 16), new AlignmentFormat());
						return item;
				}
			}
		}
		// Reached for a null name or one not in the map; the name is appended to the message.
		throw new Exception(TextLineFormatCollection.LookupString("", 16) + name);
	}

	public ChildElement Items
	{
		get { return item; }
		// The setter bypasses the single-child check in CreateChild and accepts null.
		set { item = value; }
	}

	public delegate ContentSerializer ItemFactory();
	public delegate void ItemAddedHandler(ContentSerializer instance);
	public delegate void ItemRemovedHandler(ContentSerializer instance);
}
