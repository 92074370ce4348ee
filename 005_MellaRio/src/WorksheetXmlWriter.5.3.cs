/*
 * Writes a worksheet's view settings, selection and row attributes as XML through a
 * caller-supplied XmlTextWriter, reading from the shared sheet, workbook and StringTable fields.
 * Each method writes a self-contained element group except WriteRowAttributes, which only adds
 * attributes to an element the caller already has open. Optional settings are written only when
 * they differ from the values the code compares them against, so defaults produce no attribute.
 */
using System;
using System.Collections;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Writes one element holding one attribute: a fixed value when the selection has no valid end,
	/// otherwise a range from the active cell to the selection's last cell.
	/// </summary>
	private void WritePane(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement("");
		// A negative last column or last row is treated as having no usable selection, so the
		// range text below is never built from negative indices.
		if (this.sheet.GetSelection().GetLastColumn((short)0) < 0 || this.sheet.GetSelection().GetLastRow(0) < 0)
		{
			writer.WriteAttributeString("", "");
		}
		else
		{
			// Rows are zero-based, so 1 is added to each; for example, an active row of 4 is
			// written as 5.
			string range = string.Concat(new object[]
			{
				DateConverter.ColumnToName(this.sheet.GetSelection().ActiveColumn()),
				this.sheet.GetSelection().ActiveRow() + 1,
				"",
				DateConverter.ColumnToName(this.sheet.GetSelection().GetLastColumn((short)0)),
				this.sheet.GetSelection().GetLastRow(0) + 1
			});
			writer.WriteAttributeString("", range);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens two nested elements, adds the view flags and settings, then writes an optional header
	/// child and one child per entry before closing both.
	/// </summary>
	private void WriteCellRecords(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement("");
		writer.WriteStartElement("");
		if (this.workbook.GetViewOptions().IsHidden())
		{
			writer.WriteAttributeString("", "");
		}
		if (this.sheet.IsSelected())
		{
			writer.WriteAttributeString("", "");
		}
		if (!this.sheet.ShowGridLines())
		{
			writer.WriteAttributeString("", "");
		}
		if (!this.sheet.ShowHeaders())
		{
			writer.WriteAttributeString("", "");
		}
		if (!this.sheet.ShowZeros())
		{
			writer.WriteAttributeString("", "");
		}
		if (this.sheet.IsRightToLeft())
		{
			writer.WriteAttributeString("", "");
		}
		if (this.sheet.ShowFormulas())
		{
			writer.WriteAttributeString("", "");
		}
		if (!this.sheet.ShowOutline())
		{
			writer.WriteAttributeString("", "");
		}
		int colorIndex = this.sheet.GetGridColorIndex();
		// Colour indexes of 64 and above skip both grid-colour attributes, here and in the
		// matching check further down.
		if (colorIndex < 64)
		{
			writer.WriteAttributeString("", "");
		}
		// The view type attribute is omitted when FormatValue returns null.
		string viewType = ValueConverter2.FormatValue(this.sheet.GetViewType());
		if (viewType != null)
		{
			writer.WriteAttributeString("", viewType);
		}
		// The ruler flag is only considered in page-layout view.
		if (this.sheet.GetViewType() == SheetViewType.PageLayout && !this.sheet.ShowRuler())
		{
			writer.WriteAttributeString("", "");
		}
		if (this.sheet.GetZoom() != 100)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatInteger(this.sheet.GetZoom()));
		}
		// Each of the three zoom scales has its own default: 100, 60 and 100.
		if (this.sheet.GetZoomScales()[0] != 100)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatInteger(this.sheet.GetZoomScales()[0]));
		}
		if (this.sheet.GetZoomScales()[1] != 60)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatInteger(this.sheet.GetZoomScales()[1]));
		}
		if (this.sheet.GetZoomScales()[2] != 100)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatInteger(this.sheet.GetZoomScales()[2]));
		}
		if (colorIndex < 64)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatInteger(colorIndex));
		}
		writer.WriteAttributeString("", "");
		// The column name is followed by a 1-based row, so a top-left row of 0 is written as 1.
		string topLeftCell = DateConverter.ColumnToName(this.sheet.GetTopLeftColumn()) + ValueConverter2.FormatInteger(this.sheet.GetTopLeftRow() + 1);
		writer.WriteAttributeString("", topLeftCell);
		RowBlock block = RowBlock.Create(this.sheet);
		if (block.Header != null)
		{
			CellValue2 header = block.Header;
			writer.WriteStartElement("");
			// Zero offsets are left out.
			if (header.Left != 0d)
			{
				writer.WriteAttributeString("", ValueConverter2.FormatValue(header.Left));
			}
			if (header.Top != 0d)
			{
				writer.WriteAttributeString("", ValueConverter2.FormatValue(header.Top));
			}
			if (header.Label != null)
			{
				writer.WriteAttributeString("", header.Label);
			}
			if (header.Tag != null)
			{
				writer.WriteAttributeString("", header.Tag);
			}
			// Unlike the other header attributes, the value is always written.
			writer.WriteAttributeString("", header.Value);
			writer.WriteEndElement();
		}
		ArrayList entries = block.Entries;
		for (int i = 0; i < entries.Count; i++)
		{
			// Every entry must be a CellEntry6, or the cast throws InvalidCastException.
			CellEntry6 entry = (CellEntry6)entries[i];
			writer.WriteStartElement("");
			if (entry.Name != null)
			{
				writer.WriteAttributeString("", entry.Name);
			}
			if (entry.Reference != null)
			{
				writer.WriteAttributeString("", entry.Reference);
			}
			if (entry.Index != 0)
			{
				writer.WriteAttributeString("", ValueConverter2.FormatInteger(entry.Index));
			}
			// An empty comment is skipped just like a null one.
			if (entry.Comment != null && entry.Comment.Length > 0)
			{
				writer.WriteAttributeString("", entry.Comment);
			}
			writer.WriteEndElement();
		}
		// Closes the two elements opened at the start of the method, inner one first.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when there are no ranges; otherwise writes the range count, then one child
	/// per range formatted by FormatRange.
	/// </summary>
	private void WriteIndexList(System.Xml.XmlTextWriter writer)
	{
		if (this.sheet.GetSelection().GetRanges().Count == 0)
		{
			return;
		}
		writer.WriteStartElement("");
		CellRangeList ranges = this.sheet.GetSelection().GetRanges();
		writer.WriteAttributeString("", ValueConverter2.FormatInteger(ranges.Count));
		for (int index = 0; index < ranges.Count; index++)
		{
			CellRange range = ranges.GetRange(index);
			writer.WriteStartElement("");
			writer.WriteAttributeString("", ValueConverter2.FormatRange(range));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Adds attributes to the row element the caller has open and does not close it.
	/// </summary>
	private void WriteRowAttributes(RowRecord row, int styleIndex, int firstColumn, int lastColumn, System.Xml.XmlTextWriter writer)
	{
		// A column span is written only when it covers more than one column, with both bounds
		// converted to 1-based.
		if (lastColumn > firstColumn)
		{
			writer.WriteAttributeString("", string.Concat((object)(firstColumn + 1), (object)"", (object)(lastColumn + 1)));
		}
		// The style is written only for a non-negative index that has a name in StyleNames; the
		// lookup key is the boxed int.
		if (styleIndex > -1 && this.StringTable.StyleNames.Contains((object)styleIndex))
		{
			string styleName = (string)this.StringTable.StyleNames[(object)styleIndex];
			writer.WriteAttributeString("", styleName);
			writer.WriteAttributeString("", "");
		}
		double height = row.GetHeight();
		// Height is always written, even when it is the default height.
		writer.WriteAttributeString("", ValueConverter2.FormatValue(height));
		if (!row.HasDefaultHeight())
		{
			writer.WriteAttributeString("", "");
		}
		if (row.IsHidden())
		{
			writer.WriteAttributeString("", "");
		}
		if (row.GetOutlineLevel() != 0)
		{
			writer.WriteAttributeString("", ValueConverter2.FormatValue(row.GetOutlineLevel()));
		}
		if (row.IsCollapsed())
		{
			writer.WriteAttributeString("", "");
		}
	}
}
