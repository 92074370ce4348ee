using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal partial class Worksheet2 : IWorksheet
{
	/// <summary>
	/// Finds the next cell matching the search text, starting at the given address
	/// and wrapping around, and replaces the matched text in it.
	/// </summary>
	/// <param name="cai">Current cell adress.</param>
	/// <param name="sourceText">The text to search for.</param>
	/// <param name="newText">The new text.</param>
	/// <param name="matchCase">The case-sensitivity flag</param>
	/// <param name="matchWholeCell">The match whole cell flag.</param>
	/// <param name="searchBackward">The search backward flag.</param>
	/// <param name="useRegex">The flag that treats the search text as a regular expression.</param>
	/// <param name="searchInFormula">The search in formula flag.</param>
	/// <param name="foundCell">The found cell.</param>
	/// <returns>True - a match is found and replaced, otherwise False</returns>
	internal bool Replace(CellAdressInfo cai, string sourceText, string newText, bool matchCase,
		bool matchWholeCell, bool searchBackward, bool useRegex, bool searchInFormula, ref SheetCell foundCell)
	{
		string pattern = sourceText;
		int row = cai.Row;
		int col = cai.Column;

		if (!useRegex)
			pattern = Regex.Escape(pattern);

		if (matchWholeCell)
			pattern = "*" + pattern + "*";

		RegexOptions options = RegexOptions.Multiline | RegexOptions.Compiled;
		if (!matchCase)
		{
			options |= RegexOptions.IgnoreCase;
		}

		Regex r = null;
		try
		{
			r = new Regex(pattern, options);
		}
		catch
		{
			return false;
		}

		object cellValue;
		int cellRow;

		if (searchBackward)
		{
			cells.MoveToCell(row, col);
			while (cells.MovePrevious())
			{
				foundCell = (SheetCell)cells.Current;
				if (foundCell == null)
					break;

				if (searchInFormula && foundCell.IsFormula())
				{
					if (r.Match(foundCell.GetFormulaText()).Success)
						return Replace(r, foundCell, foundCell.GetFormulaText(), newText, true);
					continue;
				}

				cellValue = foundCell.GetValue();
				if (cellValue == null || foundCell.IsFormula() || cellValue is FormulaException)
					continue;
				if (r.Match(cellValue.ToString()).Success)
					return Replace(r, foundCell, cellValue.ToString(), newText, true);
			}

			// Wrap around from the last cell back to the start cell.
			cells.MoveToEnd();
			while (cells.MovePrevious())
			{
				foundCell = (SheetCell)cells.Current;
				if (foundCell == null)
					return false;

				cellRow = foundCell.GetRow();
				if (cellRow < row || (cellRow == row && foundCell.GetColumn() < col))
					return false;

				if (searchInFormula && foundCell.IsFormula())
				{
					if (r.Match(foundCell.GetFormulaText()).Success)
						return Replace(r, foundCell, foundCell.GetFormulaText(), newText, true);
					continue;
				}

				cellValue = foundCell.GetValue();
				if (cellValue == null || foundCell.IsFormula() || cellValue is FormulaException)
					continue;
				if (r.Match(cellValue.ToString()).Success)
					return Replace(r, foundCell, cellValue.ToString(), newText, true);
			}

			return false;
		}

		cells.MoveToCell(row, col);
		cells.MovePrevious();
		while (cells.MoveNext())
		{
			foundCell = (SheetCell)cells.Current;
			if (foundCell == null)
				break;

			if (searchInFormula && foundCell.IsFormula())
			{
				if (r.Match(foundCell.GetFormulaText()).Success)
					return Replace(r, foundCell, foundCell.GetFormulaText(), newText, true);
				continue;
			}

			cellValue = foundCell.GetValue();
			if (cellValue == null || foundCell.IsFormula() || cellValue is FormulaException)
				continue;
			if (r.Match(cellValue.ToString()).Success)
				return Replace(r, foundCell, cellValue.ToString(), newText, true);
		}

		// Wrap around from the first cell up to the start cell.
		cells.Reset();
		while (cells.MoveNext())
		{
			foundCell = (SheetCell)cells.Current;
			if (foundCell == null)
				return false;

			cellRow = foundCell.GetRow();
			if (cellRow > row || (cellRow == row && foundCell.GetColumn() >= col))
				return false;

			if (searchInFormula && foundCell.IsFormula())
			{
				if (r.Match(foundCell.GetFormulaText()).Success)
					return Replace(r, foundCell, foundCell.GetFormulaText(), newText, true);
				continue;
			}

			cellValue = foundCell.GetValue();
			if (cellValue == null || foundCell.IsFormula() || cellValue is FormulaException)
				continue;
			if (r.Match(cellValue.ToString()).Success)
				return Replace(r, foundCell, cellValue.ToString(), newText, true);
		}

		return false;
	}

	private bool Replace(Regex oldValue, SheetCell cell, string sourceText, string newText, bool recalculate)
	{
		ArrayList list;
		string replaced = oldValue.Replace(sourceText, newText);
		string format = cell != null ? cell.GetStyleCopy().GetNumberFormat() : "";
		object val = CellValueFormatter.ResolveInput(replaced, format);
		if (!spreadsheet.SetCellValue(val, cell.GetRow(), cell.GetColumn(), false))
			return false;

		if (recalculate && spreadsheet.EnableAutoCalculate)
		{
			list = new ArrayList();
			list.Add(cell);
			spreadsheet.CalculateFormulaList(list);
		}

		return true;
	}

	/// <summary>
	/// Replaces the search text in all matching cells of the worksheet.
	/// </summary>
	/// <param name="cai">Current cell adress.</param>
	/// <param name="sourceText">The text to search for.</param>
	/// <param name="newText">The new text.</param>
	/// <param name="matchCase">The case-sensitivity flag</param>
	/// <param name="matchWholeCell">The match whole cell flag.</param>
	/// <param name="useRegex">The flag that treats the search text as a regular expression.</param>
	/// <param name="searchInFormula">The search in formula flag.</param>
	/// <param name="replacedCells">Receives the cells whose text was replaced.</param>
	/// <returns>True - all replacements succeeded, otherwise False</returns>
	internal bool Replace(CellAdressInfo cai, string sourceText, string newText, bool matchCase,
		bool matchWholeCell, bool useRegex, bool searchInFormula,
		ArrayList replacedCells)
	{
		if (replacedCells == null)
			return false;

		string pattern = sourceText;

		if (!useRegex)
			pattern = Regex.Escape(pattern);

		if (matchWholeCell)
			pattern = "*" + pattern + "*";

		RegexOptions options = RegexOptions.Multiline | RegexOptions.Compiled;
		if (!matchCase)
		{
			options |= RegexOptions.IgnoreCase;
		}

		Regex r = null;
		try
		{
			r = new Regex(pattern, options);
		}
		catch
		{
			return false;
		}

		bool success = true;
		bool oldEnableAutoCalculate = spreadsheet.EnableAutoCalculate;
		spreadsheet.EnableAutoCalculate = false;
		cells.Reset();

		while (cells.MoveNext())
		{
			SheetCell cell = (SheetCell)cells.Current;
			if (cell == null)
				break;

			if (searchInFormula && cell.IsFormula())
			{
				if (r.Match(cell.GetFormulaText()).Success)
				{
					if (Replace(r, cell, cell.GetFormulaText(), newText, false))
						replacedCells.Add(cell);
					else
						success = false;
				}
				continue;
			}

			object value = cell.GetValue();
			if (value == null || cell.IsFormula() || value is FormulaException)
				continue;

			if (r.Match(value.ToString()).Success)
			{
				if (Replace(r, cell, value.ToString(), newText, false))
					replacedCells.Add(cell);
				else
					success = false;
			}
		}

		spreadsheet.EnableAutoCalculate = oldEnableAutoCalculate;
		if (spreadsheet.EnableAutoCalculate)
			spreadsheet.CalculateFormulaList(replacedCells);

		return success;
	}

	/// <summary>
	/// Sets the number of frozen rows, optionally recording the change for undo.
	/// </summary>
	internal void SetFrozenRows(int rows, bool recordUndo)
	{
		if (rows < 0)
			return;

		int oldRows = frozenRows;
		if (rowCount >= rows)
			frozenRows = rows;
		else
			frozenRows = rowCount;

		if (recordUndo && spreadsheet.EnableUndo)
			spreadsheet.UndoManager.RecordAction(RowHideCommand.Create(this, true, oldRows, rows));

		spreadsheet.MarkRecalcPending();
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Sets the number of frozen columns, optionally recording the change for undo.
	/// </summary>
	internal void SetFrozenColumns(int columns, bool recordUndo)
	{
		if (columns < 0)
			return;

		int oldColumns = frozenColumns;
		if (columnCount >= columns)
			frozenColumns = columns;
		else
			frozenColumns = columnCount;

		if (recordUndo && spreadsheet.EnableUndo)
			spreadsheet.UndoManager.RecordAction(RowHideCommand.Create(this, false, oldColumns, columns));

		spreadsheet.MarkRecalcPending();
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Sets the sheet name, choosing a new one if another sheet already uses it.
	/// </summary>
	internal string SetSheetName(string name)
	{
		if (bypassSheetLookup)
			return name;

		Worksheet2 sheet = spreadsheet.Worksheets[name] as Worksheet2;
		if (sheet != null && sheet != this)
			name = spreadsheet.Worksheets.GenerateFallbackSheetName();

		sheetName = name;
		spreadsheet.SheetTabs.Invalidate();
		return name;
	}

	public void Protect()
	{
		this.SetProtected(true);
	}

	public void Unprotect()
	{
		this.SetProtected(false);
	}
	public int GetRowHeightPixels(int row)
	{
		return this.GetRowHeight(row);
	}
	public void InsertArray(object[,] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	void IWorksheet.InsertArray(DateTime[] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	public void InsertArray(DateTime[] values, int topRow, int leftCol, bool vertical)
	{
		InsertArrayObject(topRow, leftCol, values, true, vertical);
	}
	void IWorksheet.InsertArray(double[] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}

	void IWorksheet.InsertArray(double[] values, int topRow, int leftCol, bool vertical)
	{
		InsertArrayObject(topRow, leftCol, values, true, vertical);
	}
	void IWorksheet.InsertArray(int[] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	void IWorksheet.InsertArray(int[] values, int topRow, int leftCol, bool vertical)
	{
		InsertArrayObject(topRow, leftCol, values, true, vertical);
	}
	void IWorksheet.InsertArray(object[] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	void IWorksheet.InsertArray(object[] values, int topRow, int leftCol, bool vertical)
	{
		InsertArrayObject(topRow, leftCol, values, true, vertical);
	}
	void IWorksheet.InsertArray(string[] values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}

	public void InsertDataColumn(DataColumn values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	public void InsertDataTable(DataTable values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}
	public void InsertDataView(DataView values, int topRow, int leftCol)
	{
		InsertArrayObject(topRow, leftCol, values, true, false);
	}

	public bool IsColumnVisible(int col)
	{
		return (!(GetColumns()[col] as SpreadColumn).IsHidden());
	}

	public bool IsRowVisible(int row)
	{
		return (!(GetRows()[row] as WorksheetRow).IsHidden());
	}

	public void SetColumnWidthInPixels(int col, int pixelWidth)
	{
		ColumnAt(col).SetColumnWidth(pixelWidth);

	}
}
