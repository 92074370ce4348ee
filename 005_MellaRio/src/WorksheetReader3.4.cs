internal partial class WorksheetReader3
{
	/// <summary>
	/// Builds one CellData from the current element's children and registers it through
	/// asek.rpy().mkp. It collects the line texts and attaches border options. Its final token kind
	/// depends on the records in asek.rpz(). It ends by storing the joined text in asel and passing
	/// cellData.akux() to asek.rpf.
	/// </summary>
	private void ReadCellElement(System.Xml.XmlTextReader reader)
	{
		string formatText = null;
		string stateText = null;
		string kindText = null;
		string orientationText = null;
		string lineText = null;
		// The CellData is registered before any child is read, so ReadElement and aksx below work
		// on an already registered object; kind 12 set here is only provisional and is decided
		// again after the loop.
		CellData cellData = new CellData(asek.rpy());
		asek.rpy().mkp(cellData);
		cellData.akuy((TokenKind5)12);
		System.Text.StringBuilder builder = new System.Text.StringBuilder(20);
		// Steps past the start tag of the outer element; the loop then runs until the reader
		// stands on that element's end tag.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments; any remaining non-element node,
			// such as text, is consumed by Skip so the loop always advances.
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				formatText = ReadValueOrElement(reader);
				if (formatText != null)
				{
					// The text is converted by CodeTranslator.anin before akur gets it; an element
					// whose value reads as null leaves the format unchanged.
					cellData.akur(CodeTranslator.anin(formatText));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				stateText = ReadValueOrElement(reader);
				if (stateText != null)
				{
					// akvs gets true for any value other than the compared text, and is not called
					// at all when the value is null.
					cellData.akvs(stateText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				ReadElement(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				// This branch has no null check, so akus is called whenever this element appears.
				kindText = ReadValueOrElement(reader);
				cellData.akus(kindText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				orientationText = ReadValueOrElement(reader);
				// Only an exact match sets orientation 1; any other value leaves it as it was.
				if (orientationText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					cellData.akur((OrientationKind)1);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				lineText = ReadValueOrElement(reader);
				if (lineText != null)
				{
					// Line values are joined with a separator between them and none at either end;
					// for values "a", "b" and "c" the result is a, separator, b, separator, c;
					// null values add nothing, not even a separator.
					if (builder.Length > 0)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
					}
					builder.Append(lineText);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				// An empty element is skipped without creating BorderOptions, so nothing is
				// attached for it.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					// The options are filled by ReadAnchorProperties and then paired with cellData
					// in the collection from asek.rpz() through aksx.
					BorderOptions borderOptions = new BorderOptions(asek, asek);
					ReadAnchorProperties(reader, borderOptions, null);
					asek.rpz().aksx(cellData, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Starts true, so an empty collection, or one with no record tied to this cellData, gives
		// kind 13.
		bool allRecordsFlagged = true;
		CellCollection cells = asek.rpz();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 record = cells.aksv(index);
			// Matches by reference, not by value; one record tied to this cellData whose aukq() is
			// false is enough to give kind 12, e.g. records with aukq() true and false give 12.
			if (object.ReferenceEquals(record.aujl(), cellData) && !record.aukq())
			{
				allRecordsFlagged = false;
				break;
			}
		}
		if (allRecordsFlagged)
		{
			cellData.akuy((TokenKind5)13);
		}
		else
		{
			cellData.akuy((TokenKind5)12);
		}
		asel.Add(cellData, builder.ToString());
		asek.rpf(cellData.akux());
	}

	/// <summary>
	/// Follows the same child-reading loop as ReadCellElement but sets two kinds through akve and
	/// akvi. Its final token kind depends on whether any record in asek.rpz() has a positive
	/// aumh(). It does not add to asel.
	/// </summary>
	private void ReadRowElement(System.Xml.XmlTextReader reader)
	{
		string stateText = null;
		string firstKindText = null;
		string secondKindText = null;
		string lineText = null;
		CellData cellData = new CellData(asek.rpy());
		asek.rpy().mkp(cellData);
		cellData.akuy((TokenKind5)44);
		System.Text.StringBuilder builder = new System.Text.StringBuilder(20);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				stateText = ReadValueOrElement(reader);
				if (stateText != null)
				{
					cellData.akvs(stateText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				ReadElement(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				firstKindText = ReadValueOrElement(reader);
				if (firstKindText != null)
				{
					// Both kind values go through CodeTranslator.anin; a null value leaves the
					// matching setting untouched.
					cellData.akve(CodeTranslator.anin(firstKindText));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				secondKindText = ReadValueOrElement(reader);
				if (secondKindText != null)
				{
					cellData.akvi(CodeTranslator.anin(secondKindText));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				lineText = ReadValueOrElement(reader);
				if (lineText != null)
				{
					if (builder.Length > 0)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					}
					builder.Append(lineText);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					BorderOptions borderOptions = new BorderOptions(asek, asek);
					ReadAnchorProperties(reader, borderOptions, null);
					asek.rpz().aksx(cellData, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Every record in the collection is checked, not only those paired with this cellData;
		// counts 0, 0 and 3 give kind 36, while an empty collection or all zero counts give 35.
		bool hasEntries = false;
		CellCollection cells = asek.rpz();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 record = cells.aksv(index);
			if (record.aumh() > 0)
			{
				hasEntries = true;
				break;
			}
		}
		if (!hasEntries)
		{
			cellData.akuy((TokenKind5)35);
		}
		else
		{
			cellData.akuy((TokenKind5)36);
		}
		asek.rpf(cellData.akux());
	}

	/// <summary>
	/// Reads a string-like element whose token kind comes from a separator value parsed by
	/// CodeTranslator.ParseSeparator rather than from a fixed number.
	/// </summary>
	private void ReadStringElement(System.Xml.XmlTextReader reader)
	{
		string stateText = null;
		string lineText = null;
		CellData cellData = new CellData(asek.rpy());
		asek.rpy().mkp(cellData);
		cellData.akuy((TokenKind5)60);
		// Starts from a default, so the kind set after the loop is still parsed from a value when
		// the separator element never appears.
		string separatorText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
		System.Text.StringBuilder builder = new System.Text.StringBuilder(20);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				separatorText = ReadValueOrElement(reader);
				if (separatorText != null)
				{
					cellData.akuy(CodeTranslator.ParseSeparator(separatorText));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				stateText = ReadValueOrElement(reader);
				if (stateText != null)
				{
					cellData.akvs(stateText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				ReadElement(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				lineText = ReadValueOrElement(reader);
				if (lineText != null)
				{
					if (builder.Length > 0)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
					}
					builder.Append(lineText);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					BorderOptions borderOptions = new BorderOptions(asek, asek);
					ReadAnchorProperties(reader, borderOptions, null);
					asek.rpz().aksx(cellData, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The kind is parsed again from the last separator text seen, replacing kind 60 set at the
		// start and any value set inside the loop.
		cellData.akuy(CodeTranslator.ParseSeparator(separatorText));
		asel.Add(cellData, builder.ToString());
		asek.rpf(cellData.akux());
	}

	/// <summary>
	/// Reads an element whose token kind stays 37. Two kinds of child elements are read field by
	/// field through ReadRecordFields: one into cellData.akwj() and one into cellData itself.
	/// </summary>
	private void ReadInlineTextElement(System.Xml.XmlTextReader reader)
	{
		string lineText = null;
		CellData cellData = new CellData(asek.rpy());
		asek.rpy().mkp(cellData);
		cellData.akuy((TokenKind5)37);
		System.Text.StringBuilder builder = new System.Text.StringBuilder(20);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				ReadElement(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				// akve(true) is set before the fields are read into the object returned by
				// cellData.akwj().
				cellData.akve(true);
				ReadRecordFields(reader, cellData.akwj());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				// akup(true) is set before the fields are read directly into cellData.
				cellData.akup(true);
				ReadRecordFields(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				lineText = ReadValueOrElement(reader);
				if (lineText != null)
				{
					if (builder.Length > 0)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
					}
					builder.Append(lineText);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					BorderOptions borderOptions = new BorderOptions(asek, asek);
					ReadAnchorProperties(reader, borderOptions, null);
					asek.rpz().aksx(cellData, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		asel.Add(cellData, builder.ToString());
		asek.rpf(cellData.akux());
	}

	/// <summary>
	/// Reads an element whose final token kind comes from a state flag found among its children
	/// combined with the caller's primary argument.
	/// </summary>
	private void ReadFlaggedElement(System.Xml.XmlTextReader reader, bool primary)
	{
		string stateText = null;
		string lineText = null;
		CellData cellData = new CellData(asek.rpy());
		asek.rpy().mkp(cellData);
		cellData.akuy((TokenKind5)69);
		bool flag = false;
		System.Text.StringBuilder builder = new System.Text.StringBuilder(20);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				stateText = ReadValueOrElement(reader);
				if (stateText != null)
				{
					// Each state element overwrites the flag, so the last non-null value decides
					// it; a null value keeps the earlier result.
					flag = stateText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				ReadElement(reader, cellData);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				lineText = ReadValueOrElement(reader);
				if (lineText != null)
				{
					if (builder.Length > 0)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					}
					builder.Append(lineText);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					BorderOptions borderOptions = new BorderOptions(asek, asek);
					ReadAnchorProperties(reader, borderOptions, null);
					asek.rpz().aksx(cellData, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The four outcomes map as: flag and primary gives 70, flag without primary gives 72,
		// primary without flag gives 69, and neither gives 71.
		if (flag)
		{
			if (primary)
			{
				cellData.akuy((TokenKind5)70);
			}
			else
			{
				cellData.akuy((TokenKind5)72);
			}
		}
		else if (primary)
		{
			cellData.akuy((TokenKind5)69);
		}
		else
		{
			cellData.akuy((TokenKind5)71);
		}
		asel.Add(cellData, builder.ToString());
		asek.rpf(cellData.akux());
	}
}
