internal partial class WorksheetReader
{
	private void ReadRecordBody(System.Xml.XmlTextReader reader, RecordBody record)
	{
		// Moves off the start tag onto the first child; the loop then runs until it reaches this
		// element's own end tag. Each branch must move the reader past its child element, or the
		// loop would not advance.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "Types")
			{
				CellRecord3 entry = ReadStyleEntry(reader);
				if (entry != null)
				{
					entry.ApplyTo(record, workbookContext);
				}
			}
			else if (reader.LocalName == "contentTypes")
			{
				// The fill's value is resolved against context2 before it is converted, so the
				// converted value sees the resolved state.
				CellRecord3 fill = ReadFillStyle(reader);
				if (fill.Value != null)
				{
					fill.Resolve(context2, false);
					record.SetValue(ValueConverter2.ConvertValue(fill.Value, workbookContext));
				}
			}
			else if (reader.LocalName == "contentTypes" && !reader.IsEmptyElement)
			{
				ChildRecord child = ReadColorDefinition(reader);
				if (child != null)
				{
					child.ApplyTo(context2, record);
				}
			}
			else if (reader.LocalName == "package" && !reader.IsEmptyElement)
			{
				// The values child fills the collection that GetValues returns, rather than the
				// record itself.
				ReadRecordValues(reader, record.GetValues());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRecordValues(System.Xml.XmlTextReader reader, IRecordSink sink)
	{
		// For a self-closing element there is no end tag, so Read followed by the loop would
		// consume the siblings. Skipping it leaves the sink untouched.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "wsDr")
			{
				string text = ReadValueAttribute(reader);
				if (text != null)
				{
					// A value found here both enables the sink and stores the parsed value. A
					// missing attribute leaves the sink unchanged.
					sink.SetEnabled(true);
					sink.SetValue(ValueConverter2.ParseValue(text));
				}
			}
			else if (reader.LocalName == "inline")
			{
				string text2 = ReadValueAttribute(reader);
				// Only these two attribute values change the flag; any other value leaves it as it
				// was.
				if (text2 == "xdr")
				{
					sink.SetFlag(true);
				}
				else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
				{
					sink.SetFlag(false);
				}
			}
			else if (reader.LocalName == "xdr:row")
			{
				string text3 = ReadValueAttribute(reader);
				sink.SetMaximum((object)ValueConverter2.ParseValue(text3));
			}
			else if (reader.LocalName == "xdr")
			{
				string text4 = ReadValueAttribute(reader);
				sink.SetMinimum((object)ValueConverter2.ParseValue(text4));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRecordStyle(System.Xml.XmlTextReader reader, AnchorRecord record)
	{
		BlockOwner block = null;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "styleSheet")
			{
				// The index selects the target block, so the flag and value children below only
				// take effect if this child comes earlier in document order.
				string text = ReadValueAttribute(reader);
				if (text != null)
				{
					int index = ValueConverter2.ParseIndex(text);
					block = record.GetBlocks().GetItem(index);
				}
			}
			else if (reader.LocalName == "cellXfs")
			{
				string text2 = ReadValueAttribute(reader);
				// The flag is set to true for any attribute value other than the literal element
				// name, including a missing attribute.
				if (block != null && text2 != "cellXfs")
				{
					block.SetFlag(true);
				}
			}
			else if (reader.LocalName == "dxfs")
			{
				CellRecord3 fill = ReadFillStyle(reader);
				if (fill.Value != null && block != null)
				{
					fill.Resolve(context2, false);
					block.SetValue(ValueConverter2.ConvertValue(fill.Value, workbookContext));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// A style with no valid block index is an error, but it is raised only after the whole
		// element has been consumed.
		if (block == null)
		{
			ThrowError(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
	}

	private void ReadRecordHeader(System.Xml.XmlTextReader reader)
	{
		// Insignificant whitespace nodes are not returned, so MoveToContent lands directly on the
		// root element.
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		reader.MoveToContent();
		string text = reader.GetAttribute("Default");
		string text2 = reader.GetAttribute("ContentType");
		string pattern = "(\\.[A-Za-z0-9]*)";
		string pattern2 = "(.*spreadsheetml.*)";
		// The extension pattern is unanchored and only needs a dot, since the character class may
		// match zero times. For example, ".xml" and "a." both pass, while "xml" fails.
		if (!System.Text.RegularExpressions.Regex.IsMatch(text, pattern))
		{
			throw new FormulaException(ErrorCode2.UnsupportedFormat, "Not supported input workbook type. It must be XLSX format.");
		}
		if (!System.Text.RegularExpressions.Regex.IsMatch(text2, pattern2))
		{
			throw new FormulaException(ErrorCode2.UnsupportedFormat, "Not supported input workbook type. It must be XLSX format.");
		}
		System.Xml.XmlNameTable nameTable = reader.NameTable;
		// The name table atomizes both strings, so equal names later resolve to the same string
		// instance.
		ElementName = nameTable.Add(text);
		AttributeName = nameTable.Add(text2);
		// The attribute checks above read the current element, so this test confirms the reader
		// really sits on the expected root element.
		if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
		{
			throw new FormulaException(ErrorCode2.UnsupportedFormat, "Not supported input workbook type. It must be XLSX format.");
		}
	}
}
