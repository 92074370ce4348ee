/*
 * Reads a page-settings XML document into the reader's Context and converts a character-count
 * column width to a stored width. ReadRootElement must run first: it checks the root element and
 * stores the main namespace in the reader's name table, and later methods compare against it by
 * reference. ReadWorksheet2 walks the root's children and hands each "bitmap" element to
 * ReadRecord. ReadRecord turns that element's attributes into Context settings and gathers its
 * child elements into a StyleRecord2. ReadFontElement supplies the font part of that record.
 */
using System.Linq;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Core;

internal partial class SheetXmlReader2
{
	/// <summary>
	/// Converts a width in character units to pixels using the workbook's maximum digit width, then
	/// back to a value rounded to two decimals. For example, with digit width 7, padding 5 and
	/// width 8.43, pixels is 59, which is at least 12, so the result is (int)(54 * 100 / 7 + 0.5) /
	/// 100 = 7.71. Widths too narrow for one digit plus padding are returned as a plain fraction
	/// instead, such as 7 / 12 ≈ 0.583.
	/// </summary>
	private double ComputeColumnWidth(double width)
	{
		double result = 0.0;
		RowCollection rows = context.Workbook.GetRowCollection();
		int pixels = (int)(width * (double)rows.GetMaxDigitWidth() + 0.5);
		int digitWidth = rows.GetMaxDigitWidth();
		rows.GetCharHeight();
		int padding = rows.GetPadding();
		if (pixels >= digitWidth + padding)
		{
			result = (double)((int)((double)(pixels - 5) * 100.0 / (double)digitWidth + 0.5)) / 100.0;
			// The result is capped at 255.0.
			if (result > 255.0)
			{
				result = 255.0;
			}
		}
		else
		{
			result = 1.0 * (double)pixels / (double)(digitWidth + padding);
		}
		return result;
	}

