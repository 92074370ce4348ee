/*
 * Parses an XML element into up to four child parts (bodyPr, lstStyle, p, and a fourth matched by
 * a looked-up name) and writes them back in a fixed order. ReadXml walks the element's children
 * until its matching end tag, builds each recognized child from the reader and skips unknown
 * subtrees. CreateChildren supplies empty versions of the first three when building from scratch.
 * The fourth stays null until CreateExtensionList or SetExtensionList fills it through the
 * delegates made in InitializeHandlers. WriteXml dereferences the first three without checks, so
 * they must have been read or created before writing.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

internal class DocumentPart : XmlElementBase2
{
	private BodyProperties colorScheme;
	private TextDocumentStyle fontScheme;
	private FormatScheme2 formatScheme;
	private ParagraphList2 extensionList;
	private StyleBase3.StyleCreator contentFactory;
	private StyleBase3.StyleSetter contentSetter;

	protected override void ReadXml(XmlReader reader)
	{
		// After reader.Skip() the reader already sits on the following node, so this flag stops
		// the next pass from calling Read again and stepping over a sibling. At EOF a Read is
		// forced anyway, which returns false and ends the loop.
		bool skipped = false;
		string strXmlElement = null;
		string strElementName = reader.LocalName;
		ReadAttributes(reader);
		// An empty element has no children and no end tag, so the fields keep whatever they held
		// before.
		if (reader.IsEmptyElement)
			return;
		while (true)
		{
			if (!skipped || reader.EOF)
			{
				if (!reader.Read())
					return;
			}
			// The loop ends only at the closing tag whose local name matches the element this call
			// started on.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == strElementName)
				return;
			skipped = false;
			if (reader.NodeType != XmlNodeType.Element)
				continue;

			strXmlElement = reader.LocalName;
			// Each recognized name replaces its field, so if an element repeats, the last
			// occurrence wins.
			if (strXmlElement == "bodyPr")
				colorScheme = new BodyProperties(reader);
			else if (strXmlElement == "lstStyle")
				fontScheme = new TextDocumentStyle(reader);
			else if (strXmlElement == "p")
				formatScheme = new FormatScheme2(reader);
			else if (strXmlElement == TextLineFormatCollection.b("", 5))
				extensionList = new ParagraphList2(reader);
			else
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
	}

	public DocumentPart(XmlReader reader) : base(reader)
	{
	}

	public DocumentPart()
	{
	}

	protected override void OnReset()
	{
	}

	protected override void InitializeHandlers()
	{
		contentFactory = new StyleBase3.StyleCreator(CreateExtensionList);
		contentSetter = new StyleBase3.StyleSetter(SetExtensionList);
	}

	protected override void CreateChildren()
	{
		colorScheme = new BodyProperties();
		fontScheme = new TextDocumentStyle();
		formatScheme = new FormatScheme2();
	}

	public override void WriteXml(string localname, XmlWriter writer, string qname)
	{
		writer.WriteStartElement(localname, qname, null);
		colorScheme.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
		fontScheme.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
		formatScheme.WriteXml(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
		// Only the fourth part is optional on output, and it is written through WriteContent
		// rather than WriteXml.
		if (extensionList != null)
			extensionList.WriteContent(TextLineFormatCollection.b("", 17), writer, TextLineFormatCollection.b("", 17));
		writer.WriteEndElement();
	}

	public StyleBase3.StyleCreator ContentFactory
	{
		get { return contentFactory; }
	}

	public StyleBase3.StyleSetter ContentSetter
	{
		get { return contentSetter; }
	}

	private StyleBase3 CreateExtensionList()
	{
		// The factory refuses to replace an existing list instead of discarding it.
		// SetExtensionList has no such check and simply overwrites.
		if (extensionList != null)
			throw new Exception(TextLineFormatCollection.b("", 17));
		extensionList = new ParagraphList2();
		return extensionList;
	}

	private void SetExtensionList(StyleBase3 value)
	{
		extensionList = (ParagraphList2)value;
	}

	public BodyProperties ColorScheme
	{
		get { return colorScheme; }
	}

	public TextDocumentStyle FontScheme
	{
		get { return fontScheme; }
	}

	public FormatScheme2 FormatScheme
	{
		get { return formatScheme; }
	}

	public StyleBase3 ExtensionList
	{
		get { return extensionList; }
	}

	public delegate void DocumentLoaded(DocumentPart part);

	public delegate void DocumentSaved(DocumentPart part);

	public delegate DocumentPart DocumentCreator();
}
