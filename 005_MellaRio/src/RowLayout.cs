/*
 * Keeps a sheet's pane split: the first row and column past the split, the split size on each axis
 * and the active pane number, with CellFormat3 as owner supplying grid sizes, the scroll origin
 * and the selections. ParseSpec and LayoutRegion set the split and the owner's origin, then call
 * Commit, which rebuilds one selection per pane. ScaleRange and ShiftRange resize the split when
 * columns or rows change inside it.
 */
using System;

internal class RowLayout
{
	private CellFormat3 _owner;

	private int _topRow;

	private short _leftColumn;

	private int _splitY;

	private int _splitX;

	/// <summary>
	/// Pane numbers run 0 to 3, and 3 is the top-left, top, left or no-split pane depending on
	/// which splits are set.
	/// </summary>
	private byte _activePane = 3;

	internal RowLayout(CellFormat3 owner)
	{
		_owner = owner;
	}

	public int GetOffset()
	{
		return _topRow;
	}

	public void SetOffset(int value)
	{
		_topRow = value;
	}

	public int GetLength()
	{
		return _leftColumn;
	}

	public void SetLength(int value)
	{
		// The cast to short keeps only the low 16 bits, so values outside the short range wrap.
		_leftColumn = (short)value;
	}

	/// <summary>
	/// With no split the result is None whatever the pane. With only _splitY set, pane 2 is Bottom.
	/// With only _splitX set, pane 1 is Right. With both set, panes 0, 1 and 2 are BottomRight,
	/// TopRight and BottomLeft.
	/// </summary>
	public LayoutState ReadState()
	{
		if (_splitX == 0)
		{
			if (_splitY == 0)
			{
				return LayoutState.None;
			}
			if (_activePane == 2)
			{
				return LayoutState.Bottom;
			}
			return LayoutState.Top;
		}
		if (_splitY == 0)
		{
			if (_activePane == 1)
			{
				return LayoutState.Right;
			}
			return LayoutState.Left;
		}
		switch (_activePane)
		{
		case 0:
			return LayoutState.BottomRight;
		case 1:
			return LayoutState.TopRight;
		case 2:
			return LayoutState.BottomLeft;
		}
		return LayoutState.TopLeft;
	}

	/// <summary>
	/// A state that doesn't fit the current split shape, such as Right with only rows split, leaves
	/// the pane number unchanged.
	/// </summary>
	public void ApplyState(LayoutState state)
	{
		if (_splitX == 0)
		{
			if (_splitY == 0)
			{
				_activePane = 3;
				return;
			}
			switch (state)
			{
			case LayoutState.Bottom:
				_activePane = 2;
				break;
			case LayoutState.Top:
				_activePane = 3;
				break;
			}
			return;
		}
		if (_splitY == 0)
		{
			switch (state)
			{
			case LayoutState.Left:
				_activePane = 3;
				break;
			case LayoutState.Right:
				_activePane = 1;
				break;
			}
			return;
		}
		switch (state)
		{
		case LayoutState.BottomLeft:
			_activePane = 2;
			break;
		case LayoutState.BottomRight:
			_activePane = 0;
			break;
		case LayoutState.TopLeft:
			_activePane = 3;
			break;
		case LayoutState.TopRight:
			_activePane = 1;
			break;
		}
	}

	internal byte GetMode()
	{
		return _activePane;
	}

	internal void SetMode(byte value)
	{
		_activePane = value;
	}

	/// <summary>
	/// Runs only when the column lies before _leftColumn and inside the owner's origin plus
	/// _splitX, and not when shrinking a split already one wide.
	/// </summary>
	internal void ScaleRange(int column, int delta)
	{
		if (_leftColumn <= column)
		{
			return;
		}
		if (_splitX <= 1 && delta < 0)
		{
			return;
		}
		int num = _owner.GetLeftColumn();
		if (column < num || column >= num + _splitX)
		{
			return;
		}
		int num2 = _splitX + delta;
		if (num2 > 0)
		{
			_splitX = num2;
		}
		else
		{
			// The split never drops below one: for _splitX 3 and delta -5, delta becomes -2, and
			// that reduced delta also moves _leftColumn and the selections.
			delta = -_splitX + 1;
			_splitX = 1;
		}
		Attributes selections = _owner.GetSelections();
		bool flag = false;
		_leftColumn += (short)delta;
		int count = selections.Count;
		for (int i = 0; i < count; i++)
		{
			CellItem item = (CellItem)selections[i];
			int count2 = item.GetRanges().Count;
			for (int j = 0; j < count2; j++)
			{
				flag = false;
				ArrowTheme range = (ArrowTheme)item.GetRanges()[j];
				range = CellMath.AdjustColumns(range, column, delta, ref flag);
				// When AdjustColumns sets the flag, the stored range is left as it was.
				if (!flag)
				{
					item.GetRanges()[j] = range;
				}
			}
			if (item.GetActiveColumn() >= column)
			{
				item.SetActiveColumn(item.GetActiveColumn() + delta);
				if (item.GetActiveColumn() < 0)
				{
					item.SetActiveColumn(0);
				}
			}
		}
	}

