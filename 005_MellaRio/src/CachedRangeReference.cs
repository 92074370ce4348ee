/*
 * Caches the evaluated values of a cell range so later lookups are answered from compact arrays
 * instead of re-reading cells. The constructor wraps the source range in one lazily filled Cell,
 * or in one Cell per chunk when Address.kdn and kdo differ and the range is chunked. Resolve
 * builds each unfilled Cell on first use, with Subdivide for the local table or Expand when
 * Address.kdm differs from the context's. Materialize then turns the stored arrays into a
 * RangeBase placed inside the requested bounds. Stored arrays are trimmed to their first and last
 * non-null values, and rowOffset and columnOffset record where they start relative to the owner's
 * first row and column.
 */
using System;
using System.Text;

internal class CachedRangeReference
{
	/// <summary>
	/// Holds one lazily built snapshot. While kind is 0, data is the source RangeBase. Kind 1 is a
	/// single row array, kind 2 a single column array, and kind 3 an object[] holding jagged row
	/// arrays plus an optional per-row column offset table.
	/// </summary>
	private class Cell
	{
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEmpty()
		{
			return kind == 0;
		}

		private object data;

		/// <summary>
		/// Row of the first stored value, relative to owner.StartX once the cell is built.
		/// </summary>
		private int rowOffset;

		/// <summary>
		/// Column of the first stored value, relative to owner.FirstColumn once the cell is built.
		/// ReadRow also uses it as scratch and leaves an absolute column in it, which its callers
		/// convert.
		/// </summary>
		private int columnOffset;

		private byte kind;

		internal Cell(RangeBase range)
		{
			kind = 0;
			data = range;
		}

		/// <summary>
		/// Places the cached array inside the requested bounds: each start position is the owner's
		/// corner, minus the bounds' corner, plus the stored offset. Example: owner.FirstColumn 4,
		/// bounds first column 2 and columnOffset 1 give 3, so the data begins three columns into
		/// the view. Kind 2 swaps the row and column arguments and passes true. Kind 0 yields null.
		/// </summary>
		internal RangeBase Materialize(CachedRangeReference owner, BoundsInfo bounds, ParseContext2 context)
		{
			switch (kind)
			{
				case 1:
					return new ArrayRange((IWorkbookNode[])data, false, owner.FirstColumn - bounds.adty() + columnOffset, bounds.aduf(), owner.StartX - bounds.adtv() + rowOffset, bounds.adug(), TokenKind3.Array);
				case 2:
					return new ArrayRange((IWorkbookNode[])data, true, owner.StartX - bounds.adtv() + rowOffset, bounds.adug(), owner.FirstColumn - bounds.adty() + columnOffset, bounds.aduf(), TokenKind3.Array);
				case 3:
				{
					object[] parts = (object[])data;
					return new ArrayView((IWorkbookNode[][])parts[0], owner.StartX - bounds.adtv() + rowOffset, owner.FirstColumn - bounds.adty() + columnOffset, (int[])parts[1], bounds.adug(), bounds.aduf(), TokenKind3.Array);
				}
				default:
					return null;
			}
		}

