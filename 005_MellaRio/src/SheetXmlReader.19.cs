/*
 * Loads a workbook-like XML stream into builders held by the shared store. ReadWorksheet checks
 * the root element, then walks its children and sends three kinds of child to ReadBook,
 * ReadFormatLink and ReadNamedLink. Each of these fills an ElementBuilder of a different kind (0,
 * 4 or 3), registers it through auxStore.awqz.adzh().sgm().aigs and records the returned index
 * with sft().lkz. The nested readers share one cursor pattern: step into the children, skip
 * anything unrecognised, and consume the closing tag, so the caller resumes on the next sibling.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

partial class SheetXmlReader
{
	/// <summary>
	/// Registry that receives every builder this reader produces; set once by the constructor.
	/// </summary>
	private AuxStore auxStore;

	/// <summary>
	/// Maps numFmtId text to a FormatEntry via RecordStrings.mhi; when null, no format string is
	/// resolved anywhere.
	/// </summary>
	private Hashtable formats;

	/// <summary>
	/// Holds the atomized root name that ReadRoot adds to the reader's name table.
	/// </summary>
	private string namespaceAtom;

	internal SheetXmlReader(AuxStore store, Hashtable formatTable)
	{
		auxStore = store;
		formats = formatTable;
	}

	/// <summary>
	/// The reader must be positioned before the root; ReadRoot throws if the first element is not
	/// the expected one. The loop stops on the root's end tag without consuming it.
	/// </summary>
	internal void ReadWorksheet(XmlTextReader reader)
	{
		ReadRoot(reader);
		// An empty root has no children, and calling Read here would move past it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace and comments; any other non-element node is skipped
			// so the loop keeps advancing.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "cellXfs")
			{
				ReadBook(reader);
			}
			else if (reader.LocalName == "cellStyleXfs")
			{
				ReadFormatLink(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				ReadNamedLink(reader);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Attributes are read first, because Read and Skip move the reader off the start tag. A format
	/// string is resolved only when both numFmtId and the formats table are present.
	/// </summary>
	private void ReadFormatLink(XmlTextReader reader)
	{
		string id = reader.GetAttribute("xfId");
		string format = null;
		string formatId = reader.GetAttribute("numFmtId");
		if (formatId != null && formats != null)
		{
			FormatEntry entry = RecordStrings.mhi(formats, formatId);
			format = UnescapeBackslashes(entry.aaix);
		}
		ElementBuilder builder = new ElementBuilder((ValueKind5)4);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			// Each branch advances the reader, through Skip or a nested read, so this
			// ColorConverter3.mfu loop makes progress.
			while (ColorConverter3.mfu(reader))
			{
				if (reader.LocalName == "xf" && !reader.IsEmptyElement)
				{
					ReadFormatItems(reader, builder);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// The id/format pair is set only when both attributes were found.
		if (id != null && format != null)
		{
			builder.amoj(id, format);
		}
		// The builder is registered after its children are read; lkz then receives the same 65534
		// value twice instead of child positions.
		int index = auxStore.awqz.adzh().sgm().aigs(builder);
		auxStore.awqz.adzh().sft().lkz((ushort)index, (ushort)65534, (ushort)65534);
	}

	/// <summary>
	/// Entered on a non-empty xf start tag; found items go into the list returned by
	/// builder.amoi(). The caller ignores the returned list.
	/// </summary>
	private ArrayList ReadFormatItems(XmlTextReader reader, ElementBuilder builder)
	{
		ArrayList result = builder.amoi();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "font")
			{
				CellRange4 item = ReadItem(reader, builder);
				if (item != null)
				{
					result.Add(item);
				}
			}
			else if (reader.LocalName == "dxf")
			{
				// Inside dxf, only children matching b("", 6) are entered, and only their
				// grandchildren with that same name become items.
				reader.Read();
				while (ColorConverter3.mfu(reader))
				{
					if (reader.LocalName == RecordTableEnumerator.b("", 6))
					{
						reader.Read();
						while (ColorConverter3.mfu(reader))
						{
							if (reader.LocalName == RecordTableEnumerator.b("", 6))
							{
								CellRange4 nested = ReadItem(reader, builder);
								if (nested != null)
								{
									result.Add(nested);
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
		// Consumes the closing xf tag so ReadFormatLink's loop continues on the next sibling.
		reader.ReadEndElement();
		return result;
	}

	/// <summary>
	/// Collapses each doubled backslash into one, so a\\b becomes a\b; null passes through
	/// unchanged.
	/// </summary>
	private string UnescapeBackslashes(string text)
	{
		if (text == null)
		{
			return null;
		}
		return text.Replace("\\\\", "\\");
	}

	/// <summary>
	/// Same flow as ReadFormatLink, but it builds a kind-3 builder, pairs xfId with name and does
	/// no format lookup.
	/// </summary>
	private void ReadNamedLink(XmlTextReader reader)
	{
		string id = reader.GetAttribute("xfId");
		string name = reader.GetAttribute("name");
		ElementBuilder builder = new ElementBuilder((ValueKind5)3);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (ColorConverter3.mfu(reader))
			{
				if (reader.LocalName == "tableStyleElement" && !reader.IsEmptyElement)
				{
					ReadNamedItems(reader, builder);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		if (id != null && name != null)
		{
			builder.amoh(id, name);
		}
		int index = auxStore.awqz.adzh().sgm().aigs(builder);
		auxStore.awqz.adzh().sft().lkz((ushort)index, (ushort)65534, (ushort)65534);
	}

	/// <summary>
	/// Collects items from the matching children of a non-empty tableStyleElement into
	/// builder.amoi().
	/// </summary>
	private void ReadNamedItems(XmlTextReader reader, ElementBuilder builder)
	{
		ArrayList items = builder.amoi();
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
				CellRange4 item = ReadItem(reader, builder);
				if (item != null)
				{
					items.Add(item);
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
	/// Returns null when the element has no attributes. In either case, the final Skip moves past
	/// the whole element and its content.
	/// </summary>
	private CellRange4 ReadItem(XmlTextReader reader, ElementBuilder builder)
	{
		CellRange4 item = null;
		if (reader.HasAttributes)
		{
			item = new CellRange4(builder);
			// ORs bit 16 into the existing flags, so 0x0003 becomes 0x0013.
			item.avvs((ushort)(item.avvy() | 16));
			while (reader.MoveToNextAttribute())
			{
				// Attributes carrying a namespace URI are ignored.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 4))
				{
					item.avvs(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 4))
				{
					item.avvz(XmlHelper.alrp(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 4))
				{
					item.avvu(XmlHelper.alrp(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 4))
				{
					item.avvx(XmlHelper.alrp(reader.Value));
				}
			}
			// Returns to the element so that Skip skips the element itself, not just the
			// attribute.
			reader.MoveToElement();
		}
		reader.Skip();
		return item;
	}

	private void ReadBook(XmlTextReader reader)
	{
		string format = null;
		ArrayList names = null;
		string formatId;
		// Falls back to the first attribute by position; an element with no attributes at all
		// makes GetAttribute(0) throw ArgumentOutOfRangeException.
		if (reader.GetAttribute(RecordTableEnumerator.b("", 1)) == null)
		{
			formatId = reader.GetAttribute(0);
		}
		else
		{
			formatId = reader.GetAttribute(RecordTableEnumerator.b("", 1));
		}
		if (formatId != null && formats != null)
		{
			FormatEntry entry = RecordStrings.mhi(formats, formatId);
			format = UnescapeBackslashes(entry.aaix);
		}
		ElementBuilder builder = new ElementBuilder((ValueKind5)0);
		// Registration happens before the children are read, so the index is ready for the
		// per-name lkz calls below.
		int index = auxStore.awqz.adzh().sgm().aigs(builder);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
		}
		else
		{
			reader.Read();
			while (ColorConverter3.mfu(reader))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
				{
					names = ReadNameList(reader);
					// Each name position is recorded against the builder index: with three names,
					// lkz gets (index,0,0), (index,1,1) and (index,2,2). The ushort casts wrap
					// positions above 65535.
					string[] sheetNames = new string[names.Count];
					for (int i = 0; i < names.Count; i++)
					{
						sheetNames[i] = (string)names[i];
						auxStore.awqz.adzh().sft().lkz((ushort)index, (ushort)i, (ushort)i);
					}
					builder.amoh(sheetNames);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
				{
					ReadDefinedNames(reader, builder);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1) && !reader.IsEmptyElement)
				{
					ReadSheetDataSet(reader, builder);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// amoq is called even when format stayed null.
		builder.amoq(format);
	}

	private void ReadSheetDataSet(XmlTextReader reader, ElementBuilder builder)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17))
			{
				ReadSheetData(reader, builder);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadSheetData(XmlTextReader reader, ElementBuilder builder)
	{
		// The parsed id creates the CellWriter; a second attribute, when present, is stored under
		// AttributeKey 3.
		string sheetId = reader.GetAttribute(RecordTableEnumerator.b("", 13));
		CellWriter writer = builder.amoj(XmlHelper.alpm(sheetId));
		string error = reader.GetAttribute(RecordTableEnumerator.b("", 13));
		if (error != null)
		{
			writer.acfr().awqy((AttributeKey)3, (object)error);
		}
		// An empty element still leaves a writer behind, just with no rows.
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
			else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
			{
				ReadRow(reader, writer);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRow(XmlTextReader reader, CellWriter writer)
	{
		string rowIndex = reader.GetAttribute(RecordTableEnumerator.b("", 14));
		// The row attribute is one-based, so a value of "5" selects slot 4.
		CellSlot slot = writer.acft(XmlHelper.alpm(rowIndex) - 1);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && !reader.IsEmptyElement)
			{
				ReadCell(reader, slot);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Called only for non-empty elements, so Read enters the cell's children. When several value
	/// children appear, the last one wins.
	/// </summary>
	private void ReadCell(XmlTextReader reader, CellSlot slot)
	{
		string reference = reader.GetAttribute(RecordTableEnumerator.b("", 10));
		string type = reader.GetAttribute(RecordTableEnumerator.b("", 10));
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 10))
			{
				text = reader.ReadElementString();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		int column = -1;
		int row = -1;
		object value = null;
		// A cell missing either its text or its reference is dropped after its end tag has been
		// consumed.
		if (text == null || reference == null)
		{
			return;
		}
		// The row is parsed but unused, since the slot was already chosen by ReadRow.
		CellReferenceParser2.atin(reference, out row, out column);
		if (type == null || type == RecordTableEnumerator.b("", 10))
		{
			value = XmlHelper.alpl(text);
		}
		else if (type == RecordTableEnumerator.b("", 10))
		{
			value = text;
		}
		else if (type == RecordTableEnumerator.b("", 10))
		{
			value = XmlHelper.alrp(text);
		}
		else if (type == RecordTableEnumerator.b("", 10))
		{
			// When the date conversion fails, the raw text is stored instead.
			bool parsed;
			value = DateConverter.wzn(text, out parsed);
			if (!parsed)
			{
				value = text;
			}
		}
		else
		{
			value = text;
		}
		// The value is stored only when atin produced a column other than -1.
		if (column != -1)
		{
			slot.suy(column, value);
		}
	}

	private ArrayList ReadNameList(XmlTextReader reader)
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
			else if (reader.LocalName == "tableStyle")
			{
				// The attribute is read before Skip leaves the element; a missing attribute adds
				// null to the list.
				string name = reader.GetAttribute(RecordTableEnumerator.b("", 11));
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
	/// Every matching child yields one item: bold sets its name text, italic holds a formula, and
	/// color gives an index stored plus one.
	/// </summary>
	private void ReadDefinedNames(XmlTextReader reader, ElementBuilder builder)
	{
		CellRange4 item = null;
		string formula = null;
		string sheetIndex = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				item = new CellRange4(builder);
				item.avvs(reader.GetAttribute("bold"));
				formula = reader.GetAttribute("italic");
				sheetIndex = reader.GetAttribute("color");
				reader.Skip();
				if (sheetIndex != null)
				{
					// An index of "0" is stored as 1.
					item.avvw(XmlHelper.alpm(sheetIndex) + 1);
				}
				// An empty or missing formula is left unset, but the item is still added.
				if (formula != null && formula != "")
				{
					item.avvs(auxStore.awqz.adzh(), formula);
				}
				builder.amoi().Add(item);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRoot(XmlTextReader reader)
	{
		// With Significant handling, insignificant whitespace is not reported as nodes.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		namespaceAtom = nameTable.Add(RecordTableEnumerator.b("", 1));
		reader.MoveToContent();
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 1))
		{
			// Error code 6 is raised when the first content node is not the expected root element.
			throw new FormulaException((ErrorCode2)6, RecordTableEnumerator.b("", 1));
		}
	}
}