	internal void ShiftRange(int row, int delta)
	{
		if (_topRow <= row)
		{
			return;
		}
		if (_splitY <= 1 && delta < 0)
		{
			return;
		}
		int num = _owner.GetTopRow();
		if (row < num || row >= num + _splitY)
		{
			return;
		}
		int num2 = _splitY + delta;
		if (num2 > 0)
		{
			_splitY = num2;
		}
		else
		{
			delta = -_splitY + 1;
			_splitY = 1;
		}
		_topRow += delta;
		Attributes selections = _owner.GetSelections();
		bool flag = false;
		int count = selections.Count;
		for (int i = 0; i < count; i++)
		{
			CellItem item = (CellItem)selections[i];
			int count2 = item.GetRanges().Count;
			for (int j = 0; j < count2; j++)
			{
				flag = false;
				ArrowTheme range = (ArrowTheme)item.GetRanges()[j];
				range = CellMath.AdjustRows(range, row, delta, ref flag);
				if (!flag)
				{
					item.GetRanges()[j] = range;
				}
			}
			if (item.GetActiveRow() >= row)
			{
				item.SetActiveRow(item.GetActiveRow() + delta);
				// Unlike the column case, which clamps at 0, a row pushed back past the edited row
				// is clamped to that row.
				if (item.GetActiveRow() < row)
				{
					item.SetActiveRow(row);
				}
			}
		}
	}

	internal void CopyFrom(RowLayout other)
	{
		_topRow = other._topRow;
		_leftColumn = other._leftColumn;
		_splitY = other._splitY;
		_splitX = other._splitX;
		_activePane = other._activePane;
	}

	internal int ReadOffset()
	{
		return _topRow;
	}

	internal void WriteOffset(int value)
	{
		_topRow = value;
	}

	internal int ReadLength()
	{
		return _leftColumn;
	}

	internal void WriteLength(int value)
	{
		_leftColumn = (short)value;
	}

	internal int ReadPadding()
	{
		return _splitY;
	}

	internal void WritePadding(int value)
	{
		_splitY = value;
	}

	internal int ReadSpacing()
	{
		return _splitX;
	}

	internal void WriteSpacing(int value)
	{
		_splitX = value;
	}

	/// <summary>
	/// A zero row or column leaves that axis unsplit, and zero in both applies fixed defaults.
	/// </summary>
	internal void ParseSpec(string address)
	{
		int row;
		int column;
		AddressParser.Parse(address, out row, out column);
		if (row == 0)
		{
			if (column == 0)
			{
				_splitX = 8070;
				_splitY = 4275;
				_topRow = 15;
				_leftColumn = 8;
			}
			else
			{
				_splitY = 0;
				if (column < 8)
				{
					Grid grid = _owner.GetGrid();
					_splitX = 0;
					for (int i = 0; i < column; i++)
					{
						_splitX += grid.GetColumnWidthPixels(i);
					}
					// Summed pixel widths become twentieths of a point, rounded: 128 pixels at 96
					// DPI give 128 × 72 × 20 / 96 = 1920.
					_splitX = (int)((float)_splitX * 72f * 20f / (float)_owner.GetWorkbook().GetDpi() + 0.5);
				}
				else
				{
					_splitX = 8070;
				}
				_leftColumn = (short)column;
				_topRow = 0;
			}
		}
		else if (column == 0)
		{
			_splitX = 0;
			if (row >= 15)
			{
				_splitY = 4275;
			}
			else
			{
				Grid grid = _owner.GetGrid();
				_splitY = 0;
				for (int j = 0; j < row; j++)
				{
					// Each row height is scaled by 20 and rounded before it is added.
					_splitY += (int)((double)grid.GetRowHeight(j) * 20.0 + 0.5);
				}
			}
			_topRow = row;
			_leftColumn = 0;
		}
		else
		{
			if (row >= 15)
			{
				_splitY = 4275;
			}
			else
			{
				Grid grid = _owner.GetGrid();
				_splitY = 0;
				for (int k = 0; k < row; k++)
				{
					_splitY += (int)((double)grid.GetRowHeight(k) * 20.0 + 0.5);
				}
			}
			if (column >= 8)
			{
				_splitX = 8070;
			}
			else
			{
				Grid grid = _owner.GetGrid();
				_splitX = 0;
				for (int m = 0; m < column; m++)
				{
					_splitX += grid.GetColumnWidthPixels(m);
				}
				_splitX = (int)((float)_splitX * 72f * 20f / (float)_owner.GetWorkbook().GetDpi() + 0.5);
			}
			_topRow = row;
			_leftColumn = (short)column;
		}
		// The owner's origin sits up to 15 rows above and 8 columns left of the split cell, never
		// below 0.
		_owner.SetTopRow((row - 15 > 0) ? (row - 15) : 0);
		_owner.SetLeftColumn((column - 8 > 0) ? (column - 8) : 0);
		Commit();
	}

