/*
 * Serializes a worksheet's page setup and manual page breaks to XML through an XmlTextWriter.
 * WriteSheet is the entry point: it writes three elements built from the page-setup object, then
 * calls WritePageHeaderFooter and WriteSheetBody in that order, so the output follows that
 * sequence. Each method reads the page setup or breaks again from the shared worksheet field
 * rather than having them passed in. Many attributes are emitted only when a setting differs from
 * its default, so a default setup yields mostly empty elements.
 */
using System;
using System.Xml;
internal partial class SheetXmlWriter5
{
    /// <summary>
    /// Source of the page setup and the row and column break collections read by every writer
    /// method here.
    /// </summary>
    private Worksheet2 worksheet;
	/// <summary>
	/// Only its LastPartName is read; when it is non-null it becomes an extra attribute on the
	/// print-options element.
	/// </summary>
	private PackageWriter2 hyperlinks;
	/// <summary>
	/// Writes, in order, an element of boolean flags, an element of six margins, and an element of
	/// print options, then the header/footer and break sections.
	/// </summary>
	private void WriteSheet(XmlTextWriter writer)
	{
		int num = 4;
		CellFormat11 item = worksheet.GetPageSetup();
		writer.WriteStartElement($"{num}");
		// Each true flag adds one attribute; a false flag adds nothing, so with all four false the
		// element has no attributes.
		if (item.IsCenteredHorizontally())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		if (item.IsCenteredVertically())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		if (item.PrintsHeadings())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		if (item.PrintsGridlines())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		writer.WriteEndElement();
		writer.WriteStartElement($"{num}");
		// All six margins are written unconditionally, each formatted by CodeTranslator.Format, in
		// the order left, right, top, bottom, header, footer.
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetLeftMargin()));
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetRightMargin()));
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetTopMargin()));
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetBottomMargin()));
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetHeaderMargin()));
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetFooterMargin()));
		writer.WriteEndElement();
		writer.WriteStartElement($"{num}");
		if (item.IsBlackAndWhite())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		if (item.GetCommentsMode() != UnderlineKind.None)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetCommentsMode()));
		}
		if (item.IsDraft())
		{
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		if (item.GetErrorsMode() != BorderStyle3.Displayed)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetErrorsMode()));
		}
		// A fixed first page number needs two attributes: the number itself and a marker that it
		// is in use.
		if (!item.IsAutoFirstPageNumber())
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetFirstPageNumber()));
			writer.WriteAttributeString($"{num}", $"{num}");
		}
		// Fit-to values of 1 are treated as the default and omitted; a value of 2 would be written
		// as "2".
		if (item.GetFitToWidth() != 1)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetFitToWidth()));
		}
		if (item.GetFitToHeight() != 1)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetFitToHeight()));
		}
		// A resolution is written only when positive and not marked as default, and the same value
		// fills both attributes.
		if (item.GetPrintResolution() > 0 && !item.UsesDefaultResolution)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetPrintResolution()));
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetPrintResolution()));
		}
		// Orientation is the one print option written regardless of its value.
		writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetOrientation()));
		if (item.GetPageOrder() != 0)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.Format(item.GetPageOrder()));
		}
		if (item.GetPaperSize() != AlignmentKind.Default)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger((int)item.GetPaperSize()));
		}
		if (item.GetScale() != 100)
		{
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(item.GetScale()));
		}
		string text = hyperlinks.LastPartName;
		if (text != null)
		{
			writer.WriteAttributeString($"{num}", text);
		}
		writer.WriteEndElement();
		WritePageHeaderFooter(writer);
		WriteSheetBody(writer);
	}
	/// <summary>
	/// Builds six header/footer strings (first, even and odd pages, each a header and a footer) by
	/// joining three sections each, and writes the element only if at least one string is
	/// non-empty.
	/// </summary>
	private void WritePageHeaderFooter(XmlTextWriter writer)
	{
		int num = 15;
		CellFormat11 item = worksheet.GetPageSetup();
		string text = PrefixSectionText(item.GetFirstHeader(0), 0) + PrefixSectionText(item.GetFirstHeader(1), 1) + PrefixSectionText(item.GetFirstHeader(2), 2);
		string text2 = PrefixSectionText(item.GetFirstFooter(0), 0) + PrefixSectionText(item.GetFirstFooter(1), 1) + PrefixSectionText(item.GetFirstFooter(2), 2);
		string text3 = PrefixSectionText(item.GetEvenHeader(0), 0) + PrefixSectionText(item.GetEvenHeader(1), 1) + PrefixSectionText(item.GetEvenHeader(2), 2);
		string text4 = PrefixSectionText(item.GetEvenFooter(0), 0) + PrefixSectionText(item.GetEvenFooter(1), 1) + PrefixSectionText(item.GetEvenFooter(2), 2);
		string text5 = PrefixSectionText(item.GetOddHeader(0), 0) + PrefixSectionText(item.GetOddHeader(1), 1) + PrefixSectionText(item.GetOddHeader(2), 2);
		string text6 = PrefixSectionText(item.GetOddFooter(0), 0) + PrefixSectionText(item.GetOddFooter(1), 1) + PrefixSectionText(item.GetOddFooter(2), 2);
		if (text.Length > 0 || text2.Length > 0 || text3.Length > 0 || text4.Length > 0 || text5.Length > 0 || text6.Length > 0)
		{
			writer.WriteStartElement($"{num}");
			if (item.IsDifferentOddEven())
			{
				writer.WriteAttributeString($"{num}", $"{true}");
			}
			if (item.IsDifferentFirst())
			{
				writer.WriteAttributeString($"{num}", $"{true}");
			}
			// These two attributes are inverted: they appear when scaling or margin alignment is
			// turned off.
			if (!item.ScalesWithDocument())
			{
				writer.WriteAttributeString($"{num}", $"{true}");
			}
			if (!item.AlignsWithMargins())
			{
				writer.WriteAttributeString($"{num}", $"{true}");
			}
			// Children are written in the order odd header, odd footer, even header, even footer,
			// first header, first footer, not the order the strings were built.
			if (text5.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text5);
			}
			if (text6.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text6);
			}
			if (text3.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text3);
			}
			if (text4.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text4);
			}
			if (text.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text);
			}
			if (text2.Length > 0)
			{
				WriteTextElement(writer, $"{num}", text2);
			}
			writer.WriteEndElement();
		}
	}
	/// <summary>
	/// Caps text at 255 characters; null or shorter text is returned unchanged.
	/// </summary>
	private static string TruncateToLimit(string text)
	{
		if (text != null && text.Length > 255)
		{
			text = text.Substring(0, 255);
		}
		return text;
	}
	/// <summary>
	/// A null section becomes "", so the concatenations in WritePageHeaderFooter never meet null
	/// and empty sections add nothing.
	/// </summary>
	private string PrefixSectionText(string text, int section)
	{
		string result = text;
		if (text != null)
		{
			switch (section)
			{
			case 0:
				// The search runs on upper-cased text, so a lower-case marker also blocks the
				// prefix; "Page" in section 0 becomes "<WBR>Page".
				if (text.ToUpper().IndexOf("<WBR") == -1)
				{
					result = "<WBR>" + text;
				}
				break;
			case 1:
				if (text.ToUpper().IndexOf("<WBR") == -1)
				{
					result = "<WBR>" + text;
				}
				break;
			case 2:
				if (text.ToUpper().IndexOf("<WBR") == -1)
				{
					// Section 2 gets four spaces instead, so "Page" becomes "    Page"; section
					// numbers other than 0 to 2 pass through unchanged.
					result = "    " + text;
				}
				break;
			}
		}
		else
		{
			result = "";
		}
		return result;
	}
	private void WriteTextElement(XmlTextWriter writer, string name, string text)
	{
		writer.WriteStartElement(name);
		// The extra attribute depends on the text starting or ending with the exact "<WBR>"
		// prefix, which PrefixSectionText adds for sections 0 and 1.
		if (text.StartsWith("<WBR>") || text.EndsWith("<WBR>"))
		{
			writer.WriteAttributeString("<WBR>", null, "<WBR>");
		}
		writer.WriteString(text);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes row breaks, then column breaks, each as a container element with one child per
	/// non-null break; a missing or empty collection writes nothing.
	/// </summary>
	private void WriteSheetBody(XmlTextWriter writer)
	{
		int num = 18;
		if (worksheet.GetRowBreaks() != null && worksheet.GetRowBreaks().Count > 0)
		{
			writer.WriteStartElement($"{num}");
			int count = worksheet.GetRowBreaks().Count;
			// The count written here is the collection's Count, which includes any null entries
			// the loop below skips.
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(count));
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(count));
			int i = 0;
			for (; i < count; i++)
			{
				BoundedValue rowBreak = worksheet.GetRowBreaks().GetBreak(i);
				if (rowBreak != null)
				{
					writer.WriteStartElement($"{num}");
					writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(rowBreak.Minimum));
					// A zero middle value is omitted from the break element; the other two values
					// are always written.
					if (rowBreak.Current != 0)
					{
						writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(rowBreak.Current));
					}
					writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(rowBreak.Ceiling));
					writer.WriteAttributeString($"{num}", $"{num}");
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		if (worksheet.GetColumnBreaks() != null && worksheet.GetColumnBreaks().Count > 0)
		{
			writer.WriteStartElement($"{num}");
			int count2 = worksheet.GetColumnBreaks().Count;
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(count2));
			writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(count2));
			int j = 0;
			for (; j < count2; j++)
			{
				ColumnSpec columnBreak = worksheet.GetColumnBreaks().GetBreak(j);
				if (columnBreak != null)
				{
					writer.WriteStartElement($"{num}");
					writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(columnBreak.GetStart()));
					if (columnBreak.GetLowerBound() != 0)
					{
						writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(columnBreak.GetLowerBound()));
					}
					writer.WriteAttributeString($"{num}", CodeTranslator.FormatInteger(columnBreak.GetUpperBound()));
					writer.WriteAttributeString($"{num}", $"{num}");
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}
}
