/*
 * Writes parts of a worksheet as XML through an XmlTextWriter. Columns are written as ranges:
 * adjacent columns with the same format become one element, and gaps after a customized default
 * column are filled with copies of that default. Widths are converted to pixels and then divided
 * by the workbook's maximum digit width. Number-format entries and row cell groups are also
 * written; rows with shared text go inside "sst" elements, other rows inside "si" elements.
 * CountCells seeds the pendingCellCount field before a pass, and each written cell takes the
 * current value and then decrements it.
 */
using System;
using System.Xml;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Nothing is written when there are no column blocks and no customized default column.
	/// Example: blocks at zero-based indices 2, 3 and 4 with the same format, then 7, give one
	/// element with min 3 and max 5. If the default starts at or below 5, a default element with
	/// min 6 and max 7 follows, then the element for column 7.
	/// </summary>
	private void WriteRows(XmlTextWriter writer)
	{
		string elem = "col";
		BlockList blocks = this.sheet.GetColumnInfo().GetBlocks();
		if (blocks.Count == 0 && (blocks.DefaultColumn == null || !blocks.DefaultColumn.IsCustomized()))
		{
			return;
		}
		writer.WriteStartElement(elem);
		CellContext defaultColumn = blocks.DefaultColumn;
		int defaultStart = 16383;
		if (defaultColumn != null)
		{
			if (defaultColumn.IsCustomized())
			{
				// The default is copied, so the later SetIndex calls change the copy and not the
				// default held by the block list.
				CellContext copy = new CellContext(defaultColumn.GetIndex(), this.sheet, blocks.GetOwner(), defaultColumn);
				defaultColumn = copy;
				defaultStart = copy.GetIndex();
			}
			else
			{
				defaultColumn = null;
			}
		}
		int nextIndex = 0;
		int position = 0;
		while (position < blocks.Count)
		{
			CellContext column = blocks.GetAt(position);
			// A default element is written before this column only if there is a gap since the
			// last written column and this column lies past the default's start.
			if (column.GetIndex() - nextIndex != 0 && defaultColumn != null && column.GetIndex() > defaultStart)
			{
				if (nextIndex < defaultStart)
				{
					nextIndex = defaultStart;
				}
				defaultColumn.SetIndex(nextIndex);
				// The extra count fills exactly up to the column before this one: nextIndex 5 and
				// column 7 give 7 - 5 - 1 = 1, covering zero-based 5 and 6.
				this.WriteCell(writer, defaultColumn, column.GetIndex() - nextIndex - 1);
			}
			column.GetStyleIndex();
			int count = 0;
			position++;
			while (position < blocks.Count)
			{
				CellContext following = blocks.GetAt(position);
				// The run stops at the first index gap or format change; stepping position back
				// lets the outer increment land on that block.
				if (following.GetIndex() != column.GetIndex() + count + 1 || !column.HasSameFormat(following))
				{
					position--;
					break;
				}
				count++;
				position++;
			}
			this.WriteCell(writer, column, count);
			// nextIndex is the first zero-based index after the run just written.
			nextIndex = column.GetIndex() + count + 1;
			position++;
		}
		if (defaultColumn != null && nextIndex <= 16383)
		{
			if (nextIndex < defaultStart)
			{
				nextIndex = defaultStart;
			}
			defaultColumn.SetIndex(nextIndex);
			// The trailing default always reaches the last column: max = nextIndex + 1 + (16383 -
			// nextIndex) = 16384.
			this.WriteCell(writer, defaultColumn, 16383 - nextIndex);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// extraCount is the number of columns beyond the first in the range, so min is the one-based
	/// index and max is min plus extraCount.
	/// </summary>
	private void WriteCell(XmlTextWriter writer, CellContext column, int extraCount)
	{
		string elem = "col";
		string elem2 = "min";
		string elem3 = "max";
		string elem4 = "width";
		string elem5 = "bestFit";
		string elem6 = "style";
		string elem7 = "customWidth";
		string elem8 = "hidden";
		string elem9 = "collapsed";
		string elem10 = "outlineLevel";
		writer.WriteStartElement(elem);
		writer.WriteAttributeString(elem2, ValueConverter2.ToText(column.GetIndex() + 1));
		string styleName = null;
		int styleIndex = column.GetStyleIndex();
		// Style indices 15, 4095 and 0, and any index missing from StyleNames, produce no style
		// attribute.
		if (styleIndex != 15 && styleIndex != 4095 && styleIndex != 0 && this.StringTable.StyleNames.ContainsKey(styleIndex))
		{
			styleName = (string)this.StringTable.StyleNames[styleIndex];
		}
		int lastIndex = column.GetIndex() + 1 + extraCount;
		writer.WriteAttributeString(elem3, ValueConverter2.ToText(lastIndex));
		// Example: 63 pixels with a maximum digit width of 7 gives a width attribute of 9.
		double value = (double)this.GetBlockWidth(column) / (double)this.workbook.GetContext().GetMaxDigitWidth();
		writer.WriteAttributeString(elem4, ValueConverter2.ToXmlString(value));
		if (styleName != null)
		{
			writer.WriteAttributeString(elem6, styleName);
		}
		// Hidden is written only for columns that are not best-fit. customWidth is written on
		// every column element.
		if (column.IsBestFit())
		{
			writer.WriteAttributeString(elem5, "1");
		}
		else if (column.IsHidden())
		{
			writer.WriteAttributeString(elem8, "1");
		}
		writer.WriteAttributeString(elem7, "1");
		if (column.GetOutlineLevel() != 0)
		{
			writer.WriteAttributeString(elem10, ValueConverter2.ToXmlString(column.GetOutlineLevel()));
		}
		if (column.IsCollapsed())
		{
			writer.WriteAttributeString(elem9, "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Padding is maxDigitWidth * ratio / 256, rounded half up. Example: width 7 and ratio 128 give
	/// padding 4. A stored width of 8.43 gives 59 + 4 = 63 pixels. A width of 0.5 or less scales
	/// the padded digit: 0.5 * 11 + 0.5 truncates to 6.
	/// </summary>
	private int GetBlockWidth(CellContext column)
	{
		WorkbookContext4 context = this.workbook.GetContext();
		double width = column.GetWidth();
		if (!(width > 1.0))
		{
			return (int)(width * (double)(context.GetMaxDigitWidth() + (int)((double)context.GetMaxDigitWidth() * context.GetPaddingRatio() / 256.0 + 0.5)) + 0.5);
		}
		int widthPixels = (int)(width * (double)context.GetMaxDigitWidth() + 0.5);
		int padding = (int)((double)context.GetMaxDigitWidth() * context.GetPaddingRatio() / 256.0 + 0.5);
		return widthPixels + padding;
	}

	private void WriteColumns(XmlTextWriter writer)
	{
		string elem = "numFmt";
		if (this.options.Items != null && this.options.Items.Count != 0)
		{
			writer.WriteStartElement(elem);
			for (int i = 0; i < this.options.Items.Count; i++)
			{
				CellEntry numberFormat = (CellEntry)this.options.Items[i];
				writer.WriteStartElement(elem);
				writer.WriteAttributeString(elem, ValueConverter2.ToNumberText(numberFormat.Format.GetId()));
				if (numberFormat.ExtraText != null && numberFormat.ExtraText.Length > 0)
				{
					writer.WriteAttributeString(elem, null, numberFormat.ExtraText);
				}
				if (numberFormat.Kind == 2)
				{
					writer.WriteAttributeString(elem, numberFormat.Format.GetSource());
				}
				if (numberFormat.Format.GetName() != null && numberFormat.Format.GetName().Length > 0)
				{
					writer.WriteAttributeString(elem, numberFormat.Format.GetName());
				}
				string code = numberFormat.Format.GetCode();
				if (code != null && code.Length > 0)
				{
					writer.WriteAttributeString(elem, code);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// The count starts at 1, not 0. Example: rows with 3 and 2 cells and no blocks give 6.
	/// </summary>
	private int CountCells()
	{
		int count = 1;
		int rowIndex = 0;
		while (rowIndex < this.sheet.GetRows().Count)
		{
			Row2 row = this.sheet.GetRows().GetAt(rowIndex);
			int cellIndex = 0;
			while (cellIndex < row.GetCellCount())
			{
				count++;
				cellIndex++;
			}
			rowIndex++;
		}
		if (this.sheet.Blocks != null)
		{
			int blockIndex = 0;
			while (blockIndex < this.sheet.Blocks.Count)
			{
				CellBlock block = this.sheet.Blocks.GetAt(blockIndex);
				if (block.Cells != null)
				{
					int cellIndex = 0;
					while (cellIndex < block.Cells.Count)
					{
						count++;
						cellIndex++;
					}
				}
				blockIndex++;
			}
		}
		return count;
	}

	private void WriteRowGroups(XmlTextWriter writer)
	{
		SheetContext blocks = this.sheet.Blocks;
		if (blocks == null || blocks.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < blocks.Count; i++)
		{
			CellBlock block = blocks.GetAt(i);
			this.CountCells();
			CellList cells = block.Cells;
			if (cells != null && cells.Count != 0)
			{
				for (int j = 0; j < cells.Count; j++)
				{
					Row2 row = cells.GetAt(j).Row;
					row.Prepare();
					// Prepare runs before the cell count is read. Empty rows and rows with shared
					// text are skipped here; shared-text rows are written by WriteWorksheet.
					if (row.GetCellCount() != 0 && !row.HasSharedText(false))
					{
						this.WriteCellGroup(writer, row, false);
					}
				}
			}
		}
	}

	private void WriteRowBlocks(XmlTextWriter writer)
	{
		if (this.sheet.GetRows().Count == 0)
		{
			return;
		}
		// The counter is reset from the full sheet before this pass, and then each written cell
		// decrements it.
		this.pendingCellCount = this.CountCells();
		for (int i = 0; i < this.sheet.GetRows().Count; i++)
		{
			Row2 row = this.sheet.GetRows().GetAt(i);
			row.Prepare();
			if (row.GetCellCount() != 0 && !row.HasSharedText(false))
			{
				this.WriteCellGroup(writer, row, false);
			}
		}
	}

	internal void WriteWorksheet(XmlTextWriter writer)
	{
		string elem = "c";
		string elem7 = "sst";
		string elem8 = "count";
		string elem9 = "uniqueCount";
		// Each shared block that has cells gets its own "sst" and "c" wrapper, and the counter is
		// reset for each such block.
		if (this.sheet.GetSharedBlocks().Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.sheet.GetSharedBlocks().Count; i++)
		{
			CellBlock block = this.sheet.GetSharedBlocks().GetAt(i);
			CellList cells = block.Cells;
			if (cells != null && cells.Count != 0)
			{
				writer.WriteStartElement(elem7);
				writer.WriteAttributeString(elem8, "");
				writer.WriteAttributeString(elem9, "");
				writer.WriteStartElement(elem);
				this.pendingCellCount = this.CountCells();
				for (int j = 0; j < cells.Count; j++)
				{
					Row2 row = cells.GetAt(j).Row;
					if (row.HasSharedText(true))
					{
						this.WriteCellGroup(writer, row, true);
					}
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// shared selects the layout. In shared mode the joined text goes in a trailing "v" element.
	/// Otherwise the text goes in a "t" attribute on an "si" element.
	/// </summary>
	private void WriteCellGroup(XmlTextWriter writer, Row2 row, bool shared)
	{
		string elem = "v";
		string elem2 = "t";
		string elem3 = "si";
		string elem4 = "sst";
		string elem5 = "count";
		string elem7 = "xml:space";
		if (shared)
		{
			if (row.TextParts != null && row.TextParts.Count > 0)
			{
				// textValue is a field, so a row without text parts writes the value left by an
				// earlier call.
				this.textValue = ValueConverter2.JoinText(row.TextParts, 0, row.TextParts.Count);
			}
			writer.WriteStartElement(elem4);
			writer.WriteAttributeString(elem5, "");
			if (row.PreserveSpace)
			{
				writer.WriteAttributeString(elem7, "");
			}
			string reference = this.BuildCellReference(row);
			for (int i = 0; i < row.GetCellCount(); i++)
			{
				CellNode cell = row.GetCell(i);
				// Each cell receives the current counter, so counts run downward across cells,
				// rows and calls until the next CountCells reset.
				this.WriteElement(writer, cell, reference, this.pendingCellCount, shared);
				this.pendingCellCount--;
			}
			writer.WriteStartElement(elem);
			writer.WriteString(this.textValue);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement(elem3);
			if (row.PreserveSpace)
			{
				writer.WriteAttributeString(elem7, "");
			}
			if (row.TextParts != null && row.TextParts.Count > 0)
			{
				this.textValue = ValueConverter2.JoinText(row.TextParts, 0, row.TextParts.Count);
				writer.WriteAttributeString(elem2, this.textValue);
			}
			string reference = this.BuildCellReference(row);
			for (int i = 0; i < row.GetCellCount(); i++)
			{
				CellNode cell = row.GetCell(i);
				this.WriteElement(writer, cell, reference, this.pendingCellCount, shared);
				this.pendingCellCount--;
			}
			writer.WriteEndElement();
		}
	}
}
