/*
 * Keeps five child parts of an XML element, a BackgroundStyle, a TextInfo and optional
 * TextFlagsPart, TableContainer and HeaderFooterNode parts, and moves them between XML and
 * objects. ReadXmlContent stores a child element in the field whose name check it matches and
 * skips the rest. WriteXmlContent writes the parts back in a fixed order, whatever order they were
 * read in. For the three optional parts, creator and setter delegates built in InitializeHandlers
 * let other code create a part once or replace it, and CreateChildren supplies default layout and
 * info objects.
 */
using System;
using System.Xml;

using Spire.Presentation.Collections;

internal class TextContainer : XmlElementBase2
{
	private BackgroundStyle layout;
	private TextInfo info;
	private TextFlagsPart list;
	private TableContainer table;
	private HeaderFooterNode style;
	private TextFlagsPart.TextFlagsFactory listCreatorHandler;
	private TextFlagsPart.TextFlagsCallback listSetterHandler;
	private TableContainer.TableCreator tableCreatorHandler;
	private TableContainer.TableSetter tableSetterHandler;
	private StyleBase3.StyleCreator styleCreatorHandler;
	private StyleBase3.StyleSetter styleSetterHandler;

	protected override void ReadXmlContent(XmlReader reader)
	{
		int key = 5;
		string elementName = reader.LocalName;
		ReadAttributes(reader);

		if (reader.IsEmptyElement)
			return;

		// As in RunCollection, after Skip the reader already sits on the next node, so Read is
		// skipped on that pass unless the reader is at EOF.
		bool skiped = false;
		while (true)
		{
			if (!skiped || reader.EOF)
			{
				if (!reader.Read())
					return;
			}

			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
				return;

			skiped = false;
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			string name = reader.LocalName;
			// A repeated matching child replaces the object read earlier for that field, so only
			// the last one is kept.
			if (name == TextLineFormatCollection.b("", key))
			{
				layout = new BackgroundStyle(reader);
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				info = new TextInfo(reader);
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				list = new TextFlagsPart(reader);
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				table = new TableContainer(reader);
			}
			else if (name == TextLineFormatCollection.b("", key))
			{
				style = new HeaderFooterNode(reader);
			}
			else
			{
				reader.Skip();
				skiped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
	}

	public TextContainer(XmlReader reader) : base(reader)
	{
	}

	public TextContainer()
	{
	}

	protected override void InitializeEmpty()
	{
	}

	protected override void InitializeHandlers()
	{
		// Each delegate is bound to this instance, and the handler properties return these fields,
		// so they are null until InitializeHandlers has run.
		listCreatorHandler = new TextFlagsPart.TextFlagsFactory(CreateList);
		listSetterHandler = new TextFlagsPart.TextFlagsCallback(SetList);
		tableCreatorHandler = new TableContainer.TableCreator(CreateTable);
		tableSetterHandler = new TableContainer.TableSetter(SetTable);
		styleCreatorHandler = new StyleBase3.StyleCreator(CreateStyle);
		styleSetterHandler = new StyleBase3.StyleSetter(SetStyle);
	}

	protected override void CreateChildren()
	{
		// Only layout and info get defaults. WriteXmlContent writes these two without a null
		// check, so they must be set by then, while list, table and style stay null until they are
		// read, created or set.
		layout = new BackgroundStyle();
		info = new TextInfo();
	}

	public override void WriteXmlContent(string prefix, XmlWriter writer, string localName)
	{
		int key = 6;
		// The start element's prefix and namespace come from TextLineFormatCollection.b, and the
		// caller supplies only localName.
		writer.WriteStartElement(TextLineFormatCollection.b("", key), localName, TextLineFormatCollection.b("", key));

		// The attribute is added only when LookupPrefix finds no prefix bound to that namespace in
		// the writer's current scope, so it is not repeated under an ancestor that already wrote
		// it.
		if (writer.LookupPrefix(TextLineFormatCollection.b("", key)) == null)
			writer.WriteAttributeString(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), null, TextLineFormatCollection.b("", key));

		if (writer.LookupPrefix(TextLineFormatCollection.b("", key)) == null)
			writer.WriteAttributeString(TextLineFormatCollection.b("", key), TextLineFormatCollection.b("", key), null, TextLineFormatCollection.b("", key));

		layout.WriteXmlContent(TextLineFormatCollection.b("", key), writer, TextLineFormatCollection.b("", key));
		info.WriteXmlContent(TextLineFormatCollection.b("", key), writer, TextLineFormatCollection.b("", key));

		// Optional parts are written only when present, after layout and info, and the list is
		// written through WriteElements rather than WriteXmlContent.
		if (list != null)
			list.WriteElements(TextLineFormatCollection.b("", key), writer, TextLineFormatCollection.b("", key));

		if (table != null)
			table.WriteXmlContent(TextLineFormatCollection.b("", key), writer, TextLineFormatCollection.b("", key));

		if (style != null)
			style.WriteXmlContent(TextLineFormatCollection.b("", key), writer, TextLineFormatCollection.b("", key));

		writer.WriteEndElement();
	}

	public TextFlagsPart.TextFlagsFactory ListCreatorHandler
	{
		get { return listCreatorHandler; }
	}

	public TextFlagsPart.TextFlagsCallback ListSetterHandler
	{
		get { return listSetterHandler; }
	}

	/// <summary>
	/// Throws if a list already exists, so a container can create one only once, while SetList
	/// skips this check and can also clear the list with null.
	/// </summary>
	private TextFlagsPart CreateList()
	{
		int key = 12;
		if (list != null)
			throw new Exception(TextLineFormatCollection.b("", key));

		list = new TextFlagsPart();
		return list;
	}

	private void SetList(TextFlagsPart value)
	{
		list = value;
	}

	public TableContainer.TableCreator TableCreatorHandler
	{
		get { return tableCreatorHandler; }
	}

	public TableContainer.TableSetter TableSetterHandler
	{
		get { return tableSetterHandler; }
	}

	/// <summary>
	/// Follows the same create-once rule as CreateList, and SetTable replaces the table without
	/// checking.
	/// </summary>
	private TableContainer CreateTable()
	{
		int key = 9;
		if (table != null)
			throw new Exception(TextLineFormatCollection.b("", key));

		table = new TableContainer();
		return table;
	}

	private void SetTable(TableContainer value)
	{
		table = value;
	}

	public StyleBase3.StyleCreator StyleCreatorHandler
	{
		get { return styleCreatorHandler; }
	}

	public StyleBase3.StyleSetter StyleSetterHandler
	{
		get { return styleSetterHandler; }
	}

	private StyleBase3 CreateStyle()
	{
		int key = 4;
		if (style != null)
			throw new Exception(TextLineFormatCollection.b("", key));

		// Callers receive the new part typed as StyleBase3, but it is stored as a
		// HeaderFooterNode.
		style = new HeaderFooterNode();
		return style;
	}

	private void SetStyle(StyleBase3 value)
	{
		// The cast throws InvalidCastException for a StyleBase3 that is not a HeaderFooterNode,
		// and null passes through and clears the style.
		style = (HeaderFooterNode)value;
	}

	public BackgroundStyle Layout
	{
		get { return layout; }
	}

	public TextInfo Info
	{
		get { return info; }
	}

	public TextFlagsPart List
	{
		get { return list; }
	}

	public TableContainer Table
	{
		get { return table; }
	}

	public StyleBase3 Style
	{
		get { return style; }
	}

	public delegate void ContentWriter(TextContainer container);
	public delegate TextContainer ContentFactory();
	public delegate void ContentReceiver(TextContainer container);
}