		/// <summary>
		/// Reads the local table once and replaces data with a trimmed snapshot. The kind is chosen
		/// from the source range's shape: a single cell, a single row, a single column or a block.
		/// Range coordinates are relative to the owner, so every table lookup adds StartX or
		/// FirstColumn. An empty or missing source leaves kind 1 with null data, which still marks
		/// the cell as built.
		/// </summary>
		internal void Subdivide(CachedRangeReference owner, RecordTable3 table, ParseContext2 context)
		{
			if (data == null)
			{
				kind = 1;
				return;
			}
			RangeBase range = (RangeBase)data;
			data = null;
			int lastRow = range.__n4a44dc15364204a80fe80e90();
			// A negative last row is treated as an empty source.
			if (lastRow < 0)
			{
				kind = 1;
				return;
			}
			int firstRow = range.__n19581e27de7ced00ff1ce50b();
			int firstColumn = range.__n4fc82b26aecb47d2868c4efb();
			int lastColumn = range.__n6b51d431df5d7f141cbececc();
			context = new ParseContext2(context);
			if (lastRow == firstRow)
			{
				kind = 1;
				if (lastColumn == firstColumn)
				{
					Cell4 cell = table.agqt(owner.StartX + firstRow, owner.FirstColumn + firstColumn);
					IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(cell, context);
					if (value != null)
					{
						data = new IWorkbookNode[] { value };
						rowOffset = firstRow;
						columnOffset = firstColumn;
					}
					return;
				}
				RecordList3 rowList = table.agqj();
				// A negative result from the exact-row search means this row has no record, so the
				// snapshot stays empty.
				int index = rowList.wdc(owner.StartX + firstRow, 0, rowList.Count - 1);
				if (index < 0)
				{
					return;
				}
				// The upper bound is the chunk's own last column, offset from the range's first
				// column.
				data = ReadRow(rowList.wdd(index), owner.FirstColumn + firstColumn, owner.FirstColumn + lastColumn, context);
				if (data != null)
				{
					rowOffset = firstRow;
					// ReadRow left the absolute column of its first value in columnOffset;
					// subtracting FirstColumn makes it relative, like rowOffset.
					columnOffset -= owner.FirstColumn;
				}
				return;
			}
			if (lastColumn == firstColumn)
			{
				kind = 2;
				// ReadColumn returns a full-height array that is not trimmed, so the offsets are
				// simply the range's first row and column.
				data = ReadColumn(table.agqj(), owner.FirstColumn + firstColumn, owner.StartX + firstRow, owner.StartX + lastRow, context, lastRow - firstRow + 1);
				if (data != null)
				{
					rowOffset = firstRow;
					columnOffset = firstColumn;
				}
				return;
			}
			RecordList3 rows = table.agqj();
			int lastIndex = rows.wdc(owner.StartX + lastRow, 0, rows.Count - 1);
			// A negative search result is read as the complement of the insertion point: -r-2
			// steps back to the last row before it, and -r-1 below moves to the first row after
			// it. Example: rows 2, 5 and 9 searched for 7 give r = -3, so lastIndex becomes 1,
			// which is row 5.
			if (lastIndex < 0)
			{
				lastIndex = -lastIndex - 2;
			}
			int rowIndex = rows.wdc(owner.StartX + firstRow, 0, lastIndex);
			if (rowIndex < 0)
			{
				rowIndex = -rowIndex - 1;
			}
			IWorkbookNode[][] rowValues = null;
			int[] columnOffsets = null;
			int fromColumn = owner.FirstColumn + firstColumn;
			int toColumn = owner.FirstColumn + lastColumn;
			// Scans forward to the first row that yields values, then backward from the end to the
			// last such row, so empty rows at either end are never stored.
			for (; rowIndex <= lastIndex; rowIndex++)
			{
				CellRow row = rows.wdd(rowIndex);
				IWorkbookNode[] values = ReadRow(row, fromColumn, toColumn, context);
				if (values == null)
				{
					continue;
				}
				// akcz is the row's absolute number. It is made relative only after the backward
				// scan, because the array indexes below subtract it in absolute terms.
				rowOffset = row.akcz;
				if (rowIndex >= lastIndex)
				{
					kind = 1;
					data = values;
					rowOffset -= owner.StartX;
					columnOffset -= owner.FirstColumn;
					return;
				}
				IWorkbookNode[] firstValues = values;
				// ReadRow overwrites columnOffset on every call, so the first row's offset is
				// saved here.
				int firstOffset = columnOffset;
				for (; lastIndex > rowIndex; lastIndex--)
				{
					row = rows.wdd(lastIndex);
					values = ReadRow(row, fromColumn, toColumn, context);
					if (values == null)
					{
						continue;
					}
					if (rowValues == null)
					{
						rowValues = new IWorkbookNode[row.akcz - rowOffset + 1][];
						rowValues[0] = firstValues;
					}
					rowValues[row.akcz - rowOffset] = values;
					if (columnOffsets != null)
					{
						columnOffsets[row.akcz - rowOffset] = columnOffset - owner.FirstColumn;
					}
					else if (columnOffset != firstOffset)
					{
						// The per-row table is created only once a row starts at a different
						// column. Rows already stored all matched the first row, so they get its
						// offset, and rows in between are set as the backward scan reaches them.
						// Example: FirstColumn 1, first row starting at column 3, and row index 4
						// starting at column 5 give 4 at index 4, and 2 at index 0 and at every
						// later index.
						columnOffsets = new int[rowValues.Length];
						columnOffsets[row.akcz - rowOffset] = columnOffset - owner.FirstColumn;
						columnOffset = firstOffset - owner.FirstColumn;
						columnOffsets[0] = columnOffset;
						for (int k = row.akcz - rowOffset + 1; k < rowValues.Length; k++)
						{
							columnOffsets[k] = columnOffset;
						}
					}
				}
				rowOffset -= owner.StartX;
				if (rowValues == null)
				{
					kind = 1;
					data = firstValues;
					columnOffset = firstOffset - owner.FirstColumn;
					return;
				}
				// With a per-row table, the shared offset is zeroed and the table carries each
				// row's start.
				columnOffset = columnOffsets != null ? 0 : firstOffset - owner.FirstColumn;
				break;
			}
			// rowValues is still null here only when no row in the span produced values.
			if (rowValues == null)
			{
				kind = 1;
				return;
			}
			kind = 3;
			data = new object[] { rowValues, columnOffsets };
		}