	/// <summary>
	/// An empty element has no children, so it is skipped before Read descends into it.
	/// </summary>
	private void ReadWorksheet2(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Reference comparison works because the reader returns name-table strings and
			// mainNamespace was added to that table in ReadRootElement. Elements in any other
			// namespace are skipped.
			if (!object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "bitmap")
			{
				ReadRecord(reader);
				continue;
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Each attribute without a namespace sets one Context value, and unknown names are ignored.
	/// Child elements then fill a StyleRecord2, which is applied to Context only when the closing
	/// tag is read.
	/// </summary>
	private void ReadRecord(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == "found")
				{
					Context.SetMarginValue(CodeMapper.ParseInvariantInt(reader.Value));
				}
				else if (reader.LocalName == "indent")
				{
					Context.SetRightToLeft(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "largest")
				{
					Context.SetAutoRecalc(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "lines")
				{
					Context.SetPaletteColor(CodeMapper.ParseColor(reader.Value));
				}
				else if (reader.LocalName == "location")
				{
					Context.SetGridlinePrinted(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "maximum")
				{
					// Margins are stored by position: "maximum" at 0, "median" at 1 and "minimum"
					// at 2.
					Context.GetMargins()[0] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (reader.LocalName == "median")
				{
					Context.GetMargins()[1] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (reader.LocalName == "minimize_blank_lines")
				{
					Context.SetShowingFormulas(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "minimum")
				{
					Context.GetMargins()[2] = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (reader.LocalName == "mixed_direction")
				{
					Context.SetTabSelected(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "newpage")
				{
					Context.SetLocked(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "preserve_blank_lines")
				{
					Context.SetPaletteIndex(CodeMapper.ParseInvariantInt(reader.Value));
				}
				else if (reader.LocalName == "sign")
				{
					Context.SetShowingHeaders(CodeMapper.ParseBool(reader.Value));
				}
				else if (reader.LocalName == "text")
				{
					string value = reader.Value;
					int firstRow = 0;
					int firstColumn = 0;
					// One attribute value gives both the first row and the first column.
					DateConverter3.ParseRange(value, out firstRow, out firstColumn);
					Context.SetFirstRow(firstRow);
					Context.SetFirstColumn(firstColumn);
				}
				else if (reader.LocalName == "text_lines")
				{
					Context.SetShowingGrid(CodeMapper.ParseBool(reader.Value));
				}
			}
			// The reader must return from the last attribute to the element, or the IsEmptyElement
			// check below would see an attribute node.
			reader.MoveToElement();
		}
		// For an empty element no StyleRecord2 is created, so nothing is applied.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		StyleRecord2 record = new StyleRecord2();
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				record.Apply(Context);
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "begin")
			{
				// ReadFontElement skips the whole element itself, so the loop goes on without
				// another Skip. If the element has no attributes, it returns null and Font becomes
				// null.
				record.Font = ReadFontElement(reader);
				continue;
			}
			if (reader.LocalName == "substitution")
			{
				// A substitution with no attributes adds no entry. Kind keeps its default value
				// when "type" is absent.
				if (reader.HasAttributes)
				{
					StyleEntry2 entry = new StyleEntry2();
					entry.Pattern = reader.GetAttribute("pattern");
					entry.Replacement = reader.GetAttribute("replacement");
					entry.Limit = reader.GetAttribute("limit");
					string attribute = reader.GetAttribute("type");
					if (attribute != null)
					{
						entry.Kind = CodeMapper.ParseInvariantInt(attribute);
					}
					record.Entries.Add(entry);
				}
				reader.Skip();
				continue;
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Returns null when the element has no attributes. Otherwise it returns a FontInfo with only
	/// the recognised no-namespace attributes filled in. In both cases the reader is moved past the
	/// element.
	/// </summary>
	private FontInfo ReadFontElement(XmlTextReader reader)
	{
		FontInfo font = null;
		if (reader.HasAttributes)
		{
			font = new FontInfo();
			while (true)
			{
				if (reader.MoveToNextAttribute())
				{
					if (reader.NamespaceURI == "")
					{
						if (reader.LocalName == "between_hours")
						{
							font.Height = CodeMapper.ParseInvariantDouble(reader.Value);
						}
						else if (reader.LocalName == "day_of_month")
						{
							font.Name = reader.Value;
						}
						else if (reader.LocalName == "day_of_week")
						{
							font.Width = CodeMapper.ParseInvariantDouble(reader.Value);
						}
						else if (reader.LocalName == "minutes_after_hour")
						{
							font.Style = reader.Value;
						}
						else if (reader.LocalName == "month")
						{
							font.Color = reader.Value;
						}
					}
					continue;
				}
				reader.MoveToElement();
				reader.Skip();
				return font;
			}
		}
		reader.Skip();
		return null;
	}

	private void ReadRootElement(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.None;
		reader.MoveToContent();
		string namespaceURI = reader.NamespaceURI;
		// The namespace is checked before the element name, so an unknown namespace throws with
		// the namespace text added to the message.
		if (!CodeMapper.IsKnownNamespace(namespaceURI))
		{
			throw new FormulaException(ErrorCode3.CorruptSettings, "page_settings" + namespaceURI);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "page_settings")
		{
			throw new FormulaException(ErrorCode3.CorruptSettings, "page_settings");
		}
		XmlNameTable nameTable = reader.NameTable;
		// These atomized strings are the ones ReadWorksheet2 and ReadRecord compare by reference.
		mainNamespace = nameTable.Add(namespaceURI);
		AttributeNamespace = nameTable.Add("page_settings");
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			// Name includes any prefix. Every other root attribute is kept as a name/value pair in
			// the theme.
			if (reader.Name == "page_settings" || reader.Name == "ignored_attribute")
			{
				continue;
			}
			Context.Theme.Attributes.Add(new AttributePair(reader.Name, reader.Value));
		}
		reader.MoveToElement();
	}
}
