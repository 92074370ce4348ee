/*
 * Serializes one worksheet to XML through an XmlTextWriter: a column section first, then the rows,
 * with merged ranges, hyperlinks, comments, shapes and outline groups placed inside the cells and
 * rows they belong to. The constructor reads the grid, row infos and print range and works out how
 * far content reaches; WriteWorksheet stores the writer, opens the sheet element and calls
 * WriteColumns and then WriteRows. The two cursors _rowInfoIndex and _cellIndex start at zero and
 * are only ever incremented, so row infos and cells must be requested in increasing row and column
 * order, as WriteRows and its helpers do. _openGroups counts outline group elements left open, is
 * shared by the column and row phases, and is balanced by CloseOpenGroups. Runs of blank columns,
 * rows and cells are collapsed into single elements with repeat counts, padded out to 256 columns
 * and, when WriteDefaults is set, 65536 rows.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RowWriter3 {
	/// <summary>
	/// Source of the sheet name, caption, styles, formats, merges, shapes and comments that are
	/// written out; its Context also supplies the grid and page setup.
	/// </summary>
	private CellData5 _data;

	private WorkbookContext _context;

	private CellGrid _grid;

	private CellBlockCollection _rowInfos;

	private System.Xml.XmlTextWriter _writer;

	/// <summary>
	/// Number of outline group elements currently open on _writer; every open adds one and
	/// CloseOpenGroups ends that many elements and resets it to zero.
	/// </summary>
	private int _openGroups;

	/// <summary>
	/// First row of the print range, or -1 when there is none; rows inside the range get an extra
	/// wrapper element in WriteRowStart and WriteRows.
	/// </summary>
	private int _printFirstRow;

	/// <summary>
	/// First column of the print range, or -1 when there is none; WriteSpan and WriteCellRun split
	/// column runs around this range.
	/// </summary>
	private int _printFirstColumn;

	private int _printLastRow;

	private int _printLastColumn;

	/// <summary>
	/// Cursor into _rowInfos; WriteRows moves it past a row info when that row is reached, so
	/// OpenOutlineGroups sees it already one past the current info.
	/// </summary>
	private int _rowInfoIndex;

	/// <summary>
	/// Cursor into the grid's cell list; CreateGroup, CreateShapeGroup and CanJoin consume the cell
	/// at this position when it matches the requested row and column.
	/// </summary>
	private int _cellIndex;

	/// <summary>
	/// Highest row the row loop visits: _maxContentRow, raised to the last row info's index when
	/// that is larger, so formatted empty rows are still written.
	/// </summary>
	private int _lastRow;

	/// <summary>
	/// Highest column covered by content or by the last column info.
	/// </summary>
	private int _lastColumn;

	/// <summary>
	/// Highest row reached by cell data, merged ranges, hyperlinks or shapes; cells are only built
	/// for rows up to this bound.
	/// </summary>
	private int _maxContentRow;

	/// <summary>
	/// Highest content column; the cell loop in WriteRows scans columns 0 through this value.
	/// </summary>
	private int _maxContentColumn;

	internal RowWriter3(CellData5 data)
	{
		_data = data;
		_context = data.Context;
		_grid = _context.GetGrid();
		_rowInfos = _context.GetGrid().GetRowInfos();
		// Both cursors must start at zero, since the row and cell walk in WriteRows only moves
		// them forward.
		_rowInfoIndex = (_cellIndex = 0);
		CellFormat11 pageSetup = data.Context.GetPageSetup();
		// Fills the print row and column bounds through out parameters; a first value of -1 is
		// later read as no print range.
		NumberFormatter.GetRowRange(pageSetup, out _printFirstRow, out _printLastRow);
		NumberFormatter.GetColumnRange(pageSetup, out _printFirstColumn, out _printLastColumn);
		// Runs after _grid and _rowInfos are set, because the bounds are computed from them.
		ComputeBounds();
	}

	/// <summary>
	/// Computes the content bounds used by WriteRows, starting from the grid's values and raising
	/// them for merges, hyperlinks and shapes, then widening _lastRow and _lastColumn with the
	/// trailing row and column infos.
	/// </summary>
	private void ComputeBounds()
	{
		_maxContentRow = _grid.GetRow(0);
		_maxContentColumn = _grid.ResolveSheetIndex(0);
		// A merge counts by its bottom-right corner, so a merge past the last cell is still
		// walked; for example cells reaching column 3 and a merge over columns 1..5 give a column
		// bound of 5.
		for (int i = 0; i < _grid.GetMergedRanges().Count; i++)
		{
			CellRange4 range = _grid.GetMergedRanges().GetRange(i);
			if (range.LastColumn > _maxContentColumn)
			{
				_maxContentColumn = range.LastColumn;
			}
			if (range.LastRow > _maxContentRow)
			{
				_maxContentRow = range.LastRow;
			}
		}
		// Hyperlinks count by their top-left corner only.
		for (int j = 0; j < _context.GetHyperlinks().Count; j++)
		{
			CellBlock link = _context.GetHyperlinks().GetItem(j);
			if (link.GetRange().FirstColumn > _maxContentColumn)
			{
				_maxContentColumn = link.GetRange().FirstColumn;
			}
			if (link.GetRange().FirstRow > _maxContentRow)
			{
				_maxContentRow = link.GetRange().FirstRow;
			}
		}
		// Shapes are considered only when the context reports drawings.
		if (_context.GetDrawings() != null)
		{
			for (int k = 0; k < _context.GetShapes().Count; k++)
			{
				ChartShape shape = _context.GetShapes().GetShape(k);
				if (shape.ResolveTop() > _maxContentColumn)
				{
					_maxContentColumn = shape.ResolveTop();
				}
				if (shape.ResolveLeft() > _maxContentRow)
				{
					_maxContentRow = shape.ResolveLeft();
				}
			}
		}
		_lastColumn = _maxContentColumn;
		// The last column info is taken as the one with the highest index, so formatted but empty
		// trailing columns enlarge _lastColumn.
		if (_grid.Cells().Count > 0)
		{
			BlockInfo lastColumnInfo = _grid.Cells().GetColumn(_grid.Cells().Count - 1);
			if (lastColumnInfo.GetIndex() > _lastColumn)
			{
				_lastColumn = lastColumnInfo.GetIndex();
			}
		}
		_lastRow = _maxContentRow;
		// Likewise the last row info decides whether _lastRow goes past the content rows; such
		// rows are written in WriteRows but get no cells.
		if (_rowInfos.Count > 0)
		{
			CellInfo4 lastRowInfo = _rowInfos.GetBlock(_rowInfos.Count - 1);
			if (lastRowInfo.RowIndex > _lastRow)
			{
				_lastRow = lastRowInfo.RowIndex;
			}
		}
	}

	/// <summary>
	/// Entry point; stores the writer for every helper, so no other method may be called before it.
	/// </summary>
	internal void WriteWorksheet(System.Xml.XmlTextWriter writer)
	{
		this._writer = writer;
		writer.WriteStartElement(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘ᛠጵ", 9));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ䳿亂樃㎅途", 9), RecordTableEnumerator.Decode("遮Ὄ䳿亂樃㎅途", 9), null, _data.SheetName);
		// The identifier attribute is a prefix followed by the context's shape id base plus one.
		writer.WriteAttributeString(RecordTableEnumerator.Decode("敜ᨮ䱮己樳㎯涵娷", 9), RecordTableEnumerator.Decode("敜ᨮ䱮己樳㎯涵娷", 9), null, RecordTableEnumerator.Decode("ꉡꁳ", 9) + (_data.Context.GetShapeIdBase() + 1));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf782鱸헺鞸謻谽ጿ禁꥿", 9), RecordTableEnumerator.Decode("\uf782鱸헺鞸謻谽ጿ禁꥿", 9), null, _data.Caption);
		string text = _data.Context.GetPageSetup().GetPrintArea();
		// The print area attribute is written only for a non-null, non-empty print area, qualified
		// with this sheet's name.
		if (text != null && text != "")
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 9), RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 9), null, NumberFormatter.QualifyName(text, _data.SheetName));
		}
		// A child element carrying two fixed attributes, closed at once before the column section.
		writer.WriteStartElement(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘7㏹゙", 9));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘+㏟㳏涑", 9), RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘+㏟㳏涑", 9), null, RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘+㏟㳏涑", 9));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘2㏅禉䷆爫⍩䫗㟩昫温青窯✵", 9), RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘2㏅禉䷆爫⍩䫗㟩昫温青窯✵", 9), null, RecordTableEnumerator.Decode("ྒ", 9));
		writer.WriteEndElement();
		// Columns must come before rows; each phase closes its own outline groups at its end, so
		// _openGroups is zero between them.
		WriteColumns();
		WriteRows();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Ends every open outline group element and resets the counter; when the counter is zero
	/// nothing is written.
	/// </summary>
	private void CloseOpenGroups()
	{
		if (_openGroups != 0)
		{
			for (int i = 0; i < _openGroups; i++)
			{
				_writer.WriteEndElement();
			}
		}
		_openGroups = 0;
	}

	/// <summary>
	/// Walks the column infos in list order, merging neighbours into runs, filling gaps with
	/// default column spans and padding to column 255.
	/// </summary>
	private void WriteColumns()
	{
		_data.Grid.ResolveSheetIndex(0);
		CellCollection5 columns = _data.Grid.Cells();
		int lastWritten = -1;
		int index = 0;
		while (index < columns.Count)
		{
			BlockInfo column = columns.GetColumn(index);
			// A gap since the last written column is filled with default columns, and open outline
			// groups are closed first because a gap breaks the nesting; for example lastWritten 2
			// and a column at index 6 writes a span for columns 3..5.
			if (column.GetIndex() - lastWritten > 1)
			{
				CloseOpenGroups();
				WriteSpan(lastWritten + 1, column.GetIndex() - 1);
			}
			column.GetStyleIndex();
			int next = index + 1;
			// Extends the run while indices stay contiguous with the run start and formats match;
			// for column infos at 4, 5 and 6 with one format, next goes 1, 2, 3 and the run count
			// is 3.
			while (next < columns.Count)
			{
				BlockInfo other = columns.GetColumn(next);
				if (other.GetIndex() - column.GetIndex() != next - index || !column.HasSameFormat(other))
				{
					break;
				}
				next++;
			}
			WriteCellRun(index, column, next - index);
			// Last column of the run just written; in the example above 4 + 3 - 1 = 6.
			lastWritten = column.GetIndex() + next - index - 1;
			index = next;
		}
		CloseOpenGroups();
		// With no column infos the whole 0..255 range is one default span; otherwise only the tail
		// after the last run is padded.
		if (columns.Count == 0)
		{
			WriteSpan(0, 255);
		}
		else if (lastWritten < 255)
		{
			WriteSpan(lastWritten + 1, 255);
		}
	}

	/// <summary>
	/// Writes default columns first..last, splitting the span when it overlaps the print columns so
	/// the overlapping part sits inside a wrapper element.
	/// </summary>
	internal void WriteSpan(int first, int last)
	{
		if (_printFirstColumn != -1)
		{
			// The returned pair is used as the part of the span inside the print columns; for span
			// 0..255 and print columns 2..4 this gives 2 columns before, 3 wrapped, and 251 after.
			int[] array = NumberFormatter.Clip(first, last, _printFirstColumn, _printLastColumn);
			if (array != null)
			{
				if (array[0] != first)
				{
					WriteColumn(array[0] - first);
				}
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰ᤲ⬴䘶爸嘺㍼", 12));
				WriteColumn(array[1] - array[0] + 1);
				_writer.WriteEndElement();
				if (array[1] != last)
				{
					WriteColumn(last - array[1]);
				}
				return;
			}
		}
		// No print range or no overlap: a single element covers the whole span.
		WriteColumn(last - first + 1);
	}

	/// <summary>
	/// One column element with the default style id and a fixed attribute; the repeat count is
	/// written only when it differs from 1.
	/// </summary>
	private void WriteColumn(int count)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰ᤲ⬴䘶爸", 1));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘+㏟㳏涑", 1), RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘+㏟㳏涑", 1), null, _data.DefaultStyle.GetId());
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘6㏟㳋渍儏㯱䫳㷵㬷䏹味", 1), RecordTableEnumerator.Decode("\uf79c鱵엠뤚ꍟ蹼豘6㏟㳋渍儏㯱䫳㷵㬷䏹味", 1), null, RecordTableEnumerator.Decode("ᦒ\ue7fdᦆ൸", 1));
		if (count != 1)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ䳿仁", 1), RecordTableEnumerator.Decode("遮Ὄ䳿仁", 1), null, NumberFormatter.Format(count));
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Handles a cell covered by a merge: it consumes a matching cell at the cursor so later
	/// lookups do not see it, and returns a group only when shapes are anchored there, otherwise
	/// null.
	/// </summary>
	private RowGroup CreateShapeGroup(ColumnSpan span, int row, int column)
	{
		if (_cellIndex < _grid.CellCount())
		{
			CellValue8 cell = _grid.GetCellAt(_cellIndex);
			if (cell.Column() == column && cell.Row() == row)
			{
				_cellIndex++;
			}
		}
		System.Collections.ArrayList arrayList = _data.GetShapesAt(row, column);
		if (arrayList != null)
		{
			RowGroup group = new RowGroup();
			group.Row = row;
			group.Column = column;
			group.Shapes = arrayList;
			return group;
		}
		return null;
	}

	/// <summary>
	/// Decides whether the cell at (row, column) can be folded into the group's repeat span: it
	/// must have no non-blank cell, the same effective style, and no merge, shape, hyperlink or
	/// comment.
	/// </summary>
	private bool CanJoin(RowGroup group, CellInfo4 rowInfo, int row, int column)
	{
		CellValue8 cell = null;
		if (_cellIndex < _grid.CellCount())
		{
			cell = _grid.GetCellAt(_cellIndex);
			if (cell.Column() != column || cell.Row() != row)
			{
				cell = null;
			}
		}
		if (cell != null && !cell.IsBlank())
		{
			return false;
		}
		// Effective style comes from the cell, then from the row info if it has a style, then from
		// the column info; -1 when none applies, which matches a group built the same way.
		int styleIndex = (cell == null) ? (-1) : cell.GetStatus();
		if (styleIndex == -1)
		{
			if (rowInfo != null && rowInfo.HasStyle())
			{
				styleIndex = rowInfo.GetStyleIndex();
			}
			else
			{
				int columnIndex = _grid.Cells().FindColumn(column);
				if (columnIndex != -1)
				{
					styleIndex = _grid.Cells().GetColumn(columnIndex).GetStyleIndex();
				}
			}
		}
		if (group.StyleIndex != styleIndex)
		{
			return false;
		}
		if (_data.GetMergedRange(row, column) != null)
		{
			return false;
		}
		if (_data.GetShapesAt(row, column) != null)
		{
			return false;
		}
		if (FindHyperlink(row, column) != null)
		{
			return false;
		}
		if (_data.GetCommentAt(row, column) != null)
		{
			return false;
		}
		// The cursor advances only on success, so a rejected cell is still there for CreateGroup
		// to pick up on the next column.
		if (cell != null)
		{
			_cellIndex++;
		}
		return true;
	}

	/// <summary>
	/// Builds the group for (row, column) from the cell at the cursor plus any merge, shapes,
	/// hyperlink and comment there; returns null when none of these exist, which tells WriteRows to
	/// skip the column.
	/// </summary>
	private RowGroup CreateGroup(CellInfo4 rowInfo, int row, int column)
	{
		CellValue8 cell = null;
		if (_cellIndex < _grid.CellCount())
		{
			cell = _grid.GetCellAt(_cellIndex);
			if (cell.Column() == column && cell.Row() == row)
			{
				_cellIndex++;
			}
			else
			{
				cell = null;
			}
		}
		ColumnSpan merge = _data.GetMergedRange(row, column);
		System.Collections.ArrayList arrayList = _data.GetShapesAt(row, column);
		CellBlock link = null;
		CellRange9 comment = null;
		// Hyperlink and comment are looked up only outside merges or at a merge's top-left cell,
		// so covered cells never carry them.
		if (merge == null || (merge.FirstColumn == column && merge.FirstRow == row))
		{
			link = FindHyperlink(row, column);
			comment = _data.GetCommentAt(row, column);
		}
		if (cell == null && merge == null && arrayList == null && link == null && comment == null)
		{
			return null;
		}
		RowGroup group = new RowGroup();
		group.Row = row;
		group.Column = column;
		group.Shapes = arrayList;
		group.Cell = cell;
		group.Merge = merge;
		group.Link = link;
		group.Comment = comment;
		if (merge != null)
		{
			// Children hold shapes anchored in the merge's later columns of this row; the array
			// has LastColumn - FirstColumn slots and column i goes to slot i - FirstColumn - 1, so
			// a merge over columns 2..5 has 3 slots with column 3 in slot 0 and column 5 in slot
			// 2.
			for (int i = column + 1; i <= merge.LastColumn; i++)
			{
				RowGroup child = CreateShapeGroup(merge, row, i);
				if (child != null)
				{
					if (group.Children == null)
					{
						group.Children = new RowGroup[merge.LastColumn - merge.FirstColumn];
					}
					group.Children[i - merge.FirstColumn - 1] = child;
				}
			}
		}
		// Same style resolution as CanJoin, so CanJoin's equality test compares like with like.
		group.StyleIndex = (cell == null) ? (-1) : cell.GetStatus();
		if (group.StyleIndex == -1)
		{
			if (rowInfo != null && rowInfo.HasStyle())
			{
				group.StyleIndex = rowInfo.GetStyleIndex();
			}
			else
			{
				int columnIndex = _grid.Cells().FindColumn(column);
				if (columnIndex != -1)
				{
					group.StyleIndex = _grid.Cells().GetColumn(columnIndex).GetStyleIndex();
				}
			}
		}
		return group;
	}

	/// <summary>
	/// Emits rows 0.._lastRow in order, writing a row when it is in the print range, has a row
	/// info, or holds at least one group, then pads trailing cells and rows.
	/// </summary>
	private void WriteRows()
	{
		int lastRow = -1;
		// One evaluation context is created and reset at the start of each row.
		EvaluationContext context = _grid.GetCalculator().CreateContext();
		for (int row = 0; row <= _lastRow; row++)
		{
			context.Reset();
			bool rowWritten = false;
			bool inPrintArea = _printFirstRow != -1 && row >= _printFirstRow && row <= _printLastRow;
			CellInfo4 rowInfo = null;
			// The row info at the cursor is used only when its index equals this row; otherwise
			// the row has no info and the cursor stays put.
			if (_rowInfoIndex < _rowInfos.Count)
			{
				rowInfo = _rowInfos.GetBlock(_rowInfoIndex);
				if (rowInfo.RowIndex != row)
				{
					rowInfo = null;
				}
				else
				{
					_rowInfoIndex++;
				}
			}
			// Rows in the print range are started at once even if empty, so the range is written
			// in full.
			if (inPrintArea)
			{
				WriteRowStart(lastRow, row, rowInfo, inPrintArea);
				rowWritten = true;
				lastRow = row;
			}
			else if (rowInfo != null)
			{
				// A row info past the content rows with no cells is skipped entirely; it becomes
				// part of the empty-row gap written before the next row.
				if (row > _maxContentRow && rowInfo.GetCellCount() == 0)
				{
					continue;
				}
				WriteRowStart(lastRow, row, rowInfo, inPrintArea);
				rowWritten = true;
				lastRow = row;
			}
			RowGroup previous = null;
			if (row <= _maxContentRow)
			{
				for (int column = 0; column <= _maxContentColumn; column++)
				{
					RowGroup group = CreateGroup(rowInfo, row, column);
					if (group == null)
					{
						continue;
					}
					// Other rows are started lazily when their first group is found, so rows
					// without content are not written.
					if (!rowWritten)
					{
						WriteRowStart(lastRow, row, rowInfo, inPrintArea);
						rowWritten = true;
						lastRow = row;
					}
					int previousEnd = (previous == null) ? (-1) : previous.GetLastColumn();
					// Columns between the previous group and this one get blank cells in the row's
					// style, or 15 without a row info; previous ending at column 1 and a group at
					// column 4 gives 2 blank cells for columns 2 and 3.
					if (column != previousEnd + 1)
					{
						WriteEmptyCells((rowInfo == null) ? 15 : rowInfo.GetStyleIndex(), column - previousEnd - 1);
					}
					// An extendable group absorbs following columns as long as CanJoin allows,
					// each one adding 1 to its span.
					if (group.IsExtendable())
					{
						for (int next = column + 1; next <= _maxContentColumn; next++)
						{
							if (!CanJoin(group, rowInfo, row, next))
							{
								break;
							}
							group.Span++;
						}
					}
					WriteCell(rowInfo, group, row, column);
					// Jumps to the group's last column so the loop's increment resumes after the
					// span.
					column = group.GetLastColumn();
					previous = group;
				}
			}
			if (!rowWritten)
			{
				continue;
			}
			// Trailing blank cells up to column 255 are written for a styled row, or with default
			// style 15 when WriteDefaults is set; a last column of 9 gives 246 cells.
			if (previous != null && previous.GetLastColumn() < 255)
			{
				if (rowInfo != null && rowInfo.GetStyleIndex() != 15)
				{
					WriteEmptyCells(rowInfo.GetStyleIndex(), 255 - previous.GetLastColumn());
				}
				else if (_data.WriteDefaults)
				{
					WriteEmptyCells(15, 255 - previous.GetLastColumn());
				}
			}
			// The print wrapper opened in WriteRowStart is closed after the row element.
			if (inPrintArea)
			{
				_writer.WriteEndElement();
			}
			_writer.WriteEndElement();
		}
		CloseOpenGroups();
		// With WriteDefaults the sheet is padded to row 65535 with one empty-rows element, for
		// 65536 rows in total.
		if (_data.WriteDefaults && _lastRow != 65535)
		{
			WriteEmptyRows(65535 - _lastRow);
		}
	}

	/// <summary>
	/// Opens a row element, first writing an empty-rows element for any skipped rows; for
	/// previousRow 3 and row 7 that covers 3 rows. The returned flag equals inPrintArea.
	/// </summary>
	private bool WriteRowStart(int previousRow, int row, CellInfo4 rowInfo, bool inPrintArea)
	{
		if (row != previousRow + 1)
		{
			CloseOpenGroups();
			WriteEmptyRows(row - previousRow - 1);
		}
		if (rowInfo != null)
		{
			// _rowInfoIndex already points past this row info here, which is why OpenOutlineGroups
			// steps back two places to find the previous one.
			OpenOutlineGroups(_rowInfoIndex, rowInfo);
			if (inPrintArea)
			{
				// The print wrapper is opened before the row element and closed after it in
				// WriteRows, so the nesting stays balanced.
				_writer.WriteStartElement(RecordTableEnumerator.Decode("", 8));
			}
			_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰ᤲ⬴䘶爸", 8));
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴", 8), RecordTableEnumerator.Decode("饮伬䏮吰搲䳴", 8), null, _data.FormatRowHeight(row));
			if (rowInfo.IsHidden())
			{
				_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 8), RecordTableEnumerator.Decode("", 8), null, RecordTableEnumerator.Decode("", 8));
			}
			return inPrintArea;
		}
		// A row without info ends outline groups, since it cannot belong to one.
		CloseOpenGroups();
		if (inPrintArea)
		{
			_writer.WriteStartElement(RecordTableEnumerator.Decode("", 8));
		}
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰ᤲ⬴䘶爸", 8));
		// The style attribute is written only when row defaults exist and give a style id.
		if (_data.RowDefaults != null && _data.RowDefaults.GetStyleId() != null)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁䡨㗪", 8), RecordTableEnumerator.Decode("遮Ὄ仁䡨㗪", 8), null, _data.RowDefaults.GetStyleId());
		}
		return inPrintArea;
	}

	/// <summary>
	/// Writes the merge size as column and row counts; a merge over columns 2..5 and rows 1..3
	/// gives 4 and 3.
	/// </summary>
	private void WriteMergeAttributes(RowGroup group)
	{
		_writer.WriteAttributeString(RecordTableEnumerator.Decode(":䨘裚襜觞訠謢矤箦", 19), RecordTableEnumerator.Decode(":䨘裚襜觞訠謢矤箦", 19), null, NumberFormatter.Format(group.Merge.LastColumn - group.Merge.FirstColumn + 1));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode(")毨毪毬毮", 19), RecordTableEnumerator.Decode(")毨毪毬毮", 19), null, NumberFormatter.Format(group.Merge.LastRow - group.Merge.FirstRow + 1));
	}

	/// <summary>
	/// Writes one cell element for a group: style, span, formula, merge size, typed value with
	/// optional hyperlink, comment and shapes, followed by placeholders for covered merge columns.
	/// </summary>
	private void WriteCell(CellInfo4 rowInfo, RowGroup group, int row, int column)
	{
		// Covered positions are written as placeholders only, with no cell element of their own.
		if (group.IsCovered())
		{
			WriteCoveredGroup(group);
			return;
		}
		CellValue8 cell = group.Cell;
		_writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
		if (group.Span > 1)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.Format(group.Span));
		}
		// A group without a cell still carries merge size and a style found through IndexOf2,
		// unless that style is -1 or 15.
		if (cell == null)
		{
			if (group.Merge != null)
			{
				WriteMergeAttributes(group);
			}
			int styleIndex = _grid.IndexOf2(null, row, column);
			if (styleIndex != -1 && styleIndex != 15)
			{
				_writer.WriteAttributeString(RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19), RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19), null, RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19) + styleIndex);
			}
		}
		else
		{
			CellKind5 kind = cell.ValueKind();
			// Negative numbers get their own kind so the switch below can pick a format branch for
			// them.
			if (kind == CellKind5.Number && cell.GetNumber() < 0.0)
			{
				kind = CellKind5.NegativeNumber;
			}
			// The style attribute is written for spanned groups or for a cell with an explicit
			// style other than 15.
			if (group.Span != 1 || (cell.GetStatus() != -1 && cell.GetStatus() != 15))
			{
				_writer.WriteAttributeString(RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19), RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19), null, RecordTableEnumerator.Decode("敜ᨮ仮䳴₶", 19) + cell.ComputeIndex());
			}
			else if (cell.GetStatus() == 15)
			{
				if (rowInfo != null && rowInfo.HasStyle())
				{
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
				}
				else
				{
					int columnIndex = _grid.Cells().FindColumn(column);
					if (columnIndex != -1)
					{
						int columnStyle = _grid.Cells().GetColumn(columnIndex).GetStyleIndex();
						if (columnStyle != -1 && columnStyle != 15)
						{
							_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						}
					}
				}
			}
			if (cell.HasFormula())
			{
				// A plain formula writes its text; a spanned array formula also writes the range
				// size, for example a range of 3 columns by 2 rows writes 3 and 2.
				if (!cell.HasSpan())
				{
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19) + _data.Formats.GetFormula(cell));
				}
				else if (cell.IsArrayFormula())
				{
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19) + _data.Formats.GetFormula(cell));
					BlobBuffer arrayFormula = cell.GetArrayFormula();
					int columns = arrayFormula.GetRange().LastColumn - arrayFormula.GetRange().FirstColumn + 1;
					int rows = arrayFormula.GetRange().LastRow - arrayFormula.GetRange().FirstRow + 1;
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.Format(columns));
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.Format(rows));
				}
			}
			if (group.Merge != null)
			{
				WriteMergeAttributes(group);
			}
			CellBlock link = group.Link;
			// Blank cells get no value attributes and no data element; the test uses the kind
			// before the negative-number reclassification.
			if (cell.ValueKind() != CellKind5.Blank)
			{
				bool writeData = true;
				// The number format kind for the cell, indexed by its computed style index,
				// selects how numbers are typed and formatted.
				BorderStyle9 format = _data.Formats.Kinds[cell.ComputeIndex()];
				switch (kind)
				{
				case CellKind5.Text:
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, cell.IsQuotePrefixed() ? RecordTableEnumerator.Decode("", 19) : RecordTableEnumerator.Decode("", 19));
					break;
				case CellKind5.Number:
					switch (format)
					{
					case BorderStyle9.Number:
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.FormatDecimal(cell.GetNumber()));
						break;
					case BorderStyle9.Date:
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, cell.GetDate().ToString(RecordTableEnumerator.Decode(".", 19)));
						break;
					case BorderStyle9.Scientific:
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.FormatNumber(cell.GetNumber()));
						break;
					default:
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, cell.GetDate().ToString(RecordTableEnumerator.Decode(".", 19)));
						break;
					}
					break;
				case CellKind5.NegativeNumber:
					if (format == BorderStyle9.General)
					{
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.FormatDecimal(cell.GetNumber()));
					}
					else if (format == BorderStyle9.Percent)
					{
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.FormatDecimal(cell.GetNumber()));
					}
					else
					{
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.FormatDecimal(cell.GetNumber()));
					}
					break;
				case CellKind5.RichText:
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
					// Rich text with HasFormula2 writes its runs through WriteRichText and turns
					// off the plain data element.
					if (cell.HasFormula2())
					{
						WriteRichText(cell);
						writeData = false;
					}
					else if (link != null)
					{
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, cell.ReadValue().ToString());
					}
					break;
				default:
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
					_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, cell.ReadValue().ToString());
					break;
				}
				if (writeData)
				{
					// Indenting is switched off while writing the data text, so no whitespace is
					// added inside it, and restored after the element ends.
					System.Xml.Formatting formatting = _writer.Formatting;
					_writer.Formatting = System.Xml.Formatting.None;
					_writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
					if (link != null)
					{
						_writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
						int linkType = link.GetLinkType(_data.Context.GetWorkbook());
						string address = link.GetAddress();
						// For link type 2 the address gets a prefix and '!' is replaced by '.', so
						// a sheet-qualified address such as Sheet1!A1 becomes Sheet1.A1 after the
						// prefix.
						if (linkType == 2)
						{
							address = RecordTableEnumerator.Decode("", 19) + address.Replace('!', '.');
						}
						_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, address);
						_writer.WriteString(cell.FormatText());
						_writer.WriteEndElement();
					}
					else
					{
						_writer.WriteString(cell.FormatText());
					}
					_writer.WriteEndElement();
					_writer.Formatting = formatting;
				}
			}
		}
		// Comment and shapes go inside the cell element; covered placeholders follow it as
		// siblings.
		if (group.Comment != null)
		{
			WriteComment(group.Comment);
		}
		WriteShapes(group);
		_writer.WriteEndElement();
		WriteCoveredCells(group);
	}

	/// <summary>
	/// After a merge's first cell, writes placeholders for the merge's remaining columns in this
	/// row, with child cells where shapes are anchored; a single-column merge writes nothing.
	/// </summary>
	private void WriteCoveredCells(RowGroup group)
	{
		if (group.Merge == null || group.Merge.FirstColumn == group.Merge.LastColumn)
		{
			return;
		}
		if (group.Children == null)
		{
			// Without children the rest of the merge is one placeholder run; columns 2..5 give a
			// count of 3.
			WriteCoveredCell(group.Merge.LastColumn - group.Merge.FirstColumn);
			return;
		}
		int column = group.Column;
		for (int i = 0; i < group.Children.Length; i++)
		{
			if (group.Children[i] == null)
			{
				continue;
			}
			// Gaps between children become placeholder runs; with columns 2..5 and a child only at
			// 5, columns 3 and 4 form one run of 2 and the child fills column 5.
			if (group.Children[i].Column != column + 1)
			{
				WriteCoveredCell(group.Children[i].Column - column - 1);
			}
			WriteChildCell(group.Children[i]);
			column = group.Children[i].Column;
		}
		if (column != group.Merge.LastColumn)
		{
			WriteCoveredCell(group.Merge.LastColumn - column - 1);
		}
	}

	/// <summary>
	/// Writes a group flagged as covered: its own position as a shape cell or a placeholder, then
	/// its children and the remaining merge columns.
	/// </summary>
	private void WriteCoveredGroup(RowGroup group)
	{
		// column tracks the last position written, starting just left of the group.
		int column = group.Column - 1;
		if (group.Shapes != null && group.Shapes.Count > 0)
		{
			WriteChildCell(group);
			column++;
		}
		if (group.Children != null)
		{
			for (int i = 0; i < group.Children.Length; i++)
			{
				if (group.Children[i] == null)
				{
					continue;
				}
				if (group.Children[i].Column != column + 1)
				{
					WriteCoveredCell(group.Children[i].Column - column - 1);
				}
				WriteChildCell(group.Children[i]);
				column = group.Children[i].Column;
			}
			if (column != group.Merge.LastColumn)
			{
				WriteCoveredCell(group.Merge.LastColumn - column - 1);
			}
			return;
		}
		int count = group.Merge.LastColumn - group.Merge.FirstColumn;
		// When the group's own position was not written as a shape cell it joins the run; a merge
		// over columns 2..5 at column 2 gives 3 + 1 = 4 placeholders.
		if (column == group.Column - 1)
		{
			count++;
		}
		WriteCoveredCell(count);
	}

	/// <summary>
	/// Adjusts column outline nesting for this run, then writes the run as column info elements,
	/// split around the print columns as in WriteSpan.
	/// </summary>
	internal void WriteCellRun(int index, BlockInfo column, int count)
	{
		int level = column.GetOutlineLevel();
		// Level 0 closes every open group.
		if (level == 0)
		{
			for (int i = 0; i < _openGroups; i++)
			{
				_writer.WriteEndElement();
			}
			_openGroups = 0;
		}
		else if (index == 0)
		{
			for (int j = 0; j < level; j++)
			{
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 7));
				_openGroups++;
			}
		}
		else
		{
			BlockInfo previous = _data.Context.GetGrid().Cells().GetColumn(index - 1);
			// A gap from the previous column info restarts nesting at this run's level.
			if (previous.GetIndex() + 1 != column.GetIndex())
			{
				CloseOpenGroups();
				for (int k = 0; k < level; k++)
				{
					_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 7));
					_openGroups++;
				}
			}
			else if (previous.GetOutlineLevel() > level)
			{
				_writer.WriteEndElement();
				_openGroups--;
			}
			else
			{
				// A contiguous deeper run opens the difference; previous level 1 and level 3 opens
				// 2 groups.
				for (int l = previous.GetOutlineLevel(); l < level; l++)
				{
					_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 7));
					_openGroups++;
				}
			}
		}
		if (_printFirstColumn != -1)
		{
			int first = column.GetIndex();
			int[] array = NumberFormatter.Clip(first, first + count - 1, _printFirstColumn, _printLastColumn);
			if (array != null)
			{
				if (array[0] != first)
				{
					WriteColumnInfo(column, array[0] - first);
				}
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬仮䳴₶", 7));
				WriteColumnInfo(column, array[1] - array[0] + 1);
				_writer.WriteEndElement();
				if (array[1] != first + count - 1)
				{
					WriteColumnInfo(column, first + count - 1 - array[1]);
				}
				return;
			}
		}
		WriteColumnInfo(column, count);
	}

	/// <summary>
	/// One column info element with width, a repeat count when it is not 1, a style attribute built
	/// from the column's style index, and a hidden flag when set.
	/// </summary>
	private void WriteColumnInfo(BlockInfo column, int count)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("", 19));
		string width = _data.FormatColumnWidth(column.GetIndex());
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, width);
		if (count != 1)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, NumberFormatter.Format(count));
		}
		int styleIndex = column.GetStyleIndex();
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19) + NumberFormatter.Format(styleIndex));
		if (column.IsHidden())
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 19), RecordTableEnumerator.Decode("", 19), null, RecordTableEnumerator.Decode("", 19));
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes rich text as spans: the run table holds 4-byte entries, a 16-bit start position
	/// followed by a 16-bit font index, and each span runs up to the next entry's start or to the
	/// end of the text.
	/// </summary>
	private void WriteRichText(CellValue8 cell)
	{
		ChartObject richText = (ChartObject)cell.GetRichText();
		string text = richText.Text;
		byte[] runs = richText.GetRuns();
		System.Xml.Formatting formatting = _writer.Formatting;
		_writer.Formatting = System.Xml.Formatting.None;
		_writer.WriteStartElement(RecordTableEnumerator.Decode("", 12));
		for (int offset = 0; offset < runs.Length; offset += 4)
		{
			int start = BitConverter.ToUInt16(runs, offset);
			int font = BitConverter.ToUInt16(runs, offset + 2);
			// Text before the first run's start is written without a span.
			if (offset == 0 && start > 0)
			{
				_writer.WriteString(text.Substring(0, start));
			}
			// A run starting at or past the end of the text ends the loop.
			if (start >= text.Length)
			{
				break;
			}
			string part;
			if (offset + 4 < runs.Length)
			{
				int end = BitConverter.ToUInt16(runs, offset + 4);
				// When the next start lies beyond the text, the rest of the text is taken and the
				// offset is moved to the end so the loop stops; for "Hello World" with runs at 0
				// and 6 the spans are "Hello " and "World".
				if (end < text.Length)
				{
					part = text.Substring(start, end - start);
				}
				else
				{
					part = text.Substring(start);
					offset = runs.Length;
				}
			}
			else
			{
				part = text.Substring(start);
			}
			_writer.WriteStartElement(RecordTableEnumerator.Decode("", 12));
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 12), RecordTableEnumerator.Decode("", 12), null, RecordTableEnumerator.Decode("", 12) + font);
			_writer.WriteString(part);
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
		_writer.Formatting = formatting;
	}

	/// <summary>
	/// Writes a run of blank cells; the count is written only when it is not 1 and the style only
	/// when it is not 15, which this writer treats as the default style throughout.
	/// </summary>
	private void WriteEmptyCells(int styleIndex, int count)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰", 18));
		if (count != 1)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 18), RecordTableEnumerator.Decode("遮Ὄ仁", 18), null, NumberFormatter.Format(count));
		}
		if (styleIndex != 15)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 18), RecordTableEnumerator.Decode("遮Ὄ仁", 18), null, RecordTableEnumerator.Decode(" ", 18) + NumberFormatter.Format(styleIndex));
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// A cell element holding only the group's shapes, used inside merges.
	/// </summary>
	private void WriteChildCell(RowGroup group)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("敜ᨮ仮", 19));
		WriteShapes(group);
		_writer.WriteEndElement();
	}

	/// <summary>
	/// A placeholder for covered merge columns, with a repeat count when it is not 1.
	/// </summary>
	private void WriteCoveredCell(int count)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬伮", 0));
		if (count != 1)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 0), RecordTableEnumerator.Decode("遮Ὄ仁", 0), null, NumberFormatter.Format(count));
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes each shape anchored to the group, choosing a chart or drawing element by the shape's
	/// Dock() kind; kinds without a case take the element suffix from the shape's flags.
	/// </summary>
	private void WriteShapes(RowGroup group)
	{
		if (group.Shapes == null || group.Shapes.Count == 0)
		{
			return;
		}
		foreach (CellEntry3 entry in group.Shapes)
		{
			ChartShape shape = entry.Shape;
			ElementKind4 kind = shape.Dock();
			switch (kind)
			{
			case ElementKind4.Chart:
				WriteChart((CellValue2)(object)shape, RecordTableEnumerator.Decode("䰎䲐", 4));
				break;
			case ElementKind4.TextBox:
			case ElementKind4.OleObject:
			case ElementKind4.Picture:
				WriteDrawing(entry, RecordTableEnumerator.Decode("䰎䲐", 4));
				break;
			default:
				WriteDrawing(entry, ColorParser.GetElementSuffix(entry.Shape.Flags()));
				break;
			}
		}
	}

	/// <summary>
	/// Writes a chart element whose name is a prefix plus the suffix; its id is the context's shape
	/// id base plus the chart's index, plus one.
	/// </summary>
	private void WriteChart(CellValue2 chart, string suffix)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("䰎䲐", 15) + suffix);
		int num = _context.GetShapeIdBase() + chart.FindIndex();
		int i = num + 1;
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, chart.GetMetrics().GetName() + RecordTableEnumerator.Decode("⨚＜", 15) + DateConverter.FormatPosition(chart.ResolveWidth(), chart.ColumnWidth()));
		double num2 = chart.LengthInInches();
		double num3 = chart.GapInInches();
		_ = chart.Padding();
		_ = chart.Border2();
		// Size and offset values are formatted and followed by a unit suffix.
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, NumberFormatter.Format(num2) + RecordTableEnumerator.Decode("䰚", 15));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, NumberFormatter.Format(num3) + RecordTableEnumerator.Decode("䰚", 15));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, NumberFormatter.Format(chart.SizeInInches()) + RecordTableEnumerator.Decode("䰚", 15));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, NumberFormatter.Format(chart.OffsetInInches()) + RecordTableEnumerator.Decode("䰚", 15));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 15), RecordTableEnumerator.Decode("遮Ὄ仁", 15), null, NumberFormatter.Format(chart.get_Index()));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("下位", 15), RecordTableEnumerator.Decode("下位", 15), null, chart.get_HeaderText());
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("下位", 15), RecordTableEnumerator.Decode("下位", 15), null, RecordTableEnumerator.Decode("鑜Ὴ", 15) + NumberFormatter.Format(i));
		// Source and frame children are written only for one suffix value.
		if (suffix == RecordTableEnumerator.Decode("下位", 15))
		{
			WriteChartSource(chart);
			WriteChartFrame(chart);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// The range attribute is built from the chart source's ranges through BuildReference.
	/// </summary>
	private void WriteChartSource(CellValue2 chart)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("䳼丮丠下위", 7));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("하몜뱮", 7), RecordTableEnumerator.Decode("하몜뱮", 7), null, BuildReference(chart.GetSource().GetRanges()));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("受服牢", 7), RecordTableEnumerator.Decode("受服牢", 7), null, RecordTableEnumerator.Decode("Ⱎﺐ쐲鷴ᶶ", 7) + NumberFormatter.Format(chart));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("䰚", 7), RecordTableEnumerator.Decode("䰚", 7), null, RecordTableEnumerator.Decode("䰚", 7));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), null, RecordTableEnumerator.Decode("鑜Ὴ", 7));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), null, RecordTableEnumerator.Decode("鑜Ὴ", 7));
		_writer.WriteEndElement();
	}

	private void WriteChartFrame(CellValue2 chart)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("敜ᨮ亰䡲₴匶", 12));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 12), RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 12), null, RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 12) + NumberFormatter.Format(chart));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("訜覞觠验觤訦ỨⲪ⴬", 12), RecordTableEnumerator.Decode("訜覞觠验觤訦ỨⲪ⴬", 12), null, RecordTableEnumerator.Decode("Ⱎﺐ쐲鷴ᶶ", 12));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("䰚", 12), RecordTableEnumerator.Decode("䰚", 12), null, RecordTableEnumerator.Decode("㍆", 12));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a drawing element for a text box, OLE object, picture or other shape: ids from the
	/// shape id base plus the shape index, anchor edges scaled by the palette, and a kind-specific
	/// body for one suffix value.
	/// </summary>
	private void WriteDrawing(CellEntry3 entry, string suffix)
	{
		ChartShape shape = entry.Shape;
		_writer.WriteStartElement(RecordTableEnumerator.Decode("对丈仡下", 14) + suffix);
		int num = _context.GetShapeIdBase() + shape.FindIndex();
		// The element carries both num + 1 and num, each after the same prefix.
		int i = num + 1;
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 14), RecordTableEnumerator.Decode("遮Ὄ仁", 14), null, RecordTableEnumerator.Decode("㍠", 14) + NumberFormatter.Format(i));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 14), RecordTableEnumerator.Decode("遮Ὄ仁", 14), null, RecordTableEnumerator.Decode("㍠", 14) + NumberFormatter.Format(num));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 14), RecordTableEnumerator.Decode("遮Ὄ仁", 14), null, NumberFormatter.Format(shape.get_Index()));
		if (shape.Dock() == ElementKind4.TextBox)
		{
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("下位", 14), RecordTableEnumerator.Decode("下位", 14), null, RecordTableEnumerator.Decode("⨚＜", 14));
		}
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("下位", 14), RecordTableEnumerator.Decode("下位", 14), null, shape.get_HeaderText());
		// The four anchor edges are each scaled by the shape's palette scale.
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), null, NumberFormatter.Format(entry.Shape.GetSourcePalette().GetScale(), entry.Left));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), null, NumberFormatter.Format(entry.Shape.GetSourcePalette().GetScale(), entry.Top));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), null, NumberFormatter.Format(entry.Shape.GetSourcePalette().GetScale(), entry.Right));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), RecordTableEnumerator.Decode("遮Ὄ据㗪", 14), null, NumberFormatter.Format(entry.Shape.GetSourcePalette().GetScale(), entry.Bottom));
		if (suffix == RecordTableEnumerator.Decode("下위", 14))
		{
			ElementKind4 kind = shape.Dock();
			switch (kind)
			{
			case ElementKind4.TextBox:
				WriteTextBody(shape);
				break;
			case ElementKind4.OleObject:
				WriteImageReference(shape, true);
				break;
			case ElementKind4.Picture:
				WriteImageData(shape);
				WriteImageReference(shape, false);
				break;
			}
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the text body element through TextBodyWriter, with an id built from the source's id.
	/// </summary>
	private void WriteTextBody(ChartShape shape)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬伮伲", 9));
		CellValueSource source = shape.Options();
		TextBodyWriter.Write(_writer, source, RecordTableEnumerator.Decode("\ue7e7\uf7c0걲", 9) + NumberFormatter.Format(source.GetId()));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes image data with the image's id and its bytes passed through NumberFormatter2.ToHex
	/// into one attribute.
	/// </summary>
	private void WriteImageData(ChartShape shape)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬氮称爲伶网", 7));
		BinaryImageHolder image = (BinaryImageHolder)(object)shape;
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("敜ᨮ䱮杰倲", 7), RecordTableEnumerator.Decode("敜ᨮ䱮杰倲", 7), null, image.GetId().ToString());
		string text = RecordTableEnumerator.Decode("Ⱎﺐ쐲鷴ᶶ", 7) + NumberFormatter2.ToHex(image.GetData());
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 7), RecordTableEnumerator.Decode("遮Ὄ仁", 7), null, text);
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("䰚", 7), RecordTableEnumerator.Decode("䰚", 7), null, RecordTableEnumerator.Decode("鑜Ὴ", 7));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), RecordTableEnumerator.Decode("\ue32c\uf7e7漮倰", 7), null, RecordTableEnumerator.Decode("鑜Ὴ", 7));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Joins the chart source ranges into one reference string, rewriting each formula that
	/// contains a marker into sheet and start and end cell parts.
	/// </summary>
	private string BuildReference(CellCollection ranges)
	{
		string text = "";
		for (int i = 0; i < ranges.Count; i++)
		{
			// Formulas without the marker are appended unchanged.
			if (ranges.GetItem(i).GetFormula().IndexOf(RecordTableEnumerator.Decode("㑥", 4)) < 0)
			{
				text += ranges.GetItem(i).GetFormula();
				continue;
			}
			// A marked formula loses its first character and a separator string, and must contain
			// '!' so that a sheet part and a cell part exist.
			string reference = ranges.GetItem(i).GetFormula().Substring(1).Replace(RecordTableEnumerator.Decode("戚", 4), "");
			string[] array = reference.Split('!');
			string sheet = array[0];
			string[] array2 = array[1].Split(':');
			// A single cell is repeated as both start and end, so both branches produce a start
			// and end pair.
			if (array2.Length == 1)
			{
				text = text + sheet + RecordTableEnumerator.Decode("戚", 4) + array2[0] + RecordTableEnumerator.Decode("戚", 4) + sheet + RecordTableEnumerator.Decode("戚", 4) + array2[0] + RecordTableEnumerator.Decode("戚", 4);
			}
			else
			{
				text = text + sheet + RecordTableEnumerator.Decode("戚", 4) + array2[0] + RecordTableEnumerator.Decode("戚", 4) + sheet + RecordTableEnumerator.Decode("戚", 4) + array2[1] + RecordTableEnumerator.Decode("戚", 4);
			}
		}
		return text;
	}

	/// <summary>
	/// Writes an image reference: the false branch treats the shape as BinaryImageHolder and writes
	/// its index, the true branch treats it as PictureShape and writes its item index and image
	/// format; both then write fixed attributes and a text body.
	/// </summary>
	private void WriteImageReference(ChartShape shape, bool isPicture)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("", 3));
		if (!isPicture)
		{
			BinaryImageHolder image = (BinaryImageHolder)(object)shape;
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ白", 3), RecordTableEnumerator.Decode("遮Ὄ白", 3), null, RecordTableEnumerator.Decode("遮Ὄ白", 3) + image.GetIndex());
		}
		else
		{
			PictureShape picture = (PictureShape)(object)shape;
			_writer.WriteAttributeString(RecordTableEnumerator.Decode("\ue3bc漞䳲䳴", 3), RecordTableEnumerator.Decode("\ue3bc漞䳲䳴", 3), null, RecordTableEnumerator.Decode("\ue3bc漞䳲䳴", 3) + picture.ItemIndex() + RecordTableEnumerator.Decode("⨚＜", 3) + picture.ImageFormat());
		}
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 3), RecordTableEnumerator.Decode("遮Ὄ仁", 3), null, RecordTableEnumerator.Decode("遮Ὄ仁", 3));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 3), RecordTableEnumerator.Decode("遮Ὄ仁", 3), null, RecordTableEnumerator.Decode("遮Ὄ仁", 3));
		CellValueSource source = shape.Options();
		TextBodyWriter.Write(_writer, source, RecordTableEnumerator.Decode("\ue7e7\uf7c0걲", 3) + NumberFormatter.Format(source.GetId()));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element for count consecutive empty rows with the row defaults' style id; with
	/// WriteDefaults it also holds a 256-cell blank run.
	/// </summary>
	private void WriteEmptyRows(int count)
	{
		_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲", 19));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("遮Ὄ仁", 19), RecordTableEnumerator.Decode("遮Ὄ仁", 19), null, NumberFormatter.Format(count));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("\uf7be鱱여 흧ꥄ蹲豖!7", 19), RecordTableEnumerator.Decode("\uf7be鱱여 흧ꥄ蹲豖!7", 19), null, _data.RowDefaults.GetStyleId());
		if (_data.WriteDefaults)
		{
			WriteEmptyCells(15, 256);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Adjusts row outline nesting for rowInfo, which sits at index - 1 because _rowInfoIndex was
	/// already advanced, so the previous info is at index - 2.
	/// </summary>
	private void OpenOutlineGroups(int index, CellInfo4 rowInfo)
	{
		if (rowInfo.GetOutlineLevel() == 0)
		{
			CloseOpenGroups();
			return;
		}
		// For the first row info, one group is opened per outline level.
		if (index <= 1)
		{
			for (int i = 0; i < rowInfo.GetOutlineLevel(); i++)
			{
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 4));
				_openGroups++;
			}
			return;
		}
		CellInfo4 previous = _data.Context.GetGrid().GetRowInfos().GetBlock(index - 2);
		// A gap from the previous row info restarts nesting; a contiguous shallower row closes one
		// group and a deeper one opens the difference.
		if (previous.RowIndex + 1 != rowInfo.RowIndex)
		{
			CloseOpenGroups();
			for (int j = 0; j < rowInfo.GetOutlineLevel(); j++)
			{
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 4));
				_openGroups++;
			}
		}
		else if (previous.GetOutlineLevel() > rowInfo.GetOutlineLevel())
		{
			_writer.WriteEndElement();
			_openGroups--;
		}
		else
		{
			for (int k = previous.GetOutlineLevel(); k < rowInfo.GetOutlineLevel(); k++)
			{
				_writer.WriteStartElement(RecordTableEnumerator.Decode("饮伬䏮吰搲䳴伶椸", 4));
				_openGroups++;
			}
		}
	}

	/// <summary>
	/// Writes a comment element with visibility, anchor edges and text; the shape's mode is set to
	/// its default value while writing and restored after the text is written.
	/// </summary>
	private void WriteComment(CellRange9 comment)
	{
		string text = "";
		_writer.WriteStartElement(RecordTableEnumerator.Decode("", 5));
		CellRecord6 shape = comment.GetShape();
		AnchorKind2 mode = shape.Mode();
		shape.ApplyMode(default(AnchorKind2));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, comment.IsVisible() ? RecordTableEnumerator.Decode("", 5) : RecordTableEnumerator.Decode("", 5));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, text);
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, NumberFormatter.Format(shape.GetSourcePalette().GetScale(), shape.GetProperties().GetAnchor().GetLeft()));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, NumberFormatter.Format(shape.GetSourcePalette().GetScale(), shape.GetProperties().GetAnchor().GetTop()));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, NumberFormatter.Format(shape.GetSourcePalette().GetScale(), shape.GetProperties().GetAnchor().GetRight()));
		_writer.WriteAttributeString(RecordTableEnumerator.Decode("", 5), RecordTableEnumerator.Decode("", 5), null, NumberFormatter.Format(shape.GetSourcePalette().GetScale(), shape.GetProperties().GetAnchor().GetBottom()));
		TextBodyWriter.Write(_writer, comment.GetTextSource(), text);
		// Restoring the saved mode after TextBodyWriter keeps the shape as it was before this
		// call.
		shape.ApplyMode(mode);
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Returns the first hyperlink whose range contains the cell, or null; a linear scan of every
	/// link, run once per visited cell by CreateGroup and CanJoin.
	/// </summary>
	private CellBlock FindHyperlink(int row, int column)
	{
		BoundsTracker links = _data.Context.GetHyperlinks();
		for (int i = 0; i < links.Count; i++)
		{
			CellBlock link = links.GetItem(i);
			if (link.GetRange().FirstRow <= row && link.GetRange().LastRow >= row && link.GetRange().FirstColumn <= column && link.GetRange().LastColumn >= column)
			{
				return link;
			}
		}
		return null;
	}
}