		/// <summary>
		/// Returns the row's evaluated values between fromColumn and toColumn, trimmed to the first
		/// and last non-null results, with null gaps kept in between. It stores the absolute column
		/// of the first value in columnOffset and skips cells without an AttachedTag. Example:
		/// values at columns 3 and 7 and nothing at 4 to 6 give a five-element array with entries 0
		/// and 4 filled, and columnOffset 3.
		/// </summary>
		private IWorkbookNode[] ReadRow(CellRow row, int fromColumn, int toColumn, ParseContext2 context)
		{
			int count = row.akdf();
			if (count < 1)
			{
				return null;
			}
			int last = row.akdi(toColumn, 0, count - 1);
			// -1 is the complement of insertion point 0, meaning every cell lies after toColumn.
			if (last == -1)
			{
				return null;
			}
			if (last < 0)
			{
				last = -last - 2;
			}
			int first = row.akdi(fromColumn, 0, last);
			if (first < 0)
			{
				first = -first - 1;
			}
			for (; first <= last; first++)
			{
				Cell4 cell = row.akdj(first);
				if (cell.AttachedTag == null)
				{
					continue;
				}
				IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(cell, context);
				if (value == null)
				{
					continue;
				}
				columnOffset = cell.ube();
				if (first >= last)
				{
					return new IWorkbookNode[] { value };
				}
				IWorkbookNode firstValue = value;
				IWorkbookNode[] values = null;
				// The first hit scanning back from the end fixes the array length; later hits fill
				// inner slots.
				for (; last > first; last--)
				{
					cell = row.akdj(last);
					if (cell.AttachedTag == null)
					{
						continue;
					}
					value = FormulaEvaluator7.ApplyVisitor(cell, context);
					if (value == null)
					{
						continue;
					}
					if (values == null)
					{
						values = new IWorkbookNode[cell.ube() - columnOffset + 1];
						values[0] = firstValue;
					}
					values[cell.ube() - columnOffset] = value;
				}
				if (values == null)
				{
					values = new IWorkbookNode[] { firstValue };
				}
				return values;
			}
			return null;
		}

