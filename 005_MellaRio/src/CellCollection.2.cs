/*
 * Holds an ordered list of worksheet cells tied to one sheet context and builds them from formula
 * text typed for a chart's data. AddTextEntry and AddStyledText parse the text, then create one
 * cell per value, row or column through AddRange and AddCell; AddCell applies chart-kind defaults
 * before appending. InsertRecords instead rewrites the text of cells already present from a given
 * index on. The shared sheet context supplies the workbook, sheet, chart kind and formats that
 * every builder and default step reads.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellCollection : CollectionBase
{
	/// <summary>
	/// Source of the workbook, sheet, chart kind and format list used by parsing, new cells and the
	/// visibility switch.
	/// </summary>
	private SheetContext2 sheetContext;

	internal CellCollection(SheetContext2 context)
	{
		sheetContext = context;
	}

	internal Workbook2 Styles
	{
		get
		{
			return sheetContext.GetWorkbook();
		}
	}

	internal SheetContext3 Palette
	{
		get
		{
			return sheetContext.GetSheet();
		}
	}

	public WorksheetCell this[int index]
	{
		get
		{
			return (WorksheetCell)InnerList[index];
		}
	}

	/// <summary>
	/// Only drops the list slot; nothing else about the removed cell is touched.
	/// </summary>
	public void RemoveEntry(int index)
	{
		WorksheetCell cell = (WorksheetCell)InnerList[index];
		InnerList.RemoveAt(index);
	}

	internal void RemoveSpan(int index, int count)
	{
		InnerList.RemoveRange(index, count);
	}

	/// <summary>
	/// Returns the array formula text of the first cell that is not a formula cell, or an empty
	/// string when every cell is a formula cell or the list is empty.
	/// </summary>
	public string FindText
	{
		get
		{
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					WorksheetCell cell = (WorksheetCell)enumerator.Current;
					if (cell.IsFormulaCell())
						continue;
					string text = cell.ArrayFormulaText();
					return text;
				}

				return "";
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Trims once, then writes the same text to every cell that is not a formula cell; formula
	/// cells are left as they are.
	/// </summary>
	public void SetTextAll(string value)
	{
		string text = value.Trim();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WorksheetCell cell = (WorksheetCell)enumerator.Current;
				if (cell.IsFormulaCell())
					continue;
				cell.SetText(text);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Unlike FindText, this picks the first cell that is a formula cell, so it returns that cell's
	/// text or an empty string when none is.
	/// </summary>
	public string FindLastText
	{
		get
		{
			IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					WorksheetCell cell = (WorksheetCell)enumerator.Current;
					if (!cell.IsFormulaCell())
						continue;
					string text = cell.ArrayFormulaText();
					return text;
				}

				return "";
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Counterpart of SetTextAll that writes only to formula cells.
	/// </summary>
	public void ApplyText(string value)
	{
		string text = value.Trim();
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WorksheetCell cell = (WorksheetCell)enumerator.Current;
				if (!cell.IsFormulaCell())
					continue;
				cell.SetText(text);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Called before the cell is appended, so InnerList.Count is the position the new cell will
	/// take; kinds not listed here get no defaults.
	/// </summary>
	private void ApplyDefaults(WorksheetCell cell)
	{
		switch (sheetContext.GetChartKind())
		{
			case TokenKind2.StockHighLowClose:
				cell.StyleInfo().SetAutomatic(false);
				// The third cell (Count 2) gets a solid black fill.
				if (InnerList.Count == 2)
				{
					cell.SetPattern(PatternKind.Solid);
					cell.SetForeColor(Color.Black);
					cell.SetBackColor(Color.Black);
				}
				return;
			case TokenKind2.StockOpenHighLowClose:
				cell.StyleInfo().SetAutomatic(false);
				return;
			case TokenKind2.StockVolumeHighLowClose:
				cell.StyleInfo().SetAutomatic(false);
				cell.SetPattern(PatternKind.None);
				// Example: cells at positions 0, 1, 2, 3 get indexes 3, 0, 1, 2; the first uses
				// format 0 and the rest format 1, with the fourth also filled solid black. Cells
				// after the fourth keep only the two settings above.
				if (InnerList.Count == 0)
				{
					cell.SetFormat(sheetContext.Formats.GetFormat(0));
					cell.SetIndex(3);
				}
				else if (InnerList.Count < 3)
				{
					cell.SetFormat(sheetContext.Formats.GetFormat(1));
					cell.SetIndex(InnerList.Count - 1);
				}
				else if (InnerList.Count == 3)
				{
					cell.SetFormat(sheetContext.Formats.GetFormat(1));
					cell.SetPattern(PatternKind.Solid);
					cell.SetForeColor(Color.Black);
					cell.SetBackColor(Color.Black);
					cell.SetIndex(InnerList.Count - 1);
				}
				return;
			case TokenKind2.StockVolumeOpenHighLowClose:
				// Position 0 gets format 0 and index 4; positions 1 to 4 get format 1, size 100
				// and indexes 0 to 3; later positions get nothing.
				if (InnerList.Count == 0)
				{
					cell.SetFormat(sheetContext.Formats.GetFormat(0));
					cell.SetIndex(4);
				}
				else if (InnerList.Count < 5)
				{
					cell.StyleInfo().SetAutomatic(false);
					cell.SetPattern(PatternKind.None);
					cell.SetFormat(sheetContext.Formats.GetFormat(1));
					cell.SetSize((short)100);
					cell.SetIndex(InnerList.Count - 1);
				}
				return;
		}
	}

	/// <summary>
	/// Defaults come first, then cells whose value state is Line get the flag set.
	/// </summary>
	private void PrepareCell(WorksheetCell cell)
	{
		ApplyDefaults(cell);
		if (cell.ValueState() == TokenKind2.Line)
		{
			cell.SetFlag(true);
		}
	}

	/// <summary>
	/// Preparing before adding keeps Count equal to the new cell's position inside ApplyDefaults.
	/// </summary>
	private void AddCell(WorksheetCell cell)
	{
		PrepareCell(cell);
		InnerList.Add(cell);
	}

	public void SwapEntries(int first, int second)
	{
		object obj = InnerList[second];
		object obj2 = InnerList[first];
		InnerList[second] = obj2;
		InnerList[first] = obj;
	}

	/// <summary>
	/// Inserting at to first pushes the moved item one place right, so its old copy is removed at
	/// from + 1; this holds only when to is not after from.
	/// </summary>
	internal void MoveEntry(int from, int to)
	{
		object value = InnerList[from];
		InnerList.Insert(to, value);
		InnerList.RemoveAt(from + 1);
	}

	/// <summary>
	/// Here the old copy is still at from after the insert, which holds only when to is after from.
	/// </summary>
	internal void MoveEntryBack(int from, int to)
	{
		object value = InnerList[from];
		InnerList.Insert(to, value);
		InnerList.RemoveAt(from);
	}

	/// <summary>
	/// An index at or past the end appends instead of throwing.
	/// </summary>
	internal void InsertEntry(int index, WorksheetCell cell)
	{
		if (index >= base.Count)
		{
			InnerList.Add(cell);
			return;
		}
		InnerList.Insert(index, cell);
	}

	/// <summary>
	/// Appends without PrepareCell, so no chart-kind defaults are applied.
	/// </summary>
	internal void AppendEntry(WorksheetCell cell)
	{
		InnerList.Add(cell);
	}

	/// <summary>
	/// Overwrites the entry text of existing cells from index onward and never adds cells; every
	/// branch stops at the end of the list, so extra values are dropped.
	/// </summary>
	internal void InsertRecords(int index, string text)
	{
		int prefixId = 4;
		if (index >= base.Count)
		{
			return;
		}
		text = text.Trim();
		CellFormula formula = ParserFactory.Parse(Palette, Styles, text);
		switch (formula.GetKind())
		{
			case NodeKind.Array:
			case NodeKind.Matrix:
			{
				ArrayList values = formula.GetArray();
				if (values == null || values.Count == 0)
				{
					return;
				}
				// Both the value count and the remaining cells bound the loop; example: 5 values
				// written from index 3 in a 6-cell list fill only cells 3 to 5.
				for (int i = 0; index < base.Count && i < values.Count; i++)
				{
					this[index++].SetEntryText(values[i].ToString());
				}
				return;
			}
			case NodeKind.Number:
				this[index].SetValue(formula.GetValue());
				return;
			case NodeKind.Reference:
			{
				int firstColumn = formula.GetFirstColumn();
				int firstRow = formula.GetFirstRow();
				int lastColumn = formula.GetLastColumn();
				int lastRow = formula.GetLastRow();
				// A range spanning several columns is walked along its first row, one cell name
				// per column; otherwise it is walked down its single column.
				if (firstColumn != lastColumn)
				{
					for (; firstColumn <= lastColumn && index < base.Count; firstColumn++)
					{
						this[index++].SetEntryText(string.Concat(RecordTableEnumerator.GetString("", prefixId), AddressParser.ToCellName(firstColumn, firstRow)));
					}
				}
				else
				{
					for (; firstRow <= lastRow && index < base.Count; firstRow++)
					{
						this[index++].SetEntryText(string.Concat(RecordTableEnumerator.GetString("", prefixId), AddressParser.ToCellName(firstColumn, firstRow)));
					}
				}
				return;
			}
			case NodeKind.Area:
			{
				CellRange2 range = formula.GetRange();
				if (range == null)
				{
					return;
				}
				CellRange4 bounds = range.Bounds();
				int firstColumn = bounds.FirstColumn;
				int firstRow = bounds.FirstRow;
				int lastColumn = bounds.LastColumn;
				int lastRow = bounds.LastRow;
				if (firstColumn != lastColumn)
				{
					for (; firstColumn <= lastColumn && index < base.Count; firstColumn++)
					{
						this[index++].SetEntryText(string.Concat(RecordTableEnumerator.GetString("", prefixId), AddressParser.ToCellName(firstColumn, firstRow)));
					}
				}
				else
				{
					for (; firstRow <= lastRow && index < base.Count; firstRow++)
					{
						this[index++].SetEntryText(string.Concat(RecordTableEnumerator.GetString("", prefixId), AddressParser.ToCellName(firstColumn, firstRow)));
					}
				}
				return;
			}
			case NodeKind.Text:
			{
				// Text results are split on commas and trimmed, and a leading '=' on the first
				// part is dropped before each part is written with the same prefix.
				string[] parts = text.Split(new char[] { ',' });
				for (int i = 0; i < parts.Length; i++)
				{
					parts[i] = parts[i].Trim();
				}
				if (parts.Length > 0 && parts[0][0] == '=')
				{
					parts[0] = parts[0].Substring(1);
				}
				for (int i = 0; i < parts.Length && index < base.Count; i++)
				{
					this[index++].SetEntryText(string.Concat(RecordTableEnumerator.GetString("", prefixId), parts[i]));
				}
				return;
			}
			default:
				return;
		}
	}

	/// <summary>
	/// Normalizes the text before handing it to AddStyledText.
	/// </summary>
	public int AddTextEntry(string text, bool byRows)
	{
		text = StringSplitter.Normalize(text, 0, 0);
		return AddStyledText(text, byRows);
	}

	/// <summary>
	/// Returns the position of the first cell added (the count before adding), or -1 for null text.
	/// </summary>
	public int AddStyledText(string text, bool byRows)
	{
		int messageId = 17;
		if (text == null)
		{
			return -1;
		}
		text = text.Trim();
		CellFormula formula = ParserFactory.Parse(Palette, Styles, text);
		int index = base.Count;
		WorksheetCell cell;
		switch (formula.GetKind())
		{
			case NodeKind.Array:
			case NodeKind.Matrix:
			case NodeKind.Number:
			case NodeKind.Text:
				// Scalar, array and text results become a single cell holding the raw trimmed
				// text.
				cell = new WorksheetCell(Palette, this, base.Count);
				cell.SetFormula(text);
				cell.SetKind(sheetContext.GetChartKind());
				AddCell(cell);
				break;
			case NodeKind.Reference:
			{
				string sheetName = "";
				int position = 0;
				int sheetIndex = 0;
				formula.GetReference(out position, out sheetIndex);
				// A reference to another sheet adds that sheet's name as a prefix; a reference to
				// the current sheet is rejected when that sheet is in protected read mode.
				if (sheetIndex != Styles.GetCurrentSheetIndex())
				{
					sheetName = Palette.GetSheet(sheetIndex).GetName();
				}
				else if (Palette.GetSheet(Styles.GetCurrentSheetIndex()).GetReadMode() == ReadMode.Protected)
				{
					throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.GetString("", messageId));
				}
				AddRange(byRows, sheetName, formula.GetFirstColumn(), formula.GetFirstRow(), formula.GetLastColumn(), formula.GetLastRow(), false);
				break;
			}
			case NodeKind.Area:
			{
				CellRange2 range = formula.GetRange();
				if (range == null)
				{
					break;
				}
				// A one-column area when not byRows, or a one-row area when byRows, becomes one
				// cell holding the parsed formula and returns at once, skipping the 256 check
				// below.
				if ((!byRows && range.Width() == 1) || (byRows && range.Height() == 1))
				{
					cell = new WorksheetCell(Palette, this, base.Count);
					cell.SetFormula(formula);
					cell.SetKind(sheetContext.GetChartKind());
					AddCell(cell);
					return index;
				}
				CellRange4 bounds = range.Bounds();
				AddRange(byRows, range.Workbook().GetName(), bounds.FirstColumn, bounds.FirstRow, bounds.LastColumn, bounds.LastRow, false);
				break;
			}
			default:
				throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.GetString("", messageId));
		}
		// The check runs after the cells were added, so a throw here leaves them in the list.
		if (base.Count >= 256)
		{
			throw new SpreadsheetException(ErrorCode.LimitExceeded, RecordTableEnumerator.GetString("", messageId));
		}
		return index;
	}

	internal int AddRecord(string text, bool first, bool second, bool third, bool fourth, bool fifth)
	{
		return 0;
	}

	/// <summary>
	/// Adds one cell per row when byRows, else one per column, each holding a formula that spans
	/// the range across that row or down that column. Example: byRows with rows 2 to 4 adds three
	/// cells.
	/// </summary>
	private void AddRange(bool byRows, string sheetName, int firstColumn, int firstRow, int lastColumn, int lastRow, bool isAbsolute)
	{
		int textId = 15;
		// A sheet name is wrapped in the same string on both sides when it needs quotes, and that
		// string is then appended to it.
		if (sheetName != "")
		{
			if (TextHelper2.NeedsQuotes(sheetName))
			{
				sheetName = RecordTableEnumerator.GetString("", textId) + sheetName + RecordTableEnumerator.GetString("", textId);
			}
			sheetName += RecordTableEnumerator.GetString("", textId);
		}
		if (byRows)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				string start = AddressParser.ToCellName(firstColumn, row);
				string end = AddressParser.ToCellName(lastColumn, row);
				WorksheetCell cell = new WorksheetCell(Palette, this, base.Count);
				cell.SetFormula(sheetName + start + RecordTableEnumerator.GetString("", textId) + end);
				cell.SetKind(sheetContext.GetChartKind());
				// Cells built once the count reaches 65535 are created but not added.
				if (base.Count < 65535)
				{
					AddCell(cell);
				}
			}
			return;
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			string start = AddressParser.ToCellName(column, firstRow);
			string end = AddressParser.ToCellName(column, lastRow);
			WorksheetCell cell = new WorksheetCell(Palette, this, base.Count);
			cell.SetFormula(sheetName + start + RecordTableEnumerator.GetString("", textId) + end);
			cell.SetKind(sheetContext.GetChartKind());
			if (base.Count < 65535)
			{
				AddCell(cell);
			}
		}
	}

	/// <summary>
	/// New cells are bound to this collection's sheet and positions and copy their content from the
	/// source with the given format; they are appended directly, so PrepareCell defaults are not
	/// applied.
	/// </summary>
	internal void CopyEntries(CellCollection source, CellFormat9 format)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			WorksheetCell sourceCell = (WorksheetCell)source.InnerList[i];
			WorksheetCell cell = new WorksheetCell(Palette, this, base.Count);
			cell.CopyFrom(sourceCell, format);
			InnerList.Add(cell);
		}
	}

	public bool IsVisible
	{
		get
		{
			return sheetContext.Formats.GetFormat(0).IsVisible();
		}
	}

	/// <summary>
	/// Pie-family charts always set the first format's visibility; other kinds change it only when
	/// the collection has exactly one entry.
	/// </summary>
	public void SetVisible(bool visible)
	{
		switch (sheetContext.GetChartKind())
		{
			case TokenKind2.Pie:
			case TokenKind2.Pie3D:
			case TokenKind2.PieOfPie:
			case TokenKind2.PieExploded:
			case TokenKind2.Pie3DExploded:
			case TokenKind2.BarOfPie:
				sheetContext.Formats.GetFormat(0).SetVisible(visible);
				return;
		}
		if (Count == 1)
		{
			sheetContext.Formats.GetFormat(0).SetVisible(visible);
		}
	}

	internal SheetContext2 Context
	{
		get
		{
			return sheetContext;
		}
	}

	/// <summary>
	/// Counts cells whose record's shared flag equals the argument.
	/// </summary>
	internal int CountMatching(bool shared)
	{
		int num = 0;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WorksheetCell cell = (WorksheetCell)enumerator.Current;
				if (cell.GetRecord().IsShared() != shared)
					continue;
				num++;
			}
			return num;
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Matches cells by reference identity of their record, and gives the hyperlink set only to
	/// matching cells whose PeekHyperlinks returns null.
	/// </summary>
	internal void ApplyToMatching(BiffRecord record, CellHyperlinkSet hyperlinks)
	{
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				WorksheetCell cell = (WorksheetCell)enumerator.Current;
				if ((object)cell.GetRecord() != record)
					continue;
				if (cell.PeekHyperlinks() == null)
				{
					cell.Hyperlinks().Add(hyperlinks);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}
}
