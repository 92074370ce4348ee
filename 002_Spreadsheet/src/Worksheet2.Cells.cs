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
		return GetActiveCell2();
	}

	public void SetActiveCell(CellAdressInfo address)
	{
		activeCell = new CellAdressInfo(address.Row, address.Column);
	}

	public void AddSelectedRange(CellRangeInfo range)
	{
		AddSelectedRange2(range);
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
}