		/// <summary>
		/// Collects one column over rows fromRow to toRow into an array of the given length,
		/// indexed by absolute row minus fromRow, so the array is not trimmed. Rows without the
		/// column or an AttachedTag, or whose value evaluates to null, leave null slots. Returns
		/// null when nothing was found.
		/// </summary>
		private IWorkbookNode[] ReadColumn(RecordList3 rows, int column, int fromRow, int toRow, ParseContext2 context, int length)
		{
			int count = rows.Count;
			if (count == 0)
			{
				return null;
			}
			int last = rows.wdc(toRow, 0, count - 1);
			if (last == -1)
			{
				return null;
			}
			if (last < 0)
			{
				last = -last - 2;
			}
			int index = rows.wdc(fromRow, 0, last);
			if (index < 0)
			{
				index = -index - 1;
			}
			IWorkbookNode[] values = null;
			for (; index <= last; index++)
			{
				CellRow row = rows.wdd(index);
				int cellIndex = row.akdi(column, 0, row.akdf() - 1);
				// A negative search result means this row has no cell in the column.
				if (cellIndex <= -1)
				{
					continue;
				}
				Cell4 cell = row.akdj(cellIndex);
				if (cell.AttachedTag == null)
				{
					continue;
				}
				IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(cell, context);
				if (value == null)
				{
					continue;
				}
				if (values == null)
				{
					values = new IWorkbookNode[length];
				}
				values[row.akcz - fromRow] = value;
			}
			return values;
		}

		/// <summary>
		/// Builds the same snapshot kinds as Subdivide, but reads every cell of the owner's full
		/// bounds through RangeValueResolver with the given sheetIndex instead of searching a row
		/// table. The source range's own extent is not consulted.
		/// </summary>
		internal void Expand(CachedRangeReference owner, int sheetIndex, ParseContext2 context)
		{
			// The source range is dropped first, so every path below leaves the cell built.
			data = null;
			if (owner.StartX == owner.StartY)
			{
				kind = 1;
				if (owner.FirstColumn != owner.LastColumn)
				{
					data = ReadExternalRow(owner, sheetIndex, owner.StartX, context);
					return;
				}
				IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(RangeValueResolver.ResolveDataRange(context.gyt(), (int)owner.Address.kdm, sheetIndex, owner.StartX, (int)owner.FirstColumn), context);
				if (value != null)
				{
					data = new IWorkbookNode[] { value };
				}
				return;
			}
			if (owner.FirstColumn == owner.LastColumn)
			{
				kind = 2;
				data = ReadExternalColumn(owner, sheetIndex, context);
				return;
			}
			IWorkbookNode[][] rowValues = null;
			int[] columnOffsets = null;
			for (int row = owner.StartX; row <= owner.StartY; row++)
			{
				IWorkbookNode[] values = ReadExternalRow(owner, sheetIndex, row, context);
				if (values == null)
				{
					continue;
				}
				rowOffset = row - owner.StartX;
				if (row >= owner.StartY)
				{
					kind = 1;
					data = values;
					return;
				}
				// ReadExternalRow already stores columnOffset relative to FirstColumn, so unlike
				// in Subdivide no conversion follows.
				int firstOffset = columnOffset;
				IWorkbookNode[] firstValues = values;
				for (int last = owner.StartY; last > row; last--)
				{
					values = ReadExternalRow(owner, sheetIndex, last, context);
					if (values == null)
					{
						continue;
					}
					if (rowValues == null)
					{
						rowValues = new IWorkbookNode[last - row + 1][];
						rowValues[0] = firstValues;
					}
					rowValues[last - row] = values;
					if (columnOffsets != null)
					{
						columnOffsets[last - row] = columnOffset;
					}
					else if (columnOffset != firstOffset)
					{
						columnOffsets = new int[rowValues.Length];
						columnOffsets[0] = firstOffset;
						for (int k = last - row + 1; k < rowValues.Length; k++)
						{
							columnOffsets[k] = firstOffset;
						}
						columnOffsets[last - row] = columnOffset;
					}
				}
				if (rowValues == null)
				{
					kind = 1;
					data = firstValues;
					return;
				}
				break;
			}
			if (rowValues == null)
			{
				kind = 1;
				return;
			}
			kind = 3;
			data = new object[] { rowValues, columnOffsets };
			if (columnOffsets != null)
			{
				columnOffset = 0;
			}
		}

