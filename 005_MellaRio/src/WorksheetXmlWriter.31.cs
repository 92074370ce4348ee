/*
 * Writes one worksheet as nested XML through an XmlTextWriter: a worksheet element with attributes
 * from the export context, an element of column definitions, then rows holding cells, comments and
 * drawing objects. The constructor caches the sheet's record collections and repeat-title ranges
 * and computes the scan bounds. WriteWorksheet must be called before any other writing method,
 * because it sets the writer field they all use. Row and cell records are consumed through two
 * forward-only cursors, so cells must be visited in ascending row, then column, order. Outline
 * grouping of rows and columns is tracked in openGroups, a count of open wrapper elements that
 * CloseGroups ends.
 */
using System;
using System.Xml;
using System.Collections;

using Spire.License;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Caches the sheet, its record store and its row-record list, reads the repeat row and column
	/// ranges from the title object (a first value of -1 means no range, as every later check
	/// assumes), then computes bounds. ComputeBounds must run last because it reads records and
	/// rows.
	/// </summary>
	internal WorksheetXmlWriter(ExportContext exportContext)
	{
		context = exportContext;
		sheet = exportContext.afaw;
		records = sheet.lmx();
		rows = sheet.lmx().agoy();
		// Both cursors start at 0 because WriteRows and the block builders walk the row and cell
		// lists forward exactly once.
		this.rowCursor = (this.cellCursor = 0);
		Cell6 titles = exportContext.afaw.lop();
		ValueConverter.abww(titles, out this.repeatRowFirst, out this.repeatRowLast);
		ValueConverter.abwv(titles, out this.repeatColumnFirst, out this.repeatColumnLast);
		this.ComputeBounds();
	}

	/// <summary>
	/// Starts maxRow and maxColumn from the record store's own values and widens them over merged
	/// ranges, formula entries and, when present, drawing objects; these bound the cell scan.
	/// lastRow is then widened further by the last row record and bounds the row loop, and
	/// lastColumn is widened by the last column-info entry.
	/// </summary>
	private void ComputeBounds()
	{
		this.maxRow = records.agoy(0);
		this.maxColumn = records.agpl((short)0);
		for (int i = 0; i < records.agpi().Count; i++)
		{
			CellRange4 merged = records.agpi().lvo(i);
			this.maxColumn = System.Math.Max(this.maxColumn, merged.aedi);
			this.maxRow = System.Math.Max(this.maxRow, merged.aedg);
		}
		for (int n = 0; n < this.sheet.lok().Count; n++)
		{
			FormulaCell formula = this.sheet.lok().attd(n);
			this.maxColumn = System.Math.Max(this.maxColumn, formula.Location().FirstRow);
			this.maxRow = System.Math.Max(this.maxRow, formula.Location().FirstColumn);
		}
		// The drawing-object loop is skipped entirely when lpg() returns null.
		if (sheet.lpg() != null)
		{
			for (int m = 0; m < this.sheet.lpf().Count; m++)
			{
				Cell4 shape = this.sheet.lpf().vxq(m);
				this.maxColumn = System.Math.Max(this.maxColumn, shape.fue());
				this.maxRow = System.Math.Max(this.maxRow, shape.fua());
			}
		}
		this.lastColumn = this.maxColumn;
		if (records.agqj().Count > 0)
		{
			// Only the final column-info entry is read, so this relies on that list being in
			// ascending column order; the same holds for the row list below.
			ColumnInfo3 column = records.agqj().arcg(records.agqj().Count - 1);
			this.lastColumn = System.Math.Max(this.lastColumn, column.xuk());
		}
		this.lastRow = this.maxRow;
		if (rows.Count > 0)
		{
			CellRange7 row = this.rows.wbt(rows.Count - 1);
			this.lastRow = System.Math.Max(this.lastRow, row.akbo);
		}
	}

	/// <summary>
	/// Stores the writer for every helper, then writes the worksheet element. The second attribute
	/// is "R" followed by lpi() plus one, so lpi() of 0 gives "R1". The title attribute is written
	/// only when whq() returns a non-null, non-empty string. Columns must be written before rows,
	/// and the closing call ends the worksheet element.
	/// </summary>
	internal void WriteWorksheet(XmlTextWriter xmlWriter)
	{
		this.writer = xmlWriter;
		xmlWriter.WriteStartElement(Resources.YW);
		xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, this.context.afaz);
		xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, "R" + (context.afaw.lpi() + 1).ToString());
		xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, context.afba);
		string text = this.context.afaw.lop().whq();
		if (text != null && text != "")
		{
			xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abwv(text, context.afaz));
		}
		xmlWriter.WriteStartElement(Resources.YZ);
		xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		xmlWriter.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		xmlWriter.WriteEndElement();
		this.WriteColumns();
		this.WriteRows();
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Ends one element per open outline group and resets the count; with a count of zero it only
	/// resets.
	/// </summary>
	private void CloseGroups()
	{
		if (this.openGroups > 0)
		{
			for (int i = 0; i < this.openGroups; i++)
			{
				this.writer.WriteEndElement();
			}
		}
		this.openGroups = 0;
	}

	/// <summary>
	/// Walks the column-info list with num as the last column already written, starting at -1. Gaps
	/// before an entry become default columns; each entry and the run of following entries that
	/// match it are written as one span. Afterwards default columns fill up to column 255, and an
	/// empty list yields all 256 columns 0..255 as defaults. Example: equal entries at columns 2,
	/// 3, 4 give defaults for 0..1, one span of 3, num = 2 + 3 - 1 = 4, then defaults for 5..255.
	/// </summary>
	private void WriteColumns()
	{
		context.afax.agpl((short)0);
		CellList3 columns = context.afax.agqj();
		int num = -1;
		int num2 = 0;
		while (num2 < columns.Count)
		{
			ColumnInfo3 column = columns.arcg(num2);
			if (column.xuk() - num > 1)
			{
				this.CloseGroups();
				this.WriteColumnSpan(num + 1, column.xuk() - 1);
			}
			column.xul();
			int num3 = num2 + 1;
			while (num3 < columns.Count)
			{
				ColumnInfo3 next = columns.arcg(num3);
				// A run continues only while the next entry's column minus the run start equals
				// its offset in the list, so no column is skipped, and xul(next) returns true.
				// Example: a run starting at column 5 in list position 2 accepts position 4 only
				// if it is column 7.
				if (next.xuk() - column.xuk() != num3 - num2 || !column.xul(next))
				{
					break;
				}
				num3++;
			}
			this.WriteRowSpan(num2, column, num3 - num2);
			// num becomes the last column the run covers, so the next gap is measured from it.
			num = column.xuk() + num3 - num2 - 1;
			num2 = num3;
		}
		this.CloseGroups();
		if (columns.Count == 0)
		{
			this.WriteColumnSpan(0, 255);
			return;
		}
		if (num < 255)
		{
			this.WriteColumnSpan(num + 1, 255);
		}
	}

	/// <summary>
	/// Writes default columns for first..last. When a repeat-column range exists, abww returns
	/// either null or a pair treated as the overlapping sub-range. The part before it, the part
	/// inside it wrapped in an extra element, and the part after it are then written separately.
	/// Example: 0..10 with overlap [3,5] writes 3 columns, then 3 wrapped columns, then 5.
	/// </summary>
	internal void WriteColumnSpan(int first, int last)
	{
		int[] array = (this.repeatColumnFirst == -1) ? null : ValueConverter.abww(first, last, this.repeatColumnFirst, this.repeatColumnLast);
		if (array == null)
		{
			this.WriteDefaultColumn(last - first + 1);
		}
		else
		{
			if (array[0] != first)
			{
				this.WriteDefaultColumn(array[0] - first);
			}
			this.writer.WriteStartElement(Resources.YZ);
			this.WriteDefaultColumn(array[1] - array[0] + 1);
			this.writer.WriteEndElement();
			if (array[1] != last)
			{
				this.WriteDefaultColumn(last - array[1]);
			}
		}
	}

	/// <summary>
	/// One default column element using the context's afbs() value; the count attribute is omitted
	/// when count is 1.
	/// </summary>
	private void WriteDefaultColumn(int count)
	{
		this.writer.WriteStartElement(Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, this.context.afap.afbs());
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		if (count != 1)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(count));
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Handles a column covered by a merged span after its first column. A matching cell record is
	/// consumed so the cell cursor stays aligned, but its content is not kept. A block is returned
	/// only when the context holds an object list at this position, otherwise null.
	/// </summary>
	private ColumnBlock CreateSpanBlock(SpanBlock span, int row, int column)
	{
		if (this.cellCursor < records.agor())
		{
			Cell5 cell = records.agpe(this.cellCursor);
			if (cell.ColumnIndex() == column && cell.RowIndex() == row)
			{
				this.cellCursor++;
			}
		}
		System.Collections.ArrayList arrayList = context.afbl(row, column);
		if (arrayList != null)
		{
			ColumnBlock block = new ColumnBlock();
			block.ahtl = row;
			block.ahtm = column;
			block.ahto = arrayList;
			return block;
		}
		return null;
	}

	/// <summary>
	/// Decides whether the column can join the repeat run started by block. It fails on a non-blank
	/// cell record, on a different effective style, or on any span, object list, formula or comment
	/// at the position. The effective style is resolved as in CreateBlock: the cell's slot, else
	/// the row style when akch() is true, else the column-info style.
	/// </summary>
	private bool CanExtend(ColumnBlock block, CellRange7 rowRecord, int row, int column)
	{
		Cell5 cell = null;
		if (this.cellCursor < records.agor())
		{
			cell = records.agpe(this.cellCursor);
			if (cell.ColumnIndex() != column || cell.RowIndex() != row)
			{
				cell = null;
			}
		}
		if (cell != null && !cell.IsBlank())
		{
			return false;
		}
		int style = (cell != null) ? cell.Slot() : -1;
		if (style == -1)
		{
			if (rowRecord != null && rowRecord.akch())
			{
				style = rowRecord.akcg();
			}
			else
			{
				int columnInfo = records.agqj().arck(column);
				if (columnInfo != -1)
				{
					ColumnInfo3 info = records.agqj().arcg(columnInfo);
					style = info.xul();
				}
			}
		}
		if (block.ahtu != style)
		{
			return false;
		}
		if (context.afbj(row, column) != null)
		{
			return false;
		}
		if (context.afbl(row, column) != null)
		{
			return false;
		}
		if (this.FindFormulaCell(row, column) != null)
		{
			return false;
		}
		if (context.afbm(row, column) != null)
		{
			return false;
		}
		// The cell cursor advances only on success, so a rejected column's record is still there
		// for CreateBlock on the next loop pass.
		if (cell != null)
		{
			this.cellCursor++;
		}
		return true;
	}

	/// <summary>
	/// Gathers everything at (row, column): the matching cell record (consumed), a merged span, an
	/// object list, and a formula and comment, but the last two only outside spans or at a span's
	/// top-left. It returns null when all of these are missing. For a span, nested blocks for the
	/// covered columns are stored at column - apus - 1 in an array of length aput - apus. Example:
	/// columns 2..5 give length 3, with columns 3, 4, 5 at indexes 0, 1, 2.
	/// </summary>
	private ColumnBlock CreateBlock(CellRange7 rowRecord, int row, int column)
	{
		Cell5 cell = null;
		if (this.cellCursor < records.agor())
		{
			cell = records.agpe(this.cellCursor);
			if (cell.ColumnIndex() == column && cell.RowIndex() == row)
			{
				this.cellCursor++;
			}
			else
			{
				cell = null;
			}
		}
		SpanBlock span = context.afbj(row, column);
		System.Collections.ArrayList arrayList = context.afbl(row, column);
		FormulaCell formula = null;
		CellCursor comment = null;
		if (span == null || (span.apus == column && span.apuq == row))
		{
			formula = this.FindFormulaCell(row, column);
			comment = context.afbm(row, column);
		}
		if (cell == null && span == null && arrayList == null && formula == null && comment == null)
		{
			return null;
		}
		ColumnBlock block = new ColumnBlock();
		block.ahtl = row;
		block.ahtm = column;
		block.ahto = arrayList;
		block.ahtn = cell;
		block.ahtp = span;
		block.ahtr = formula;
		block.ahts = comment;
		if (span != null)
		{
			for (column++; column <= span.aput; column++)
			{
				ColumnBlock nested = this.CreateSpanBlock(span, row, column);
				if (nested != null)
				{
					if (block.ahtq == null)
					{
						block.ahtq = new ColumnBlock[span.aput - span.apus];
					}
					block.ahtq[column - span.apus - 1] = nested;
				}
			}
		}
		// A style of -1 means none was found: it falls back to the row style when akch() is true,
		// else to the column-info style when the column has an entry.
		block.ahtu = (cell == null) ? -1 : cell.Slot();
		if (block.ahtu == -1)
		{
			if (rowRecord != null && rowRecord.akch())
			{
				block.ahtu = rowRecord.akcg();
			}
			else
			{
				int columnInfo = records.agqj().arck(column);
				if (columnInfo != -1)
				{
					ColumnInfo3 info = records.agqj().arcg(columnInfo);
					block.ahtu = info.xul();
				}
			}
		}
		return block;
	}

	/// <summary>
	/// Scans rows 0..lastRow. Repeat-range rows always start a row element. Rows with a record
	/// start one unless they lie past maxRow and akcp() is 0. Other rows start one only when their
	/// first block is found. num holds the last row started, so StartRow can emit gap rows. Within
	/// a row, each block is preceded by empty cells filling the gap, may absorb equal neighbours
	/// into a repeat count, and j then jumps to its end.
	/// </summary>
	private void WriteRows()
	{
		int num = -1;
		Workbook3 rowState = records.agqe().tby();
		for (int i = 0; i <= this.lastRow; i++)
		{
			rowState.afoh();
			bool started = false;
			bool repeated = this.repeatRowFirst != -1 && i >= this.repeatRowFirst && i <= this.repeatRowLast;
			CellRange7 rowRecord = null;
			if (this.rowCursor < this.rows.Count)
			{
				rowRecord = this.rows.wbt(this.rowCursor);
				if (rowRecord.akbo == i)
				{
					this.rowCursor++;
				}
				else
				{
					rowRecord = null;
				}
			}
			if (repeated)
			{
				this.StartRow(num, i, rowRecord, repeated);
				started = true;
				num = i;
			}
			else if (rowRecord != null)
			{
				if (i > this.maxRow && rowRecord.akcp() == 0)
				{
					// A skipped row writes nothing and leaves num unchanged, so the next row that
					// is written gets this row counted in its gap.
					continue;
				}
				this.StartRow(num, i, rowRecord, repeated);
				started = true;
				num = i;
			}
			ColumnBlock previous = null;
			if (i <= this.maxRow)
			{
				for (int j = 0; j <= this.maxColumn; j++)
				{
					ColumnBlock block = this.CreateBlock(rowRecord, i, j);
					if (block == null)
					{
						continue;
					}
					if (!started)
					{
						this.StartRow(num, i, rowRecord, repeated);
						started = true;
						num = i;
					}
					// previousEnd is the last column covered by the previous block, or -1 at row
					// start. Example: a previous end of 2 and a block at 6 write 3 empty cells for
					// columns 3..5, styled with the row style or 15.
					int previousEnd = (previous != null) ? previous.ahtx() : -1;
					if (j != previousEnd + 1)
					{
						this.WriteEmptyCells((rowRecord == null) ? 15 : rowRecord.akcg(), j - previousEnd - 1);
					}
					if (block.ahty())
					{
						for (int k = j + 1; k <= this.maxColumn; k++)
						{
							if (!this.CanExtend(block, rowRecord, i, k))
							{
								break;
							}
							block.ahtt++;
						}
					}
					this.WriteCell(rowRecord, block, i, j);
					// Setting j to the block's last column lets the loop increment skip past
					// columns absorbed by the run or the span.
					j = block.ahtx();
					previous = block;
				}
			}
			if (!started)
			{
				continue;
			}
			// Pads the row to column 255 only when the row style is not 15 or afbc is set.
			// Example: a last block ending at 250 gives 5 cells for 251..255.
			if (previous != null && previous.ahtx() < 255)
			{
				if (rowRecord != null && rowRecord.akcg() != 15)
				{
					this.WriteEmptyCells(rowRecord.akcg(), 255 - previous.ahtx());
				}
				else if (context.afbc)
				{
					this.WriteEmptyCells(15, 255 - previous.ahtx());
				}
			}
			// These end calls close the row element and, for repeated rows, the extra wrapper
			// StartRow opened around it.
			if (repeated)
			{
				this.writer.WriteEndElement();
			}
			this.writer.WriteEndElement();
		}
		this.CloseGroups();
		// With afbc set, one empty-row element covers every row after lastRow up to 65535.
		// Example: lastRow 99 gives a count of 65436.
		if (context.afbc && this.lastRow != 65535)
		{
			this.WriteEmptyRow(65535 - this.lastRow);
		}
	}

	/// <summary>
	/// Writes gap rows when row does not follow previousRow, closing outline groups first. With a
	/// record it adjusts row groups, writes the row element with afbk(row), and adds a flag
	/// attribute when akcl() is true. Without a record it closes groups and adds the afao value
	/// only if both afao and that value are non-null. When repeated, a wrapper element opens before
	/// the row. It returns repeated unchanged.
	/// </summary>
	private bool StartRow(int previousRow, int row, CellRange7 rowRecord, bool repeated)
	{
		if (row != previousRow + 1)
		{
			this.CloseGroups();
			this.WriteEmptyRow(row - previousRow - 1);
		}
		if (rowRecord != null)
		{
			// rowCursor has already moved past this record, so WriteRowGroups receives the index
			// just after it.
			this.WriteRowGroups(this.rowCursor, rowRecord);
			if (repeated)
			{
				this.writer.WriteStartElement(Resources.YW);
			}
			this.writer.WriteStartElement(Resources.YW);
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, context.afbk(row));
			if (rowRecord.akcl())
			{
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
			}
		}
		else
		{
			this.CloseGroups();
			if (repeated)
			{
				this.writer.WriteStartElement(Resources.YW);
			}
			this.writer.WriteStartElement(Resources.YW);
			if (context.afao != null && context.afao.asfy() != null)
			{
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, context.afao.asfy());
			}
		}
		return repeated;
	}

	/// <summary>
	/// Blocks for which ahtw() is true go entirely to WriteSpanCells. Otherwise one cell element is
	/// written, with a repeat count when ahtt exceeds 1. Without a cell record it gets only merge
	/// sizes and a style other than -1 or 15. With a record it gets style, content, merge, type and
	/// value attributes, then a data child. The comment, shapes and closing tag follow, and then
	/// trailing covered cells.
	/// </summary>
	private void WriteCell(CellRange7 rowRecord, ColumnBlock block, int row, int column)
	{
		if (block.ahtw())
		{
			this.WriteSpanCells(block);
			return;
		}
		Cell5 cell = block.ahtn;
		this.writer.WriteStartElement(Resources.YW);
		if (block.ahtt > 1)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(block.ahtt));
		}
		if (cell == null)
		{
			if (block.ahtp != null)
			{
				// Merge sizes are span widths as end minus start plus one: columns apus..aput and
				// rows apuq..apur.
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(block.ahtp.aput - block.ahtp.apus + 1));
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(block.ahtp.apur - block.ahtp.apuq + 1));
			}
			int style = this.records.agpl((Cell5)null, row, column);
			if (style != -1 && style != 15)
			{
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + style);
			}
		}
		else
		{
			StepKind kind = cell.ValueKind();
			// Negative numbers get their own case so the General, Percent and other formats each
			// choose their own type attribute.
			if (kind == StepKind.Number && cell.DoubleValue() < 0d)
			{
				kind = StepKind.NegativeNumber;
			}
			// The style attribute comes from ComputeSlot whenever the block repeats or the cell
			// has a slot other than -1 and 15. For slot 15, an attribute is written only when a
			// row style applies or the column style is neither -1 nor 15.
			if (block.ahtt != 1 || (cell.Slot() != -1 && cell.Slot() != 15))
			{
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + cell.ComputeSlot());
			}
			else if (cell.Slot() == 15)
			{
				if (rowRecord != null && rowRecord.akch())
				{
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
				}
				else
				{
					int columnInfo = this.records.agqj().arck(column);
					if (columnInfo != -1)
					{
						int columnStyle = this.records.agqj().arcg(columnInfo).xul();
						if (columnStyle != -1 && columnStyle != 15)
						{
							this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						}
					}
				}
			}
			if (cell.HasContent())
			{
				if (!cell.IsReadOnly())
				{
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + this.context.afay.abyr(cell));
				}
				else if (cell.IsEmptyValue())
				{
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + this.context.afay.abyr(cell));
					CellRecord record = cell.Content();
					// Each size is the content record's range end minus its start plus one.
					int rowCount = record.Range().aedi - record.Range().FirstRow + 1;
					int columnCount = record.Range().aedg - record.Range().FirstColumn + 1;
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(rowCount));
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(columnCount));
				}
			}
			if (block.ahtp != null)
			{
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(block.ahtp.aput - block.ahtp.apus + 1));
				this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(block.ahtp.apur - block.ahtp.apuq + 1));
			}
			FormulaCell formula = block.ahtr;
			bool hasData = false;
			if (cell.ValueKind() != StepKind.Blank)
			{
				hasData = true;
				// The format is looked up by the cell's computed slot. For plain numbers it picks
				// the value text: abxb for Number, abxg for Time, and DateTimeValue formatted for
				// Date and every other format.
				DataType2 format = this.context.afay.abyl[cell.ComputeSlot()];
				switch (kind)
				{
				case StepKind.Boolean:
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, cell.BoolValue() ? Resources.YW : Resources.YW);
					break;
				case StepKind.Number:
					switch (format)
					{
					case DataType2.Number:
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abxb(cell.DoubleValue()));
						break;
					case DataType2.Date:
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, cell.DateTimeValue().ToString(Resources.YW));
						break;
					case DataType2.Time:
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abxg(cell.DoubleValue()));
						break;
					default:
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, cell.DateTimeValue().ToString(Resources.YW));
						break;
					}
					break;
				case StepKind.NegativeNumber:
					if (format == DataType2.General)
					{
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abxb(cell.DoubleValue()));
					}
					else if (format == DataType2.Percent)
					{
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abxb(cell.DoubleValue()));
					}
					else
					{
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
						this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abxb(cell.DoubleValue()));
					}
					break;
				case StepKind.RichText:
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
					// When ubw() is true the text goes out as runs through WriteRichText, and
					// hasData is cleared so no plain data element repeats it.
					if (cell.ubw())
					{
						this.WriteRichText(cell);
						hasData = false;
					}
					break;
				default:
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, cell.tzq().ToString());
					break;
				}
			}
			if (hasData)
			{
				// Formatting is switched off so the writer inserts no indentation whitespace into
				// the cell text, and it is restored afterwards.
				System.Xml.Formatting formatting = this.writer.Formatting;
				this.writer.Formatting = Formatting.None;
				this.writer.WriteStartElement(Resources.YW);
				if (formula != null)
				{
					this.writer.WriteStartElement(Resources.YW);
					int referenceKind = formula.Validate(this.context.afaw.lmu());
					string text = formula.Content();
					// When Validate returns 2, the formula text gets a prefix and every '!'
					// becomes '.'. Example: "S!A1" becomes the prefix followed by "S.A1".
					if (referenceKind == 2)
					{
						text = Resources.YW + text.Replace('!', '.');
					}
					this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, text);
					this.writer.WriteString(cell.DisplayText());
					this.writer.WriteEndElement();
				}
				else
				{
					this.writer.WriteString(cell.DisplayText());
				}
				this.writer.WriteEndElement();
				this.writer.Formatting = formatting;
			}
		}
		if (block.ahts != null)
		{
			this.WriteComment(block.ahts);
		}
		this.WriteShapes(block);
		this.writer.WriteEndElement();
		// Covered span columns are written after the cell element closes, so they appear as its
		// sibling cells.
		this.WriteTrailingCells(block);
	}

	/// <summary>
	/// For a span wider than one column, writes placeholders for columns apus+1..aput. With no
	/// nested blocks this is one empty-cell element with count aput - apus, for example 3 for
	/// columns 2..5. Otherwise empty gaps alternate with nested cells that carry drawing objects,
	/// with num starting at the block's own column.
	/// </summary>
	private void WriteTrailingCells(ColumnBlock block)
	{
		if (block.ahtp == null || block.ahtp.apus == block.ahtp.aput)
		{
			return;
		}
		if (block.ahtq == null)
		{
			this.WriteEmptyCell(block.ahtp.aput - block.ahtp.apus);
			return;
		}
		int num = block.ahtm;
		for (int i = 0; i < block.ahtq.Length; i++)
		{
			ColumnBlock nested = block.ahtq[i];
			if (nested != null)
			{
				if (nested.ahtm != num + 1)
				{
					this.WriteEmptyCell(nested.ahtm - num - 1);
				}
				this.WriteNestedCell(nested);
				num = nested.ahtm;
			}
		}
		if (num != block.ahtp.aput)
		{
			this.WriteEmptyCell(block.ahtp.aput - num - 1);
		}
	}

	/// <summary>
	/// For blocks where ahtw() is true: the first column is written as a nested cell only when it
	/// has objects, otherwise it is counted among the empty cells. Without nested blocks one empty
	/// element is written, and its count includes the first column when that column was not
	/// written. Example: columns 2..5 with no objects give a count of 4.
	/// </summary>
	private void WriteSpanCells(ColumnBlock block)
	{
		int num2 = block.ahtm - 1;
		if (block.ahto != null && block.ahto.Count > 0)
		{
			this.WriteNestedCell(block);
			num2++;
		}
		if (block.ahtq == null)
		{
			int count = block.ahtp.aput - block.ahtp.apus;
			if (num2 == block.ahtm - 1)
			{
				count++;
			}
			this.WriteEmptyCell(count);
			return;
		}
		for (int i = 0; i < block.ahtq.Length; i++)
		{
			ColumnBlock nested = block.ahtq[i];
			if (nested != null)
			{
				if (nested.ahtm != num2 + 1)
				{
					this.WriteEmptyCell(nested.ahtm - num2 - 1);
				}
				this.WriteNestedCell(nested);
				num2 = nested.ahtm;
			}
		}
		if (num2 != block.ahtp.aput)
		{
			this.WriteEmptyCell(block.ahtp.aput - num2 - 1);
		}
	}

	/// <summary>
	/// Adjusts outline column groups by the entry's xuq() level. Level 0 closes all groups. The
	/// first list entry opens xuq() groups. A previous entry that is not adjacent closes all groups
	/// and reopens them. A shallower previous entry opens the difference, and a deeper one ends one
	/// group. The column element is then written, split around the repeat-column range as in
	/// WriteColumnSpan. index is the entry's position in the column-info list.
	/// </summary>
	internal void WriteRowSpan(int index, ColumnInfo3 column, int count)
	{
		if (column.xuq() == 0)
		{
			for (int i = 0; i < openGroups; i++)
			{
				this.writer.WriteEndElement();
			}
			this.openGroups = 0;
		}
		else if (index == 0)
		{
			for (int j = 0; j < column.xuq(); j++)
			{
				this.writer.WriteStartElement(Resources.YW);
				this.openGroups++;
			}
		}
		else
		{
			ColumnInfo3 previous = context.afaw.lmx().agqj().arcg(index - 1);
			if (previous.xuk() + 1 != column.xuk())
			{
				this.CloseGroups();
				for (int k = 0; k < column.xuq(); k++)
				{
					this.writer.WriteStartElement(Resources.YW);
					this.openGroups++;
				}
			}
			else if (previous.xuq() > column.xuq())
			{
				this.writer.WriteEndElement();
				this.openGroups--;
			}
			else
			{
				for (int l = previous.xuq(); l < column.xuq(); l++)
				{
					this.writer.WriteStartElement(Resources.YW);
					this.openGroups++;
				}
			}
		}
		if (repeatColumnFirst != -1)
		{
			int num = column.xuk();
			int[] array = ValueConverter.abww(num, num + count - 1, repeatColumnFirst, repeatColumnLast);
			if (array == null)
			{
				this.WriteColumn(column, count);
			}
			else
			{
				if (array[0] != num)
				{
					this.WriteColumn(column, array[0] - num);
				}
				this.writer.WriteStartElement(Resources.YW);
				this.WriteColumn(column, array[1] - array[0] + 1);
				this.writer.WriteEndElement();
				if (array[1] != num + count - 1)
				{
					this.WriteColumn(column, num + count - 1 - array[1]);
				}
			}
		}
		else
		{
			this.WriteColumn(column, count);
		}
	}

	/// <summary>
	/// One column element holding the afbj value for the column index, a count when count is not 1,
	/// a prefixed style from xul(), and a flag attribute when xus() is true.
	/// </summary>
	private void WriteColumn(ColumnInfo3 column, int count)
	{
		this.writer.WriteStartElement(Resources.YW);
		string value = context.afbj(column.xuk());
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, value);
		if (count != 1)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(count));
		}
		int num = column.xul();
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(num));
		if (column.xus())
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Data() holds 4-byte entries, each two UInt16 values read with BitConverter: a start offset
	/// into the text and a value written into the run's attribute. Text before the first offset is
	/// written plain. Each run lasts until the next entry's offset or the text's end. Example: text
	/// "abcdef" with offsets 0 and 3 gives runs "abc" and "def".
	/// </summary>
	private void WriteRichText(Cell5 cell)
	{
		FormulaBlock formulaBlock = (FormulaBlock)cell.Value2();
		string akcy = formulaBlock.akcy;
		byte[] array = formulaBlock.Data();
		System.Xml.Formatting formatting = this.writer.Formatting;
		this.writer.Formatting = Formatting.None;
		this.writer.WriteStartElement(Resources.YW);
		for (int num = 0; num < array.Length; num += 4)
		{
			int num2 = BitConverter.ToUInt16(array, num);
			int num3 = BitConverter.ToUInt16(array, num + 2);
			if (num == 0 && num2 > 0)
			{
				this.writer.WriteString(akcy.Substring(0, num2));
			}
			// An offset at or past the text length ends the runs. A next offset past the end takes
			// the remaining text and stops the loop by setting num to the array length.
			if (num2 >= akcy.Length)
			{
				break;
			}
			string text;
			if (num + 4 < array.Length)
			{
				int num4 = BitConverter.ToUInt16(array, num + 4);
				if (num4 < akcy.Length)
				{
					text = akcy.Substring(num2, num4 - num2);
				}
				else
				{
					text = akcy.Substring(num2);
					num = array.Length;
				}
			}
			else
			{
				text = akcy.Substring(num2);
			}
			this.writer.WriteStartElement(Resources.YW);
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + num3);
			this.writer.WriteString(text);
			this.writer.WriteEndElement();
		}
		this.writer.WriteEndElement();
		this.writer.Formatting = formatting;
	}

	/// <summary>
	/// The count attribute is omitted for 1 and the style attribute for style 15.
	/// </summary>
	private void WriteEmptyCells(int style, int count)
	{
		this.writer.WriteStartElement(Resources.YW);
		if (count != 1)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(count));
		}
		if (style != 15)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(style));
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// A cell element whose only content is the block's drawing objects.
	/// </summary>
	private void WriteNestedCell(ColumnBlock block)
	{
		this.writer.WriteStartElement(Resources.YW);
		this.WriteShapes(block);
		this.writer.WriteEndElement();
	}

	private void WriteEmptyCell(int count)
	{
		this.writer.WriteStartElement(Resources.YW);
		if (count != 1)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(count));
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Dispatches each object in the block's list by kind. Charts go to WriteChart with
	/// Resources.Zb. Text boxes, comments and OLE objects go to WriteShape with Resources.YW, the
	/// kind for which it also writes bodies. Pictures and all other kinds get a name from
	/// LabelFormatter.aptq.
	/// </summary>
	private void WriteShapes(ColumnBlock block)
	{
		if (block.ahto == null)
		{
			return;
		}
		if (block.ahto.Count <= 0)
		{
			return;
		}
		foreach (CellObject item in block.ahto)
		{
			Cell4 shape = item.krx;
			ObjectKind kind = shape.ftx();
			switch (kind)
			{
			case ObjectKind.Chart:
				this.WriteChart((ContextBinding)shape, Resources.Zb);
				break;
			case ObjectKind.TextBox:
			case ObjectKind.Comment:
			case ObjectKind.OleObject:
				this.WriteShape(item, Resources.YW);
				break;
			case ObjectKind.Picture:
			default:
				this.WriteShape(item, LabelFormatter.aptq(item.krx.fty()));
				break;
			}
		}
	}

	/// <summary>
	/// The element name is Resources.YW plus kind. The attributes are a reference built from
	/// ftg().lnd() and the address of fuj()/fun(), the left and top position, the fuw() and fvb()
	/// sizes, fro(), frw(), and an id of lpi() + frq() + 1. The source and data children are
	/// written only when kind equals Resources.YW.
	/// </summary>
	private void WriteChart(ContextBinding chart, string kind)
	{
		this.writer.WriteStartElement(Resources.YW + kind);
		int num = this.sheet.lpi() + chart.frq();
		int num2 = num + 1;
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, chart.ftg().lnd() + Resources.YW + AddressParser.avfc(chart.fuj(), chart.fun()));
		double left = chart.fvf();
		double top = chart.fvj();
		chart.fuq();
		chart.fur();
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(left) + Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(top) + Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(chart.fuw()) + Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(chart.fvb()) + Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(chart.fro()));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, chart.frw());
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(num2));
		if (kind == Resources.YW)
		{
			this.WriteChartSource(chart);
			this.WriteChartData(chart);
		}
		this.writer.WriteEndElement();
	}

	private int[] GetOffset(Cell4 shape)
	{
		int[] array = new int[]
		{
			shape.fvc(),
			shape.fvg()
		};
		Cell4 parent = (Cell4)shape.fsy();
		while (parent != null)
		{
			array[0] += parent.fvc();
			array[1] += parent.fvg();
			parent = (Cell4)shape.fsy();
		}
		return array;
	}

	/// <summary>
	/// The range attribute is the concatenated text from BuildRangeList over the chart's ranges.
	/// </summary>
	private void WriteChartSource(ContextBinding chart)
	{
		this.writer.WriteStartElement(Resources.Zc);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, this.BuildRangeList(chart.PublicBinding().roo()));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(chart));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteEndElement();
	}

	private void WriteChartData(ContextBinding chart)
	{
		this.writer.WriteStartElement(Resources.Zd);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(chart));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the object element with two ids from lpi() + frq(): the value plus one, then the
	/// plain value. Example: lpi() 2 and frq() 3 give 6 and 5. The four position attributes are
	/// item's kry, krz, ksb and ksa, each converted with the tdw() scale. Bodies are added only
	/// when kind equals Resources.YW.
	/// </summary>
	private void WriteShape(CellObject item, string kind)
	{
		Cell4 shape = item.krx;
		this.writer.WriteStartElement(Resources.YW + kind);
		int num = this.sheet.lpi() + shape.frq();
		int num2 = num + 1;
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(num2));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW + ValueConverter.abww(num));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(shape.fro()));
		if (shape.ftx() == ObjectKind.TextBox)
		{
			this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		}
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, shape.frw());
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)item.krx.ftf().tdw(), (int)item.kry));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)item.krx.ftf().tdw(), (int)item.krz));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)item.krx.ftf().tdw(), (int)item.ksb));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)item.krx.ftf().tdw(), (int)item.ksa));
		if (kind == Resources.YW)
		{
			switch (shape.ftx())
			{
			case ObjectKind.TextBox:
				this.WriteTextBody(shape);
				break;
			case ObjectKind.Comment:
				this.WriteShapeText(shape, true);
				break;
			case ObjectKind.OleObject:
				this.WriteOleObject(shape);
				this.WriteShapeText(shape, false);
				break;
			}
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// The body section is written by DrawingWriter.hyh, with a value built from the section's
	/// Size().
	/// </summary>
	private void WriteTextBody(Cell4 shape)
	{
		this.writer.WriteStartElement(Resources.Zd);
		SheetSection section = shape.fwk();
		DrawingWriter.hyh(this.writer, section, Resources.YW + ValueConverter.abww(section.Size()));
		this.writer.WriteEndElement();
	}

	private void WriteOleObject(Cell4 shape)
	{
		this.writer.WriteStartElement(Resources.Ze);
		// The cast requires shape to be an EmbeddedObject; WriteShapes sends only OLE objects
		// here.
		EmbeddedObject embedded = (EmbeddedObject)shape;
		XmlTextWriter xmlTextWriter = this.writer;
		string localName = Resources.Ze;
		string num = Resources.Ze;
		Guid guid = embedded.akaf();
		xmlTextWriter.WriteAttributeString(localName, num, null, guid.ToString());
		string text = Resources.YW + NumberFormatter.auai(embedded.ajzg());
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, text);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Concatenates each range's text. A text containing Resources.Zf loses its first character and
	/// every Zf, is split at '!' into sheet and cells, and the cells are split at ':'. For sheet S
	/// and cells A1:B2 the piece is S, Zf, A1, Zf, S, Zf, B2, Zf; a single cell repeats A1 in both
	/// places. Such texts must contain '!', since array[1] is read unchecked.
	/// </summary>
	private string BuildRangeList(CellCollection ranges)
	{
		string text = "";
		for (int i = 0; i < ranges.Count; i++)
		{
			if (ranges.akrk(i).auit().IndexOf(Resources.Zf) >= 0)
			{
				string text2 = ranges.akrk(i).auit().Substring(1).Replace(Resources.Zf, "");
				string[] array = text2.Split(new char[]
				{
					'!'
				});
				string text3 = array[0];
				string[] array2 = array[1].Split(new char[]
				{
					':'
				});
				if (array2.Length != 1)
				{
					text = string.Concat(new string[]
					{
						text,
						text3,
						Resources.Zf,
						array2[0],
						Resources.Zf,
						text3,
						Resources.Zf,
						array2[1],
						Resources.Zf
					});
				}
				else
				{
					text = string.Concat(new string[]
					{
						text,
						text3,
						Resources.Zf,
						array2[0],
						Resources.Zf,
						text3,
						Resources.Zf,
						array2[0],
						Resources.Zf
					});
				}
			}
			else
			{
				text += ranges.akrk(i).auit();
			}
		}
		return text;
	}

	/// <summary>
	/// The first attribute is Zh plus ajzr() for OLE objects, or Zi, nzs(), Zj and oac() for
	/// comments. The casts require shape to match isComment, as WriteShape ensures. The text
	/// section follows through DrawingWriter.hyh.
	/// </summary>
	private void WriteShapeText(Cell4 shape, bool isComment)
	{
		this.writer.WriteStartElement(Resources.Zg);
		if (!isComment)
		{
			EmbeddedObject embedded = (EmbeddedObject)shape;
			this.writer.WriteAttributeString(Resources.Zg, Resources.Zg, null, Resources.Zh + embedded.ajzr());
		}
		else
		{
			CommentShape comment = (CommentShape)shape;
			this.writer.WriteAttributeString(Resources.Zg, Resources.Zg, null, string.Concat(new object[]
			{
				Resources.Zi,
				comment.nzs(),
				Resources.Zj,
				comment.oac()
			}));
		}
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, Resources.YW);
		SheetSection section = shape.fwk();
		DrawingWriter.hyh(this.writer, section, Resources.YW + ValueConverter.abww(section.Size()));
		this.writer.WriteEndElement();
	}

	private void WriteEmptyRowRange(int first, int last)
	{
		int[] array = (this.repeatRowFirst == -1) ? null : ValueConverter.abww(first, last, this.repeatRowFirst, this.repeatRowLast);
		if (array == null)
		{
			this.WriteEmptyRow(last - first + 1);
		}
		else
		{
			if (array[0] != first)
			{
				this.WriteEmptyRow(array[0] - first);
			}
			this.writer.WriteStartElement(Resources.YZ);
			this.WriteEmptyRow(array[1] - array[0] + 1);
			this.writer.WriteEndElement();
			if (array[1] != last)
			{
				this.WriteEmptyRow(last - array[1]);
			}
		}
	}

	/// <summary>
	/// Unlike WriteEmptyCells, the count attribute is always written, even for 1. With afbc set,
	/// the row also holds one run of 256 cells in style 15.
	/// </summary>
	private void WriteEmptyRow(int count)
	{
		this.writer.WriteStartElement(Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww(count));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, context.afao.asfy());
		if (context.afbc)
		{
			this.WriteEmptyCells(15, 256);
		}
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// Same level logic as the column groups, using akco(). index is rowCursor after it has
	/// advanced, so the current record is at index - 1 and the previous one at index - 2. index of
	/// 1 or less therefore means the first record.
	/// </summary>
	private void WriteRowGroups(int index, CellRange7 rowRecord)
	{
		if (rowRecord.akco() == 0)
		{
			this.CloseGroups();
			return;
		}
		if (index <= 1)
		{
			for (int j = 0; j < rowRecord.akco(); j++)
			{
				this.writer.WriteStartElement(Resources.YW);
				this.openGroups++;
			}
			return;
		}
		CellRange7 previous = context.afaw.lmx().agoy().wbt(index - 2);
		if (previous.akbo + 1 != rowRecord.akbo)
		{
			this.CloseGroups();
			for (int k = 0; k < rowRecord.akco(); k++)
			{
				this.writer.WriteStartElement(Resources.YW);
				this.openGroups++;
			}
		}
		else if (previous.akco() > rowRecord.akco())
		{
			this.writer.WriteEndElement();
			this.openGroups--;
		}
		else
		{
			for (int l = previous.akco(); l < rowRecord.akco(); l++)
			{
				this.writer.WriteStartElement(Resources.YW);
				this.openGroups++;
			}
		}
	}

	/// <summary>
	/// The body's style kind is set to None while the comment is written and restored afterwards.
	/// The four position attributes are scaled by tdw(), and the empty text string is passed both
	/// as an attribute and to DrawingWriter.hyh.
	/// </summary>
	private void WriteComment(CellCursor comment)
	{
		string text = "";
		this.writer.WriteStartElement(Resources.YW);
		TextBody body = comment.tij();
		ColumnStyleKind styleKind = body.ftz();
		body.fru(ColumnStyleKind.None);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, comment.tis() ? Resources.YW : Resources.YW);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, text);
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)body.ftf().tdw(), body.fth().awwr().fqm()));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)body.ftf().tdw(), body.fth().awwr().fqp()));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)body.ftf().tdw(), body.fth().awwr().fqn()));
		this.writer.WriteAttributeString(Resources.YW, Resources.YW, null, ValueConverter.abww((double)body.ftf().tdw(), body.fth().awwr().fqk()));
		DrawingWriter.hyh(this.writer, comment.tih(), text);
		body.fru(styleKind);
		this.writer.WriteEndElement();
	}

	/// <summary>
	/// A linear scan on every call that returns the first formula whose Location covers the point,
	/// or null when none does.
	/// </summary>
	private FormulaCell FindFormulaCell(int column, int row)
	{
		ApplicationHost2 formulas = context.afaw.lok();
		for (int i = 0; i < formulas.Count; i++)
		{
			FormulaCell formula = formulas.attd(i);
			if (formula.Location().FirstColumn <= column && formula.Location().aedg >= column && formula.Location().FirstRow <= row && formula.Location().aedi >= row)
			{
				return formula;
			}
		}
		return null;
	}

	/// <summary>
	/// Set by WriteWorksheet; every writing method uses it.
	/// </summary>
	private XmlTextWriter writer;

	private ExportContext context;

	private Workbook2 sheet;

	private Worksheet2 records;

	private CellBlock2 rows;

	/// <summary>
	/// Index into the record store's cell list, advanced by CreateBlock, CreateSpanBlock and
	/// CanExtend only when the record matches the visited position.
	/// </summary>
	private int cellCursor;

	/// <summary>
	/// -1 means no repeat-column range, and ValueConverter.abww is then never called.
	/// </summary>
	private int repeatColumnFirst;

	private int repeatColumnLast;

	/// <summary>
	/// Number of outline wrapper elements currently open for rows or columns; CloseGroups ends them
	/// all.
	/// </summary>
	private int openGroups;

	/// <summary>
	/// -1 means no repeat-row range.
	/// </summary>
	private int repeatRowFirst;

	private int repeatRowLast;

	/// <summary>
	/// Index of the next unconsumed row record; it moves only when a record's akbo equals the row
	/// being scanned.
	/// </summary>
	private int rowCursor;

	/// <summary>
	/// Highest row the row loop visits, including rows that have only a record.
	/// </summary>
	private int lastRow;

	private int lastColumn;

	/// <summary>
	/// maxRow and maxColumn bound the cell scan; rows past maxRow get no cells.
	/// </summary>
	private int maxRow;

	private int maxColumn;
}
