/*
 * Reads, holds and writes one XML element that has a system-colour attribute, an optional hex RGB
 * attribute and an ordered list of named child elements. ReadXml first parses the attributes
 * through ReadAttributes, then walks the children, looks each name up in a static table and wraps
 * a matching typed child in a ChildElement. WriteXml does the reverse with its own table, and
 * CreateItem, exposed through ItemFactory, uses a third table to add empty children by name. The
 * three tables map names to positions 0 to 27, and each switch maps a given position to the same
 * child type, so a table and its switch must change together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Spire.Presentation;

internal class ColorScheme3 : XmlElementBase2
{
	/// <summary>
	/// Equal to uint.MaxValue, the value ResetState gives rgbValue and WriteXml tests to decide
	/// whether to write the RGB attribute.
	/// </summary>
	public const uint UnsetValue = 0xffffffff;

	public delegate void ColorSchemeAction(ColorScheme3 scheme);
	public delegate ColorScheme3 ColorSchemeFactory();
	public delegate void ColorSchemeCallback(ColorScheme3 scheme);

	/// <summary>
	/// Built lazily on the first child element read, then shared by every instance; it maps a child
	/// name to the position the switch in ReadXml uses.
	/// </summary>
	private static Dictionary<string, int> readIndex;

	/// <summary>
	/// Name-to-position table for WriteXml, built on the first item written and shared by all
	/// instances like readIndex.
	/// </summary>
	private static Dictionary<string, int> writeIndex;

	/// <summary>
	/// Name-to-position table for CreateItem, built on first use and shared by all instances.
	/// </summary>
	private static Dictionary<string, int> createIndex;

	/// <summary>
	/// Parsed from and written as the scheme attribute through SystemColorConverter; ResetState
	/// sets it to ScrollBar.
	/// </summary>
	private SystemColorType schemeColor;

	/// <summary>
	/// Holds uint.MaxValue when no RGB attribute is present; otherwise it holds the parsed hex
	/// number, of which WriteXml writes only the low 24 bits.
	/// </summary>
	private uint rgbValue;

	/// <summary>
	/// Children in document order. ReadXml, CreateItem and AddItem append to it, and WriteXml
	/// writes it in this order, so the list must exist (ResetState creates it) before any of them
	/// run.
	/// </summary>
	private List<ChildElement> items;

	/// <summary>
	/// Delegate bound to CreateItem by InitializeFactory and handed out through ItemFactory.
	/// </summary>
	private ChildElement.ElementHandler itemFactory;

	/// <summary>
	/// Loading constructor: it forwards the reader to the base class, the same pattern ReadXml uses
	/// when it builds each child from the reader positioned on that child.
	/// </summary>
	public ColorScheme3(XmlReader reader) : base(reader)
	{
	}

	/// <summary>
	/// Constructor for an element built in code rather than read; CreateItem builds its children
	/// the same way, through parameterless constructors.
	/// </summary>
	public ColorScheme3()
	{
	}

	/// <summary>
	/// Consumes the current element up to its matching end tag. Known children become typed items
	/// in order, and unknown or unnamed children are skipped whole, with their subtrees.
	/// </summary>
	protected override void ReadXml(XmlReader reader)
	{
		// Kept so the loop can recognise the end tag that closes this element rather than the end
		// tag of a nested child with another name.
		string elementName = reader.LocalName;
		// Attributes are read first, and ReadAttributes returns the reader to the element node,
		// which IsEmptyElement below needs.
		ReadAttributes(reader);
		// A self-closing element has no children and no end tag, so reading further would run past
		// it into the following content.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Set after reader.Skip, which already leaves the reader on the next node; calling Read
		// then would step over that node. The loop condition therefore only calls Read when the
		// last step did not skip, and stops at end of file.
		bool skipped = false;
		while ((skipped && !reader.EOF) || reader.Read())
		{
			// Only an end tag with this element's own name ends the loop; end tags of other names
			// fall through and are ignored by the element check below.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				break;
			}
			// Cleared for each node handled, so a child built from the reader in the switch is
			// followed by a normal Read.
			skipped = false;
			// Text, whitespace, comments and similar nodes are passed over without being consumed
			// as children.
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			// A child with no local name cannot be looked up, so it is skipped with its subtree.
			if (name == null)
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// Built once and then reused; it has 28 entries, one for each case of the switch
			// below.
			if (readIndex == null)
			{
				Dictionary<string, int> index = new Dictionary<string, int>(28);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 0);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 1);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 2);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 3);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 4);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 5);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 6);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 7);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 8);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 9);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 10);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 11);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 12);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 13);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 14);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 15);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 16);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 17);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 18);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 19);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 20);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 21);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 22);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 23);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 24);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 25);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 26);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), 27);
				readIndex = index;
			}
			int position;
			// A child whose name is not in the table is skipped with its whole subtree and is not
			// kept, so it will not be written back out.
			if (!readIndex.TryGetValue(name, out position))
			{
				reader.Skip();
				skipped = true;
				continue;
			}
			// The position picks the wrapper type: 2 is ParagraphElement, 3 BreakElement, 4
			// BrushNode, 8 and 9 OutlineElement2, 26 ColorEntry, 27 HyperlinkElement, and every
			// other position ElementNode. Each child is built straight from the reader, which is
			// on that child's start tag.
			switch (position)
			{
				case 0:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 1:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 2:
					items.Add(ChildElement.Create<ParagraphElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ParagraphElement(reader)));
					break;
				case 3:
					items.Add(ChildElement.Create<BreakElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new BreakElement(reader)));
					break;
				case 4:
					items.Add(ChildElement.Create<BrushNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new BrushNode(reader)));
					break;
				case 5:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 6:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 7:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 8:
					items.Add(ChildElement.Create<OutlineElement2>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new OutlineElement2(reader)));
					break;
				case 9:
					items.Add(ChildElement.Create<OutlineElement2>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new OutlineElement2(reader)));
					break;
				case 10:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 11:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 12:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 13:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 14:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 15:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 16:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 17:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 18:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 19:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 20:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 21:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 22:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 23:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 24:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 25:
					items.Add(ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ElementNode(reader)));
					break;
				case 26:
					items.Add(ChildElement.Create<ColorEntry>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new ColorEntry(reader)));
					break;
				case 27:
					items.Add(ChildElement.Create<HyperlinkElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), new HyperlinkElement(reader)));
					break;
				// Not reached while the table holds only positions 0 to 27; it skips the child
				// like an unknown name.
				default:
					reader.Skip();
					skipped = true;
					break;
			}
		}
	}

	/// <summary>
	/// Scans every attribute of the current element. Each recognised name sets one field, and any
	/// attribute not recognised leaves the fields unchanged.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			// Attributes whose prefix equals this string are ignored before their names are looked
			// up.
			if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", 12))
			{
				continue;
			}
			// A null name from GetAttributeName means the attribute is not one this element
			// handles.
			string name = GetAttributeName(reader);
			if (name == null)
			{
				continue;
			}
			// Converted through SystemColorConverter.FromXml; what happens on an unknown value
			// depends on that converter.
			if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 12))
			{
				schemeColor = SystemColorConverter.FromXml(reader.Value);
			}
			else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", 12))
			{
				// Parsed as hexadecimal without a prefix, so "FF8000" gives 0xFF8000, which is
				// 16744448. A non-hex value throws FormatException, and more than eight
				// significant hex digits throw OverflowException.
				rgbValue = uint.Parse(reader.Value, NumberStyles.HexNumber);
			}
		}
		// Moves back from the last attribute to the element node so ReadXml sees the element's
		// IsEmptyElement flag and reads its children from the right place.
		reader.MoveToElement();
	}

	/// <summary>
	/// Defaults for a fresh element: scheme colour ScrollBar, no RGB value and an empty child list.
	/// The list must exist before any read or add.
	/// </summary>
	protected override void ResetState()
	{
		schemeColor = SystemColorType.ScrollBar;
		// uint.MaxValue is the "no RGB" marker that WriteXml checks before writing the RGB
		// attribute.
		rgbValue = uint.MaxValue;
		items = new List<ChildElement>();
	}

	/// <summary>
	/// Binds CreateItem once so that ItemFactory always returns the same delegate for this
	/// instance.
	/// </summary>
	protected override void InitializeFactory()
	{
		itemFactory = new ChildElement.ElementHandler(CreateItem);
	}

	/// <summary>
	/// Nothing to prepare here; it overrides the base step with no action.
	/// </summary>
	protected override void Prepare()
	{
	}

	/// <summary>
	/// Writes the element with the given prefix and local name, its attributes, then every child
	/// whose name this element recognises, in list order, and closes the element.
	/// </summary>
	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// The scheme colour is always written, even when it still holds the ScrollBar default.
		writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), SystemColorConverter.ToXml(schemeColor));
		// The attribute is left out only when rgbValue still equals uint.MaxValue. Any other
		// value, including one with a nonzero high byte, is written.
		if (rgbValue != uint.MaxValue)
		{
			// The mask 16777215 (0xFFFFFF) keeps only the low three bytes; 0xFF336699 becomes
			// 0x336699 before it is formatted with the given format string.
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), (rgbValue & 16777215u).ToString(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)));
		}
		// Children are written in the same order they were read, created or added.
		foreach (ChildElement item in items)
		{
			string name = item.GetName();
			// An item with a null name cannot be matched and is dropped from the output.
			if (name == null)
			{
				continue;
			}
			// Built once, like readIndex, with the same 28 positions that the switch below
			// expects.
			if (writeIndex == null)
			{
				Dictionary<string, int> index = new Dictionary<string, int>(28);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 0);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 1);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 2);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 3);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 4);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 5);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 6);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 7);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 8);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 9);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 10);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 11);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 12);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 13);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 14);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 15);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 16);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 17);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 18);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 19);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 20);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 21);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 22);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 23);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 24);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 25);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 26);
				index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), 27);
				writeIndex = index;
			}
			int position;
			// Items added through AddItem under a name not in the table are left out of the output
			// without any error.
			if (!writeIndex.TryGetValue(name, out position))
			{
				continue;
			}
			// Each position casts the item back to the type ReadXml and CreateItem use for that
			// position, and writes it under its own name. A position with a different stored type
			// would fail in GetElement.
			switch (position)
			{
				case 0:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 1:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 2:
					item.GetElement<ParagraphElement>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 3:
					item.GetElement<BreakElement>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 4:
					item.GetElement<BrushNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 5:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 6:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 7:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 8:
					item.GetElement<OutlineElement2>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 9:
					item.GetElement<OutlineElement2>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 10:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 11:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 12:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 13:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 14:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 15:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 16:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 17:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 18:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 19:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 20:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 21:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 22:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 23:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 24:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 25:
					item.GetElement<ElementNode>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 26:
					item.GetElement<ColorEntry>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
				case 27:
					item.GetElement<HyperlinkElement>().WriteXml(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), writer, item.GetName());
					break;
			}
		}
		// Closes the element opened by WriteStartElement, after all children have been written.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Gives callers a way to add an empty child by name; each call appends the new child to this
	/// element's items and returns it.
	/// </summary>
	public ChildElement.ElementHandler ItemFactory
	{
		get
		{
			return itemFactory;
		}
	}

	/// <summary>
	/// Creates an empty child of the type matching the name, appends it to items and returns the
	/// same wrapper, so changes the caller makes show up when the element is written.
	/// </summary>
	private ChildElement CreateItem(string name)
	{
		// A null name cannot be looked up in the dictionary, so it is rejected with an exception
		// here instead.
		if (name == null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) + name);
		}
		// Built once on first use and shared by all instances, with the same positions as
		// readIndex and writeIndex.
		if (createIndex == null)
		{
			Dictionary<string, int> index = new Dictionary<string, int>(28);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 0);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 1);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 2);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 3);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 4);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 5);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 6);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 7);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 8);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 9);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 10);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 11);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 12);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 13);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 14);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 15);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 16);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 17);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 18);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 19);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 20);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 21);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 22);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 23);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 24);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 25);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 26);
			index.Add(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), 27);
			createIndex = index;
		}
		int position;
		// Unlike ReadXml, which skips unknown names, CreateItem throws; the message ends with the
		// rejected name.
		if (!createIndex.TryGetValue(name, out position))
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) + name);
		}
		ChildElement item;
		// Same position-to-type mapping as in ReadXml, but each child is built empty with its
		// parameterless constructor, not read from XML.
		switch (position)
		{
			case 0:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 1:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 2:
				item = ChildElement.Create<ParagraphElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ParagraphElement());
				break;
			case 3:
				item = ChildElement.Create<BreakElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new BreakElement());
				break;
			case 4:
				item = ChildElement.Create<BrushNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new BrushNode());
				break;
			case 5:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 6:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 7:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 8:
				item = ChildElement.Create<OutlineElement2>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new OutlineElement2());
				break;
			case 9:
				item = ChildElement.Create<OutlineElement2>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new OutlineElement2());
				break;
			case 10:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 11:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 12:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 13:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 14:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 15:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 16:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 17:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 18:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 19:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 20:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 21:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 22:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 23:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 24:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 25:
				item = ChildElement.Create<ElementNode>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ElementNode());
				break;
			case 26:
				item = ChildElement.Create<ColorEntry>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new ColorEntry());
				break;
			case 27:
				item = ChildElement.Create<HyperlinkElement>(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), new HyperlinkElement());
				break;
			// Not reached while the table holds only positions 0 to 27.
			default:
				throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2) + name);
		}
		// Appended at the end, so created items are written after all existing items.
		items.Add(item);
		return item;
	}

	/// <summary>
	/// Appends without checking the name or type; WriteXml later drops items whose names are not in
	/// its table.
	/// </summary>
	public void AddItem(ChildElement item)
	{
		items.Add(item);
	}

	/// <summary>
	/// Read and written as the scheme attribute; there is no separate unset state, since WriteXml
	/// always writes it.
	/// </summary>
	public SystemColorType SchemeColor
	{
		get
		{
			return schemeColor;
		}
		set
		{
			schemeColor = value;
		}
	}

	/// <summary>
	/// Setting uint.MaxValue makes WriteXml leave the attribute out; for any other value only the
	/// low 24 bits are written.
	/// </summary>
	public uint RgbValue
	{
		get
		{
			return rgbValue;
		}
		set
		{
			rgbValue = value;
		}
	}

	/// <summary>
	/// Returns a new array on each call, so changing the array does not change the list, though its
	/// elements are the same ChildElement instances as in the list.
	/// </summary>
	public ChildElement[] Items
	{
		get
		{
			return items.ToArray();
		}
	}
}