		/// <summary>
		/// Evaluates one row across the owner's columns, trimmed at both ends like ReadRow. It sets
		/// columnOffset to the first value's column relative to FirstColumn.
		/// </summary>
		private IWorkbookNode[] ReadExternalRow(CachedRangeReference owner, int sheetIndex, int row, ParseContext2 context)
		{
			IWorkbookNode[] values = null;
			for (int column = owner.FirstColumn; column <= owner.LastColumn; column++)
			{
				IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(RangeValueResolver.ResolveDataRange(context.gyt(), (int)owner.Address.kdm, sheetIndex, row, column), context);
				if (value == null)
				{
					continue;
				}
				columnOffset = column - owner.FirstColumn;
				if (column >= owner.LastColumn)
				{
					values = new IWorkbookNode[] { value };
					break;
				}
				IWorkbookNode firstValue = value;
				for (int last = owner.LastColumn; last > column; last--)
				{
					value = FormulaEvaluator7.ApplyVisitor(RangeValueResolver.ResolveDataRange(context.gyt(), (int)owner.Address.kdm, sheetIndex, row, last), context);
					if (value == null)
					{
						continue;
					}
					if (values == null)
					{
						values = new IWorkbookNode[last - column + 1];
						values[0] = firstValue;
					}
					values[last - column] = value;
				}
				if (values == null)
				{
					values = new IWorkbookNode[] { firstValue };
				}
				break;
			}
			return values;
		}

		/// <summary>
		/// Column counterpart of ReadExternalRow: it covers StartX to StartY at FirstColumn, is
		/// trimmed at both ends, and puts the first value's relative row in rowOffset.
		/// </summary>
		private IWorkbookNode[] ReadExternalColumn(CachedRangeReference owner, int sheetIndex, ParseContext2 context)
		{
			IWorkbookNode[] values = null;
			for (int row = owner.StartX; row <= owner.StartY; row++)
			{
				IWorkbookNode value = FormulaEvaluator7.ApplyVisitor(RangeValueResolver.ResolveDataRange(context.gyt(), (int)owner.Address.kdm, sheetIndex, row, (int)owner.FirstColumn), context);
				if (value == null)
				{
					continue;
				}
				rowOffset = row - owner.StartX;
				if (row >= owner.StartY)
				{
					values = new IWorkbookNode[] { value };
					break;
				}
				IWorkbookNode firstValue = value;
				for (int last = owner.StartY; last > row; last--)
				{
					value = FormulaEvaluator7.ApplyVisitor(RangeValueResolver.ResolveDataRange(context.gyt(), (int)owner.Address.kdm, sheetIndex, last, (int)owner.FirstColumn), context);
					if (value == null)
					{
						continue;
					}
					if (values == null)
					{
						values = new IWorkbookNode[last - row + 1];
						values[0] = firstValue;
					}
					values[last - row] = value;
				}
				if (values == null)
				{
					values = new IWorkbookNode[] { firstValue };
				}
				break;
			}
			return values;
		}
	}

	internal AddressInfo Address;

	/// <summary>
	/// First row of the cached block. StartY is the last row and FirstColumn to LastColumn the
	/// column span, all inclusive.
	/// </summary>
	internal int StartX;

	internal int StartY;

	internal short FirstColumn;

	internal short LastColumn;

	/// <summary>
	/// Either one Cell or a Cell[] with one entry per chunk, where entry i maps to index
	/// Address.kdn + i.
	/// </summary>
	private object cellData;

	/// <summary>
	/// Starts at 1 and increases on every Resolve call.
	/// </summary>
	internal int Revision;

