/*
 * Walks a jagged grid of array elements as a window placed by a row offset, a column offset and
 * optional per-row column shifts, so logical cell (r, c) lives at data[r - rowOffset][c -
 * columnOffset - shift]. The constructor scans once to find the bounding box of non-null elements.
 * GetTile reads any cell directly. Reset, MoveTo and AdvanceRow step through non-null cells in
 * row-major order and share the _row, _column, _line, _lineEnd and _shift state. A cursor with a
 * single row or a single column reads that row or column at every position in that direction.
 */
using System;

internal class TileCursor : FormulaResult
{
	private readonly DataType _type;

	private readonly ArrayElement[][] _data;

	private readonly int _rowCount;

	private readonly int _columnCount;

	private readonly int _rowOffset;

	private readonly int _columnOffset;

	private readonly int _firstRow;

	private readonly int _lastRow;

	private readonly int _firstColumn;

	private readonly int _lastColumn;

	private readonly int[] _rowShifts;

	private int _row;

	private int _column;

	private ArrayElement[] _line;

	private int _lineEnd;

	private int _shift;

	/// <summary>
	/// Uses the whole array with no offsets or shifts and takes the column count from the first
	/// row, so data needs at least one row.
	/// </summary>
	public TileCursor(ArrayElement[][] data)
		: this(data, 0, 0, null, data.Length, data[0].Length, DataType.Array)
	{
	}

	public TileCursor(ArrayElement[][] data, int rowOffset, int columnOffset, int[] rowShifts, int rowCount, int columnCount, DataType type)
	{
		_data = data;
		_rowCount = rowCount;
		_columnCount = columnCount;
		_rowOffset = rowOffset;
		_columnOffset = columnOffset;
		_rowShifts = rowShifts;
		_type = type;
		// Only array rows whose logical index falls in 0 to rowCount - 1 are scanned, starting at
		// -rowOffset when the offset is negative.
		int rowLimit = Math.Min(rowCount - rowOffset, data.Length);
		bool single = _rowCount == 1 || _columnCount == 1;
		int firstRow = -1;
		int lastRow = -1;
		int firstColumn = columnCount;
		int lastColumn = -1;
		_shift = _columnOffset;
		for (_row = Math.Max(0, -_rowOffset); _row < rowLimit; _row++)
		{
			ArrayElement[] line = _data[_row];
			// Rows beyond the end of rowShifts use the plain column offset.
			_shift = _columnOffset;
			if (rowShifts != null && _row < rowShifts.Length)
			{
				_shift = _columnOffset + rowShifts[_row];
			}
			int start = Math.Max(0, -_shift);
			if (line == null)
			{
				continue;
			}
			// Scans each row right to left from the last index still inside columnCount after the
			// shift: columnCount 5, shift 2 and a line of 10 run from index 2 down to 0.
			for (_column = Math.Min(_columnCount - _shift, line.Length) - 1; _column >= start; _column--)
			{
				ArrayElement element = line[_column];
				if (element == null)
				{
					continue;
				}
				// For a single row or column, a formula element whose getter returns null is first
				// visited with a new FormatVisitor.
				if (single && element.__n59e19706d51d39f66711c265() == DataType.Formula)
				{
					FormulaBuilder builder = (FormulaBuilder)(object)element;
					if (builder.__nd4735e3a265e16eee03f5971() == null)
					{
						((ArrayValueBase)builder).__n5feceb66ffc86f38d952786c(new FormatVisitor());
					}
				}
				lastRow = _row;
				if (firstRow < 0)
				{
					firstRow = _row;
				}
				// Row bounds are kept as array indices, but column bounds are logical positions
				// with the shift applied.
				int column = _column + _shift;
				if (column > lastColumn)
				{
					lastColumn = column;
				}
				if (column < firstColumn)
				{
					firstColumn = column;
				}
			}
		}
		if (lastRow >= 0)
		{
			_firstRow = firstRow;
			_lastRow = lastRow;
			_firstColumn = firstColumn;
			_lastColumn = lastColumn;
		}
		else
		{
			// With no element found, each last bound sits one below its first, so LeftBound gives
			// 0, RightBound gives -1 and every walk ends at once.
			_lastRow = -_rowOffset - 1;
			_firstRow = -_rowOffset;
			_lastColumn = -2;
			_firstColumn = -1;
		}
		// Parks the cursor before logical row 0; int.MinValue marks that no column is current.
		_row = -_rowOffset - 1;
		_column = int.MinValue;
	}

	public int Columns()
	{
		return _rowCount;
	}

	public int Rows()
	{
		return _columnCount;
	}

	public int TileCount()
	{
		return Columns() * Rows();
	}

	public bool IsSingle()
	{
		return _rowCount == 1 && _columnCount == 1;
	}

	public DataType Transform()
	{
		return _type;
	}

