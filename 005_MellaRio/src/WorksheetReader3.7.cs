internal partial class WorksheetReader3
{
	/// <summary>
	/// Walks the children of the current element and sends each recognised child to its handler or
	/// sets a flag on the record; every other child, with its whole subtree, is skipped. All the
	/// readers in this class share the same shape: an empty element is skipped at once, otherwise
	/// the start tag is read, children are looped over until the closing tag, and ReadEndElement
	/// leaves the reader on the next sibling, which callers depend on.
	/// </summary>
	private void ReadSheetElements(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		// An empty element has no closing tag, so ReadEndElement further down would throw; Skip
		// steps past it instead.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions so that
			// the node-type test sees the next real node.
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				ReadRowBlock(reader, record);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// The flag is set only when the attribute exists and its value matches exactly;
				// either way Skip then consumes the element.
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					record.auju(true);
				}
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					record.auka(true);
				}
				reader.Skip();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				ReadTextValue(reader, record);
			}
			else
			{
				// Skip rather than Read drops an unknown element together with its children, so
				// nested elements are never mistaken for siblings.
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Parses the text of each matching child into a CellRange3 and passes it to the record, one
	/// call per child, in document order.
	/// </summary>
	private void ReadTextValue(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
			{
				reader.Skip();
				continue;
			}
			// ReadElementString consumes the whole child element, so the loop moves on without an
			// extra Read.
			string value = reader.ReadElementString();
			CellRange3 range = asek.rps().loi().agqw(value);
			record.auju(range);
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Sends each matching child to ReadStyleFormat and ignores any other content.
	/// </summary>
	private void ReadRowBlock(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				reader.Skip();
				continue;
			}
			ReadStyleFormat(reader, record);
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads a colour from each matching child and stores it as the fill colour, but only when the
	/// colour is not transparent and the fill kind is Solid. Several matching children overwrite
	/// one another, so the last one that qualifies wins.
	/// </summary>
	private void ReadStyleFormat(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				reader.Skip();
				continue;
			}
			// A fresh EntryList5 is passed on every call, so nothing carries over from one colour
			// to the next.
			ColorValue color = ColorConverter3.bbnq(reader, new EntryList5());
			if (!color.Transparent && record.auji().oru().bbfa() == BitFormat.Solid)
			{
				record.auji().oru().bbfh().auhv = color;
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Fills the record's CellFormat9 from named children and creates that format first when none
	/// exists.
	/// </summary>
	private void ReadFormatBlock(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		FormatHolder holder = record.auji().oru().bbfg();
		// The format is attached before the empty-element test, so even an empty element leaves
		// the holder with a format object.
		if (holder.agij() == null)
		{
			holder.agie(new CellFormat9());
		}
		CellFormat9 format = holder.agij();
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
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string text = ReadValueOrElement(reader);
				if (text != null)
				{
					format.Font = CodeTranslator.ParseDisplayMode(text);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string text2 = ReadValueOrElement(reader);
				if (text2 != null)
				{
					format.Scale = CodeTranslator.anim(text2);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string text3 = ReadValueOrElement(reader);
				// There is no null check here, unlike Font and Scale: a null result is compared as
				// well, and any value that differs from the matched string sets the flag true.
				format.IsHidden = text3 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string text4 = ReadValueOrElement(reader);
				format.IsLocked = text4 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string text5 = ReadValueOrElement(reader);
				format.IsWrapped = text5 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Applies child values to one of two series on the record, which start out chosen by whether
	/// aulo() returns non-null. The first branch can switch the target, so the order of children
	/// matters: settings that come before a switch go to the series chosen earlier.
	/// </summary>
	private void ReadConditionalRules(System.Xml.XmlTextReader reader, CellRecord3 record)
	{
		ChartSeries3 series = (record.aulo() != null) ? record.aull() : record.auln();
		// Unlike the other readers, this one has no empty-element test, so it must be given an
		// element that has content.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				string text = ReadValueOrElement(reader);
				series = (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) ? record.auln() : record.aull();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				string text2 = ReadValueOrElement(reader);
				if (text2 != null)
				{
					series.Position = CodeTranslator.ParseFormatKind(text2);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				string text3 = ReadValueOrElement(reader);
				if (text3 != null)
				{
					series.SetAlignment(CodeTranslator.ParseStyleKind(text3));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
			{
				string[] categories = ReadStringArray(reader);
				try
				{
					// Slot 0 is used when it is filled; slot 1 is tried only if reading slot 0 or
					// assigning it throws.
					if (categories[0] != null)
					{
						series.CategoryFormula = categories[0];
					}
				}
				catch
				{
					try
					{
						if (categories[1] != null)
						{
							series.CategoryFormula = categories[1];
						}
					}
					catch (System.Exception)
					{
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
			{
				string[] values = ReadStringArray(reader);
				try
				{
					if (values[0] != null)
					{
						series.ValueFormula = values[0];
					}
				}
				catch
				{
					try
					{
						if (values[1] != null)
						{
							series.ValueFormula = values[1];
						}
					}
					catch (System.Exception)
					{
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				string text4 = ReadValueOrElement(reader);
				if (text4 != null)
				{
					series.GapWidth = CodeTranslator.anim(text4);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				string text5 = ReadValueOrElement(reader);
				if (text5 != null)
				{
					// Enabled is left unchanged when the value is missing; otherwise it is true
					// for anything but the matched string.
					series.Enabled = text5 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				// Empty elements are skipped here, so ReadDataLabels is only ever given an element
				// with content.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					ReadDataLabels(reader, series.DataLabels);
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
	/// Gathers up to four strings from the children of the current element. Slot 3 starts with a
	/// fixed string, and the other slots start as null.
	/// </summary>
	private string[] ReadStringArray(System.Xml.XmlTextReader reader)
	{
		string[] array = new string[4];
		array[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Empty children are skipped along with non-element nodes, so neither helper below is
			// ever called on an element without content.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				// The array reference is replaced by the one ReadEntryParts returns, so the preset
				// slot 3 and any earlier entries no longer apply.
				array = ReadEntryParts(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))
			{
				// The current array is passed in and the result goes into slot 0, so this step
				// works on whatever an earlier ReadEntryParts produced.
				array[0] = ReadElementList(reader, array);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return array;
	}
}
