/*
 * Reads a sheet's XML into a new CellRecord14 that is attached under the file index's root node.
 * ParseElements creates and attaches that record, calls InitializeReader, then walks the child
 * elements until the closing tag. It hands each recognized child to a Read or Parse method and
 * skips the rest. Those methods all write into the shared sheetBuilder field, so they depend on
 * ParseElements having set it first.
 */
using System.Xml;
internal partial class SheetXmlReader
{
	private RecordTable6 context;
	private FileIndex context2;
	private string mainNamespaceUri;
	private string DefaultValue;
	/// <summary>
	/// Record being filled by the current parse. Each ParseElements call replaces it, and every
	/// read method writes into it.
	/// </summary>
	private CellRecord14 sheetBuilder;
	private CellEntry3 itemInfo;
	private ContentKind2 parseMode;
	internal SheetXmlReader(RecordTable6 table, FileIndex fileIndex, string defaultValue)
	{
		this.context = table;
		this.context2 = fileIndex;
		this.DefaultValue = defaultValue;
		this.parseMode = default(ContentKind2);
	}
	internal void ParseElements(XmlTextReader reader)
	{
		int key = 0;
		// A fresh record is built from the root node's lmn, so a second parse does not reuse the
		// previous record.
		this.sheetBuilder = new CellRecord14(this.context2.RootNode.lmn);
		this.sheetBuilder.Dirty = true;
		// The record is attached before any reading, so it stays in the tree even when the element
		// turns out to be empty and the method returns early.
		this.context2.RootNode.lok().tla(this.sheetBuilder);
		this.InitializeReader(reader);
		// An empty element has no children and no end tag. Returning here leaves the reader on it
		// rather than letting the loop consume the parent's following content.
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
		{
			this.ParseSheetElements(reader);
		}
		// Moves past the start tag. The loop below advances only if each handler moves the reader
		// forward.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Skips whitespace, comments and processing instructions, so the checks see an element
			// or an end tag.
			reader.MoveToContent();
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ParseRecords(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ParseExtent(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadHeaderItems(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadRowList(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadFooterItems(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadRowRecords(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadSheetList(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadContainer(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadWorkbookProperties(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadSheetGroup(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadSheets(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadRows(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadRow(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				this.ReadTextValue(reader);
			}
			else
			{
				// Moves past the whole unrecognized element, children included.
				reader.Skip();
			}
		}
		this.sheetBuilder.Dirty = true;
	}
	private void ReadTextValue(XmlTextReader reader)
	{
		// An empty element leaves the record unchanged. Skip still advances the reader so the
		// caller's loop progresses.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			// The attribute must be read before ReadInnerXml, which moves the reader off the
			// element. GetAttribute returns null when "val" is absent.
			this.sheetBuilder.Count = CodeTranslator.anin(reader.GetAttribute("val"));
			// ReadInnerXml returns the content as markup and advances past the end tag, so the
			// caller continues with the next sibling.
			this.sheetBuilder.Suffix = reader.ReadInnerXml();
		}
	}
}