	public ArrayElement GetTile(int row, int column)
	{
		// With rowOffset 2, logical row 7 reads data[5].
		if (_rowCount == 1)
		{
			row = 0;
		}
		row -= _rowOffset;
		if (row < _firstRow || row > _lastRow)
		{
			return null;
		}
		ArrayElement[] line = _data[row];
		if (line == null)
		{
			return null;
		}
		if (_columnCount == 1)
		{
			column = 0;
		}
		column -= _columnOffset;
		if (_rowShifts != null && row < _rowShifts.Length)
		{
			column -= _rowShifts[row];
		}
		if (column < 0 || column >= line.Length)
		{
			return null;
		}
		return line[column];
	}

	/// <summary>
	/// NextRow lands on the first non-null cell, and the decrement steps back one so that the next
	/// AdvanceRow returns it.
	/// </summary>
	public void Reset()
	{
		_row = _firstRow - 1;
		if (NextRow())
		{
			_column--;
		}
	}

	/// <summary>
	/// Moves to the first non-null cell at or after the logical (row, column) in row-major order
	/// and returns false past the last row; a true result leaves Current on that cell.
	/// </summary>
	public bool MoveTo(int row, int column)
	{
		row -= _rowOffset;
		if (row > _lastRow)
		{
			return false;
		}
		if (row < _firstRow)
		{
			_row = _firstRow - 1;
			return NextRow();
		}
		if (_row != row)
		{
			_row = row;
			if (!LoadRow())
			{
				return NextRow();
			}
		}
		column -= _shift;
		if (column == _column)
		{
			return true;
		}
		// Clamps the target to the row's first scanned index and to 0, then backs off one so that
		// AdvanceRow's increment lands on it.
		_column = Math.Max(Math.Max(column, _firstColumn - _shift), 0) - 1;
		return AdvanceRow();
	}

	public bool AdvanceRow()
	{
		if (_row > _lastRow)
		{
			return false;
		}
		_column++;
		if (_column < _lineEnd)
		{
			if (_line[_column] != null)
			{
				return true;
			}
			if (NextInRow())
			{
				return true;
			}
		}
		return NextRow();
	}

	private bool LoadRow()
	{
		_line = _data[_row];
		// With rowShifts null, _shift keeps _columnOffset from the constructor.
		if (_rowShifts != null)
		{
			if (_row < _rowShifts.Length)
			{
				_shift = _columnOffset + _rowShifts[_row];
			}
			else
			{
				_shift = _columnOffset;
			}
		}
		if (_line == null)
		{
			return false;
		}
		// Limits the row to the scanned column range: firstColumn 2, lastColumn 5, shift 1 and a
		// line of 10 give indices 1 to 4 with _lineEnd 5.
		_lineEnd = Math.Min(_line.Length, _lastColumn - _shift + 1);
		if (_lineEnd > Math.Max(0, _firstColumn - _shift))
		{
			_column = Math.Max(0, _firstColumn - _shift);
			return true;
		}
		return false;
	}

	private bool NextRow()
	{
		while (true)
		{
			_row++;
			if (_row > _lastRow)
			{
				return false;
			}
			if (!LoadRow())
			{
				continue;
			}
			// A loaded row starts at its first in-range index; if that slot is null, NextInRow
			// scans the rest of the row.
			if (_line[_column] != null || NextInRow())
			{
				return true;
			}
		}
	}

	private bool NextInRow()
	{
		while (true)
		{
			_column++;
			if (_column >= _lineEnd)
			{
				return false;
			}
			if (_line[_column] != null)
			{
				return true;
			}
		}
	}

	/// <summary>
	/// Valid only after MoveTo or AdvanceRow returned true.
	/// </summary>
	public ArrayElement Current()
	{
		return _data[_row][_column];
	}

	/// <summary>
	/// Returns the array row plus rowOffset; Row returns the array index plus the row's shift.
	/// </summary>
	public int Column()
	{
		return _row + _rowOffset;
	}

	public int Row()
	{
		return _column + _shift;
	}

	/// <summary>
	/// Takes an array row index, not a logical one, and the slice carries that row's own column
	/// shift.
	/// </summary>
	public FormulaResult Subview(int row)
	{
		if (_rowCount == 1)
		{
			return this;
		}
		ArrayElement[] line = _data[row];
		bool flag = false;
		int shift;
		if (_rowShifts == null)
		{
			shift = _columnOffset;
		}
		else if (row < _rowShifts.Length)
		{
			shift = _columnOffset + _rowShifts[row];
		}
		else
		{
			shift = _columnOffset;
		}
		return new TileSlice(line, flag, shift, _columnCount, 0, 1, _type);
	}

	/// <summary>
	/// Builds a TileWindow over the same data for the given column.
	/// </summary>
	public FormulaResult WithRow(int column)
	{
		if (_columnCount == 1)
		{
			return this;
		}
		return new TileWindow(_data, column, _rowOffset, _rowCount, _type);
	}

	/// <summary>
	/// Adds rowOffset back; the column bounds were stored with shifts already applied.
	/// </summary>
	public int LeftBound()
	{
		return _firstRow + _rowOffset;
	}

	public int RightBound()
	{
		return _lastRow + _rowOffset;
	}

	public int TopBound()
	{
		return _firstColumn;
	}

	public int BottomBound()
	{
		return _lastColumn;
	}
}