	/// <summary>
	/// The new list is handed to the owner first, then filled: a pane-3 item at the owner's origin,
	/// then the other panes that exist, with _activePane left on the last one added.
	/// </summary>
	internal void Commit()
	{
		Attributes value = new Attributes(_owner);
		_owner.SetSelections(value);
		CellItem item;
		// _topRow 0 means only columns are split, giving pane 1, and _leftColumn 0 means only rows
		// are split, giving pane 2.
		if (_topRow == 0)
		{
			item = new CellItem(3);
			item.SetActiveCell(_owner.GetTopRow(), _owner.GetLeftColumn());
			value.Add(item);
			item = new CellItem(1);
			_activePane = 1;
			item.SetActiveCell(_topRow, _leftColumn);
			value.Add(item);
		}
		else if (_leftColumn == 0)
		{
			item = new CellItem(3);
			item.SetActiveCell(_owner.GetTopRow(), _owner.GetLeftColumn());
			value.Add(item);
			item = new CellItem(2);
			_activePane = 2;
			item.SetActiveCell(_topRow, _leftColumn);
			value.Add(item);
		}
		else
		{
			item = new CellItem(3);
			item.SetActiveCell(_owner.GetTopRow(), _owner.GetLeftColumn());
			value.Add(item);
			item = new CellItem(2);
			item.SetActiveCell(_topRow, _owner.GetLeftColumn());
			value.Add(item);
			item = new CellItem(1);
			item.SetActiveCell(_owner.GetTopRow(), _leftColumn);
			value.Add(item);
			item = new CellItem(0);
			_activePane = 0;
			item.SetActiveCell(_topRow, _leftColumn);
			value.Add(item);
		}
	}

	internal void SetBounds(int splitY, int splitX, int topRow, int leftColumn)
	{
		_splitY = splitY;
		_splitX = splitX;
		_topRow = topRow;
		_leftColumn = (short)leftColumn;
	}

	/// <summary>
	/// Same assignments as SetBounds, with the split sizes as the last two arguments.
	/// </summary>
	internal void SetBoundsSwapped(int topRow, int leftColumn, int splitY, int splitX)
	{
		_splitY = splitY;
		_splitX = splitX;
		_topRow = topRow;
		_leftColumn = (short)leftColumn;
	}

	/// <summary>
	/// rowCount rows and columnCount columns are meant to stay visible before the split cell; a
	/// zero count drops that axis, and dropping both throws.
	/// </summary>
	internal void LayoutRegion(int row, int column, int rowCount, int columnCount)
	{
		if (rowCount == 0)
		{
			row = 0;
		}
		if (columnCount == 0)
		{
			column = 0;
		}
		if (row == 0 && column == 0)
		{
			throw new ArgumentException();
		}
		_topRow = row;
		_leftColumn = (short)column;
		_splitY = rowCount;
		_splitX = columnCount;
		int firstRow = 0;
		int firstColumn = 0;
		if (row == 0)
		{
			_activePane = 1;
			_splitY = 0;
			firstRow = 0;
			if (columnCount <= column)
			{
				firstColumn = column - columnCount;
			}
			else
			{
				_splitX = column;
				firstColumn = 0;
			}
		}
		else if (column == 0)
		{
			firstColumn = 0;
			_activePane = 2;
			_splitX = 0;
			if (rowCount <= row)
			{
				// Example: row 10 with rowCount 4 starts at row 6 with _splitY 4. Row 3 with
				// rowCount 5 caps _splitY to 3 and starts at 0.
				firstRow = row - rowCount;
			}
			else
			{
				_splitY = row;
				firstRow = 0;
			}
		}
		else
		{
			_activePane = 0;
			if (columnCount <= column)
			{
				firstColumn = column - columnCount;
			}
			else
			{
				_splitX = column;
				firstColumn = 0;
			}
			if (rowCount <= row)
			{
				firstRow = row - rowCount;
			}
			else
			{
				_splitY = row;
				firstRow = 0;
			}
		}
		Grid grid = _owner.GetGrid();
		if (firstRow != 0)
		{
			// Each hidden row in the span moves the start up one. The loop bounds are fixed on
			// entry, so rows newly brought in are not checked.
			for (int i = firstRow; i < row; i++)
			{
				int index = grid.GetRows().IndexOf(i);
				if (index != -1)
				{
					Cell2 rowItem = grid.GetRows().GetAt(index);
					if (rowItem.IsHidden())
					{
						firstRow--;
					}
				}
			}
		}
		if (firstColumn != 0)
		{
			for (int j = firstColumn; j < column; j++)
			{
				int index = grid.GetColumns().IndexOf(j);
				if (index != -1)
				{
					CellWriter columnItem = grid.GetColumns().GetAt(index);
					if (columnItem.IsHidden())
					{
						firstColumn--;
					}
				}
			}
		}
		// The owner's origin is set before Commit because Commit reads it.
		_owner.SetTopRow(firstRow);
		_owner.SetLeftColumn(firstColumn);
		Commit();
	}
}
