/*
 * Writes one worksheet as XML through an XmlTextWriter. WriteWorksheet emits the sheet element,
 * then a column section over a fixed grid of columns 0 to 255, then a row section that runs to row
 * 65535 when afcn is set. The constructor reads row and column ranges from the sheet's lpz()
 * format and computes data extents from bounds, areas, drawing shapes, column style segments and
 * row runs. WriteRows matches row runs and stored cells through two forward-only cursors, which
 * assume both lists are in ascending order. CreateSegment gathers what sits at each position and
 * WriteCell renders it. Column and row group nesting share the _openElements counter.
 */
using System;
using System.Collections;
using System.Xml;

/// <summary>
/// Each instance writes one sheet once: the two cursors are set to zero only in the constructor and
/// only ever move forward.
/// </summary>
internal class RowWriter
{
	#region Constructor

	/// <summary>
	/// Caches the sheet, its loi() table and that table's agqj() run list, then parses the row and
	/// column ranges from lpz(). A range start of -1 is read by the writers as no range.
	/// StatisticsMaxCol must run last because it reads _book, _records and _sheet.
	/// </summary>
	internal RowWriter(Row2 dataHolder)
	{
		_dataHolder = dataHolder;
		_sheet = dataHolder.afch;
		_book = _sheet.loi();
		_records = _sheet.loi().agqj();
		_runCursor = _cellCursor = 0;
		CellFormat11 format = dataHolder.afch.lpz();
		SpreadsheetTextHelper.ParseZeroBasedRange(format, out _rowRangeStart, out _rowRangeEnd);
		SpreadsheetTextHelper.ParseCellRange(format, out _columnRangeStart, out _columnRangeEnd);
		StatisticsMaxCol();
	}
	#endregion

	#region Private Data
	private Row2 _dataHolder;
	private Worksheet2 _sheet;
	private RecordTable3 _book;
	private RecordList3 _records;
	/// <summary>
	/// Set by WriteWorksheet and used by every other writer method, so WriteWorksheet is the entry
	/// point.
	/// </summary>
	private XmlTextWriter _writer;
	/// <summary>
	/// Number of group elements currently open. WriteCellRange and WriteRunGroups raise it;
	/// CloseOpenElements closes that many elements and resets it.
	/// </summary>
	private int _openElements;

	/// <summary>
	/// Inclusive bounds. When a start is -1 the matching end is never read.
	/// </summary>
	private int _rowRangeStart;
	private int _columnRangeStart;
	private int _rowRangeEnd;
	private int _columnRangeEnd;

	/// <summary>
	/// Index into _records of the next row run not yet matched to a row.
	/// </summary>
	private int _runCursor;
	/// <summary>
	/// Index of the next stored cell from _book.agqp. It advances only when that cell sits at the
	/// position being examined.
	/// </summary>
	private int _cellCursor;

	/// <summary>
	/// _lastRow and _lastColumn widen the data extents by row runs and column style segments.
	/// WriteRows loops to _lastRow but scans cells only up to _lastDataRow and _lastDataColumn.
	/// </summary>
	private int _lastRow;
	private int _lastColumn;
	private int _lastDataRow;
	private int _lastDataColumn;
	#endregion

	#region Methods

	/// <summary>
	/// Returns what RecordTableEnumerator.b yields for key; all element and attribute names and
	/// fixed values come from here.
	/// </summary>
	private static string Literal(int key)
	{
		return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
	}

	/// <summary>
	/// Computes data extents as running maxima. Starting values come from GetCount(0) and
	/// ResolveFormatIndex(0); each bounds entry, each area in lpu() and each drawing shape can
	/// raise them. The column side reads Bottom, aees and GetEndX; the row side reads aeer, Left
	/// and GetStartX. Example: a starting row of 10 and one area whose Left is 40 give _lastDataRow
	/// 40.
	/// </summary>
	private void StatisticsMaxCol()
	{
		_lastDataRow = _book.GetCount(0);
		_lastDataColumn = _book.ResolveFormatIndex(0);
		for (int i = 0; i < _book.Sheet().Count; i++)
		{
			CellBounds bounds = _book.Sheet().lwy(i);
			if (bounds.Bottom > _lastDataColumn)
				_lastDataColumn = bounds.Bottom;
			if (bounds.aeer > _lastDataRow)
				_lastDataRow = bounds.aeer;
		}
		for (int i = 0; i < _sheet.lpu().Count; i++)
		{
			CellAddress2 address = _sheet.lpu().atup(i);
			if (address.axbv().aees > _lastDataColumn)
				_lastDataColumn = address.axbv().aees;
			if (address.axbv().Left > _lastDataRow)
				_lastDataRow = address.axbv().Left;
		}
		// Shapes count only when lqq() is non-null and lqp() holds entries.
		if (_sheet.lqq() != null && _sheet.lqp().Count > 0)
		{
			for (int i = 0; i < _sheet.lqp().Count; i++)
			{
				DrawingShape shape = _sheet.lqp().vza(i);
				if (shape.GetEndX() > _lastDataColumn)
					_lastDataColumn = shape.GetEndX();
				if (shape.GetStartX() > _lastDataRow)
					_lastDataRow = shape.GetStartX();
			}
		}
		// Only the last style segment and the last run are checked, so each is taken as the
		// furthest one.
		_lastColumn = _lastDataColumn;
		if (_book.Styles().Count > 0)
		{
			CellRecord5 lastSegment = _book.Styles().GetSegmentAt(_book.Styles().Count - 1);
			if (lastSegment.GetIndex() > _lastColumn)
				_lastColumn = lastSegment.GetIndex();
		}
		_lastRow = _lastDataRow;
		if (_records.Count > 0)
		{
			CellRow lastRun = _records.GetRunAt(_records.Count - 1);
			if (lastRun.akcz > _lastRow)
				_lastRow = lastRun.akcz;
		}
	}

