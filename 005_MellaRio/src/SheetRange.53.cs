/*
 * Keeps a range of worksheet cells as both an address string and a CellRange2 bounds, plus a
 * collection of per-cell entries indexed by offset from bounds.FirstRow. Setting Address parses
 * text into bounds. SetBounds, LoadFrom, ResizeRange and ShiftCells go the other way and rebuild
 * the address from bounds, so the two stay in step. The Set… methods fetch an entry through
 * cells.aonw(index), change it and set modified. RebuildGroups checks cell records on the owner's
 * sheet against the entries, passes rows to sheet.aedr, and then clears modified.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRange {
	private Worksheet2 owner;
	/// <summary>
	/// Key given at construction; HasSource and SourceBounds act on its runtime type.
	/// </summary>
	private object source;
	internal CellStyleSet styleList;
	private CellRange2 bounds;
	private string address;
	/// <summary>
	/// Set by every Set… method, ResetCell, ClearCellValue and one ShiftCells branch; cleared only
	/// at the end of RebuildGroups.
	/// </summary>
	internal bool modified;
	/// <summary>
	/// Entries are addressed by offset from bounds.FirstRow, so offset 0 is the range's first row.
	/// </summary>
	private CellCollection cells;
	internal Worksheet2 Owner {get {
		return owner;
	}}
	internal bool HasSource {get {
		// The is test alone already yields false for null.
		return source != null && source is CellEntry2;
	}}
	internal SheetRange(Worksheet2 workbook, object key) {
		owner = workbook;
		bounds = new CellRange2();
		source = key;
		cells = new CellCollection(this);
	}
	/// <summary>
	/// Rows always come from bounds. Columns start at bounds.FirstColumn + 1 through the sheet's
	/// aecx(), unless the source is a CellEntry2 (owm() + 1 to owp()) or a CellInfo2 (ept to epp).
	/// Example: bounds.FirstColumn 3 with any other source gives FirstColumn 4.
	/// </summary>
	internal CellRange2 SourceBounds {get {
		var range = new CellRange2();
		range.FirstColumn = bounds.FirstColumn + 1;
		range.LastColumn = owner.jvc().aecx();
		range.FirstRow = bounds.FirstRow;
		range.LastRow = bounds.LastRow;
		if (source is CellEntry2) {
			var entry = (CellEntry2)source;
			range.FirstColumn = entry.owm() + 1;
			range.LastColumn = entry.owp();
		} else if (source is CellInfo2) {
			var info = (CellInfo2)source;
			range.FirstColumn = info.ept;
			range.LastColumn = info.epp;
		}
		return range;
	}}
	internal CellStyleSet StyleCollection {get {
		if (styleList == null) {
			styleList = new CellStyleSet(this);
		}
		return styleList;
	}}
	/// <summary>
	/// The address is copied even when null, but bounds and cells are copied only when the other
	/// range has an address, so a null copy leaves the old bounds in place.
	/// </summary>
	internal void CopyFrom(SheetRange other) {
		address = other.address;
		if (other.address != null) {
			bounds = CellRange2.Copy(other.bounds);
			cells.aonu(other.cells);
		}
	}
	/// <summary>
	/// Makes a one-column range. Example: SetBounds(2, 5, 9) gives column 2 and rows 5 to 9, and
	/// the address joins the two corner references with ':'.
	/// </summary>
	public void SetBounds(int index, int first, int last) {
		address = DateConverter2.BuildCellAddress(index, first) + ":" + DateConverter2.BuildCellAddress(index, last);
		bounds.FirstColumn = index;
		bounds.LastColumn = index;
		bounds.FirstRow = first;
		bounds.LastRow = last;
	}
	public string Address {
		get {
			return address;
		}
		// A non-empty value is parsed into bounds and may throw SpreadsheetException. Null or
		// empty clears the entries but leaves bounds unchanged.
		set {
			address = value;
			if (value != null && value != "") {
				ParseAddress();
			} else {
				cells.Clear();
			}
		}
	}
	/// <summary>
	/// For each row, the first merged area that contains (bounds.FirstColumn, row) marks entries
	/// from the overlap's start up to, but not including, its end. The loop then jumps past the
	/// area. Example: range rows 10 to 20 and area rows 12 to 14 change offsets 2 and 3, and
	/// scanning resumes at row 15.
	/// </summary>
	internal void RefreshCells() {
		if (address == null || address == "") {
			return;
		}
		var row = bounds.FirstColumn;
		var merged = owner.jvc().aeds();
		for(var column = bounds.FirstRow; column <= bounds.LastRow; column++) {
			for(var i = 0; i < merged.Count; i++) {
				var area = merged.kdr(i);
				if (row < area.FirstColumn || row > area.LastColumn || column < area.FirstRow || column > area.LastRow) {
					continue;
				}
				var end = (area.LastRow <= bounds.LastRow) ? area.LastRow : bounds.LastRow;
				var start = (area.FirstRow >= bounds.FirstRow) ? area.FirstRow : bounds.FirstRow;
				for(var index = start; index < end; index++) {
					if (cells == null) {
						cells = new CellCollection(this);
					}
					var entry = Cells.aonw(index - bounds.FirstRow);
					entry.aoof(true);
					entry.aoog(false);
				}
				column = area.LastRow;
				break;
			}
		}
	}
	/// <summary>
	/// Leaves the range untouched when the reference yields no record; otherwise bounds and address
	/// both come from the record's corners.
	/// </summary>
	internal void LoadFrom(NameReference reference) {
		var record = reference.xxk();
		if (record == null) {
			return;
		}
		bounds = record.kby();
		address = DateConverter2.BuildCellAddress(bounds.FirstColumn, bounds.FirstRow) + RecordTableEnumerator.b("", 8) + DateConverter2.BuildCellAddress(bounds.LastColumn, bounds.LastRow);
	}
	public void SetStringValue(int index, string text) {
		// Valid offsets run from 0 to LastRow - FirstRow inclusive; rows 5 to 9 accept 0 to 4.
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 3));
		}
		var entry = cells.aonw(index);
		entry.aoof(text);
		modified = true;
	}
	/// <summary>
	/// Unlike SetStringValue, this setter and the other unchecked ones pass index straight to
	/// cells.aonw.
	/// </summary>
	public void SetCellFormat(int index, BorderStyle3 style, int formatIndex, int hLinkIndex, int vLinkIndex, int flags, int pattern, int colorIndex) {
		var entry = cells.aonw(index);
		entry.aood(index, style, formatIndex, hLinkIndex, vLinkIndex, flags, pattern, colorIndex);
		modified = true;
	}
	public void SetCellBorder(int index, BorderStyle3 style, int formatIndex, int hLinkIndex, int vLinkIndex, int flags, int pattern, int colorIndex) {
		var entry = cells.aonw(index);
		entry.aoog(index, style, formatIndex, hLinkIndex, vLinkIndex, flags, pattern, colorIndex);
		modified = true;
	}
	public void SetCellText(int index, string text) {
		var entry = cells.aonw(index);
		entry.aood(text);
		modified = true;
	}
	public void SetCellStyleName(int index, string name) {
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 10));
		}
		var entry = cells.aonw(index);
		entry.aooi(name);
		modified = true;
	}
	public void SetCellFlags(int index, bool value, bool isBool, int errorCode) {
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 7));
		}
		var entry = cells.aonw(index);
		entry.aoog(value, isBool, errorCode);
		modified = true;
	}
	public void SetCellFill(int index, CellFill fill) {
		var entry = cells.aonw(index);
		entry.aoog(fill);
		modified = true;
	}
	public void SetCellColor(int index, CellsColor color) {
		var entry = cells.aonw(index);
		entry.aoog(color);
		modified = true;
	}
	public void SetCellPattern(int index, CellPattern pattern, CellsColor foreColor, CellsColor backColor) {
		var entry = cells.aonw(index);
		entry.aoog(pattern, foreColor, backColor);
		modified = true;
	}
	public void SetCellIndent(int index, BorderKind kind, int formatIndex) {
		var entry = cells.aonw(index);
		entry.aoog(kind, formatIndex);
		modified = true;
	}
	public void ResetCell(int index) {
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 2));
		}
		var entry = cells.aonw(index);
		entry.aool();
		modified = true;
	}
	public void ClearCellValue(int index) {
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 8));
		}
		var entry = cells.aonw(index);
		entry.aoof();
		modified = true;
	}
	/// <summary>
	/// Null is rejected here before delegating with no second condition.
	/// </summary>
	public void SetCellValue(int index, AlignKind kind, object value) {
		if (value == null) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, "Value");
		}
		SetCellValueFull(index, kind, value, false, AlignKind.None, null);
		modified = true;
	}
	public void SetCellValueFull(int index, AlignKind kind, object value, bool isAnd, AlignKind secondKind, object secondValue) {
		if (index < 0 || index > bounds.LastRow - bounds.FirstRow) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, "Row");
		}
		// A second kind needs a second value; both failures report the same message.
		if (secondKind != AlignKind.None && secondValue == null) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, "Row");
		}
		var entry = cells.aonw(index);
		entry.aoog(kind, value, isAnd, secondKind, secondValue);
		modified = true;
	}
	/// <summary>
	/// Besides emptying the entries, resets the ahnj flag on every sheet block whose ahmz() is
	/// true.
	/// </summary>
	public void RebuildCells() {
		cells.Clear();
		var sheet = owner.jvc();
		for(var i = 0; i < sheet.aeco().Count; i++) {
			var block = sheet.aeco().tvq(i);
			if (block.ahmz()) {
				block.ahnj(false);
			}
		}
	}
	/// <summary>
	/// Removes only the first entry whose aooj() matches.
	/// </summary>
	public void RemoveCellsWithIndex(int index) {
		for(var i = 0; i < cells.Count; i++) {
			if (cells.aonv(i).aooj() == index) {
				cells.aonu(i);
				return;
			}
		}
	}
	/// <summary>
	/// True as soon as any entry's aoog(value) is false; an empty collection gives false.
	/// </summary>
	internal bool ContainsCell(object value) {
		for(var i = 0; i < cells.Count; i++) {
			var entry = cells.aonv(i);
			if (!entry.aoog(value)) {
				return true;
			}
		}
		return false;
	}
	public void RebuildGroups() {
		// With no entries, returns early and modified keeps its value.
		if (cells.Count == 0) {
			return;
		}
		var sheet = owner.jvc();
		// Here bounds.FirstColumn + 1 is the first row scanned, and bounds.FirstRow plus an
		// entry's offset gives the column read through sheet.aecj.
		var row = bounds.FirstColumn + 1;
		var column = 0;
		var origin = bounds.FirstRow;
		var lastRow = sheet.aedb();
		// A -1 from aedb becomes 0, so the row loops below run no iterations.
		if (lastRow == -1) {
			lastRow = 0;
		}
		var limit = bounds.LastColumn;
		// Only a range spanning several columns may cut lastRow short in the block scan.
		var extend = !(bounds.LastColumn == bounds.FirstColumn);
		for(var i = 0; i < sheet.aeco().Count; i++) {
			var block = sheet.aeco().tvq(i);
			if (block.ahnr() < row) {
				continue;
			}
			if (block.ahnr() > lastRow) {
				break;
			}
			if (block.ahnp() == 0d || block.ahmz()) {
				sheet.aecj(block.ahmr, sheet.aedl());
			}
			// limit grows while block numbers follow on one by one. At the first gap, lastRow
			// becomes limit. Example: limit 5, blocks 6 and 7 raise it to 7, then block 9 sets
			// lastRow to 7.
			if (!extend || block.ahnr() <= limit || block.ahng()) {
				continue;
			}
			if (limit + 1 == block.ahnr()) {
				limit = block.ahnr();
				continue;
			}
			lastRow = limit;
			break;
		}
		for(var index = 0; index < cells.Count; index++) {
			var entry = cells.aonv(index);
			var type = entry.aooi();
			if (type == CellDataType.Dynamic) {
				((CellPainter)entry.aooh()).yww(sheet, origin + entry.aooj(), row, lastRow);
			}
			if (entry.aooi() != CellDataType.Top) {
				continue;
			}
			column = origin + entry.aooj();
			// Groups row numbers by cell value in sorted key order; only Formula and Number cells
			// count, and rows with no record go to aedr.
			var groups = new SortedList();
			var valueCount = 0;
			for(row = bounds.FirstColumn + 1; row <= lastRow; row++) {
				var record = sheet.aecj(row, column);
				if (record == null) {
					sheet.aedr(row);
					continue;
				}
				if (record.sei() != CellKind.Formula && record.sei() != CellKind.Number) {
					continue;
				}
				valueCount++;
				var value = record.sev();
				var rows = (ArrayList)groups[(object)value];
				if (rows == null) {
					rows = new ArrayList();
					groups[(object)value] = rows;
				}
				rows.Add((object)row);
			}
			var format = (CellFormat4)entry.aooh();
			var top = format.fue();
			var percent = format.fug();
			var count = format.fud();
			// Percent turns count into a share of the counted values with integer division; 37
			// values at 10 gives 370 / 100 = 3.
			if (percent) {
				count = valueCount * count / 100;
			}
			var values = groups.GetValueList();
			// Walks groups from the highest value down until the row total exceeds count. That
			// group's value is stored through format.fud, and every lower group's rows go to aedr.
			// Example: count 3 and group sizes 2, 1, 1 stop at the third group.
			if (top) {
				var total = 0;
				var position = groups.Count - 1;
				while(position >= 0) {
					var rows = (ArrayList)values[position];
					total += rows.Count;
					position--;
					if (total > count) {
						format.fud((object)sheet.aecj((int)rows[0], column, false).sev());
						break;
					}
				}
				for(; position >= 0; position--) {
					foreach(int hidden in (ArrayList)values[position]) {
						sheet.aedr(hidden);
					}
				}
			} else {
				var total = 0;
				var position = 0;
				while(position < groups.Count) {
					var rows = (ArrayList)values[position];
					total += rows.Count;
					position++;
					if (total >= count) {
						format.fud((object)sheet.aecj((int)rows[0], column, false).sev());
						break;
					}
				}
				for(; position < values.Count; position++) {
					foreach(int hidden in (ArrayList)values[position]) {
						sheet.aedr(hidden);
					}
				}
			}
		}
		// Rows whose block has ahmz() set or ahnp() zero are skipped. Otherwise the first non-Top
		// entry whose test fails sends the row to aedr, and the remaining entries are not checked.
		for(row = bounds.FirstColumn + 1; row <= lastRow; row++) {
			var blockIndex = sheet.aeco().tvu(row);
			if (blockIndex != -1) {
				var block = sheet.aeco().tvq(blockIndex);
				if (block.ahmz() || block.ahnp() == 0d) {
					continue;
				}
			}
			for(var index = 0; index < cells.Count; index++) {
				var entry = cells.aonv(index);
				if (entry.aooi() == CellDataType.Top) {
					continue;
				}
				column = origin + entry.aooj();
				var record = sheet.aecj(row, column);
				if (!entry.aoog(record, row, column)) {
					sheet.aedr(row);
					break;
				}
			}
		}
		modified = false;
	}
	public CellCollection CellsLazy {get {
		if (cells == null) {
			cells = new CellCollection(this);
		}
		return cells;
	}}
	/// <summary>
	/// Unlike CellsLazy, never creates the collection.
	/// </summary>
	internal CellCollection Cells {get {
		return cells;
	}}
	internal bool HasCells {get {
		return cells != null && cells.Count > 0;
	}}
	/// <summary>
	/// Counts the range's rows, minus (end - start) for each overlapping merged area. Example: rows
	/// 10 to 20 give 11; an area at rows 12 to 14 subtracts 2, leaving 9. An empty address gives 0.
	/// </summary>
	internal int ComputeSpan {get {
		if (address == null || address == "") {
			return 0;
		}
		var span = bounds.LastRow - bounds.FirstRow + 1;
		var row = bounds.FirstColumn;
		var merged = owner.jvc().aeds();
		for(var column = bounds.FirstRow; column <= bounds.LastRow; column++) {
			for(var i = 0; i < merged.Count; i++) {
				var area = merged.kdr(i);
				if (row < area.FirstColumn || row > area.LastColumn || column < area.FirstRow || column > area.LastRow) {
					continue;
				}
				var end = (area.LastRow <= bounds.LastRow) ? area.LastRow : bounds.LastRow;
				var start = (area.FirstRow >= bounds.FirstRow) ? area.FirstRow : bounds.FirstRow;
				span -= end - start;
				column = area.LastRow;
				break;
			}
		}
		return span;
	}}
	/// <summary>
	/// Returns bounds.FirstColumn cast to ushort, so values above 65535 wrap.
	/// </summary>
	internal ushort FirstRow {get {
		return (ushort)bounds.FirstColumn;
	}}
	internal CellRange2 Bounds {get {
		return bounds;
	}}
	/// <summary>
	/// A negative count removes rows start through start - count - 1; start 4 and count -3 cover 4
	/// to 6. If that span holds bounds.FirstColumn, or the clipper reports removal, the address is
	/// dropped and the entries rebuilt.
	/// </summary>
	internal void ResizeRange(int start, int count) {
		var range = bounds;
		if (count < 0 && range.FirstColumn >= start && range.FirstColumn <= start - count - 1) {
			address = null;
			RebuildCells();
			return;
		}
		var removed = false;
		range = RangeClipper.qdf(range, start, count, ref removed);
		if (removed) {
			address = null;
			RebuildCells();
			return;
		}
		bounds = range;
		address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
	}
	internal void ShiftCells(int start, int count) {
		var range = bounds;
		// Inserting rows at or before the first row moves the whole range down. Inserting past the
		// last row changes nothing.
		if (count > 0) {
			if (start <= bounds.FirstRow) {
				range.FirstRow = range.FirstRow + count;
				range.LastRow = range.LastRow + count;
				bounds = range;
				address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
				return;
			}
			if (start > bounds.LastRow) {
				return;
			}
			// An insert inside the range grows it, and entries at or after the insert offset move
			// by count. Example: rows 10 to 20 with 2 rows inserted at 15 become rows 10 to 22,
			// and offsets 5 and up gain 2.
			range.LastRow = range.LastRow + count;
			bounds = range;
			address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
			var offset = start - range.FirstRow;
			for(var i = 0; i < cells.Count; i++) {
				var entry = cells.aonv(i);
				if (entry.aooj() >= offset) {
					entry.aoog(entry.aooj() + count);
				}
			}
			return;
		}
		var removed = false;
		// Deleted rows run from start to last; start 12 with count -3 gives 12 to 14.
		var last = start - count - 1;
		// A deletion that starts inside the range changes it only when start is below LastRow.
		if (start > bounds.FirstRow) {
			if (start < bounds.LastRow) {
				// The deletion runs past the end, so every entry from the start offset is removed;
				// i-- revisits the slot after each removal.
				if (last >= bounds.LastRow) {
					var offset = start - range.FirstRow;
					range.LastRow = range.LastRow + (last - 1);
					bounds = range;
					address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
					for(var i = 0; i < cells.Count; i++) {
						if (cells.aonv(i).aooj() >= offset) {
							cells.aonu(i--);
						}
					}
				} else {
					var offset = start - range.FirstRow;
					var end = offset - count - 1;
					range.LastRow = range.LastRow + count;
					bounds = range;
					address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
					for(var i = 0; i < cells.Count; i++) {
						var entry = cells.aonv(i);
						if (entry.aooj() < offset) {
							continue;
						}
						if (entry.aooj() > end) {
							entry.aoog(entry.aooj() + count);
						} else {
							cells.aonu(i--);
						}
					}
				}
			}
		} else if (last < bounds.FirstRow) {
			range.FirstRow = range.FirstRow + count;
			range.LastRow = range.LastRow + count;
			bounds = range;
			address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
		} else if (last > bounds.LastRow) {
			address = null;
		} else {
			var end = last - range.FirstRow;
			range.FirstRow = start;
			range.LastRow = range.LastRow + count;
			bounds = range;
			address = DateConverter2.BuildCellAddress(range.FirstColumn, range.FirstRow) + ":" + DateConverter2.BuildCellAddress(range.LastColumn, range.LastRow);
			modified = true;
			for(var i = 0; i < cells.Count; i++) {
				var entry = cells.aonv(i);
				if (entry.aooj() > end) {
					entry.aoog(entry.aooj() + count);
				} else {
					cells.aonu(i--);
					removed = true;
				}
			}
		}
		// Entries are rebuilt only when the top-overlap branch removed entries and none are left.
		if (removed && cells.Count == 0) {
			RebuildCells();
		}
	}
	/// <summary>
	/// Accepts either one reference or two joined by one ':'; any other shape or parse failure
	/// throws SpreadsheetException. A fixed string is stripped from each part before parsing.
	/// </summary>
	private void ParseAddress() {
		if (address == null || address == "") {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 19));
		}
		int row;
		int column;
		if (address.IndexOf(':') == -1) {
			try {
				DateConverter2.ParseCellReference(address.Replace(RecordTableEnumerator.b("", 19), ""), out row, out column);
				bounds.FirstRow = column;
				bounds.LastRow = column;
				bounds.FirstColumn = row;
				bounds.LastColumn = row;
			} catch (Exception) {
				throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 19));
			}
			return;
		}
		var parts = address.Split(new char[] { ':' });
		if (parts.Length != 2) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 19));
		}
		try {
			DateConverter2.ParseCellReference(parts[0].Replace(RecordTableEnumerator.b("", 19), ""), out row, out column);
			bounds.FirstRow = column;
			bounds.FirstColumn = row;
			DateConverter2.ParseCellReference(parts[1].Replace(RecordTableEnumerator.b("", 19), ""), out row, out column);
			bounds.LastRow = column;
			bounds.LastColumn = row;
		} catch (Exception) {
			throw new SpreadsheetException(ErrorCode.InvalidFunction, RecordTableEnumerator.b("", 19));
		}
		// Swaps ends so First never exceeds Last on either axis; rows given as 9 then 5 become 5
		// to 9.
		if (bounds.FirstColumn > bounds.LastColumn) {
			row = bounds.FirstColumn;
			bounds.FirstColumn = bounds.LastColumn;
			bounds.LastColumn = row;
		}
		if (bounds.FirstRow > bounds.LastRow) {
			column = bounds.FirstRow;
			bounds.FirstRow = bounds.LastRow;
			bounds.LastRow = column;
		}
	}
	/// <summary>
	/// Doubles and ints go through ValueConverter and other types use ToString; a null value fails
	/// at GetType.
	/// </summary>
	internal static string FormatCellValue(object value) {
		switch(Type.GetTypeCode(value.GetType())) {
			case TypeCode.Double:
			return ValueConverter.akpo((double)value);
			case TypeCode.Boolean:
			return (bool)value ? RecordTableEnumerator.b("", 0) : RecordTableEnumerator.b("", 0);
			case TypeCode.Int32:
			return ValueConverter.akrd((int)value);
			default:
			return value.ToString();
		}
	}
}
