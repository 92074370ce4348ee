using System;
using System.Data;
using System.Drawing;
using Spire.Spreadsheet.Forms;

/// <summary>
/// The cell access members of IWorksheet: reading and writing a cell's value, text, number and
/// formula, the active cell and the selected ranges.
/// </summary>
internal partial class Worksheet2
{
	public ISpreadCell this[int row, int column]
	{
		get { return cells[row, column]; }
	}

	public ISpreadCell this[string name]
	{
		get { return cells[name]; }
	}

	public ISpreadCell GetActiveCell()
	{
		return GetActiveSheetCell();
	}

	public void SetActiveCell(CellAdressInfo address)
	{
		activeCell = new CellAdressInfo(address.Row, address.Column);
	}

	internal void MoveActiveCell(CellAdressInfo address)
	{
		SetActiveCell(address);
	}

	internal void ApplyActiveCell(CellAdressInfo address)
	{
		SetActiveCell(address);
	}

	public void AddSelectedRange(CellRangeInfo range)
	{
		AddSelectedRangeCore(range);
	}

	/// <summary>
	/// An empty cell reads as 0; a value that is no number throws, as Convert does.
	/// </summary>
	public double GetNumber(int row, int column)
	{
		object value = GetCellValue(row, column);
		return value == null ? 0d : Convert.ToDouble(value);
	}

	public string GetText(int row, int column)
	{
		SheetCell cell = CellAt(row, column);
		return cell == null ? string.Empty : cell.GetText();
	}

	public void SetText(int row, int column, string value)
	{
		SetValue(row, column, value);
	}

	public void SetNumber(int row, int column, double value)
	{
		SetValue(row, column, value);
	}

	public void SetFormula(int row, int column, string value)
	{
		SetValue(row, column, value);
	}

	/// <summary>
	/// Writes through the cell's Value, so the edit is recorded for undo and recalculated as a
	/// user's edit is.
	/// </summary>
	public void SetValue(int row, int column, object value)
	{
		((ISpreadCell)cells[row, column]).Value = value;
	}

	public void SetRangeFont(CellRangeInfo range, Font font)
	{
		for (int row = range.Top; row <= range.Bottom; row++)
		{
			for (int column = range.Left; column <= range.Right; column++)
			{
				cells[row, column].ApplyFont(font);
			}
		}
	}

	public void SetRangeFontColor(CellRangeInfo range, Color color)
	{
		for (int row = range.Top; row <= range.Bottom; row++)
		{
			for (int column = range.Left; column <= range.Right; column++)
			{
				cells[row, column].ApplyFontColor(color);
			}
		}
	}

	/// <summary>
	/// Copies the table's values into the sheet from the given cell on, one row per data row, its
	/// column names first when asked; returns the number of rows written.
	/// </summary>
	public int ImportDataTable(DataTable dataTable, bool columnHeaders, int firstRow, int firstColumn)
	{
		int row = firstRow;
		if (columnHeaders)
		{
			for (int i = 0; i < dataTable.Columns.Count; i++)
			{
				SetValue(row, firstColumn + i, dataTable.Columns[i].ColumnName);
			}
			row++;
		}
		foreach (DataRow dataRow in dataTable.Rows)
		{
			for (int i = 0; i < dataTable.Columns.Count; i++)
			{
				object value = dataRow[i];
				SetValue(row, firstColumn + i, value == DBNull.Value ? null : value);
			}
			row++;
		}
		return row - firstRow;
	}

	/// <summary>
	/// Writes the view into the sheet from the given cell on: its column names in the first row,
	/// then one row per record.
	/// </summary>
	internal void BindDataView(DataView view, int firstRow, int firstColumn)
	{
		for (int i = 0; i < view.Table.Columns.Count; i++)
		{
			SetValue(firstRow, firstColumn + i, view.Table.Columns[i].ColumnName);
		}
		for (int r = 0; r < view.Count; r++)
		{
			for (int i = 0; i < view.Table.Columns.Count; i++)
			{
				object value = view[r][i];
				SetValue(firstRow + 1 + r, firstColumn + i, value == DBNull.Value ? null : value);
			}
		}
	}

	/// <summary>
	/// Writes the values from the given cell on: a two-dimensional array by its rows and columns,
	/// a list across a row or, when vertical, down a column, a data column down a column, and a
	/// table or view by its rows.
	/// </summary>
	internal void InsertArrayObject(int topRow, int leftColumn, object values, bool recalculate, bool vertical)
	{
		if (values is object[,])
		{
			object[,] grid = (object[,])values;
			for (int r = 0; r <= grid.GetUpperBound(0); r++)
			{
				for (int c = 0; c <= grid.GetUpperBound(1); c++)
				{
					SetValue(topRow + r, leftColumn + c, grid[r, c]);
				}
			}
		}
		else if (values is Array)
		{
			Array list = (Array)values;
			for (int i = 0; i < list.Length; i++)
			{
				SetValue(vertical ? topRow + i : topRow, vertical ? leftColumn : leftColumn + i, list.GetValue(i));
			}
		}
		else if (values is DataColumn)
		{
			DataColumn column = (DataColumn)values;
			for (int r = 0; r < column.Table.Rows.Count; r++)
			{
				object value = column.Table.Rows[r][column];
				SetValue(topRow + r, leftColumn, value == DBNull.Value ? null : value);
			}
		}
		else if (values is DataTable)
		{
			InsertArrayObject(topRow, leftColumn, ((DataTable)values).DefaultView, recalculate, vertical);
		}
		else if (values is DataView)
		{
			DataView view = (DataView)values;
			for (int r = 0; r < view.Count; r++)
			{
				for (int c = 0; c < view.Table.Columns.Count; c++)
				{
					object value = view[r][c];
					SetValue(topRow + r, leftColumn + c, value == DBNull.Value ? null : value);
				}
			}
		}
	}
}
