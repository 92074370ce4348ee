/*
 * Holds one worksheet table's state: its range, column list, style flags, header and totals
 * settings, and a cached stream. The constructor builds columns from the range's first row, and
 * the header and totals setters rewrite the sheet itself by moving ranges and cell text. GetClone
 * copies the table onto another sheet and gives it a name no sheet of the target workbook uses
 * yet. Update passes row or column shifts on only for tables on the given sheet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Tables;
using System.Xml.Schema;
using System.ComponentModel;

internal partial class WorksheetTable : IListObject {
	private string name;
	private IXLSRange location;
	private IList<IListObjectColumn> columns;
	private int index;
	private TableBuiltInStyles tableStyle;
	private string displayName;
	private XlsWorksheet worksheet;
	private int totalsCount;
	private bool displayTotalsRow;
	private bool showRowStripes = true;
	private bool showColsStripes;
	private bool displayFirstColumn;
	private bool displayLastColumn;
	private int tableType;
	internal Stream cacheStream;
	private string rangeStr;
	private bool displayHeaderRow = true;
	string IListObject.Name {
		get {
			return name;
		} 
		set {
			name = value;
		}
	}
	IXLSRange IListObject.Location {
		get {
			return location;
		} 
		set {
			location = value;
			// A new range discards cacheStream, so a stream cached for the previous range is not
			// kept.
			cacheStream = null;
		}
	}
	IList<IListObjectColumn> IListObject.Columns {
		get {
			return columns;
		}
	}
	int IListObject.Index {
		get {
			return index;
		}
	}
	internal void SetIndex(int value) {
		index = value;
	}
	TableBuiltInStyles IListObject.BuiltInTableStyle {
		get {
			return tableStyle;
		} 
		set {
			tableStyle = value;
		}
	}
	IWorksheet IListObject.Worksheet {
		get {
			return worksheet;
		}
	}
	string IListObject.DisplayName {
		get {
			return displayName;
		} 
		set {
			displayName = value;
		}
	}
	int IListObject.TotalsRowCount {
		get {
			return totalsCount;
		}
	}
	internal void SetTotalsRowCount(int value) {
		totalsCount = value;
	}
	/// <summary>
	/// The modified flag is stored in displayTotalsRow; the DisplayTotalRow setter raises it when a
	/// totals row is asked for.
	/// </summary>
	public bool IsModified() {
		return displayTotalsRow;
	}
	public void SetModified(bool value) {
		displayTotalsRow = value;
	}
	bool IListObject.ShowTableStyleRowStripes {
		get {
			return showRowStripes;
		} 
		set {
			showRowStripes = value;
		}
	}
	bool IListObject.ShowTableStyleColumnStripes {
		get {
			return showColsStripes;
		} 
		set {
			showColsStripes = value;
		}
	}
	public int GetStyleIndex() {
		return tableType;
	}
	public void SetStyleIndex(int value) {
		tableType = value;
	}
	internal string GetRangeString() {
		return rangeStr;
	}
	internal void SetRangeString(string value) {
		rangeStr = value;
	}
	bool IListObject.DisplayFirstColumn {
		get {
			return displayFirstColumn;
		} 
		set {
			displayFirstColumn = value;
		}
	}
	bool IListObject.DisplayLastColumn {
		get {
			return displayLastColumn;
		} 
		set {
			displayLastColumn = value;
		}
	}
	bool IListObject.DisplayHeaderRow {
		get {
			return displayHeaderRow;
		} 
		set {
			// Returning on an unchanged value keeps a repeated set from shifting the range a
			// second time.
			if (displayHeaderRow == value) return;
			// While the workbook loads, or with no range, only the flag is stored and no cells are
			// touched.
			if (worksheet.ParentWorkbook.Loading || this.Range == null) {
				displayHeaderRow = value;
				return;
			}
			// This is the row just above the current top, e.g. rows 5..10 give row 4.
			int row = Range.Row - 1;
			if (value) {
				// The range grows upward by that row, and each column name is then written across
				// it: with Range.Column 3 and three columns, row 4 gets names in columns 3, 4 and
				// 5.
				Range = ParentWorksheet[row, Range.Column, Range.LastRow, Range.LastColumn];
				int rangeNextColumn = Range.Column;
				int start = 0;
				int count = columns.Count;
				while (start < count) {
					int columnIndex = rangeNextColumn + start;
					this.Range[row, columnIndex, row, columnIndex].Text = columns[start].Name;
					start++;
				}
			} else {
				//remove Header row
				ParentWorksheet[Range.Row, Range.Column, Range.Row, Range.LastColumn].Text = string.Empty;
				// The header text is cleared before the range shrinks, because after the shrink
				// Range.Row already points at the first data row.
				Range = ParentWorksheet[this.Range.Row + 1, Range.Column, Range.LastRow, Range.LastColumn];
			}
			displayHeaderRow = value;
		}
	}
	bool IListObject.DisplayTotalRow {
		get {
			// The getter reads totalsCount, not the modified flag.
			return totalsCount != 0;
		} 
		set {
			if (value == IsTotalRowDisplayed()) return;
			if (!value) {
				var worksheet = location.Worksheet;
				var book = worksheet.Workbook;
				var topRow = location.LastRow;
				var maxrow = book.MaxRowCount - 1;
				// Everything below the table, down to the sheet's last row, moves up one row and
				// overwrites the totals row. For location 5..12 with one totals row, rows 13
				// onward move to 12 and location becomes 5..11.
				var downRng = worksheet[topRow + 1, location.Column, maxrow, location.LastColumn];
				(downRng as XlsRange).MoveTo(worksheet[topRow, location.Column]);
				location = worksheet[location.Row, location.Column, location.LastRow - totalsCount, location.LastColumn];
				totalsCount = 0;
			} else {
				var worksheet = location.Worksheet;
				var book = worksheet.Workbook;
				var maxrow = book.MaxRowCount;
				// No room is made when the table already ends on MaxRowCount. The table is then
				// left as it is, but it is still marked modified below.
				if (location.LastRow != maxrow) {
					var downRow = location.LastRow + 1;
					var curDownRng = worksheet[downRow, location.Column, maxrow - 1, location.LastColumn];
					(curDownRng as XlsRange).MoveTo(worksheet[downRow + 1, location.Column]);
					var currTotalsRng = worksheet[downRow - 1, location.Column, downRow - 1, location.LastColumn];
					(currTotalsRng as XlsRange).CopyTo(worksheet[downRow, location.Column], CopyRangeOptions.CopyStyles);
					location = worksheet[location.Row, location.Column, location.LastRow + 1, location.LastColumn];
					totalsCount = 1;
				}
				SetModified(true);
			}
		}
	}
	public WorksheetTable(string name, IXLSRange range, int index) {
		this.worksheet = range.Worksheet as XlsWorksheet;
		this.name = this.displayName = name;
		this.location = range;
		this.index = index;
		int row = range.Row;
		IWorksheet worksheet = range.Worksheet;
		columns = new List<IListObjectColumn>();
		int numColumn = 0;
		bool loading = this.worksheet.ParentWorkbook.Loading;
		int column = this.location.Column;
		int lastColumn = this.location.LastColumn;
		// Empty header cells are named "Column" plus a count of the empty cells only, so headers
		// "A", "", "" become "A", "Column1", "Column2". These names are written back to the sheet
		// only outside loading.
		while (column <= lastColumn) {
			IXLSRange cell = worksheet[row, column];
			string cellValue = cell.Text;
			if (cellValue == null || cellValue.Length == 0) {
				cellValue = "Column" + (++numColumn);
				if (!loading)
				{
					cell.Text = cellValue;
				}
			}
			// Each column gets its 1-based position in the table and its sheet column plus one.
			columns.Add(new TableColumn(cellValue, columns.Count + 1, this, column + 1));
			column++;
		}
	}
	internal WorksheetTable GetClone(XlsWorksheet sheet, Dictionary<string, string> newSheetNameDic) {
		// MemberwiseClone copies the fields shallowly, so the range and columns are rebuilt below
		// to belong to the new sheet and object.
		WorksheetTable obj = (WorksheetTable)MemberwiseClone();
		XlsWorkbook parentBook = sheet.ParentWorkbook;
		obj.worksheet = sheet;
		obj.location = (location as ICombinedRange).Clone(sheet, newSheetNameDic, parentBook);
		if (columns != null) {
			int count = columns.Count;
			obj.columns = new List<IListObjectColumn>(count);
			int start = 0;
			while (start < count) {
				TableColumn column = (TableColumn)columns[start];
				obj.columns.Add(column.GetClone(obj));
				start++;
			}
		}
		cacheStream = ArrayCopyHelper.CreateStreamCopy(cacheStream);
		obj.SetTableName(null);
		string tableNameForClone;
		// The same free name serves as both table name and display name.
		obj.SetTableName(tableNameForClone = GetTableNameForClone(parentBook, GetTableName()));
		obj.SetTableDisplayName(tableNameForClone);
		return obj;
	}
	private string GetTableNameForClone(XlsWorkbook book, string oldname) {
		if (book == null) throw new ArgumentNullException("book");
		if (string.IsNullOrEmpty(oldname))
			throw new ArgumentOutOfRangeException("name");
		// A name not used in the workbook is kept as is.
		if (!ExistTableName(book, oldname)) return oldname;
		string tmpName;
		int tmpNum;
		// Trailing digits are split off and counted upward until the name is free: a taken
		// "Table1" tries "Table2", then "Table3"; "Sales" has number 0 and tries "Sales1" first.
		DecomposeNameAndNum(oldname, out tmpName, out tmpNum);
		tmpNum++;
		oldname = tmpName + tmpNum;
		while (ExistTableName(book, oldname)) {
			tmpNum++;
			oldname = tmpName + tmpNum;
		}
		return oldname;
	}
	private void DecomposeNameAndNum(string originalStr, out string tmpName, out int tmpNum) {
		tmpName = string.Empty;
		tmpNum = 0;
		// Scans backward over trailing digits, so "Table12" gives "Table" and 12, and "2024" gives
		// an empty prefix and 2024.
		int position = originalStr.Length;
		while (position > 0) {
			if (!char.IsDigit(originalStr[position - 1])) {
				break;
			}
			position--;
		}
		if (position > 0) {
			tmpName = originalStr.Substring(0, position);
		}
		if (position < originalStr.Length) {
			string numStr = originalStr.Substring(position);
			tmpNum = int.Parse(numStr);
		}
	}
	private bool ExistTableName(XlsWorkbook book, string name) {
		ListObjectCollection curBookListObjects;
		var worksheets = book.Worksheets;
		int count = worksheets.Count;
		// Every sheet's table collection is searched, and sheets with no tables are skipped.
		for (int i = 0; i < count; i++) {
			XlsWorksheet sheet = (XlsWorksheet)worksheets[i];
			curBookListObjects = sheet.InnerListObjects;
			if (curBookListObjects == null || curBookListObjects.Count == 0)
				continue;
			if (curBookListObjects[name] != null)
				return true;
		}
		return false;
	}
	internal void Update(XlsWorksheet newSheet, int deltaRow, int deltaColumn, bool isFromInsert, bool isRows) {
		// Tables without a range, or on another sheet, ignore the shift.
		if (this.location == null) return;
		if (this.location.Worksheet != newSheet)
			return;
		if (isRows) {
			UpdateRows(newSheet, deltaRow, deltaColumn, isFromInsert);
		} else {
			this.UpdateColumns(newSheet, deltaRow, deltaColumn, isFromInsert);
		}
	}
}
