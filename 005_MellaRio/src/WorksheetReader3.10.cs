/*
 * Reads worksheet XML with an XmlTextReader: each method starts on a parent start element, steps
 * into its children, dispatches on each child's local name, skips anything unknown or non-element,
 * and finishes by consuming the parent's end tag. ReadStyleRecord looks up an existing CellRecord7
 * by the index in sheetView and writes the other children's values into that record's
 * BorderOptions. ReadChildRecords builds a new CellRecord7, fills it, and only adds it to the
 * record's collection once the required view value is known. ReadSpanElement fills an
 * AttributeBuilder and calls itself for nested pivotSelection elements.
 */
using System;
using System.Xml;

internal partial class WorksheetReader3
{
	private void ReadStyleRecord(XmlTextReader reader, CellRecord3 record)
	{
		string paneText;
		string sheetIndexText;
		string attributeValue;
		string formatText;
		string propertyText;
		string marginText;
		string columnText;
		string printText;
		string protectionText;
		string patternText;
		RichTextSerializer styleSet;
		RichTextSerializer customData;
		string labelText;
		AnchorData anchorData;
		CellRecord7 cellRecord = null;
		BorderOptions borderOptions = null;
		bool flag = false;
		bool flag2 = false;
		// Moves from the parent start tag to its first child; every branch below must leave the
		// reader past the element it handled, or the loop would see the same node again.
		reader.Read();
		while (true)
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				reader.ReadEndElement();
				// The loop exits only through this end-tag check, and finishing without a resolved
				// sheetView is reported as a parse error.
				if (borderOptions == null)
				{
					this.ThrowParseError("sheetView");
					return;
				}
				break;
			}
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// The pane, selection, tabSelected and pivotSelection branches use borderOptions
			// without a null check, so they depend on sheetView appearing before them.
			if (reader.LocalName == "sheetView")
			{
				sheetIndexText = this.ReadValueOrElement(reader);
				if (sheetIndexText != null)
				{
					int num = CodeTranslator.anin(sheetIndexText);
					cellRecord = record.aujm().khh(num);
					borderOptions = cellRecord.abes();
				}
			}
			else if (reader.LocalName == "pane")
			{
				paneText = this.ReadValueOrElement(reader);
				if (paneText != null)
				{
					borderOptions.aebk(CodeTranslator.ankq(paneText));
				}
				else
				{
					borderOptions.aebk(true);
				}
			}
			else if (reader.LocalName == "selection")
			{
				// Records that selection was seen, so that the extLst fallback after the loop does
				// not repeat this call.
				flag = true;
				borderOptions.aebp(true);
				attributeValue = reader.GetAttribute("showZeros");
				if (attributeValue != null)
				{
					borderOptions.aebt(attributeValue);
				}
				attributeValue = reader.GetAttribute("");
				if (attributeValue != null)
				{
					borderOptions.aech((attributeValue == "" ? 0 : 1) != 0);
				}
				reader.Skip();
			}
			else if (reader.LocalName == "sheetFormatPr")
			{
				formatText = this.ReadValueOrElement(reader);
				if (formatText != null && borderOptions != null)
				{
					// The value passed is true whenever the text is not exactly "true": "true"
					// gives false, while "false" or "1" gives true. The branches below use the
					// same mapping.
					borderOptions.aebt((formatText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "sheetPr")
			{
				propertyText = this.ReadValueOrElement(reader);
				if (propertyText != null && borderOptions != null)
				{
					borderOptions.aecg((propertyText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "pageMargins")
			{
				marginText = this.ReadValueOrElement(reader);
				if (marginText != null && borderOptions != null)
				{
					borderOptions.aecm((marginText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "cols")
			{
				columnText = this.ReadValueOrElement(reader);
				if (columnText != null && borderOptions != null)
				{
					borderOptions.aeca((columnText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "printOptions")
			{
				printText = this.ReadValueOrElement(reader);
				if (printText != null && borderOptions != null)
				{
					borderOptions.aebz((printText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "protection")
			{
				protectionText = this.ReadValueOrElement(reader);
				if (protectionText != null && borderOptions != null)
				{
					borderOptions.aeci((protectionText == "true" ? 0 : 1) != 0);
				}
			}
			else if (reader.LocalName == "selection")
			{
				reader.WhitespaceHandling = WhitespaceHandling.All;
				patternText = this.ReadValueOrElement(reader);
				if (patternText != null && borderOptions != null)
				{
					borderOptions.aebn(CodeTranslator.ParsePatternKind(patternText));
				}
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
			}
			else if (reader.LocalName == "extLst")
			{
				// Records that extLst was seen; it is checked together with flag after the loop.
				flag2 = true;
				styleSet = this.ReadStyleSet(reader);
				if (borderOptions != null)
				{
					styleSet.WriteCell(borderOptions, this.asej);
				}
			}
			else if (reader.LocalName == "sheetViewCustomData")
			{
				customData = this.ReadColorScheme(reader);
				if (customData != null && borderOptions != null)
				{
					customData.WriteCell(borderOptions, this.asej);
				}
			}
			else if (reader.LocalName == "tabSelected")
			{
				labelText = this.ReadValueOrElement(reader);
				if (labelText != null)
				{
					borderOptions.aebm(CodeTranslator.ParseLabelKind(labelText));
				}
			}
			else if (reader.LocalName == "pivotSelection" && !reader.IsEmptyElement)
			{
				// The empty-element guard matters because ReadSpanElement reads children until an
				// end tag, which a self-closing element does not have.
				this.ReadSpanElement(reader, borderOptions.rmd());
			}
			else if (reader.LocalName == "conditionalFormatting" && record != null)
			{
				anchorData = this.ReadOptionalBorder(reader);
				if (anchorData != null)
				{
					anchorData.ahjx(this.asek, borderOptions);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// When extLst was present but selection was not, the same aebp(true) call the selection
		// branch makes is applied here. If both were present, it has already been made.
		if (!flag && flag2)
		{
			borderOptions.aebp(true);
		}
	}

	private void ReadChildRecords(XmlTextReader reader, CellRecord3 record)
	{
		string text;
		string flag;
		// A fresh record is built per call and is only added to the collection at the end, after
		// its sheet number is known.
		CellRecord7 cellRecord = new CellRecord7(record, 0);
		// Holds the view text until the loop ends, because the sheet number is parsed only after
		// all children are read.
		string text2 = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "view")
			{
				text2 = this.ReadValueOrElement(reader);
			}
			else if (reader.LocalName == "zoomToFit")
			{
				text = this.ReadValueOrElement(reader);
				if (text != null)
				{
					cellRecord.abdz(CodeTranslator.anin(text));
				}
				// ases is a field, not a local; when it is false after the loop, the value comes
				// from record.aumh() instead.
				ases = true;
			}
			else if (reader.LocalName == "center")
			{
				flag = this.ReadValueOrElement(reader);
				AttrList attrList = cellRecord.abeg();
				int segment = 0;
				// A value of "true" yields orp(false); any other value, including null, yields
				// orp(true).
				if (flag == "true")
				{
					segment = 0;
				}
				else
				{
					segment = 1;
				}
				attrList.orp(segment != 0);
			}
			else if (reader.LocalName == "selectedSheets" && !reader.IsEmptyElement)
			{
				this.ReadSpanElement(reader, cellRecord.abev());
			}
			else if (reader.LocalName == "shadow" && !reader.IsEmptyElement)
			{
				// The bool returned from the nested span read is passed to abdz. An Inherit kind
				// is then replaced with the kind taken from the parent record's aulc().
				cellRecord.abdz(this.ReadSpanElement(reader, cellRecord.abei()));
				if (cellRecord.abei().agja() == CellFormatKind.Inherit)
				{
					cellRecord.abei().agjb(record.aulc().agja());
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// view is mandatory; without it there is no sheet number for the new record.
		if (text2 == null)
		{
			this.ThrowParseError("sheetNumber");
		}
		int num = CodeTranslator.anin(text2);
		if (!ases)
		{
			cellRecord.abdz(record.aumh());
		}
		// The number is set only after parsing, immediately before the record is handed to the
		// collection through khg.
		cellRecord.abdn = num;
		record.aujm().khg(cellRecord);
	}

	/// <summary>
	/// Returns the fmu() result of the builder's nested agjl() builder, which is also the one that
	/// nested pivotSelection children fill recursively.
	/// </summary>
	private bool ReadSpanElement(XmlTextReader reader, AttributeBuilder builder)
	{
		string kindText;
		string text;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "pivotAreas")
			{
				kindText = this.ReadValueOrElement(reader);
				if (kindText != null)
				{
					// pivotAreas supplies the kind and pivotArea supplies an integer. Each is
					// applied only when a value is present.
					builder.agjb(CodeTranslator.ResolveKind(kindText));
				}
			}
			else if (reader.LocalName == "pivotArea")
			{
				text = this.ReadValueOrElement(reader);
				if (text != null)
				{
					builder.agjc(CodeTranslator.anin(text));
				}
			}
			else if (reader.LocalName == "pivotSelection" && !reader.IsEmptyElement)
			{
				this.ReadSpanElement(reader, builder.agjl());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return builder.agjl().fmu();
	}

	private void ReadValueElement(XmlTextReader reader, CellRecord3 record)
	{
		string value;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Empty elements are skipped here as well, so ReadElementString below is only called
			// on elements that have content.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "sheet")
			{
				record.auka(CodeTranslator.anhb(reader.ReadElementString()));
			}
			else if (reader.LocalName == "activeTab")
			{
				// activeTab has its own inner loop over its children, which ends when it reaches
				// the activeTab end tag.
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "" && !reader.IsEmptyElement)
					{
						// The element text is read before the try block, so the element is
						// consumed even if the code inside the try throws and the exception is
						// discarded.
						value = reader.ReadElementString();
						try
						{
							if (value.ToUpper().IndexOf("") != -1)
							{
								record.auka("");
							}
							else
							{
								record.auka("" + value);
							}
						}
						catch (Exception)
						{
						}
					}
					else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "" && !reader.IsEmptyElement)
					{
						this.ReadNodeText(reader, record);
					}
					else
					{
						reader.Skip();
					}
				}
				// Consumes the activeTab end tag that ended the inner loop, so the outer loop
				// continues with the next sibling.
				reader.ReadEndElement();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the parent's end tag so the caller resumes after this element.
		reader.ReadEndElement();
	}
}
