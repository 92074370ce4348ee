/*
 * Sums numeric cells across the selected ranges, wraps row and column freezing, and searches cells
 * by text or regular expression. SumNumericCells walks each cell of cellRanges, skipping repeats
 * and, on request, hidden rows or columns. IsMatched builds one Regex from the pattern and
 * options, then steps the shared cells cursor forward or backward from a start address, wrapping
 * around the sheet, and tests each cell with CellMatches. The search moves the cells cursor, so
 * its position afterwards depends on where the search stopped.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Collections;

internal partial class Worksheet2 : IWorksheet
{
	/// <summary>
	/// Returns null when nothing is selected, when the selection is a single cell, or when no
	/// numeric value is found. For example, overlapping ranges A1:A2 and A2:A3 holding 1, 2 and 3
	/// give 6, because A2 is counted once.
	/// </summary>
	internal object SumNumericCells(bool includeHidden)
	{
		if (cellRanges.Count == 0)
		{
			return null;
		}
		if (cellRanges.Count == 1)
		{
			CellRangeInfo single = cellRanges.GetRangeAt(0);
			if (single.Top == single.Bottom && single.Left == single.Right)
			{
				return null;
			}
		}
		ArrayList visited = new ArrayList();
		int count = 0;
		double sum = 0d;
		IEnumerator enumerator = cellRanges.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRangeInfo range = (CellRangeInfo)enumerator.Current;
				for (int row = range.Top; row <= range.Bottom; row++)
				{
					for (int column = range.Left; column <= range.Right; column++)
					{
						// The packed key lets overlapping ranges add a cell only once; visited is
						// a list, so each lookup scans every earlier key.
						uint key = CellKey.Pack(row, column);
						if (visited.Contains(key))
						{
							continue;
						}
						// A row height or column width of zero or less counts as hidden.
						if (!includeHidden && (GetRowHeight(row) <= 0 || GetColumnWidth(column) <= 0))
						{
							continue;
						}
						SheetCell cell = GetCells().GetExistingCell(row, column);
						if (cell != null && cell.GetValue() != null)
						{
							object value = cell.GetValue();
							TypeCode typeCode = Type.GetTypeCode(value.GetType());
							// Only Int32 and Double values are summed; other numeric types and
							// text are skipped.
							if (typeCode == TypeCode.Int32 || typeCode == TypeCode.Double)
							{
								sum += Convert.ToDouble(value);
								count++;
							}
						}
						visited.Add(key);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (count <= 0)
		{
			return null;
		}
		return sum;
	}

	public void FreezeRow(int rowCount)
	{
		FreezeRowColumn(rowCount, true);
	}

	public void UnfreezeRow()
	{
		UnfreezeRow(0);
	}

	public void UnfreezeColumn()
	{
		UnfreezeColumn(0);
	}

	public void FreezeColumn(int columnCount)
	{
		FreezeColumnCore(columnCount, true);
	}

	/// <summary>
	/// On a match, returns true and leaves the matching cell in shape. Without useRegex, the
	/// pattern is escaped so it matches literally.
	/// </summary>
	internal bool IsMatched(CellAdressInfo cai, string pattern, bool matchCase, bool matchEntireCell, bool searchBackward, bool useRegex, bool lookInFormulas, ref SheetCell shape)
	{
		string commandString = pattern;
		int row = cai.Row;
		int col = cai.Column;
		if (!useRegex)
		{
			commandString = Regex.Escape(commandString);
		}
		if (matchEntireCell)
		{
			commandString = string.Concat(HeaderClickEventHandler.b("", 7), commandString, HeaderClickEventHandler.b("", 7));
		}
		RegexOptions regexOptions = RegexOptions.Multiline | RegexOptions.Compiled;
		if (!matchCase)
		{
			regexOptions |= RegexOptions.IgnoreCase;
		}
		Regex regex;
		try
		{
			regex = new Regex(commandString, regexOptions);
		}
		catch
		{
			// An invalid pattern makes the search report no match instead of throwing.
			return false;
		}

		// Scans cells before the start, then wraps to the end and stops once it passes the start
		// address again, so the start cell itself is tested last.
		if (searchBackward)
		{
			cells.MoveToCell(row, col);
			while (cells.MovePrevious())
			{
				shape = (SheetCell)cells.Current;
				if (shape == null)
				{
					break;
				}
				if (CellMatches(regex, shape, lookInFormulas))
				{
					return true;
				}
			}
			cells.MoveToEnd();
			while (cells.MovePrevious())
			{
				shape = (SheetCell)cells.Current;
				if (shape == null)
				{
					return false;
				}
				if (shape.GetRow() <= row && (shape.GetRow() != row || shape.GetColumn() < col))
				{
					return false;
				}
				if (CellMatches(regex, shape, lookInFormulas))
				{
					return true;
				}
			}
			return false;
		}

		cells.MoveToCell(row, col);
		shape = (SheetCell)cells.Current;
		// When the cursor rests on a cell after the start address, that cell is tested before
		// moving on; the start cell itself waits for the wrap-around pass.
		if (shape != null && (row < shape.GetRow() || (row == shape.GetRow() && col < shape.GetColumn())) && CellMatches(regex, shape, lookInFormulas))
		{
			return true;
		}
		while (cells.MoveNext())
		{
			shape = (SheetCell)cells.Current;
			if (shape == null)
			{
				break;
			}
			if (CellMatches(regex, shape, lookInFormulas))
			{
				return true;
			}
		}
		// Wraps to the first cell and stops at the first cell lying after the start address.
		cells.Reset();
		while (cells.MoveNext())
		{
			shape = (SheetCell)cells.Current;
			if (shape == null)
			{
				return false;
			}
			if (shape.GetRow() >= row && (shape.GetRow() != row || shape.GetColumn() > col))
			{
				return false;
			}
			if (CellMatches(regex, shape, lookInFormulas))
			{
				return true;
			}
		}
		return false;
	}

	private static bool CellMatches(Regex regex, SheetCell shape, bool lookInFormulas)
	{
		// Formula text is tried first when lookInFormulas is set; otherwise, or on no match, the
		// value's string form is tested, and FormulaException values never match.
		if (lookInFormulas && shape.IsFormula() && regex.Match(shape.GetFormula()).Success)
		{
			return true;
		}
		if (shape.GetValue() == null)
		{
			return false;
		}
		object value = shape.GetValue();
		if (value is FormulaException)
		{
			return false;
		}
		return regex.Match(value.ToString()).Success;
	}
}
