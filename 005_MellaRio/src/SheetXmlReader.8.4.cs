/*
 * Reads column-layout sections of a sheet from XML into a SheetLayoutData. Each method expects the
 * reader to be on its section's start element. It steps inside with Read, loops over the children
 * until the matching end element, dispatches on LocalName and skips anything it does not
 * recognise, then consumes the closing tag with ReadEndElement. ReadSheetRecords changes entries
 * already held by cellData, while ReadFormatSection builds a new ColumnEntry, fills its record
 * through ReadRecordBody and appends it. ReadTextBody sets text on cellData and passes nested
 * elements to ReadShape.
 */
using System;
using System.Xml;
using MellaRio.Core;
using System.Xml.Schema;

using System.Drawing.Drawing2D;
internal partial class SheetXmlReader
{
	/// <summary>
	/// Applies column settings to existing entries. The builder is taken from the most recent
	/// ColInfo, and every later setting element changes that column until the next ColInfo; autoFit
	/// and pivot record which of those two elements appeared.
	/// </summary>
	private void ReadSheetRecords(XmlTextReader reader, SheetLayoutData cellData)
	{
		ColumnEntry entry = null;
		ElementBuilder builder = null;
		// Read moves past the section's start tag, so the loop sees its children and stops at the
		// section's own EndElement.
		reader.Read();
		bool autoFit = false;
		bool pivot = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions, so the
			// type checks below see an element or the end tag.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == "ColInfo")
				{
					string text = ReadAttributeValue(reader);
					if (text != null)
					{
						int index = ValueConverter2.ParseInt(text);
						// The index from ColInfo selects an entry already in cellData, and the
						// builder is switched to that entry.
						entry = cellData.GetEntries().GetAt(index);
						builder = entry.GetBuilder();
					}
				}
				else if (reader.LocalName == "Width")
				{
					string text2 = ReadAttributeValue(reader);
					if (text2 != null)
					{
						builder.SetWidth(ValueConverter2.ParseDouble(text2));
					}
					else
					{
						// Width with no value uses the boolean SetWidth overload instead of a
						// numeric width.
						builder.SetWidth(true);
					}
				}
				else if (reader.LocalName == "AutoFit")
				{
					autoFit = true;
					builder.SetProperty(true);
					string attribute = reader.GetAttribute("Value");
					if (attribute != null)
					{
						builder.SetProperty(attribute);
					}
					string attribute2 = reader.GetAttribute("Value");
					if (attribute2 != null)
					{
						// A value of "1" gives false, and any other value gives true.
						builder.SetShowNumber(attribute2 != "1");
					}
					reader.Skip();
				}
				else if (reader.LocalName == "Visible")
				{
					string text3 = ReadAttributeValue(reader);
					if (text3 != null && builder != null)
					{
						// The value is inverted: "1" calls SetVisible(false), and "0" calls
						// SetVisible(true).
						builder.SetVisible(text3 != "1");
					}
				}
				else if (reader.LocalName == "Collapsed")
				{
					string text4 = ReadAttributeValue(reader);
					if (text4 != null && builder != null)
					{
						// Any value other than "0" counts as true, so "1" and "yes" both collapse
						// the column.
						builder.SetCollapsed(text4 != "0");
					}
				}
				else if (reader.LocalName == "Outlined")
				{
					string text5 = ReadAttributeValue(reader);
					if (text5 != null && builder != null)
					{
						builder.SetOutlined(text5 != "0");
					}
				}
				else if (reader.LocalName == "AutoClasify")
				{
					string text6 = ReadAttributeValue(reader);
					if (text6 != null && builder != null)
					{
						builder.SetAutoClassify(text6 != "0");
					}
				}
				else if (reader.LocalName == "Hidden")
				{
					string text7 = ReadAttributeValue(reader);
					if (text7 != null && builder != null)
					{
						builder.SetHidden(text7 != "0");
					}
				}
				else if (reader.LocalName == "Print")
				{
					string text8 = ReadAttributeValue(reader);
					if (text8 != null && builder != null)
					{
						builder.SetPrint(text8 != "0");
					}
				}
				else if (reader.LocalName == "LineColor")
				{
					// Whitespace nodes are reported while the color is read. Significant is then
					// set for the rest of the section, whatever the mode was before.
					reader.WhitespaceHandling = WhitespaceHandling.All;
					string text9 = ReadAttributeValue(reader);
					if (text9 != null && builder != null)
					{
						builder.SetLineColor(ValueConverter2.ParseColor(text9));
					}
					reader.WhitespaceHandling = WhitespaceHandling.Significant;
				}
				else if (reader.LocalName == "PivotColInfo")
				{
					// Remembered so that the step after the loop can apply the property that
					// AutoFit would have set.
					pivot = true;
					ParsedValue item = ReadItem(reader);
					if (builder != null)
					{
						item.ApplyTo(builder, stringTable);
					}
				}
				else if (reader.LocalName == "ColMargin")
				{
					ParsedValue pair = ReadItemPair(reader);
					if (pair != null && builder != null)
					{
						pair.ApplyTo(builder, stringTable);
					}
				}
				else if (reader.LocalName == "OutlineIndex")
				{
					string text12 = ReadAttributeValue(reader);
					if (text12 != null)
					{
						builder.SetProperty(ValueConverter2.ParseLevel(text12));
					}
				}
				else if (reader.LocalName == "ExtendFormat" && !reader.IsEmptyElement)
				{
					ReadElement(reader, builder.GetFormat());
				}
				else if (reader.LocalName == "CondFmtList" && cellData != null)
				{
					PageLayoutWriter writer = ReadElementData(reader);
					if (writer != null)
					{
						// The writer gets the workbook and the current column's builder, and
						// applies the conditional-format data to that column.
						writer.WriteIntervalLayout(workbook, builder);
					}
				}
				else
				{
					// Skip consumes the whole unknown element with its children, which keeps the
					// loop on sibling elements.
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the section's closing tag, so the caller resumes after it.
		reader.ReadEndElement();
		// A section without any ColInfo leaves builder null and is reported as invalid. The return
		// keeps the last step away from a null builder.
		if (builder == null)
		{
			ThrowInvalidValue("ColInfos");
			return;
		}
		// For example, a section with PivotColInfo but no AutoFit still gets SetProperty(true)
		// here. When AutoFit is present, it already did this inside the loop.
		if (!autoFit && pivot)
		{
			builder.SetProperty(true);
		}
	}

	private void ReadFormatSection(XmlTextReader reader, SheetLayoutData cellData)
	{
		// The entry starts at index 0. Its real index is assigned only after all children are
		// read, because the index element may come anywhere in the section.
		ColumnEntry entry = new ColumnEntry(cellData, 0);
		string text = null;
		reader.Read();
		bool flag = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					text = ReadAttributeValue(reader);
				}
				else if (reader.LocalName == "Width")
				{
					string text2 = ReadAttributeValue(reader);
					if (text2 != null)
					{
						entry.SetWidth(ValueConverter2.ParseInt(text2));
					}
					// Set even when Width has no value, so the default width is not applied
					// afterwards.
					flag = true;
				}
				else if (reader.LocalName == "Visible")
				{
					string text3 = ReadAttributeValue(reader);
					BorderStyle4 style = entry.GetBorderStyle();
					style.SetVisible(text3 != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
				}
				else if (reader.LocalName == "ExtendFormat" && !reader.IsEmptyElement)
				{
					ReadElement(reader, entry.GetFormat());
				}
				else if (reader.LocalName == "ShowNumber" && !reader.IsEmptyElement)
				{
					// HasContent comes from ReadRecordBody: it is true only when the record's
					// table ends up with content.
					entry.SetHasContent(ReadRecordBody(reader, entry.GetRecord()));
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The index element is required, and it is parsed only after it is known to be present.
		if (text == null)
		{
			ThrowInvalidValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		int index = ValueConverter2.ParseInt(text);
		if (!flag)
		{
			// Columns without a Width element take the sheet's default width.
			entry.SetWidth(cellData.GetDefaultWidth());
		}
		entry.Index = index;
		cellData.GetEntries().Add(entry);
	}

	/// <summary>
	/// Fills one CellFormatRecord from its child elements. The return value reflects only the
	/// table, so a record that holds just BackColor or HAlignment returns false.
	/// </summary>
	private bool ReadRecordBody(XmlTextReader reader, CellFormatRecord record)
	{
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == "Table")
				{
					// An empty Table has no children to read, so it is skipped rather than passed
					// to ReadElement.
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						ReadElement(reader, record.GetTable());
					}
				}
				else if (reader.LocalName == "BackColor")
				{
					string text2 = ReadAttributeValue(reader);
					if (text2 != null)
					{
						record.SetValue(ValueConverter2.ParseInt(text2));
					}
				}
				else if (reader.LocalName == "HAlignment")
				{
					text = ReadAttributeValue(reader);
					if (text != null)
					{
						record.SetValue(ValueConverter2.ParseAlignment(text));
					}
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return record.GetTable().HasContent();
	}

	private void ReadTextBody(XmlTextReader reader, SheetLayoutData cellData)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Non-elements and empty elements are skipped first, so every branch below sees an
			// element with content.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if (reader.LocalName == "Breaks")
			{
				// ReadElementString returns the text and moves past the end tag.
				cellData.SetText(ValueConverter2.ConvertText(reader.ReadElementString()));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
			{
				// The inner section uses the same pattern: step inside, loop to its end tag, then
				// close it.
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
					{
						string text = reader.ReadElementString();
						// Any exception from testing or setting the text is ignored, and the loop
						// goes on with the next sibling.
						try
						{
							// The check runs on the upper-cased text, so it is case-insensitive.
							// When the marker is missing, a prefix is added; otherwise a fixed
							// value replaces the text.
							if (text.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) == -1)
							{
								cellData.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + text);
							}
							else
							{
								cellData.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
							}
						}
						catch (Exception)
						{
						}
					}
					else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) && !reader.IsEmptyElement)
					{
						ReadShape(reader, cellData);
					}
					else
					{
						reader.Skip();
					}
				}
				// Closes the inner section before the outer loop continues.
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