	/// <summary>
	/// Opens the sheet element with the afck and afcl values and a value ending in lqs()+1 (an
	/// lqs() of 0 gives 1). The print area is added only when wja() is non-empty. Then come one
	/// fixed child, the columns, the rows, and the close. Columns go first because WriteColumns
	/// closes its group elements before WriteRows starts counting its own.
	/// </summary>
	internal void WriteWorksheet(XmlTextWriter writer)
	{
		_writer = writer;
		writer.WriteStartElement(Literal(5));
		writer.WriteAttributeString(Literal(5), Literal(5), null, _dataHolder.afck);
		writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5) + (_dataHolder.afch.lqs() + 1));
		writer.WriteAttributeString(Literal(5), Literal(5), null, _dataHolder.afcl);
		string printArea = _dataHolder.afch.lpz().wja();
		if (printArea != null && printArea != "")
			writer.WriteAttributeString(Literal(5), Literal(5), null, SpreadsheetTextHelper.ExpandAddressList(printArea, _dataHolder.afck));
		writer.WriteStartElement(Literal(5));
		writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5));
		writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5));
		writer.WriteEndElement();
		WriteColumns();
		WriteRows();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Closes as many elements as _openElements counts, innermost first as XmlWriter requires, then
	/// sets the count to zero. With nothing open it writes nothing.
	/// </summary>
	private void CloseOpenElements()
	{
		if (_openElements != 0)
		{
			for (int i = 0; i < _openElements; i++)
				_writer.WriteEndElement();
		}
		_openElements = 0;
	}

	#region Write Columns
	/// <summary>
	/// Walks afci.Styles() in order. Gaps are written as empty columns, each run of adjacent
	/// equivalent segments goes through one WriteCellRange call, and the rest is filled up to
	/// column 255. Example: equivalent segments at 3, 4 and 5 plus one at 7 give WriteRange(0,2), a
	/// range of 3, lastWritten 5, WriteRange(6,6), the segment at 7, then WriteRange(8,255).
	/// </summary>
	private void WriteColumns()
	{
		_dataHolder.afci.ResolveFormatIndex(0);
		ColumnPlan plan = _dataHolder.afci.Styles();
		int lastWritten = -1;
		int index = 0;
		while (index < plan.Count)
		{
			CellRecord5 first = plan.GetSegmentAt(index);
			// A difference above 1 means columns were skipped. Open groups are closed first so the
			// filler lies outside any group element.
			if (first.GetIndex() - lastWritten > 1)
			{
				CloseOpenElements();
				WriteRange(lastWritten + 1, first.GetIndex() - 1);
			}
			first.GetHandle();
			int next = index + 1;
			while (next < plan.Count)
			{
				CellRecord5 candidate = plan.GetSegmentAt(next);
				// A run continues only while the candidate's index equals first's index plus its
				// distance in the list, and the candidate is equivalent to first.
				if (candidate.GetIndex() - first.GetIndex() != next - index || !first.IsEquivalentTo(candidate))
					break;
				next++;
			}
			WriteCellRange(index, first, next - index);
			// Last column covered: first index plus run length minus one.
			lastWritten = first.GetIndex() + next - index - 1;
			index = next;
		}
		CloseOpenElements();
		// With no segments at all, columns 0 to 255 go out as one range.
		if (plan.Count == 0)
		{
			WriteRange(0, 255);
			return;
		}
		if (lastWritten < 255)
			WriteRange(lastWritten + 1, 255);
	}

	/// <summary>
	/// Writes columns first to last inclusive as empty columns. The part inside the column range is
	/// wrapped in a Literal(3) element. Example: range 2 to 4 over 0 to 255 gives 2 columns, then 3
	/// wrapped columns, then 251. With no range or no overlap, last-first+1 columns go out in one
	/// element.
	/// </summary>
	internal void WriteRange(int first, int last)
	{
		if (_columnRangeStart == -1)
		{
			WriteEmptyColumns(last - first + 1);
			return;
		}
		// The overlap start is read from [0] and its end from [1]; null means the ranges do not
		// meet.
		int[] overlap = SpreadsheetTextHelper.IntersectRange(first, last, _columnRangeStart, _columnRangeEnd);
		if (overlap == null)
		{
			WriteEmptyColumns(last - first + 1);
			return;
		}
		if (overlap[0] != first)
			WriteEmptyColumns(overlap[0] - first);
		_writer.WriteStartElement(Literal(3));
		WriteEmptyColumns(overlap[1] - overlap[0] + 1);
		_writer.WriteEndElement();
		if (overlap[1] != last)
			WriteEmptyColumns(last - overlap[1]);
	}

	/// <summary>
	/// One element covers count columns, with an attribute from afca.afdd(); the repeat attribute
	/// is left out when count is 1.
	/// </summary>
	private void WriteEmptyColumns(int count)
	{
		_writer.WriteStartElement(Literal(9));
		_writer.WriteAttributeString(Literal(9), Literal(9), null, _dataHolder.afca.afdd());
		_writer.WriteAttributeString(Literal(9), Literal(9), null, Literal(9));
		if (count != 1)
			_writer.WriteAttributeString(Literal(9), Literal(9), null, SpreadsheetTextHelper.IntToInvariantString(count));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Matches group nesting to the column's GetLowBits level before writing. Level 0 closes every
	/// group, and the first segment opens level groups. Otherwise the segment at index-1 in
	/// _book.Styles() decides: a gap in indexes closes all groups and reopens level groups, a lower
	/// level closes exactly one, and an equal or higher level opens the difference (1 to 3 opens
	/// two).
	/// </summary>
	internal void WriteCellRange(int index, CellRecord5 column, int count)
	{
		if (column.GetLowBits() == 0)
		{
			CloseOpenElements();
		}
		else if (index == 0)
		{
			for (int level = 0; level < column.GetLowBits(); level++)
			{
				_writer.WriteStartElement(Literal(0));
				_openElements++;
			}
		}
		else
		{
			CellRecord5 previous = _dataHolder.afch.loi().Styles().GetSegmentAt(index - 1);
			if (previous.GetIndex() + 1 != column.GetIndex())
			{
				CloseOpenElements();
				for (int level = 0; level < column.GetLowBits(); level++)
				{
					_writer.WriteStartElement(Literal(0));
					_openElements++;
				}
			}
			else if (previous.GetLowBits() > column.GetLowBits())
			{
				_writer.WriteEndElement();
				_openElements--;
			}
			else
			{
				for (int level = previous.GetLowBits(); level < column.GetLowBits(); level++)
				{
					_writer.WriteStartElement(Literal(0));
					_openElements++;
				}
			}
		}

		int first = column.GetIndex();
		// The overlap is wrapped in a Literal(0) element and the parts before and after are
		// written unwrapped. Example: columns 5 to 9 with range 7 to 20 give 2 columns, then 3
		// wrapped columns, and no trailing part.
		if (_columnRangeStart != -1)
		{
			int[] overlap = SpreadsheetTextHelper.IntersectRange(first, first + count - 1, _columnRangeStart, _columnRangeEnd);
			if (overlap != null)
			{
				if (overlap[0] != first)
					WriteColumn(column, overlap[0] - first);
				_writer.WriteStartElement(Literal(0));
				WriteColumn(column, overlap[1] - overlap[0] + 1);
				_writer.WriteEndElement();
				if (overlap[1] != first + count - 1)
					WriteColumn(column, first + count - 1 - overlap[1]);
				return;
			}
		}
		WriteColumn(column, count);
	}

	/// <summary>
	/// Width comes from afcu at the segment's index and the style from GetHandle with a prefix. A
	/// flag attribute is added when IsMarked.
	/// </summary>
	private void WriteColumn(CellRecord5 column, int count)
	{
		_writer.WriteStartElement(Literal(2));
		string width = _dataHolder.afcu(column.GetIndex());
		_writer.WriteAttributeString(Literal(2), Literal(2), null, width);
		if (count != 1)
			_writer.WriteAttributeString(Literal(2), Literal(2), null, SpreadsheetTextHelper.IntToInvariantString(count));
		int style = column.GetHandle();
		_writer.WriteAttributeString(Literal(2), Literal(2), null, Literal(2) + SpreadsheetTextHelper.IntToInvariantString(style));
		if (column.IsMarked())
			_writer.WriteAttributeString(Literal(2), Literal(2), null, Literal(2));
		_writer.WriteEndElement();
	}
	#endregion

	#region Write Rows
	/// <summary>
	/// Writes a row element only for rows in the row range, rows with a run, or rows holding a cell
	/// segment. Skipped rows become WriteEmptyRows blocks through BeginRow.
	/// </summary>
	private void WriteRows()
	{
		int previousRow = -1;
		WorkbookContext3 context = _book.Book().tdi();
		for (int row = 0; row <= _lastRow; row++)
		{
			context.afps();
			bool rowStarted = false;
			bool inRowRange = _rowRangeStart != -1 && row >= _rowRangeStart && row <= _rowRangeEnd;
			CellRow run = null;
			// A run is used only when its akcz equals this row; the cursor then moves past it.
			if (_runCursor < _records.Count)
			{
				run = _records.GetRunAt(_runCursor);
				if (run.akcz != row)
					run = null;
				else
					_runCursor++;
			}
			if (inRowRange)
			{
				BeginRow(previousRow, row, run, inRowRange);
				rowStarted = true;
				previousRow = row;
			}
			else if (run != null)
			{
				// A run past the data rows whose akea() is 0 yields no row element and no cell
				// scan, though its cursor slot is already consumed.
				if (row > _lastDataRow && run.akea() == 0)
					continue;
				BeginRow(previousRow, row, run, inRowRange);
				rowStarted = true;
				previousRow = row;
			}

			Segment2 last = null;
			if (row <= _lastDataRow)
			{
				for (int column = 0; column <= _lastDataColumn; column++)
				{
					Segment2 segment = CreateSegment(run, row, column);
					if (segment == null)
						continue;
					// Rows without a run and outside the range start only at their first segment,
					// so empty rows stay inside an empty-row block.
					if (!rowStarted)
					{
						BeginRow(previousRow, row, run, inRowRange);
						rowStarted = true;
						previousRow = row;
					}
					// lastEnd is -1 before the first segment, so a segment at column 3 first
					// writes 3 empty cells. Their style is the run's akdr(), or 15 with no run.
					int lastEnd = last != null ? last.EndPosition() : -1;
					if (column != lastEnd + 1)
						WriteEmptyCells(run == null ? 15 : run.akdr(), column - lastEnd - 1);
					// Leaf segments absorb following columns while CanJoinSegment accepts them, so
					// neighbouring plain cells become one wider element.
					if (segment.IsLeaf())
					{
						for (int next = column + 1; next <= _lastDataColumn; next++)
						{
							if (!CanJoinSegment(segment, run, row, next))
								break;
							segment.Width++;
						}
					}
					WriteCell(run, segment, row, column);
					// Resumes after the segment's end, skipping the columns it covers.
					column = segment.EndPosition();
					last = segment;
				}
			}

			// Rows never started produce no output, not even closing tags.
			if (!rowStarted)
				continue;
			// Pads to column 255, in the run's akdr() style when that is not 15, or with 15 only
			// when afcn is set. A last segment ending at 200 pads 55 cells.
			if (last != null && last.EndPosition() < 255)
			{
				if (run != null && run.akdr() != 15)
					WriteEmptyCells(run.akdr(), 255 - last.EndPosition());
				else if (_dataHolder.afcn)
					WriteEmptyCells(15, 255 - last.EndPosition());
			}
			// BeginRow opened an extra wrapper for in-range rows, so two elements close here,
			// otherwise one.
			if (inRowRange)
				_writer.WriteEndElement();
			_writer.WriteEndElement();
		}
		CloseOpenElements();
		// Example: _lastRow 99 writes one block of 65436 empty rows, covering rows 100 to 65535.
		if (_dataHolder.afcn && _lastRow != 65535)
			WriteEmptyRows(65535 - _lastRow);
	}

	/// <summary>
	/// A gap since previousRow closes open groups and writes the skipped rows; previousRow 2 and
	/// row 6 write a block of 3. With a run, the row gets group nesting, a height from afcv(row),
	/// and a flag when akdw() is set. Without one, all groups close and the row gets afbz.ashj()
	/// when present. In-range rows get an extra wrapper first, which WriteRows closes.
	/// </summary>
	private bool BeginRow(int previousRow, int row, CellRow run, bool inRowRange)
	{
		if (row != previousRow + 1)
		{
			CloseOpenElements();
			WriteEmptyRows(row - previousRow - 1);
		}
		if (run != null)
		{
			// _runCursor already points past run, so WriteRunGroups finds the previous run at
			// cursor-2.
			WriteRunGroups(_runCursor, run);
			if (inRowRange)
				_writer.WriteStartElement(Literal(19));
			_writer.WriteStartElement(Literal(19));
			_writer.WriteAttributeString(Literal(19), Literal(19), null, _dataHolder.afcv(row));
			if (run.akdw())
				_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
			return inRowRange;
		}
		CloseOpenElements();
		if (inRowRange)
			_writer.WriteStartElement(Literal(19));
		_writer.WriteStartElement(Literal(19));
		if (_dataHolder.afbz != null && _dataHolder.afbz.ashj() != null)
			_writer.WriteAttributeString(Literal(19), Literal(19), null, _dataHolder.afbz.ashj());
		return inRowRange;
	}

	/// <summary>
	/// One element stands for count empty rows and carries afbz.ashj(). It holds 256 empty cells
	/// when afcn is set.
	/// </summary>
	private void WriteEmptyRows(int count)
	{
		_writer.WriteStartElement(Literal(6));
		_writer.WriteAttributeString(Literal(6), Literal(6), null, SpreadsheetTextHelper.IntToInvariantString(count));
		_writer.WriteAttributeString(Literal(6), Literal(6), null, _dataHolder.afbz.ashj());
		if (_dataHolder.afcn)
			WriteEmptyCells(15, 256);
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Row counterpart of WriteCellRange's nesting, with akdz() as the level. Level 0 closes all
	/// groups; the first run (cursor at most 1) opens level groups. A non-adjacent previous run
	/// closes all and reopens, a deeper previous run closes one, and otherwise the difference is
	/// opened.
	/// </summary>
	private void WriteRunGroups(int cursor, CellRow run)
	{
		if (run.akdz() == 0)
		{
			CloseOpenElements();
			return;
		}
		if (cursor <= 1)
		{
			for (int level = 0; level < run.akdz(); level++)
			{
				_writer.WriteStartElement(Literal(16));
				_openElements++;
			}
			return;
		}
		CellRow previous = _dataHolder.afch.loi().agqj().GetRunAt(cursor - 2);
		if (previous.akcz + 1 != run.akcz)
		{
			CloseOpenElements();
			for (int level = 0; level < run.akdz(); level++)
			{
				_writer.WriteStartElement(Literal(16));
				_openElements++;
			}
		}
		else if (previous.akdz() > run.akdz())
		{
			_writer.WriteEndElement();
			_openElements--;
		}
		else
		{
			for (int level = previous.akdz(); level < run.akdz(); level++)
			{
				_writer.WriteStartElement(Literal(16));
				_openElements++;
			}
		}
	}
	#endregion

	#region Segments
	/// <summary>
	/// Handles a column covered by a span after its first column. It still consumes a stored cell
	/// here so _cellCursor stays in step with the scan. It returns a segment only when afcw gives
	/// shape children; StartIndex holds the row and EndIndex the column.
	/// </summary>
	private Segment2 CreateSpanSegment(Span span, int row, int column)
	{
		Cell4 cell = null;
		if (_cellCursor < _book.agqc())
		{
			cell = _book.agqp(_cellCursor);
			if (cell.ube() == column && cell.uax() == row)
				_cellCursor++;
			else
				cell = null;
		}
		ArrayList children = _dataHolder.afcw(row, column);
		if (children == null)
			return null;
		Segment2 segment = new Segment2();
		segment.StartIndex = row;
		segment.EndIndex = column;
		segment.Children = children;
		return segment;
	}

	/// <summary>
	/// Decides whether column can join the widening segment, only peeking at the stored cell, which
	/// must report ubb() if present. Its level, found with CreateSegment's fallbacks, must equal
	/// segment.Level. The column must have no span, children, area or comment. The cursor moves
	/// only on success, so a rejected cell is still there when CreateSegment reaches this column.
	/// </summary>
	private bool CanJoinSegment(Segment2 segment, CellRow run, int row, int column)
	{
		Cell4 cell = null;
		if (_cellCursor < _book.agqc())
		{
			cell = _book.agqp(_cellCursor);
			if (cell.ube() != column || cell.uax() != row)
				cell = null;
		}
		if (cell != null && !cell.ubb())
			return false;
		int level = cell != null ? cell.GetStoredPosition() : -1;
		if (level == -1)
		{
			if (run != null && run.akds())
			{
				level = run.akdr();
			}
			else
			{
				int index = _book.Styles().FindIndex(column);
				if (index != -1)
					level = _book.Styles().GetSegmentAt(index).GetHandle();
			}
		}
		if (segment.Level != level)
			return false;
		if (_dataHolder.afcu(row, column) != null)
			return false;
		if (_dataHolder.afcw(row, column) != null)
			return false;
		if (FindMergedArea(row, column) != null)
			return false;
		if (_dataHolder.afcx(row, column) != null)
			return false;
		if (cell != null)
			_cellCursor++;
		return true;
	}

	/// <summary>
	/// Collects the stored cell (consuming the cursor), span and shape children at this position.
	/// The area and comment are looked up only when there is no span or the span starts here.
	/// Returns null when all five are absent.
	/// </summary>
	private Segment2 CreateSegment(CellRow run, int row, int column)
	{
		Cell4 cell = null;
		if (_cellCursor < _book.agqc())
		{
			cell = _book.agqp(_cellCursor);
			if (cell.ube() != column || cell.uax() != row)
				cell = null;
			else
				_cellCursor++;
		}
		Span span = _dataHolder.afcu(row, column);
		ArrayList children = _dataHolder.afcw(row, column);
		CellAddress2 mergedArea = null;
		CellValue4 comment = null;
		if (span == null || (span.apwd == column && span.apwb == row))
		{
			mergedArea = FindMergedArea(row, column);
			comment = _dataHolder.afcx(row, column);
		}
		if (cell == null && span == null && children == null && mergedArea == null && comment == null)
			return null;

		Segment2 segment = new Segment2();
		segment.StartIndex = row;
		segment.EndIndex = column;
		segment.Children = children;
		segment.Owner = cell;
		segment.Entry = span;
		segment.Options = mergedArea;
		segment.Attributes = comment;
		// Parts has one slot per covered column after the first: a span from 2 to 5 gets 3 slots,
		// and column 4 lands in slot 1.
		if (span != null)
		{
			for (column++; column <= span.apwe; column++)
			{
				Segment2 part = CreateSpanSegment(span, row, column);
				if (part == null)
					continue;
				if (segment.Parts == null)
					segment.Parts = new Segment2[span.apwe - span.apwd];
				segment.Parts[column - span.apwd - 1] = part;
			}
		}
		// Level falls back from the cell's stored position to the run's akdr() when akds() is set,
		// then to the handle of the column segment found by FindIndex. It stays -1 when none
		// applies.
		segment.Level = cell != null ? cell.GetStoredPosition() : -1;
		if (segment.Level == -1)
		{
			if (run != null && run.akds())
			{
				segment.Level = run.akdr();
			}
			else
			{
				int index = _book.Styles().FindIndex(column);
				if (index != -1)
					segment.Level = _book.Styles().GetSegmentAt(index).GetHandle();
			}
		}
		return segment;
	}

	/// <summary>
	/// Linear scan returning the first area whose axbv() has Left ≤ row ≤ aeer and aees ≤ column ≤
	/// Bottom, or null.
	/// </summary>
	private CellAddress2 FindMergedArea(int row, int column)
	{
		RangeCollection areas = _dataHolder.afch.lpu();
		for (int i = 0; i < areas.Count; i++)
		{
			CellAddress2 area = areas.atup(i);
			if (area.axbv().Left > row)
				continue;
			if (area.axbv().aeer < row)
				continue;
			if (area.axbv().aees > column)
				continue;
			if (area.axbv().Bottom < column)
				continue;
			return area;
		}
		return null;
	}
	#endregion

	#region Write Cells
	/// <summary>
	/// Segments flagged by IsOpeningMismatch go out as part cells only. Otherwise one cell element
	/// gets width, style, type and value attributes, a data child (linked when the segment has an
	/// area), then the comment and shapes. Covered span columns follow after it closes.
	/// </summary>
	private void WriteCell(CellRow run, Segment2 segment, int row, int column)
	{
		if (segment.IsOpeningMismatch())
		{
			WriteSpanParts(segment);
			return;
		}
		Cell4 cell = segment.Owner;
		_writer.WriteStartElement(Literal(19));
		if (segment.Width > 1)
			_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(segment.Width));
		if (cell == null)
		{
			// With no stored cell, the span size is written as columns apwe-apwd+1 and rows
			// apwc-apwb+1, so columns 2 to 4 give 3. The style from _book.FindIndex is left out
			// for -1 and 15.
			if (segment.Entry != null)
			{
				_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(segment.Entry.apwe - segment.Entry.apwd + 1));
				_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(segment.Entry.apwc - segment.Entry.apwb + 1));
			}
			int styleIndex = _book.FindIndex(null, row, column);
			if (styleIndex != -1 && styleIndex != 15)
				_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + styleIndex);
		}
		else
		{
			CellKind6 kind = cell.GetKind();
			// A negative DateTime value is rendered as a number; the unadjusted kind is still used
			// for the Blank test below.
			if (kind == CellKind6.DateTime && cell.ToDouble() < 0d)
				kind = CellKind6.Number;

			// A widened segment always gets the computed style. A single cell gets it unless the
			// stored position is -1 or 15. At 15, a fixed attribute is added when akds() is set or
			// the column handle is neither -1 nor 15.
			if (segment.Width != 1)
			{
				_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + cell.ComputePosition());
			}
			else
			{
				int position = cell.GetStoredPosition();
				if (position != -1 && position != 15)
				{
					_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + cell.ComputePosition());
				}
				else if (position == 15)
				{
					if (run != null && run.akds())
					{
						_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
					}
					else
					{
						int index = _book.Styles().FindIndex(column);
						if (index != -1)
						{
							int handle = _book.Styles().GetSegmentAt(index).GetHandle();
							if (handle != -1 && handle != 15)
								_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
						}
					}
				}
			}

			if (cell.HasCellValue())
			{
				// Without the style flag only the acab value is written. With the flag and
				// HasValue, the binding's extent is added: rows Bottom-aees+1, columns
				// aeer-Left+1.
				if (!cell.HasStyleFlag())
				{
					_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + _dataHolder.afcj.acab(cell));
				}
				else if (cell.HasValue())
				{
					_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + _dataHolder.afcj.acab(cell));
					ShapeRecord binding = cell.Binding();
					int rows = binding.Bounds().Bottom - binding.Bounds().aees + 1;
					int columns = binding.Bounds().aeer - binding.Bounds().Left + 1;
					_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(rows));
					_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(columns));
				}
			}

			if (segment.Entry != null)
			{
				_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(segment.Entry.apwe - segment.Entry.apwd + 1));
				_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.IntToInvariantString(segment.Entry.apwc - segment.Entry.apwb + 1));
			}

			CellAddress2 link = segment.Options;
			bool writeData = false;
			if (cell.GetKind() != CellKind6.Blank)
			{
				writeData = true;
				// The format kind found at the computed position picks how DateTime and Number
				// values are rendered.
				ItemKind2 format = _dataHolder.afcj.abzv[cell.ComputePosition()];
				switch (kind)
				{
					case CellKind6.Boolean:
						_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
						_writer.WriteAttributeString(Literal(19), Literal(19), null, cell.ToBoolean() ? Literal(19) : Literal(19));
						break;
					case CellKind6.DateTime:
						switch (format)
						{
							case ItemKind2.Number:
								_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
								_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.DoubleToInvariantText(cell.ToDouble()));
								break;
							case ItemKind2.DateTime:
								_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
								_writer.WriteAttributeString(Literal(19), Literal(19), null, cell.ubd().ToString(Literal(19)));
								break;
							case ItemKind2.Duration:
								_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
								_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.FormatDurationFromDays(cell.ToDouble()));
								break;
							default:
								_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
								_writer.WriteAttributeString(Literal(19), Literal(19), null, cell.ubd().ToString(Literal(19)));
								break;
						}
						break;
					case CellKind6.Number:
						if (format == ItemKind2.General)
						{
							_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
							_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.DoubleToInvariantText(cell.ToDouble()));
						}
						else if (format == ItemKind2.Percentage)
						{
							_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
							_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.DoubleToInvariantText(cell.ToDouble()));
						}
						else
						{
							_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
							_writer.WriteAttributeString(Literal(19), Literal(19), null, SpreadsheetTextHelper.DoubleToInvariantText(cell.ToDouble()));
						}
						break;
					case CellKind6.String:
						_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
						// WriteRichText writes its own data element, so the plain data child is
						// suppressed.
						if (cell.HasFormula2())
						{
							WriteRichText(cell);
							writeData = false;
						}
						else if (link != null)
						{
							_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
							_writer.WriteAttributeString(Literal(19), Literal(19), null, cell.GetDisplayValue().ToString());
						}
						break;
					default:
						_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
						_writer.WriteAttributeString(Literal(19), Literal(19), null, cell.GetDisplayValue().ToString());
						break;
				}
			}

			if (writeData)
			{
				// Indentation is off while the data child is written, so the writer adds no
				// whitespace inside the text; it is restored afterwards.
				Formatting formatting = _writer.Formatting;
				_writer.Formatting = Formatting.None;
				_writer.WriteStartElement(Literal(19));
				if (link != null)
				{
					_writer.WriteStartElement(Literal(19));
					int linkKind = link.axbu(_dataHolder.afch.loe());
					string address = link.axbw();
					// Link kind 2 gets a prefix and '!' becomes '.', so Sheet1!A1 becomes
					// Sheet1.A1 after the prefix.
					if (linkKind == 2)
						address = Literal(19) + address.Replace('!', '.');
					_writer.WriteAttributeString(Literal(19), Literal(19), null, address);
					_writer.WriteString(cell.Text());
					_writer.WriteEndElement();
				}
				else
				{
					_writer.WriteString(cell.Text());
				}
				_writer.WriteEndElement();
				_writer.Formatting = formatting;
			}
		}

		if (segment.Attributes != null)
			WriteComment(segment.Attributes);
		WriteShapes(segment);
		_writer.WriteEndElement();
		// Covered span columns are written as siblings after the cell element.
		WriteSpanTrail(segment);
	}

	/// <summary>
	/// Writes a span's covered columns after the first. A one-column span writes nothing. With no
	/// parts, apwe-apwd blank cells are written. Otherwise each part is written, with blank cells
	/// filling gaps counted from EndIndex; a part at EndIndex+2 first writes one blank.
	/// </summary>
	private void WriteSpanTrail(Segment2 segment)
	{
		if (segment.Entry == null)
			return;
		if (segment.Entry.apwd == segment.Entry.apwe)
			return;
		if (segment.Parts == null)
		{
			WriteBlankCells(segment.Entry.apwe - segment.Entry.apwd);
			return;
		}
		int last = segment.EndIndex;
		for (int i = 0; i < segment.Parts.Length; i++)
		{
			Segment2 part = segment.Parts[i];
			if (part == null)
				continue;
			if (part.EndIndex != last + 1)
				WriteBlankCells(part.EndIndex - last - 1);
			WritePartCell(part);
			last = part.EndIndex;
		}
		if (last != segment.Entry.apwe)
			WriteBlankCells(segment.Entry.apwe - last - 1);
	}

	/// <summary>
	/// No regular element is written for the first column; it becomes a part cell only if it has
	/// children. Without parts the blank count is apwe-apwd, plus one when the first column was not
	/// written, so a span from 2 to 5 gives 3 or 4. Gaps are counted from EndIndex-1.
	/// </summary>
	private void WriteSpanParts(Segment2 segment)
	{
		int last = segment.EndIndex - 1;
		if (segment.Children != null && segment.Children.Count > 0)
		{
			WritePartCell(segment);
			last++;
		}
		if (segment.Parts == null)
		{
			int count = segment.Entry.apwe - segment.Entry.apwd;
			if (last == segment.EndIndex - 1)
				count++;
			WriteBlankCells(count);
			return;
		}
		for (int i = 0; i < segment.Parts.Length; i++)
		{
			Segment2 part = segment.Parts[i];
			if (part == null)
				continue;
			if (part.EndIndex != last + 1)
				WriteBlankCells(part.EndIndex - last - 1);
			WritePartCell(part);
			last = part.EndIndex;
		}
		if (last != segment.Entry.apwe)
			WriteBlankCells(segment.Entry.apwe - last - 1);
	}

	/// <summary>
	/// A part cell is a Literal(3) element holding only that part's shapes.
	/// </summary>
	private void WritePartCell(Segment2 part)
	{
		_writer.WriteStartElement(Literal(3));
		WriteShapes(part);
		_writer.WriteEndElement();
	}

	private void WriteBlankCells(int count)
	{
		_writer.WriteStartElement(Literal(10));
		if (count != 1)
			_writer.WriteAttributeString(Literal(10), Literal(10), null, SpreadsheetTextHelper.IntToInvariantString(count));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// The count is omitted for 1 and the style for 15.
	/// </summary>
	private void WriteEmptyCells(int style, int count)
	{
		_writer.WriteStartElement(Literal(2));
		if (count != 1)
			_writer.WriteAttributeString(Literal(2), Literal(2), null, SpreadsheetTextHelper.IntToInvariantString(count));
		if (style != 15)
			_writer.WriteAttributeString(Literal(2), Literal(2), null, Literal(2) + SpreadsheetTextHelper.IntToInvariantString(style));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Splits akej into runs from GetData(), 4 bytes each: a UInt16 start and a UInt16 font, read
	/// by BitConverter in machine byte order. Text before the first start is written plain, and
	/// each run ends where the next begins. Example: length 10 with runs (0,1) and (4,2) writes
	/// characters 0-3 in font 1 and 4-9 in font 2.
	/// </summary>
	private void WriteRichText(Cell4 cell)
	{
		Formula2 value = (Formula2)cell.GetValue();
		string text = value.akej;
		byte[] runs = value.GetData();
		Formatting formatting = _writer.Formatting;
		_writer.Formatting = Formatting.None;
		_writer.WriteStartElement(Literal(6));
		for (int offset = 0; offset < runs.Length; offset += 4)
		{
			int start = BitConverter.ToUInt16(runs, offset);
			int font = BitConverter.ToUInt16(runs, offset + 2);
			if (offset == 0 && start > 0)
				_writer.WriteString(text.Substring(0, start));
			// A start at or past the end of the text ends the loop.
			if (start >= text.Length)
				break;
			string part;
			if (offset + 4 < runs.Length)
			{
				int end = BitConverter.ToUInt16(runs, offset + 4);
				if (end < text.Length)
				{
					part = text.Substring(start, end - start);
				}
				else
				{
					part = text.Substring(start);
					// When the next start lies past the text, this run takes the rest and offset
					// jumps to the end to stop the loop.
					offset = runs.Length;
				}
			}
			else
			{
				part = text.Substring(start);
			}
			_writer.WriteStartElement(Literal(6));
			_writer.WriteAttributeString(Literal(6), Literal(6), null, Literal(6) + font);
			_writer.WriteString(part);
			_writer.WriteEndElement();
		}
		_writer.WriteEndElement();
		_writer.Formatting = formatting;
	}

	/// <summary>
	/// The file's mode is set to Default while the comment is written and restored afterwards.
	/// tkc() picks one of two values for the first attribute. Four awye() values are scaled with
	/// tfg() by FormatFixedUnit.
	/// </summary>
	private void WriteComment(CellValue4 comment)
	{
		string author = "";
		_writer.WriteStartElement(Literal(7));
		File2 file = comment.tjt();
		CellKind7 mode = file.GetMode();
		file.SetMode(CellKind7.Default);
		_writer.WriteAttributeString(Literal(7), Literal(7), null, comment.tkc() ? Literal(7) : Literal(7));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, author);
		_writer.WriteAttributeString(Literal(7), Literal(7), null, SpreadsheetTextHelper.FormatFixedUnit((double)file.Options().tfg(), file.Commands().awye().frw()));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, SpreadsheetTextHelper.FormatFixedUnit((double)file.Options().tfg(), file.Commands().awye().frz()));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, SpreadsheetTextHelper.FormatFixedUnit((double)file.Options().tfg(), file.Commands().awye().frx()));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, SpreadsheetTextHelper.FormatFixedUnit((double)file.Options().tfg(), file.Commands().awye().fru()));
		XmlElementWriter.WriteNode(_writer, comment.tjr(), author);
		file.SetMode(mode);
		_writer.WriteEndElement();
	}
	#endregion

	#region Write Shapes
	/// <summary>
	/// Charts go to WriteChart, and text boxes, pictures and OLE objects go to WriteSnapshot, both
	/// with a Literal(13) suffix. Other kinds take a suffix from FormatColorIndex of the shape's
	/// style. Null or empty children write nothing.
	/// </summary>
	private void WriteShapes(Segment2 segment)
	{
		if (segment.Children == null || segment.Children.Count == 0)
			return;
		foreach (SheetSnapshot snapshot in segment.Children)
		{
			DrawingShape shape = snapshot.Source;
			NodeKind kind = shape.GetAlignment();
			switch (kind)
			{
				case NodeKind.Chart:
					WriteChart((BaseRecord)shape, Literal(13));
					break;
				case NodeKind.TextBox:
				case NodeKind.Picture:
				case NodeKind.OleObject:
					WriteSnapshot(snapshot, Literal(13));
					break;
				default:
					WriteSnapshot(snapshot, StyleConverter.FormatColorIndex(snapshot.Source.GetStyle()));
					break;
			}
		}
	}

	/// <summary>
	/// The element name is Literal(8) plus suffix. The id is lqs()+fta()+1, so 2 and 3 give 6.
	/// Sizes in centimetres are rounded with a unit appended. Source and link children are written
	/// only when suffix equals Literal(8).
	/// </summary>
	private void WriteChart(BaseRecord chart, string suffix)
	{
		_writer.WriteStartElement(Literal(8) + suffix);
		int index = _sheet.lqs() + chart.fta();
		int shapeId = index + 1;
		_writer.WriteAttributeString(Literal(8), Literal(8), null, chart.Metrics().loo() + Literal(8) + DateConverter.avgo(chart.GetSpanX(), chart.GetLeftPixels()));
		double width = chart.GetColumnSpanCentimeters();
		double height = chart.GetRowSpanCentimeters();
		chart.GetRightBound();
		chart.GetBottomBound();
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatRoundedDouble(width) + Literal(8));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatRoundedDouble(height) + Literal(8));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatRoundedDouble(chart.GetWidthCentimeters()) + Literal(8));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatRoundedDouble(chart.GetHeightCentimeters()) + Literal(8));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.IntToInvariantString(chart.fsy()));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, chart.ftg());
		_writer.WriteAttributeString(Literal(8), Literal(8), null, Literal(8) + SpreadsheetTextHelper.IntToInvariantString(shapeId));
		if (suffix == Literal(8))
		{
			WriteChartSource(chart);
			WriteChartLink(chart);
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Ranges come from BuildRangeReferences over TargetAccessor().rpz(), and the position from
	/// FormatRowColumn.
	/// </summary>
	private void WriteChartSource(BaseRecord chart)
	{
		_writer.WriteStartElement(Literal(7));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, BuildRangeReferences(chart.TargetAccessor().rpz()));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, Literal(7) + SpreadsheetTextHelper.FormatRowColumn(chart));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, Literal(7));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, Literal(7));
		_writer.WriteAttributeString(Literal(7), Literal(7), null, Literal(7));
		_writer.WriteEndElement();
	}

	private void WriteChartLink(BaseRecord chart)
	{
		_writer.WriteStartElement(Literal(5));
		_writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5) + SpreadsheetTextHelper.FormatRowColumn(chart));
		_writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5));
		_writer.WriteAttributeString(Literal(5), Literal(5), null, Literal(5));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes id lqs()+fta()+1 and index lqs()+fta(), plus four margins cast to int and scaled with
	/// tfg(). A body is added only when suffix equals Literal(8): text for text boxes, an image for
	/// pictures, and control data plus an image for OLE objects.
	/// </summary>
	private void WriteSnapshot(SheetSnapshot snapshot, string suffix)
	{
		DrawingShape shape = snapshot.Source;
		_writer.WriteStartElement(Literal(8) + suffix);
		int index = _sheet.lqs() + shape.fta();
		int shapeId = index + 1;
		_writer.WriteAttributeString(Literal(8), Literal(8), null, Literal(8) + SpreadsheetTextHelper.IntToInvariantString(shapeId));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, Literal(8) + SpreadsheetTextHelper.IntToInvariantString(index));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.IntToInvariantString(shape.fsy()));
		if (shape.GetAlignment() == NodeKind.TextBox)
			_writer.WriteAttributeString(Literal(8), Literal(8), null, Literal(8));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, shape.ftg());
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatFixedUnit((double)snapshot.Source.Options().tfg(), (int)snapshot.LeftMargin));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatFixedUnit((double)snapshot.Source.Options().tfg(), (int)snapshot.TopMargin));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatFixedUnit((double)snapshot.Source.Options().tfg(), (int)snapshot.BottomMargin));
		_writer.WriteAttributeString(Literal(8), Literal(8), null, SpreadsheetTextHelper.FormatFixedUnit((double)snapshot.Source.Options().tfg(), (int)snapshot.RightMargin));
		if (suffix == Literal(8))
		{
			NodeKind kind = shape.GetAlignment();
			switch (kind)
			{
				case NodeKind.TextBox:
					WriteTextBody(shape);
					break;
				case NodeKind.Picture:
					WriteImage(shape, true);
					break;
				case NodeKind.OleObject:
					WriteControl(shape);
					WriteImage(shape, false);
					break;
			}
		}
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the helper content under a name made from a prefix and vyk().
	/// </summary>
	private void WriteTextBody(DrawingShape shape)
	{
		_writer.WriteStartElement(Literal(8));
		AttributeInfo info = shape.GetOrCreateHelper();
		XmlElementWriter.WriteNode(_writer, info, Literal(8) + SpreadsheetTextHelper.IntToInvariantString(info.vyk()));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Expects a CacheItem; WriteSnapshot calls this only for OleObject shapes.
	/// </summary>
	private void WriteControl(DrawingShape shape)
	{
		_writer.WriteStartElement(Literal(17));
		CacheItem item = (CacheItem)shape;
		_writer.WriteAttributeString(Literal(17), Literal(17), null, item.Identifier.ToString());
		string progId = Literal(17) + NumberFormatter2.aubu(item.akar());
		_writer.WriteAttributeString(Literal(17), Literal(17), null, progId);
		_writer.WriteAttributeString(Literal(17), Literal(17), null, Literal(17));
		_writer.WriteAttributeString(Literal(17), Literal(17), null, Literal(17));
		_writer.WriteEndElement();
	}

	/// <summary>
	/// Text containing the Literal(7) marker is rebuilt as a reference: the first character is
	/// dropped, the marker removed, and the rest split at '!' into sheet and range, then at ':'.
	/// The sheet name goes before both ends, and a single cell serves as both, so S!A1:B2 uses A1
	/// and B2 while S!A1 uses A1 twice. Other text is appended unchanged.
	/// </summary>
	private string BuildRangeReferences(CellCollection cells)
	{
		string result = "";
		for (int i = 0; i < cells.Count; i++)
		{
			string text = cells.aksv(i).aukf();
			if (text.IndexOf(Literal(7)) >= 0)
			{
				string reference = text.Substring(1).Replace(Literal(7), "");
				string[] parts = reference.Split('!');
				string sheetName = parts[0];
				string[] range = parts[1].Split(':');
				string last = range.Length != 1 ? range[1] : range[0];
				result = result + sheetName + Literal(7) + range[0] + Literal(7) + sheetName + Literal(7) + last + Literal(7);
			}
			else
			{
				result += text;
			}
		}
		return result;
	}

	/// <summary>
	/// Pictures carry ItemCount() and ImageFormat(); OLE objects carry GetItemCount(). Each cast
	/// matches the isPicture flag that WriteSnapshot passes.
	/// </summary>
	private void WriteImage(DrawingShape shape, bool isPicture)
	{
		_writer.WriteStartElement(Literal(19));
		if (isPicture)
		{
			PictureShape picture = (PictureShape)shape;
			_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + picture.ItemCount() + Literal(19) + picture.ImageFormat());
		}
		else
		{
			CacheItem item = (CacheItem)shape;
			_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19) + item.GetItemCount());
		}
		_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
		_writer.WriteAttributeString(Literal(19), Literal(19), null, Literal(19));
		AttributeInfo info = shape.GetOrCreateHelper();
		XmlElementWriter.WriteNode(_writer, info, Literal(19) + SpreadsheetTextHelper.IntToInvariantString(info.vyk()));
		_writer.WriteEndElement();
	}
	#endregion

	#endregion
}
