/*
 * Reads nested XML elements from an XmlTextReader and applies what it finds to worksheet model
 * objects. Each method moves into the current element's children, compares each child's local name
 * against names from RecordTableEnumerator.b, and reads text or attributes or delegates to another
 * reader method; unknown children are skipped. ReadShape looks up an existing CellRenderer by
 * parsed index and edits its CellFormat3. ReadAxisEntry builds a new CellRenderer, calls
 * ReadNestedFlag to fill its NodeWriter, and adds the renderer to the worksheet at the end.
 * ReadRichTextRuns passes text to worksheet.arje.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

partial class WorksheetReader
{
	#region Methods
	/// <summary>
	/// Finds an existing renderer by index and writes the following child elements into that
	/// renderer's format object, so the index element should come before the others.
	/// </summary>
	void ReadShape(System.Xml.XmlTextReader tr, RowInfo worksheet)
	{
		int key = 14;
		CellRenderer current = null;
		CellFormat3 sheet = null;
		// Read moves from the start tag onto the first child; the loop then runs until the
		// parent's end tag.
		tr.Read();
		bool excluded = false;
		bool excluded2 = false;

		while (tr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			tr.MoveToContent();
			if (tr.NodeType != System.Xml.XmlNodeType.Element)
			{
				// Skipping text, whitespace and other non-element nodes keeps the loop moving
				// forward.
				tr.Skip();
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				String SheetName = this.ReadAttributeText(tr);
				if (SheetName != null)
				{
					// The index is resolved through worksheet.arin().ilr, and the format taken
					// from it becomes the target of every later branch.
					int iindex = ValueConverter.ParseInteger(SheetName);
					current = worksheet.arin().ilr(iindex);
					sheet = current.ysf();
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				String sRtl = this.ReadAttributeText(tr);
				// An element with no text still counts as true.
				if (sRtl != null)
					sheet.IsDirty(ValueConverter.akpi(sRtl));
				else
					sheet.IsDirty(true);
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				// Records that this element was seen, for the change-flag check after the loop.
				excluded = true;
				sheet.SetChangeFlag(true);
				string tabSelected = tr.GetAttribute(RecordTableEnumerator.b("", key));
				if (tabSelected != null)
				{
					sheet.SetCachedDisplayText(tabSelected);
				}
				tabSelected = tr.GetAttribute(RecordTableEnumerator.b("", key));
				if (tabSelected != null)
				{
					sheet.SetAutoSized(tabSelected != RecordTableEnumerator.b("", key));
				}
				// Only attributes were read here, so Skip is needed to move past the element.
				tr.Skip();
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string hide = this.ReadAttributeText(tr);
				if (hide != null && sheet != null)
				{
					// The flag is true for any text other than the one name string; for example,
					// any other text gives IsHidden(true).
					sheet.IsHidden(hide != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string zoom = this.ReadAttributeText(tr);
				if (zoom != null && sheet != null)
				{
					sheet.ApplyBold(zoom != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string readOnlyPropoty = this.ReadAttributeText(tr);
				if (readOnlyPropoty != null && sheet != null)
				{
					sheet.ApplyStrikethrough(readOnlyPropoty != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string showGridLine = this.ReadAttributeText(tr);
				if (showGridLine != null && sheet != null)
				{
					sheet.IsShrinkToFit(showGridLine != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string fliplefttoright = this.ReadAttributeText(tr);
				if (fliplefttoright != null && sheet != null)
				{
					sheet.IsLocked(fliplefttoright != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string fitToPage = this.ReadAttributeText(tr);
				if (fitToPage != null && sheet != null)
				{
					sheet.ApplyItalic(fitToPage != RecordTableEnumerator.b("", key));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				// Whitespace reporting is switched to All only while this element's text is read,
				// then set back to Significant so later reads are not affected.
				tr.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
				String headerfooterDefaultMargin = this.ReadAttributeText(tr);
				if (headerfooterDefaultMargin != null && sheet != null)
				{
					sheet.ImportText(ValueConverter.akns(headerfooterDefaultMargin));
				}
				tr.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				excluded2 = true;
				CellData vspage1 = this.ReadDefaultFormat(tr);
				if (sheet != null)
					vspage1.amtd(sheet, styleTable);
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				CellData vpage = this.ReadKeyValuePair(tr);
				if (vpage != null && sheet != null)
					vpage.amtd(sheet, styleTable);
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				string tab = this.ReadAttributeText(tr);
				if (tab != null)
				{
					sheet.SetHorizontalAlignment(ValueConverter.aknn(tab));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
			{
				// Empty elements fail this test, go on to the remaining tests and are skipped if
				// none matches.
				this.ReadContent(tr, sheet.pnf());
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key) && worksheet != null)
			{
				CellValueHolder vspage = this.ReadCellStyle(tr);
				if (vspage != null)
				{
					vspage.aese(context, sheet);
				}
			}
			else
			{
				tr.Skip();
			}
		}

		tr.ReadEndElement();

		// If no index element resolved a format, ThrowInvalid is called.
		if (sheet == null)
		{
			this.ThrowInvalid(RecordTableEnumerator.b("", key));
			return;
		}

		// The change flag ends up true if either element appeared, because the earlier branch also
		// sets it.
		if (!excluded && excluded2)
		{
			sheet.SetChangeFlag(true);
		}
	}

	/// <summary>
	/// Builds a new renderer from the child elements and adds it to the worksheet's collection once
	/// the whole element has been read.
	/// </summary>
	void ReadAxisEntry(System.Xml.XmlTextReader tr, RowInfo worksheet)
	{
		int key = 8;
		CellRenderer current = new CellRenderer(worksheet, 0);
		String index = null;
		tr.Read();
		bool hasPosition = false;

		while (tr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			tr.MoveToContent();
			if (tr.NodeType != System.Xml.XmlNodeType.Element)
			{
				tr.Skip();
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				// The index is kept as text and parsed only after the loop, so its position among
				// the children does not matter.
				index = this.ReadAttributeText(tr);
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				String position = this.ReadAttributeText(tr);
				if (position != null)
				{
					current.yrp(ValueConverter.ParseInteger(position));
				}
				// Set even when the text is null, so the worksheet's default position is not
				// applied.
				hasPosition = true;
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				String state = this.ReadAttributeText(tr);
				FillRenderer fill = current.yru();
				// A null state differs from the compared string, so a missing value gives
				// mug(true).
				fill.mug(state != RecordTableEnumerator.b("", key));
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
			{
				this.ReadContent(tr, current.ysj());
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
			{
				current.yrn(this.ReadNestedFlag(tr, current.yrw()));
				if (current.yrw().adrf() == ValueKind5.Inherit)
				{
					// An Inherit kind read from the element is replaced with the kind from
					// worksheet.arkg().
					current.yrw().adrg(worksheet.arkg().adrf());
				}
			}
			else
			{
				tr.Skip();
			}
		}

		tr.ReadEndElement();

		if (index == null)
		{
			this.ThrowInvalid(RecordTableEnumerator.b("", key));
		}

		int iindex = ValueConverter.ParseInteger(index);
		if (!hasPosition)
		{
			// Without a position element, the renderer takes its position from worksheet.arll().
			current.yrp(worksheet.arll());
		}

		current.yrb = iindex;
		worksheet.arin().ilp(current);
	}

	/// <summary>
	/// Fills the writer from child elements and returns a flag computed from the content object
	/// filled by ReadContent; both value branches call adrg, with different parsers.
	/// </summary>
	bool ReadNestedFlag(System.Xml.XmlTextReader tr, NodeWriter writer)
	{
		int key = 19;
		String value;

		tr.Read();
		while (tr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			tr.MoveToContent();
			if (tr.NodeType != System.Xml.XmlNodeType.Element)
			{
				tr.Skip();
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				value = this.ReadAttributeText(tr);
				if (value != null)
				{
					writer.adrg(ValueConverter.aknt(value));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				value = this.ReadAttributeText(tr);
				if (value != null)
				{
					writer.adrg(ValueConverter.ParseInteger(value));
				}
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
			{
				this.ReadContent(tr, writer.adrp());
			}
			else
			{
				tr.Skip();
			}
		}

		tr.ReadEndElement();
		// The result comes from writer.adrp() after the loop, so it also reflects content the
		// writer held before this call.
		return writer.adrp().dzy();
	}

	void ReadRichTextRuns(System.Xml.XmlTextReader tr, RowInfo worksheet)
	{
		int key = 13;

		tr.Read();
		while (tr.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			tr.MoveToContent();
			// Empty elements are skipped together with non-element nodes, so each branch below
			// sees an element with content.
			if (tr.NodeType != System.Xml.XmlNodeType.Element || tr.IsEmptyElement)
			{
				tr.Skip();
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				// ReadElementString reads the text and also moves past the element's end tag.
				worksheet.arje(ValueConverter.UnescapeText(tr.ReadElementString()));
			}
			else if (tr.LocalName == RecordTableEnumerator.b("", key))
			{
				tr.Read();
				while (tr.NodeType != System.Xml.XmlNodeType.EndElement)
				{
					tr.MoveToContent();
					if (tr.NodeType != System.Xml.XmlNodeType.Element)
					{
						tr.Skip();
					}
					else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
					{
						String text = tr.ReadElementString();
						try
						{
							// ToUpper makes the search case-insensitive: a match sends a fixed
							// string to arje, otherwise a prefix is added to the text.
							if (text.ToUpper().IndexOf(RecordTableEnumerator.b("", key)) != -1)
							{
								worksheet.arje(RecordTableEnumerator.b("", key));
							}
							else
							{
								// Exceptions here are caught and ignored so one bad entry does not
								// stop reading; ReadElementString runs outside the try, so its
								// errors still propagate.
								worksheet.arje(RecordTableEnumerator.b("", key) + text);
							}
						}
						catch (Exception)
						{
						}
					}
					else if (tr.LocalName == RecordTableEnumerator.b("", key) && !tr.IsEmptyElement)
					{
						this.ReadContent(tr, worksheet);
					}
					else
					{
						tr.Skip();
					}
				}
				// Closes the inner element whose children the nested loop consumed.
				tr.ReadEndElement();
			}
			else
			{
				tr.Skip();
			}
		}

		tr.ReadEndElement();
	}
	#endregion
}
