/*
 * Reads one XML element tree with an XmlTextReader and records what it finds through the object
 * returned by table.Parent.afos(). ReadRecordTable checks the root and hands each child element to
 * ReadExternalBook, ReadOleLink or ReadDdeLink. Each of these builds a FilePath, fills it from
 * attributes and nested elements through the smaller readers, and registers it with ajyu. The
 * parts Hashtable given at construction is searched by a key attribute, and the absv string of the
 * matching PartInfo becomes the link target. Most nested readers share one cursor pattern: Read
 * onto the first child, loop until an EndElement, then ReadEndElement so the caller resumes at the
 * next sibling.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordTableReader
{
	/// <summary>
	/// Owner of the target graph; its Parent.afos() registers paths and, in ReadDefinedNames,
	/// receives formula text.
	/// </summary>
	private RecordTable6 table;

	/// <summary>
	/// May be null, in which case no key lookup happens and link targets stay null.
	/// </summary>
	private Hashtable parts;

	/// <summary>
	/// Root element name added to the reader's name table in ReadRoot.
	/// </summary>
	private string rootName;

	internal RecordTableReader(RecordTable6 table, Hashtable parts)
	{
		this.table = table;
		this.parts = parts;
	}

	/// <summary>
	/// ReadRoot throws unless the first content node is the expected root, and an empty root
	/// returns at once. Otherwise children are dispatched until the root's end element. Non-element
	/// nodes and unmatched elements are skipped so that every pass moves the cursor forward. The
	/// root's own end tag is left unconsumed.
	/// </summary>
	internal void ReadRecordTable(XmlTextReader reader)
	{
		ReadRoot(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves from the root onto its first child; without this the loop would inspect the root
		// itself.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadExternalBook(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadOleLink(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				ReadDdeLink(reader);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Both attributes are read while the cursor is still on the element, before Read or Skip moves
	/// it away.
	/// </summary>
	private void ReadOleLink(XmlTextReader reader)
	{
		string name = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		string target = null;
		string key = reader.GetAttribute(RecordTableEnumerator.b("", 6));
		if (key != null && parts != null)
		{
			PartInfo part = XmlEntryReader.FindEntryByKey(parts, key);
			target = DecodeTarget(part.absv);
		}
		// Created before the children are read so that ReadOleItems can append ExternalName
		// entries to it.
		FilePath path = new FilePath(ValueKind6.OleLink);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 6) && !reader.IsEmptyElement)
				{
					ReadOleItems(reader, path);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// The name is joined to the target only when both are present; otherwise the path keeps
		// just its kind and entries.
		if (name != null && target != null)
		{
			path.JoinStrippingPrefix(name, target);
		}
		// Registration happens after all children are read, and the returned index is cast to
		// ushort, so values above 65535 wrap.
		int index = table.Parent.afos().tel().ajyu(path);
		table.Parent.afos().tds().mfa((ushort)index, 65534, 65534);
	}

	/// <summary>
	/// Appends directly to the list from path.Entries(). Items come either as direct children or
	/// two levels down inside a group element and its inner wrapper. Items for which ReadLinkItem
	/// returns null, meaning they had no attributes, are dropped.
	/// </summary>
	private ArrayList ReadOleItems(XmlTextReader reader, FilePath path)
	{
		ArrayList entries = path.Entries();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				ExternalName item = ReadLinkItem(reader, path);
				if (item != null)
				{
					entries.Add(item);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				reader.Read();
				while (XmlSerializationHelper.LoadXmlFlag(reader))
				{
					string groupName = reader.LocalName;
					if (groupName != null && groupName == RecordTableEnumerator.b("", 3))
					{
						reader.Read();
						while (XmlSerializationHelper.LoadXmlFlag(reader))
						{
							string itemName = reader.LocalName;
							if (itemName != null && itemName == RecordTableEnumerator.b("", 3))
							{
								ExternalName item = ReadLinkItem(reader, path);
								if (item != null)
								{
									entries.Add(item);
								}
							}
							else
							{
								reader.Skip();
							}
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller's loop continues at the next sibling.
		reader.ReadEndElement();
		return entries;
	}

	/// <summary>
	/// Null passes through unchanged; otherwise every occurrence of one fixed substring is replaced
	/// by another.
	/// </summary>
	private string DecodeTarget(string target)
	{
		if (target == null)
		{
			return null;
		}
		return target.Replace(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
	}

	/// <summary>
	/// Has the same shape as ReadOleLink, but takes two plain attributes, joins them with
	/// JoinPathParts and does no part lookup.
	/// </summary>
	private void ReadDdeLink(XmlTextReader reader)
	{
		string application = reader.GetAttribute(RecordTableEnumerator.b("", 1));
		string topic = reader.GetAttribute(RecordTableEnumerator.b("", 1));
		FilePath path = new FilePath(ValueKind6.DdeLink);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
				{
					ReadDdeItems(reader, path);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		if (application != null && topic != null)
		{
			path.JoinPathParts(application, topic);
		}
		int index = table.Parent.afos().tel().ajyu(path);
		table.Parent.afos().tds().mfa((ushort)index, 65534, 65534);
	}

	/// <summary>
	/// A flat form of ReadOleItems with no group level, and nothing is returned.
	/// </summary>
	private void ReadDdeItems(XmlTextReader reader, FilePath path)
	{
		ArrayList entries = path.Entries();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ExternalName item = ReadLinkItem(reader, path);
				if (item != null)
				{
					entries.Add(item);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Only an element with attributes yields an item, and bit 16 is set on it before any attribute
	/// is applied. Attributes that carry a namespace are ignored, and three of the four recognised
	/// values pass through CodeTranslator.ankq. The element is skipped whether or not an item was
	/// made.
	/// </summary>
	private ExternalName ReadLinkItem(XmlTextReader reader, FilePath path)
	{
		ExternalName item = null;
		if (reader.HasAttributes)
		{
			item = new ExternalName(path);
			// ORs in 16, so an existing value of 0x0001 becomes 0x0011 and any other bits are
			// kept.
			item.axut((ushort)(item.axuz() | 16));
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					item.axut(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					item.axva(CodeTranslator.ankq(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					item.axuv(CodeTranslator.ankq(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					item.axuy(CodeTranslator.ankq(reader.Value));
				}
			}
			// Returns the cursor from the last attribute to the element so that Skip steps over
			// the whole element.
			reader.MoveToElement();
		}
		reader.Skip();
		return item;
	}

	private void ReadExternalBook(XmlTextReader reader)
	{
		string target = null;
		ArrayList sheetNames = null;
		string key;
		// If the named attribute is absent, the element's first attribute is used as the key
		// instead.
		if (reader.GetAttribute(RecordTableEnumerator.b("", 18)) == null)
		{
			key = reader.GetAttribute(0);
		}
		else
		{
			key = reader.GetAttribute(RecordTableEnumerator.b("", 18));
		}
		if (key != null && parts != null)
		{
			PartInfo part = XmlEntryReader.FindEntryByKey(parts, key);
			target = DecodeTarget(part.absv);
		}
		FilePath path = new FilePath(ValueKind6.ExternalBook);
		// Unlike the OLE and DDE handlers, registration happens before the children are read,
		// because the index is needed inside the sheet-name loop.
		int index = table.Parent.afos().tel().ajyu(path);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (XmlSerializationHelper.LoadXmlFlag(reader))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
				{
					sheetNames = ReadSheetNames(reader);
					string[] segments = new string[sheetNames.Count];
					for (int i = 0; i < sheetNames.Count; i++)
					{
						segments[i] = (string)sheetNames[i];
						// Calls mfa once per sheet position. For example, three names give
						// (index,0,0), (index,1,1) and (index,2,2).
						table.Parent.afos().tds().mfa((ushort)index, (ushort)i, (ushort)i);
					}
					path.Segments(segments);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
				{
					ReadDefinedNames(reader, path);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 18) && !reader.IsEmptyElement)
				{
					ReadSheetDataSet(reader, path);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// The target is assigned last and even when it is null, after sheets, names and data have
		// been added.
		path.AssignNormalizedPath(target);
	}

	private void ReadSheetDataSet(XmlTextReader reader, FilePath path)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				ReadSheetData(reader, path);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// The sheet id, parsed by anin, selects or creates the node that holds rows. An optional
	/// second attribute is stored on that node's Sentinel as RefreshError. An empty element returns
	/// after Skip, before any rows are read.
	/// </summary>
	private void ReadSheetData(XmlTextReader reader, FilePath path)
	{
		string sheetId = reader.GetAttribute(RecordTableEnumerator.b("", 17));
		OrderedEntryList rows = path.GetOrCreateNode(CodeTranslator.anin(sheetId));
		string refreshValue = reader.GetAttribute(RecordTableEnumerator.b("", 17));
		if (refreshValue != null)
		{
			rows.Sentinel().ayqc(ElementKind.RefreshError, refreshValue);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
			{
				ReadRow(reader, rows);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// The row attribute is shifted to zero-based, so if anin yields 5 the node key is 4. Callers
	/// pass only non-empty elements, which the Read-then-loop pattern here relies on.
	/// </summary>
	private void ReadRow(XmlTextReader reader, OrderedEntryList rows)
	{
		string rowNumber = reader.GetAttribute(RecordTableEnumerator.b("", 3));
		CellRange4 row = rows.GetOrAddNode(CodeTranslator.anin(rowNumber) - 1);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 3) && !reader.IsEmptyElement)
			{
				ReadCell(reader, row);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Collects the reference and type attributes plus the text of a value child; if several value
	/// children match, the last one wins.
	/// </summary>
	private void ReadCell(XmlTextReader reader, CellRange4 row)
	{
		string reference = reader.GetAttribute(RecordTableEnumerator.b("", 13));
		string type = reader.GetAttribute(RecordTableEnumerator.b("", 13));
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				text = reader.ReadElementString();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// These -1 values mark "no cell": if the text or the reference is missing, columnIndex
		// stays -1 and nothing is stored.
		int columnIndex = -1;
		int rowIndex = -1;
		object value = null;
		if (text != null && reference != null)
		{
			DateConverter.avgo(reference, out rowIndex, out columnIndex);
			// A missing type attribute is treated like the first listed type and parsed with anim.
			// Unknown types fall through to the raw text.
			if (type == RecordTableEnumerator.b("", 13) || type == null)
			{
				value = CodeTranslator.anim(text);
			}
			else if (type == RecordTableEnumerator.b("", 13))
			{
				value = text;
			}
			else if (type == RecordTableEnumerator.b("", 13))
			{
				value = CodeTranslator.ankq(text);
			}
			else if (type == RecordTableEnumerator.b("", 13))
			{
				bool parsed;
				// If TryParseKind reports failure, the raw text is kept instead of the returned
				// value.
				value = CodeConverter.TryParseKind(text, out parsed);
				if (!parsed)
				{
					value = text;
				}
			}
			else
			{
				value = text;
			}
		}
		if (columnIndex != -1)
		{
			row.tsw(columnIndex, value);
		}
	}

	/// <summary>
	/// Each matching child adds its attribute value, which may be null, in document order.
	/// ReadExternalBook uses each value's list position as the sheet index.
	/// </summary>
	private ArrayList ReadSheetNames(XmlTextReader reader)
	{
		ArrayList names = new ArrayList();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string name = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				reader.Skip();
				names.Add(name);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return names;
	}

	/// <summary>
	/// Each entry becomes an ExternalName appended to path.Entries(). All attributes are read
	/// before Skip moves the cursor. A sheet id is stored plus one, so if anin yields 0 the stored
	/// value is 1. A formula is passed on only when it is non-empty.
	/// </summary>
	private void ReadDefinedNames(XmlTextReader reader, FilePath path)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				ExternalName name = new ExternalName(path);
				name.axut(reader.GetAttribute(RecordTableEnumerator.b("", 5)));
				string formula = reader.GetAttribute(RecordTableEnumerator.b("", 5));
				string sheetId = reader.GetAttribute(RecordTableEnumerator.b("", 5));
				reader.Skip();
				if (sheetId != null)
				{
					name.axux(CodeTranslator.anin(sheetId) + 1);
				}
				if (formula != null && formula != "")
				{
					name.axut(table.Parent.afos(), formula);
				}
				path.Entries().Add(name);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Significant whitespace handling stops insignificant whitespace nodes from reaching the
	/// loops. MoveToContent steps past the declaration and comments. The method throws
	/// FormulaException with InvalidFormat when the first content node is not the expected element.
	/// </summary>
	private void ReadRoot(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		rootName = nameTable.Add(RecordTableEnumerator.b("", 1));
		reader.MoveToContent();
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			throw new FormulaException(ErrorCode3.InvalidFormat, RecordTableEnumerator.b("", 1));
		}
	}
}