	public CachedRangeReference(BoundsInfo bounds, AddressInfo address, RangeBase range)
	{
		Revision = 1;
		Address = address;
		StartX = bounds.adtv();
		FirstColumn = (short)bounds.adty();
		StartY = bounds.adub();
		LastColumn = (short)bounds.adue();
		// Per-chunk cells are used only when kdn and kdo differ and the range is a ChunkedRange;
		// otherwise the whole range becomes one Cell.
		if (address.kdn != address.kdo && range is ChunkedRange)
		{
			RangeBase[] chunks = ((ChunkedRange)range).GetChunks();
			Cell[] cells = new Cell[chunks.Length];
			cellData = cells;
			for (int i = 0; i < cells.Length; i++)
			{
				cells[i] = new Cell(chunks[i]);
			}
			return;
		}
		cellData = new Cell(range);
	}

	/// <summary>
	/// Compares this block with the given inclusive rectangle and returns 0 when disjoint, 3 when
	/// identical, 2 when this block lies inside the argument, 4 when the argument lies inside this
	/// block, and 1 for any other overlap. Example: rows 2 to 5, columns 1 to 3 against rows 1 to
	/// 6, columns 0 to 4 passes the disjoint test, takes the StartX &gt; firstRow branch, and
	/// returns 2.
	/// </summary>
	internal int ClassifyOverlap(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (StartY < firstRow || StartX > lastRow || LastColumn < firstColumn || FirstColumn > lastColumn)
		{
			return 0;
		}
		if (StartX < firstRow)
		{
			if (StartY < lastRow || FirstColumn > firstColumn || LastColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (StartX > firstRow)
		{
			if (StartY > lastRow || FirstColumn < firstColumn || LastColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (StartY < lastRow)
		{
			if (FirstColumn < firstColumn || LastColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (StartY > lastRow)
		{
			if (FirstColumn > firstColumn || LastColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (FirstColumn < firstColumn)
		{
			if (LastColumn < lastColumn)
			{
				return 1;
			}
			return 4;
		}
		if (FirstColumn > firstColumn)
		{
			if (LastColumn > lastColumn)
			{
				return 1;
			}
			return 2;
		}
		if (LastColumn < lastColumn)
		{
			return 2;
		}
		if (LastColumn != lastColumn)
		{
			return 4;
		}
		return 3;
	}

	/// <summary>
	/// Materializes the cached values for the requested bounds. Each cell's snapshot is built only
	/// on first use; later calls reuse the stored arrays and only rebuild the views.
	/// </summary>
	public RangeBase Resolve(BoundsInfo bounds, ParseContext2 context)
	{
		Revision++;
		// Values are read from the local table when Address.kdm equals the context's gyw();
		// otherwise Expand is used.
		bool isExternal = !(Address.kdm == context.gyw());
		if (Address.kdn == Address.kdo || cellData is Cell)
		{
			Cell cell = (Cell)cellData;
			if (cell.IsEmpty())
			{
				if (isExternal)
				{
					cell.Expand(this, Address.kdn, context);
				}
				else
				{
					cell.Subdivide(this, context.gyt().tdj((int)Address.kdn).loi(), context);
				}
			}
			return cell.Materialize(this, bounds, context);
		}
		Cell[] cells = (Cell[])cellData;
		RangeBase[] ranges = new RangeBase[cells.Length];
		for (int i = 0; i < ranges.Length; i++)
		{
			if (cells[i].IsEmpty())
			{
				if (isExternal)
				{
					cells[i].Expand(this, Address.kdn + i, context);
				}
				else
				{
					// Chunk i is read from the table at index kdn + i.
					cells[i].Subdivide(this, context.gyt().tdj(Address.kdn + i).loi(), context);
				}
			}
			ranges[i] = cells[i].Materialize(this, bounds, context);
		}
		return new ChunkedRange(ranges, bounds.adug(), bounds.aduf());
	}

	/// <summary>
	/// Formats the two corners with DateConverter.avgo and joins them with a colon.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(DateConverter.avgo(StartX, (int)FirstColumn));
		builder.Append(':');
		builder.Append(DateConverter.avgo(StartY, (int)LastColumn));
		return builder.ToString();
	}
}
