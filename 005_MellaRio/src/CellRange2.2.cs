/*
 * Represents a rectangular block of cells on one worksheet, kept as first and last column and row
 * indices. It provides overlap and combination tests, styling and borders, row and column sizing,
 * moving, copying and filling. Write operations walk the bounds column by column and row by row,
 * getting cells through the sheet, so the range itself holds only its bounds, an optional label
 * and its sheet. Move and copy methods walk backwards when the target's top-left lies inside the
 * source to the right or below, so each source cell is read before anything overwrites it. Border
 * and style methods remember the slot produced for each starting slot, so cells that began with
 * the same style end up sharing one result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// The sheet is set only by the constructor; Assign copies bounds and label from another range but
/// keeps this range's sheet.
/// </summary>
internal class CellRange2 {
/// <summary>
/// Owning sheet; every cell lookup, creation and sizing call goes through it, and ranges compare
/// sheets by reference.
/// </summary>
private Worksheet2 sheet;
/// <summary>
/// Optional label; null means unlabelled, and both ToString and MoveTo behave differently when it
/// is set.
/// </summary>
private string label;
/// <summary>
/// Inclusive bounds: FirstColumn..LastColumn and FirstRow..LastRow all belong to the range, so a
/// single cell has equal first and last indices.
/// </summary>
private CellRange4 area;
/// <summary>
/// Because this is not named GetEnumerator, a foreach over the range itself will not compile
/// against it; callers must call it explicitly.
/// </summary>
public IEnumerator GetEnumerator2() {
return new RangeEnumerator(sheet, area);
}
/// <summary>
/// Returns true only when both ranges are on the same sheet and share at least one cell. On each
/// axis the overlap runs from the larger first index to the smaller last index and is empty when
/// first exceeds last. Example: columns 0..2 against 3..5 give first 3 and last 2, so the result is
/// false; ranges that only touch edge to edge do not count.
/// </summary>
public bool CanMergeWith(CellRange2 other) {
	if (sheet != other.sheet)
		return false;
	// first and last are reused: they hold the column overlap first and then the row overlap.
	int first, last;
	if (area.FirstColumn < other.area.FirstColumn)
		first = other.area.FirstColumn;
	else
		first = area.FirstColumn;
	if (area.LastColumn > other.area.LastColumn)
		last = other.area.LastColumn;
	else
		last = area.LastColumn;
	if (first > last)
		return false;
	if (area.FirstRow < other.area.FirstRow)
		first = other.area.FirstRow;
	else
		first = area.FirstRow;
	if (area.LastRow > other.area.LastRow)
		last = other.area.LastRow;
	else
		last = area.LastRow;
	return first <= last;
}

/// <summary>
/// Returns the shared block of the two ranges, or null when they are on different sheets or share
/// no cell. Example: columns 2..5 rows 1..3 against columns 4..8 rows 0..2 give columns 4..5 and
/// rows 1..2, returned as a new 2 by 2 range at column 4, row 1.
/// </summary>
public CellRange2 Intersect(CellRange2 other) {
	if (sheet != other.sheet)
		return null;
	int firstColumn, lastColumn, firstRow, lastRow;
	if (area.FirstColumn < other.area.FirstColumn)
		firstColumn = other.area.FirstColumn;
	else
		firstColumn = area.FirstColumn;
	if (area.LastColumn > other.area.LastColumn)
		lastColumn = other.area.LastColumn;
	else
		lastColumn = area.LastColumn;
	if (firstColumn > lastColumn)
		return null;
	if (area.FirstRow < other.area.FirstRow)
		firstRow = other.area.FirstRow;
	else
		firstRow = area.FirstRow;
	if (area.LastRow > other.area.LastRow)
		lastRow = other.area.LastRow;
	else
		lastRow = area.LastRow;
	if (firstRow > lastRow)
		return null;
	// When the overlap equals one of the inputs, that same instance is returned rather than a
	// copy, so changing the result also changes that input.
	if (firstColumn == area.FirstColumn && firstRow == area.FirstRow && lastColumn == area.LastColumn && lastRow == area.LastRow)
		return this;
	if (firstColumn == other.area.FirstColumn && firstRow == other.area.FirstRow && lastColumn == other.area.LastColumn && lastRow == other.area.LastRow)
		return other;
	// Width and height come from the inclusive bounds as last minus first plus one.
	return new CellRange2(firstColumn, firstRow, lastColumn - firstColumn + 1, lastRow - firstRow + 1, sheet);
}
/// <summary>
/// Despite its name, this returns a list of ranges that together cover both inputs, joined into as
/// few ranges as the cases below allow. Both inputs come back unchanged when they cannot be joined.
/// The list is never empty.
/// </summary>
public ArrayList Subtract(CellRange2 other) {
	ArrayList arrayList = new ArrayList();
	// Ranges on different sheets are never combined.
	if (sheet != other.sheet) {
		arrayList.Add(this);
		arrayList.Add(other);
		return arrayList;
	}
	int firstColumn = Math.Max(area.FirstColumn, other.area.FirstColumn);
	int lastColumn = Math.Min(area.LastColumn, other.area.LastColumn);
	// The column overlap is empty. Here firstColumn is the larger start and lastColumn the smaller
	// end, so lastColumn + 1 == firstColumn means the ranges sit side by side. Example: columns
	// 0..2 and 3..5 give 3 and 2, which are adjacent. With identical rows they join into one range
	// over columns 0..5.
	if (firstColumn > lastColumn) {
		if (lastColumn + 1 != firstColumn || area.FirstRow != other.area.FirstRow || area.LastRow != other.area.LastRow) {
			arrayList.Add(this);
			arrayList.Add(other);
			return arrayList;
		}
		int left = Math.Min(area.FirstColumn, other.area.FirstColumn);
		int right = Math.Max(area.LastColumn, other.area.LastColumn);
		arrayList.Add(new CellRange2(left, area.FirstRow, right - left + 1, area.LastRow - area.FirstRow + 1, sheet));
		return arrayList;
	}
	int firstRow = Math.Max(area.FirstRow, other.area.FirstRow);
	int lastRow = Math.Min(area.LastRow, other.area.LastRow);
	// This is the same adjacency test on rows. It is reached only when the columns overlap, and it
	// needs identical columns before the ranges are stacked into one.
	if (firstRow > lastRow) {
		if (lastRow + 1 != firstRow || area.FirstColumn != other.area.FirstColumn || area.LastColumn != other.area.LastColumn) {
			arrayList.Add(this);
			arrayList.Add(other);
			return arrayList;
		}
		int top = Math.Min(area.FirstRow, other.area.FirstRow);
		int bottom = Math.Max(area.LastRow, other.area.LastRow);
		arrayList.Add(new CellRange2(area.FirstColumn, top, area.LastColumn - area.FirstColumn + 1, bottom - top + 1, sheet));
		return arrayList;
	}
	// This range lies wholly inside the other, so the other alone covers both.
	if (firstColumn == area.FirstColumn && lastColumn == area.LastColumn && firstRow == area.FirstRow && lastRow == area.LastRow) {
		arrayList.Add(other);
		return arrayList;
	}
	// The other range lies wholly inside this one.
	if (firstColumn == other.area.FirstColumn && lastColumn == other.area.LastColumn && firstRow == other.area.FirstRow && lastRow == other.area.LastRow) {
		arrayList.Add(this);
		return arrayList;
	}
	// Overlapping ranges with the same columns join into one range from the higher top to the
	// lower bottom.
	if (area.FirstColumn == other.area.FirstColumn && area.LastColumn == other.area.LastColumn) {
		int top = Math.Min(area.FirstRow, other.area.FirstRow);
		int bottom = Math.Max(area.LastRow, other.area.LastRow);
		arrayList.Add(new CellRange2(area.FirstColumn, top, area.LastColumn - area.FirstColumn + 1, bottom - top + 1, sheet));
		return arrayList;
	}
	// Overlapping ranges with the same rows join into one range from the leftmost to the rightmost
	// column.
	if (area.FirstRow == other.area.FirstRow && area.LastRow == other.area.LastRow) {
		int left = Math.Min(area.FirstColumn, other.area.FirstColumn);
		int right = Math.Max(area.LastColumn, other.area.LastColumn);
		arrayList.Add(new CellRange2(left, area.FirstRow, right - left + 1, area.LastRow - area.FirstRow + 1, sheet));
		return arrayList;
	}
	// The general overlapping case is split into vertical strips. leftArea is whichever range
	// starts further left. Its part left of the other range's start becomes one strip. The
	// overlapping columns become a middle strip spanning both ranges' rows. Whatever sticks out on
	// the right becomes a last strip.
	CellRange4 leftArea = area;
	CellRange4 rightArea = other.area;
	if (leftArea.FirstColumn > rightArea.FirstColumn) {
		CellRange4 swap = leftArea;
		leftArea = rightArea;
		rightArea = swap;
	}
	CellRange2 leftPart = null;
	// The left strip ends just before rightArea begins, so its width is the difference of the two
	// first columns. It takes leftArea's rows.
	if (leftArea.FirstColumn < rightArea.FirstColumn) {
		leftPart = new CellRange2(leftArea.FirstColumn, leftArea.FirstRow, rightArea.FirstColumn - leftArea.FirstColumn, leftArea.LastRow - leftArea.FirstRow + 1, sheet);
		arrayList.Add(leftPart);
	}
	int spanTop = Math.Min(area.FirstRow, other.area.FirstRow);
	int spanBottom = Math.Max(area.LastRow, other.area.LastRow);
	CellRange2 middle;
	// If the left strip already spans the full combined rows, it is widened to cover the
	// overlapping columns instead of adding a separate middle strip.
	if (leftPart != null && leftPart.area.FirstRow == spanTop && leftPart.area.LastRow == spanBottom) {
		leftPart.area.LastColumn = lastColumn;
		middle = leftPart;
	} else {
		middle = new CellRange2(firstColumn, spanTop, lastColumn - firstColumn + 1, spanBottom - spanTop + 1, sheet);
		arrayList.Add(middle);
	}
	// With equal last columns, nothing sticks out on the right.
	if (leftArea.LastColumn == rightArea.LastColumn)
		return arrayList;
	CellRange4 rest = default(CellRange4);
	// The right strip starts after the shorter range ends and takes the rows of whichever range
	// reaches further right.
	if (leftArea.LastColumn <= rightArea.LastColumn) {
		rest.FirstColumn = leftArea.LastColumn + 1;
		rest.LastColumn = rightArea.LastColumn;
		rest.FirstRow = rightArea.FirstRow;
		rest.LastRow = rightArea.LastRow;
	} else {
		rest.FirstColumn = rightArea.LastColumn + 1;
		rest.LastColumn = leftArea.LastColumn;
		rest.FirstRow = leftArea.FirstRow;
		rest.LastRow = leftArea.LastRow;
	}
	// A right strip with the same rows as the middle strip is folded into it by widening it.
	// Example: columns 0..3 rows 0..1 with columns 2..5 rows 1..4 give three strips: columns 0..1
	// rows 0..1, columns 2..3 rows 0..4, and columns 4..5 rows 1..4.
	if (middle != null && middle.area.FirstRow == rest.FirstRow && middle.area.LastRow == rest.LastRow) {
		middle.area.LastColumn = rest.LastColumn;
		return arrayList;
	}
	arrayList.Add(new CellRange2(rest.FirstColumn, rest.FirstRow, rest.LastColumn - rest.FirstColumn + 1, rest.LastRow - rest.FirstRow + 1, sheet));
	return arrayList;
}

/// <summary>
/// Exposes the inclusive bounds used by the address and copy code.
/// </summary>
internal CellRange4 Bounds {
get { return area; }
}
/// <summary>
/// Builds a range from a top-left corner and a size; a zero width or height throws
/// SpreadsheetException.
/// </summary>
internal CellRange2(int column, int row, int width, int height, Worksheet2 sheet) {
	if ((width == 0)
		|| (height == 0)) {
		throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 4));
	}
	this.sheet = sheet;
	// The last index is start plus size minus one. Example: column 2 with width 3 ends at column
	// 4.
	int lastColumn = column + width - 1;
	ushort lastRow = (ushort)(row + height - 1);
	area.FirstColumn = column;
	area.FirstRow = row;
	area.LastColumn = lastColumn;
	area.LastRow = lastRow;
}
/// <summary>
/// Replaces the bounds with the result of CellRangeUtil.rxs for the given index and count; the
/// changed flag it reports is discarded.
/// </summary>
internal void SetPosition(int index, int count) {
	bool changed = false;
	area = CellRangeUtil.rxs(area, index, count, ref changed);
}
/// <summary>
/// Shifts the column bounds for count columns inserted (positive) or removed (negative) at index. A
/// range starting at or after index moves both ends, with the start clamped to 0..1048575 and the
/// end clamped at 1048575. A range that only straddles index moves just its end. Example: columns
/// 5..8 with index 6 and count 3 become 5..11. A range wholly before index is unchanged.
/// </summary>
internal void Resize(int index, int count) {
	if (area.FirstColumn >= index) {
		int first = area.FirstColumn + count;
		if (first < 0) {
			area.FirstColumn = 0;
		} else if (first > 1048575) {
			area.FirstColumn = 1048575;
		} else {
			area.FirstColumn = first;
		}
		int last = area.LastColumn + count;
		if (last > 1048575) {
			area.LastColumn = 1048575;
		} else {
			area.LastColumn = last;
		}
	} else if (area.LastColumn >= index) {
		// Only the end moves here, so a straddling range grows or shrinks in place.
		int last = area.LastColumn + count;
		if (last < 0) {
			area.LastColumn = 0;
		} else if (last > 1048575) {
			area.LastColumn = 1048575;
		} else {
			area.LastColumn = last;
		}
	}
}
/// <summary>
/// Example: columns 2..4 give width 3.
/// </summary>
public int Width {
get { return area.LastColumn - area.FirstColumn + 1; }
}
public int Height {
get { return area.LastRow - area.FirstRow + 1; }
}
/// <summary>
/// Setting the label also registers the range under that label in the sheet's name table.
/// </summary>
public string Label {
	get {
		return label;
	}
	set {
		// The value is trimmed first, so a null value throws NullReferenceException.
		string text = value.Trim();
		// Labels longer than 255 characters are cut to their first 255.
		if (text.Length > 255) {
			text = text.Substring(0, 255);
		}
		label = text;
		// The index is looked up by label, and the AreaReference at that index then receives the
		// current bounds; MoveTo relies on this to update the stored area after moving.
		int index = sheet.agqe().tbi().qoz(label);
		AreaReference reference = sheet.agqe().tbi().qoz(index);
		reference.aadl(sheet.agoz().lpi(), area);
	}
}
/// <summary>
/// Sets the label without trimming, truncating or touching the name table, unlike the Label setter.
/// </summary>
internal void AssignLabel(string value) {
label = value;
}
/// <summary>
/// Builds a full reference string. It starts with the sheet's lnd() text, wrapped in delimiter
/// fragments when TextHelper2.bbiu accepts it. Then come the first row, passed through
/// AddressParser.avfd, and the first column as a one-based number. A multi-cell range appends the
/// same for its last corner.
/// </summary>
public string ToFullReference {
	get {
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(RecordTableEnumerator.b("", 1));
		string str = sheet.agoz().lnd();
		if (TextHelper2.bbiu(str)) {
			str = RecordTableEnumerator.b("", 1) + str + RecordTableEnumerator.b("", 1);
		}
		stringBuilder.Append(str);
		stringBuilder.Append(RecordTableEnumerator.b("", 1));
		stringBuilder.Append(RecordTableEnumerator.b("", 1));
		stringBuilder.Append(AddressParser.avfd(Bounds.FirstRow));
		stringBuilder.Append(RecordTableEnumerator.b("", 1));
		// Columns are stored zero-based, so one is added for display.
		stringBuilder.Append(Bounds.FirstColumn + 1);
		// A single cell writes only one corner.
		if (Bounds.FirstColumn != Bounds.LastColumn || Bounds.FirstRow != Bounds.LastRow) {
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			stringBuilder.Append(AddressParser.avfd(Bounds.LastRow));
			stringBuilder.Append(RecordTableEnumerator.b("", 1));
			stringBuilder.Append(Bounds.LastColumn + 1);
		}
		return stringBuilder.ToString();
	}
}
/// <summary>
/// Gives a single-cell address, or two addresses from AddressParser.avfc joined by a separator
/// fragment for larger ranges.
/// </summary>
internal string ToAddress {
	get {
		if (Bounds.FirstColumn == Bounds.LastColumn && Bounds.FirstRow == Bounds.LastRow) {
			return AddressParser.avfc(Bounds.FirstColumn, Bounds.FirstRow);
		}
		return AddressParser.avfc(Bounds.FirstColumn, Bounds.FirstRow) + RecordTableEnumerator.b("", 7) + AddressParser.avfc(Bounds.LastColumn, Bounds.LastRow);
	}
}
public int Left {
get { return area.FirstColumn; }
}
public int Top {
get { return area.FirstRow; }
}
/// <summary>
/// Passes the top-left corner and size to the sheet, not the last indices.
/// </summary>
public void Invalidate() {
sheet.agpd(Left, Top, Width, Height);
}
public void Clear() {
sheet.agpo(Left, Top, Width, Height);
}
/// <summary>
/// Merges a style into every cell of the range. If style.apbb() is null, the style is first given
/// the sheet context through apat. options.agce() picks between a single shared style index and a
/// per-cell merge.
/// </summary>
public void ApplyStyleToCells(CellStyle4 style, ApplyOptions options) {
	if (style.apbb() == null)
		style.apat(sheet.agqe());
	CellRange4 bounds = area;
	CellBlock2 block = sheet.agoy();
	block.wbu();
	// Fast path: one index is resolved once, or -1 without a style, and stamped on every cell,
	// replacing whatever slot each had.
	if (options.agce()) {
		int styleIndex = -1;
		if (style != null)
			styleIndex = Workbook.lmu().tbs(style);
		for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
			CellRange7 cells = block.wbs(i, false, true);
			for (int j = bounds.FirstRow; j <= bounds.LastRow; j++) {
				Cell5 cell = cells.akbx(j);
				cell.SetSlot(styleIndex);
			}
		}
		return;
	}
	// The hashtable maps a cell's starting slot to the slot produced after merging, so only the
	// first cell with a given starting slot builds and resolves a new record. Example: 100 cells
	// sharing one slot cost one merge and 99 SetSlot calls.
	Hashtable hashtable = new Hashtable();
	int key = 0;
	for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
		CellRange7 cells = block.wbs(i, false, true);
		for (int j = bounds.FirstRow; j <= bounds.LastRow; j++) {
			Cell5 cell = cells.akbx(j);
			key = cell.ComputeSlot();
			if (hashtable[key] == null) {
				CellStyle4 record = cell.NewRecord();
				TextHelper2.bbin(style, record, options);
				cell.Resolve(record);
				hashtable.Add(key, cell.Slot());
			} else {
				cell.SetSlot((int)hashtable[key]);
			}
		}
	}
}
/// <summary>
/// Applies a style to every cell, or clears it to index -1 when style is null.
/// </summary>
public void ApplyStyle(CellStyle4 style) {
	int num;
	if (style == null) {
		num = -1;
	} else {
		num = sheet.agqe().tbs(style);
	}
	FillWith(num);
}

/// <summary>
/// Writes the same slot index into every cell of the range. The cells are fetched through
/// sheet.agpo, the call used wherever a cell is written.
/// </summary>
internal void FillWith(int index) {
	CellRange4 bounds = area;
	for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
		for (int j = bounds.FirstRow; j <= bounds.LastRow; j++) {
			Cell5 cell = sheet.agpo(i, j, false);
			cell.SetSlot(index);
		}
	}
}
/// <summary>
/// Draws an outline in one line style and colour on the outer edges only; interior cells are
/// untouched. A single cell, a single column and a single row each have their own branch, so every
/// cell gets exactly the sides that face outward.
/// </summary>
public void DrawBorder(BorderKind2 lineStyle, Color color) {
	CellStyle4 style = null;
	Cell5 cell = null;
	Hashtable slots;
	int column = area.FirstColumn;
	int row = area.FirstRow;
	// Single column: the top cell gets top, left and right, the middle cells get left and right,
	// and the bottom cell gets bottom, left and right.
	if (area.FirstColumn == area.LastColumn) {
		// A single cell receives all four sides.
		if (area.FirstRow == area.LastRow) {
			cell = sheet.agpo(column, area.FirstRow, false);
			style = cell.NewRecord();
			style.apat(PropertyKind3.Top, lineStyle, color);
			style.apat(PropertyKind3.Bottom, lineStyle, color);
			style.apat(PropertyKind3.Left, lineStyle, color);
			style.apat(PropertyKind3.Right, lineStyle, color);
			cell.Resolve(style);
			return;
		}
		cell = sheet.agpo(column, area.FirstRow, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyle, color);
		style.apat(PropertyKind3.Left, lineStyle, color);
		style.apat(PropertyKind3.Right, lineStyle, color);
		cell.Resolve(style);
		// A new cache is started for each run of cells, because each run adds different sides and
		// a slot's result from one run does not fit another.
		slots = new Hashtable();
		// The loop covers rows strictly between the first and last rows, so for a height of 2 it
		// runs zero times.
		for (row = area.FirstRow + 1; row < area.LastRow; row++) {
			cell = sheet.agpo(column, row, false);
			int slot = cell.ComputeSlot();
			if (slots[slot] == null) {
				style = cell.NewRecord();
				style.apat(PropertyKind3.Left, lineStyle, color);
				style.apat(PropertyKind3.Right, lineStyle, color);
				cell.Resolve(style);
				slots.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)slots[slot]);
			}
		}
		cell = sheet.agpo(area.FirstColumn, area.LastRow, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Bottom, lineStyle, color);
		style.apat(PropertyKind3.Left, lineStyle, color);
		style.apat(PropertyKind3.Right, lineStyle, color);
		cell.Resolve(style);
		return;
	}
	// Single row: the first cell gets top, bottom and left, the middle cells top and bottom, and
	// the last cell top, bottom and right.
	if (area.FirstRow == area.LastRow) {
		cell = sheet.agpo(column, row, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyle, color);
		style.apat(PropertyKind3.Bottom, lineStyle, color);
		style.apat(PropertyKind3.Left, lineStyle, color);
		cell.Resolve(style);
		slots = new Hashtable();
		for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
			cell = sheet.agpo(column, row, false);
			int slot = cell.ComputeSlot();
			if (slots[slot] == null) {
				style = cell.NewRecord();
				style.apat(PropertyKind3.Top, lineStyle, color);
				style.apat(PropertyKind3.Bottom, lineStyle, color);
				cell.Resolve(style);
				slots.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)slots[slot]);
			}
		}
		// The loop leaves column equal to LastColumn, so this targets the last cell. Example:
		// columns 2..5 loop over 3 and 4 and stop at 5.
		cell = sheet.agpo(column, row, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyle, color);
		style.apat(PropertyKind3.Bottom, lineStyle, color);
		style.apat(PropertyKind3.Right, lineStyle, color);
		cell.Resolve(style);
		return;
	}
	// General case: the left column gets left sides, with top and bottom on its corners. The right
	// column is done the same way, then the interior cells of the top and bottom rows get their
	// single side.
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Top, lineStyle, color);
	style.apat(PropertyKind3.Left, lineStyle, color);
	cell.Resolve(style);
	slots = new Hashtable();
	// row starts at FirstRow, and after the loop it equals LastRow, which is used for the
	// bottom-left corner below.
	for (row++; row < area.LastRow; row++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Left, lineStyle, color);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Bottom, lineStyle, color);
	style.apat(PropertyKind3.Left, lineStyle, color);
	cell.Resolve(style);
	// Right column: corners take top or bottom together with right, and the cells between take
	// right.
	column = area.LastColumn;
	row = area.FirstRow;
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Top, lineStyle, color);
	style.apat(PropertyKind3.Right, lineStyle, color);
	cell.Resolve(style);
	slots = new Hashtable();
	for (row++; row < area.LastRow; row++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Right, lineStyle, color);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Bottom, lineStyle, color);
	style.apat(PropertyKind3.Right, lineStyle, color);
	cell.Resolve(style);
	// The corners are already done, so the top and bottom rows cover only the columns strictly
	// between the first and last.
	row = area.FirstRow;
	slots = new Hashtable();
	for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Top, lineStyle, color);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	row = area.LastRow;
	slots = new Hashtable();
	for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Bottom, lineStyle, color);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
}
/// <summary>
/// Same outline layout as DrawBorder, but each side has its own style and colour: index 0 is left,
/// 1 right, 2 top and 3 bottom. Every branch reads all four entries, so both arrays need at least
/// four elements or an IndexOutOfRangeException is thrown.
/// </summary>
public void DrawBorders(BorderKind2[] lineStyles, Color[] colors) {
	CellStyle4 style = null;
	Cell5 cell = null;
	Hashtable slots;
	int column = area.FirstColumn;
	int row = area.FirstRow;
	if (area.FirstColumn == area.LastColumn) {
		if (area.FirstRow == area.LastRow) {
			cell = sheet.agpo(column, area.FirstRow, false);
			style = cell.NewRecord();
			style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
			style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
			style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
			style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
			cell.Resolve(style);
			return;
		}
		cell = sheet.agpo(column, area.FirstRow, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
		style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
		style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
		cell.Resolve(style);
		slots = new Hashtable();
		for (row = area.FirstRow + 1; row < area.LastRow; row++) {
			cell = sheet.agpo(column, row, false);
			int slot = cell.ComputeSlot();
			if (slots[slot] == null) {
				style = cell.NewRecord();
				style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
				style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
				cell.Resolve(style);
				slots.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)slots[slot]);
			}
		}
		cell = sheet.agpo(area.FirstColumn, area.LastRow, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
		style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
		style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
		cell.Resolve(style);
		return;
	}
	if (area.FirstRow == area.LastRow) {
		cell = sheet.agpo(column, row, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
		style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
		style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
		cell.Resolve(style);
		slots = new Hashtable();
		for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
			cell = sheet.agpo(column, row, false);
			int slot = cell.ComputeSlot();
			if (slots[slot] == null) {
				style = cell.NewRecord();
				style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
				style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
				cell.Resolve(style);
				slots.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)slots[slot]);
			}
		}
		cell = sheet.agpo(column, row, false);
		style = cell.NewRecord();
		style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
		style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
		style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
		cell.Resolve(style);
		return;
	}
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
	style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
	cell.Resolve(style);
	slots = new Hashtable();
	for (row++; row < area.LastRow; row++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
	style.apat(PropertyKind3.Left, lineStyles[0], colors[0]);
	cell.Resolve(style);
	column = area.LastColumn;
	row = area.FirstRow;
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
	style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
	cell.Resolve(style);
	slots = new Hashtable();
	for (row++; row < area.LastRow; row++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	cell = sheet.agpo(column, row, false);
	style = cell.NewRecord();
	style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
	style.apat(PropertyKind3.Right, lineStyles[1], colors[1]);
	cell.Resolve(style);
	row = area.FirstRow;
	slots = new Hashtable();
	for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Top, lineStyles[2], colors[2]);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
	row = area.LastRow;
	slots = new Hashtable();
	for (column = area.FirstColumn + 1; column < area.LastColumn; column++) {
		cell = sheet.agpo(column, row, false);
		int slot = cell.ComputeSlot();
		if (slots[slot] == null) {
			style = cell.NewRecord();
			style.apat(PropertyKind3.Bottom, lineStyles[3], colors[3]);
			cell.Resolve(style);
			slots.Add(slot, cell.Slot());
		} else {
			cell.SetSlot((int)slots[slot]);
		}
	}
}
/// <summary>
/// Sets one edge of the range, corners included, by writing the style and colour into that side's
/// AttributeValue for each cell along it. Values of edge other than the four listed change nothing.
/// The slot cache works as in the outline methods.
/// </summary>
public void DrawBorderEdge(PropertyKind3 edge, BorderKind2 lineStyle, Color color) {
	CellStyle4 style = null;
	CellRange4 bounds = area;
	Hashtable hashtable = new Hashtable();
	switch (edge) {
	case PropertyKind3.Top:
		for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
			Cell5 cell = sheet.agpo(i, bounds.FirstRow, false);
			int slot = cell.ComputeSlot();
			if (hashtable[slot] == null) {
				style = cell.NewRecord();
				AttributeValue border = style.apba().aayy(PropertyKind3.Top);
				border.bbas(lineStyle);
				border.bbar(color);
				cell.Resolve(style);
				hashtable.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)hashtable[slot]);
			}
		}
		break;
	case PropertyKind3.Bottom:
		for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
			Cell5 cell = sheet.agpo(i, bounds.LastRow, false);
			int slot = cell.ComputeSlot();
			if (hashtable[slot] == null) {
				style = cell.NewRecord();
				AttributeValue border = style.apba().aayy(PropertyKind3.Bottom);
				border.bbas(lineStyle);
				border.bbar(color);
				cell.Resolve(style);
				hashtable.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)hashtable[slot]);
			}
		}
		break;
	case PropertyKind3.Left:
		for (int j = bounds.FirstRow; j <= bounds.LastRow; j++) {
			Cell5 cell = sheet.agpo(bounds.FirstColumn, j, false);
			int slot = cell.ComputeSlot();
			if (hashtable[slot] == null) {
				style = cell.NewRecord();
				AttributeValue border = style.apba().aayy(PropertyKind3.Left);
				border.bbas(lineStyle);
				border.bbar(color);
				cell.Resolve(style);
				hashtable.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)hashtable[slot]);
			}
		}
		break;
	case PropertyKind3.Right:
		for (int j = bounds.FirstRow; j <= bounds.LastRow; j++) {
			Cell5 cell = sheet.agpo(bounds.LastColumn, j, false);
			int slot = cell.ComputeSlot();
			if (hashtable[slot] == null) {
				style = cell.NewRecord();
				AttributeValue border = style.apba().aayy(PropertyKind3.Right);
				border.bbas(lineStyle);
				border.bbar(color);
				cell.Resolve(style);
				hashtable.Add(slot, cell.Slot());
			} else {
				cell.SetSlot((int)hashtable[slot]);
			}
		}
		break;
	}
}
/// <summary>
/// The getter reports the height of the top row only. The setter changes every row of the range,
/// using a single sheet call for ranges 16384 or more rows tall.
/// </summary>
public double RowHeight {
get {
return sheet.agqd(Top);
}
set {
if (Height >= 16384) {
sheet.agpl(value);
return;
}
CellRange4 bounds = area;
for (int i = bounds.FirstRow; i <= bounds.LastRow; i++) {
sheet.agpa(i, value);
}
}
}

/// <summary>
/// The getter reports the width of the left column only. The setter accepts values from 0 to 409
/// inclusive and otherwise throws ArgumentOutOfRangeException before changing anything.
/// </summary>
public double ColumnWidth {
	get {
		return sheet.agpw(Left);
	}
	set {
		if ((value > 409.0) || (value < 0.0)) {
			throw new ArgumentOutOfRangeException();
		}
		CellRange4 bounds = area;
		// A range 1048576 or more columns wide is sized with one sheet call instead of one call
		// per column.
		if (Width >= 1048576) {
			sheet.agpa(value);
		} else {
			for (int i = bounds.FirstColumn; i <= bounds.LastColumn; i++) {
				sheet.agpl(i, value);
			}
		}
	}
}
/// <summary>
/// Copies bounds and label but keeps this range's own sheet, and does not update the name table.
/// </summary>
internal void Assign(CellRange2 other) {
area = other.area;
label = other.label;
}
/// <summary>
/// Moves the agqj entry at index from to index to. If from has no entry, any entry already at to is
/// removed, so the destination does not keep stale data.
/// </summary>
private void MoveColumnInfo(int from, int to) {
int num = sheet.agqj().arck(from);
if (num != -1) {
ColumnInfo3 source = sheet.agqj().arcg(num);
sheet.agqj().RemoveAt(num);
ColumnInfo3 target = sheet.agqj().arci(to);
target.xun(source);
return;
}
num = sheet.agqj().arck(to);
if (num != -1) {
sheet.agqj().RemoveAt(num);
}
}
/// <summary>
/// Moves the agoy block at index from to index to, in the same way as MoveColumnInfo, removing the
/// destination's block when the source has none.
/// </summary>
private void MoveCells(int from, int to) {
int num = sheet.agoy().wbx(from);
if (num != -1) {
CellRange7 source = sheet.agoy().wbt(num);
sheet.agoy().wca(num);
CellRange7 target = sheet.agoy().wbs(to, false, true);
target.akby(source);
return;
}
num = sheet.agoy().wbx(to);
if (num != -1) {
sheet.agoy().wca(num);
}
}
/// <summary>
/// Moves one cell, given as offsets inside the range, to the same offsets from the new corner. A
/// missing source cell clears the destination position instead. A cell with content has its raw
/// bytes rewritten by CellWriter2.aoxr against the old area and the new corner.
/// </summary>
private void MoveCell(int columnOffset, int rowOffset, int newColumn, int newRow) {
	Cell5 cell = sheet.agpi(area.FirstColumn + columnOffset, area.FirstRow + rowOffset);
	if (cell == null) {
		sheet.agoy().wcb(newColumn + columnOffset, newRow + rowOffset);
		return;
	}
	cell.RefreshSource();
	sheet.agoy().wcb(cell.RowIndex(), cell.ColumnIndex());
	Cell5 moved = sheet.agpo(newColumn + columnOffset, (short)(newRow + rowOffset), false);
	moved.Assign(cell);
	if (moved.HasContent()) {
		byte[] array = moved.GetRawBytes();
		CellWriter2.aoxr(area, newColumn, newRow, sheet.agoz(), true, array, -1, -1);
		moved.SetRawBytes(array);
	}
}
/// <summary>
/// Moves the whole range so its top-left lands at column, row. The order is: row and column data,
/// cells, references in other cells, names and cursors, then agpi().lvo, the new bounds and the
/// label. A move to the current corner returns at once.
/// </summary>
public void MoveTo(int column, int row) {
	if (column == area.FirstColumn && row == area.FirstRow)
		return;
	sheet.agqe().tby().afnd();
	// Built only to get the target's last column and row for the skip test below; its constructor
	// also rejects a zero-sized range.
	CellRange2 target = new CellRange2(column, row, Width, Height, sheet);
	int width = Width;
	int height = Height;
	// When the width equals 65536, the agqj entries for the rows are moved too. The loop direction
	// is chosen so an entry is moved before another is moved onto its index.
	if (Width == 65536) {
		if (area.FirstRow >= row) {
			for (int i = 0; i < height; i++)
				MoveColumnInfo(area.FirstRow + i, row + i);
		} else {
			for (int i = height - 1; i >= 0; i--)
				MoveColumnInfo(area.FirstRow + i, row + i);
		}
	}
	// When the height equals 256, the agoy blocks for the columns are moved, with the loop
	// direction chosen in the same way.
	if (Height == 256) {
		if (area.FirstColumn >= column) {
			for (int i = 0; i < width; i++)
				MoveCells(area.FirstColumn + i, column + i);
		} else {
			for (int i = width - 1; i >= 0; i--)
				MoveCells(area.FirstColumn + i, column + i);
		}
	}
	// If the new corner lies inside the range to the right or below, walking forward would
	// overwrite cells before they move, so the walk runs from the last cell back. Example: moving
	// columns 2..4 to start at 3 must move 4 to 5 before moving 3 to 4.
	if ((column > area.FirstColumn && column <= area.LastColumn && row >= area.FirstRow && row <= area.LastRow)
		|| (column >= area.FirstColumn && column <= area.LastColumn && row > area.FirstRow && row <= area.LastRow)) {
		for (int i = width - 1; i >= 0; i--) {
			for (int j = height - 1; j >= 0; j--)
				MoveCell(i, j, column, row);
		}
	} else {
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++)
				MoveCell(i, j, column, row);
		}
	}
	// After the move, every cell with content outside the target area has its raw bytes rewritten
	// against the move, except read-only cells. Locked cells get ucb() first.
	for (int i = 0; i < sheet.agoy().Count; i++) {
		CellRange7 cells = sheet.agoy().wbt(i);
		for (int j = 0; j < cells.akbu(); j++) {
			Cell5 cell = cells.akby(j);
			if (!cell.HasContent())
				continue;
			if (cell.RowIndex() >= column && cell.RowIndex() <= target.area.LastColumn && cell.ColumnIndex() >= row && cell.ColumnIndex() <= target.area.LastRow)
				continue;
			if (cell.IsLocked())
				cell.ucb();
			if (!cell.IsReadOnly()) {
				byte[] array = cell.GetRawBytes();
				CellWriter2.aoxr(area, column, row, sheet.agoz(), true, array, -1, -1);
				cell.SetRawBytes(array);
			}
		}
	}
	Workbook2 book = sheet.agoz();
	RecordTable3 names = book.lmu().tbi();
	// Each name table entry with raw bytes has them rewritten the same way.
	for (int i = 0; i < names.Count; i++) {
		AreaReference reference = names.qoz(i);
		byte[] array = reference.aadm();
		if (array != null) {
			CellWriter2.aoxr(area, column, row, sheet.agoz(), true, array, -1, -1);
			reference.aadn(array);
		}
	}
	// Cursors inside the old bounds keep their offset from the corner. Example: a cursor at (5,7)
	// in a range starting at (3,4) that moves to (10,10) lands at (12,13).
	for (int i = 0; i < book.lmw().Count; i++) {
		CellCursor cursor = book.lmw().odg(i);
		if (cursor.tik() < Bounds.FirstColumn || cursor.tik() > Bounds.LastColumn || cursor.tim() < Bounds.FirstRow || cursor.tim() > Bounds.LastRow)
			continue;
		int columnOffset = cursor.tik() - Bounds.FirstColumn;
		int rowOffset = cursor.tim() - Bounds.FirstRow;
		int oldColumn = cursor.tik();
		int oldRow = cursor.tim();
		cursor.til(column + columnOffset);
		cursor.tie(row + rowOffset);
		// The cursor's tij() point keeps its distance from the cursor. Example: a point at (6,9)
		// for a cursor at (5,7) becomes (13,15) after the move above.
		columnOffset = cursor.tij().fua() - oldColumn;
		rowOffset = cursor.tij().fue() - oldRow;
		cursor.tij().fub(cursor.tik() + columnOffset);
		cursor.tij().fuf(cursor.tim() + rowOffset);
	}
	sheet.agpi().lvo(area, width, height, column, row);
	// The bounds are replaced before the label is set again, so the Label setter stores the new
	// area in the name table.
	area = default(CellRange4);
	area.FirstColumn = column;
	area.FirstRow = row;
	area.LastColumn = column + width - 1;
	area.LastRow = row + height - 1;
	if (label != null)
		Label = label;
}
/// <summary>
/// Copies cells from source into this range's top-left. The copy size is the smaller of the two
/// ranges on each axis, so extra target cells are left alone. Source positions without a cell clear
/// the matching target cell.
/// </summary>
public void CopyFrom(CellRange2 source) {
	Workbook.lmv().afnd();
	// The lok collection is copied only when the source workbook has entries.
	if (source.sheet.agoz().lok().Count != 0)
		sheet.agoz().lok().attc(source.sheet.agoz().lok(), source.Bounds, Bounds);
	CellRange4 from = source.area;
	CellRange4 to = area;
	int columns = from.LastColumn - from.FirstColumn + 1;
	int rows = from.LastRow - from.FirstRow + 1;
	int targetColumns = to.LastColumn - to.FirstColumn + 1;
	int targetRows = to.LastRow - to.FirstRow + 1;
	// Example: a 5 by 3 source into a 2 by 10 target copies 2 columns and 3 rows.
	if (columns > targetColumns)
		columns = targetColumns;
	if (rows > targetRows)
		rows = targetRows;
	// On the same sheet, a target starting to the right within reach of the source is copied from
	// the last cell back, so source cells are read before being overwritten.
	if (source.sheet == sheet && to.FirstColumn > from.FirstColumn && to.FirstColumn <= from.FirstColumn + columns
		&& to.FirstRow >= from.FirstRow && to.FirstRow <= from.FirstRow + rows) {
		for (int i = columns - 1; i >= 0; i--) {
			for (int j = rows - 1; j >= 0; j--) {
				Cell5 cell = source.sheet.agpi(from.FirstColumn + i, from.FirstRow + j);
				if (cell != null) {
					sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).Bind(cell);
				} else {
					Cell5 existing = sheet.agpi(to.FirstColumn + i, to.FirstRow + j);
					if (existing != null)
						existing.ClearAll();
				}
			}
		}
		return;
	}
	for (int i = 0; i < columns; i++) {
		for (int j = 0; j < rows; j++) {
			Cell5 cell = source.sheet.agpi(from.FirstColumn + i, from.FirstRow + j);
			if (cell != null) {
				sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).Bind(cell);
			} else {
				Cell5 existing = sheet.agpi(to.FirstColumn + i, to.FirstRow + j);
				if (existing != null)
					existing.ClearAll();
			}
		}
	}
	// Every entry in Workbook.lnz() that touches the target region gets qro() called on it.
	ApplyToRegion(to);
}
/// <summary>
/// Same walk and clipping as CopyFrom, but only values move. A formula cell gives its DisplayText
/// as a string; any other cell gives Value2.
/// </summary>
public void CopyValuesFrom(CellRange2 source) {
	CellRange4 from = source.area;
	CellRange4 to = area;
	int columns = from.LastColumn - from.FirstColumn + 1;
	int rows = from.LastRow - from.FirstRow + 1;
	int targetColumns = to.LastColumn - to.FirstColumn + 1;
	int targetRows = to.LastRow - to.FirstRow + 1;
	if (columns > targetColumns)
		columns = targetColumns;
	if (rows > targetRows)
		rows = targetRows;
	if (source.sheet == sheet && to.FirstColumn > from.FirstColumn && to.FirstColumn <= from.FirstColumn + columns
		&& to.FirstRow >= from.FirstRow && to.FirstRow <= from.FirstRow + rows) {
		for (int i = columns - 1; i >= 0; i--) {
			for (int j = rows - 1; j >= 0; j--) {
				Cell5 cell = source.sheet.agpi(from.FirstColumn + i, from.FirstRow + j);
				if (cell != null) {
					if (cell.ValueKind() != StepKind.Formula)
						sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).SetObjectValue(cell.Value2());
					else
						sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).SetStringValue(cell.DisplayText());
				} else {
					Cell5 existing = sheet.agpi(to.FirstColumn + i, to.FirstRow + j);
					if (existing != null)
						existing.ClearAll();
				}
			}
		}
		return;
	}
	for (int i = 0; i < columns; i++) {
		for (int j = 0; j < rows; j++) {
			Cell5 cell = source.sheet.agpi(from.FirstColumn + i, from.FirstRow + j);
			if (cell != null) {
				if (cell.ValueKind() != StepKind.Formula)
					sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).SetObjectValue(cell.Value2());
				else
					sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false).SetStringValue(cell.DisplayText());
			} else {
				Cell5 existing = sheet.agpi(to.FirstColumn + i, to.FirstRow + j);
				if (existing != null)
					existing.ClearAll();
			}
		}
	}
	ApplyToRegion(to);
}
/// <summary>
/// Calls qro() on each Workbook.lnz() entry whose qrf() is true, whose qqy() lies within the
/// region's columns, and whose qra()..qrc() span meets the region's rows.
/// </summary>
internal void ApplyToRegion(CellRange4 region) {
	foreach (CellEntry2 entry in Workbook.lnz()) {
		if (!entry.qrf())
			continue;
		if (entry.qqy() < region.FirstColumn || entry.qqy() > region.LastColumn)
			continue;
		if (entry.qra() > region.LastRow || entry.qrc() < region.FirstRow)
			continue;
		entry.qro();
	}
}
/// <summary>
/// Copies formatting from source into this range over the clipped size. This covers row and column
/// data for full-width or full-height copies, per-cell style slots, merged regions, and the lqb
/// collection.
/// </summary>
public void Merge(CellRange2 source) {
	CellFormat9 format = new CellFormat9(false, EditFlags.CopyFormats);
	CellRange4 from = source.area;
	CellRange4 to = area;
	int columns = from.LastColumn - from.FirstColumn + 1;
	int rows = from.LastRow - from.FirstRow + 1;
	int targetColumns = to.LastColumn - to.FirstColumn + 1;
	int targetRows = to.LastRow - to.FirstRow + 1;
	if (columns > targetColumns)
		columns = targetColumns;
	if (rows > targetRows)
		rows = targetRows;
	// When the clipped column count is 65536, the target's agqj entries for the copied rows are
	// removed. Each source entry is then recreated at its index shifted by the row offset.
	if (columns == 65536) {
		for (int i = to.FirstRow; i < to.FirstRow + rows; i++) {
			int index = sheet.agqj().arck(i);
			if (index != -1)
				sheet.agqj().RemoveAt(index);
		}
		for (int i = from.FirstRow; i <= from.LastRow; i++) {
			int index = source.sheet.agqj().arck(i);
			if (index != -1) {
				ColumnInfo3 info = source.sheet.agqj().arcg(index);
				ColumnInfo3 copy = sheet.agqj().arci(info.xuk() + to.FirstRow - from.FirstRow);
				copy.xun(info);
			}
		}
	}
	// When the clipped row count is 256, the target's agoy blocks are replaced by the source's,
	// shifted by the column offset.
	if (rows == 256) {
		for (int i = to.FirstColumn; i < to.FirstColumn + columns; i++) {
			int index = sheet.agoy().wbx(i);
			if (index != -1)
				sheet.agoy().wca(index);
		}
		for (int i = from.FirstColumn; i <= from.LastColumn; i++) {
			int index = source.sheet.agoy().wbx(i);
			if (index != -1) {
				CellRange7 cells = source.sheet.agoy().wbt(index);
				CellRange7 copy = sheet.agoy().wbs(cells.akbo + to.FirstColumn - from.FirstColumn, false, true);
				copy.akby(cells);
			}
		}
	}
	// Slot indices can be copied directly only when both sheets share the same agqe() context.
	// Otherwise the source style has to be turned into an index of the target context.
	bool sameStyles = sheet.agqe() == source.sheet.agqe();
	for (int i = 0; i < columns; i++) {
		for (int j = 0; j < rows; j++) {
			int sourceStyle = source.GetStyleIndex(from.FirstColumn + i, from.FirstRow + j);
			int targetStyle = sheet.agqb(to.FirstColumn + i, to.FirstRow + j);
			if (sourceStyle == targetStyle && sameStyles)
				continue;
			// -1 and 15 are treated as the same value on both sides, so a pair drawn from them
			// needs no write.
			if ((sourceStyle == -1 || sourceStyle == 15) && (targetStyle == -1 || targetStyle == 15))
				continue;
			Cell5 cell = sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false);
			// Cross-context styles are passed through SetIntValue with the index that the source
			// context's tbs gives.
			if (sameStyles || sourceStyle == -1 || sourceStyle == 15)
				cell.SetSlot(sourceStyle);
			else
				cell.SetIntValue(source.sheet.agqe().tbs(sourceStyle));
		}
	}
	CopyMergedRegions(source, false);
	if (source.sheet.agoz().lqb().Count != 0)
		sheet.agoz().lqb().apgf(source.sheet.agoz().lqb(), source.area, area, format, false);
}

/// <summary>
/// Returns the source cell's slot index, except on the range's first column. There, if the cell's
/// left border has a bbar() of 0 and the cell to its left has a right border, a copy of the style
/// is made with that border as its left side and registered. Its index is then returned instead.
/// </summary>
private int GetStyleIndex(int column, int row) {
	SheetContext3 context = sheet.agqe();
	int num = sheet.agqb(column, row);
	CellStyle4 style = context.tdn();
	CellStyle4 adjusted = null;
	// For -1 and 15, the context's tdn() style is used instead of a table lookup.
	if (num != -1 && num != 15)
		style = context.tdl().aaxz(num);
	if (column == area.FirstColumn && column != 0 && style.apba().aayy(PropertyKind3.Left).bbar() == 0) {
		Cell5 neighbour = sheet.agpi(column - 1, row);
		if (neighbour != null && neighbour.HasSlot()) {
			CellStyle4 neighbourStyle = neighbour.NewRecord();
			if (neighbourStyle.apba().aayy(PropertyKind3.Right).bbar() != 0) {
				if (adjusted == null) {
					adjusted = new CellStyle4(context);
					adjusted.apaw(style);
				}
				AttributeValue border = adjusted.apba().aayy(PropertyKind3.Left);
				border.bbas(neighbourStyle.apba().aayy(PropertyKind3.Right).bbar());
				border.bban.gyx(neighbourStyle.apba().aayy(PropertyKind3.Right).bban);
			}
		}
	}
	if (adjusted != null)
		num = context.tdl().aayc(adjusted);
	return num;
}
/// <summary>
/// Replaces the merged regions inside this range with copies of those wholly inside source, placed
/// at the same offsets from the target's corner. With transpose, offsets and sizes swap axes.
/// Example: a region at columns 3..4 rows 3..5, in a source starting at (2,3) with the target at
/// (10,10), lands at columns 11..12 rows 10..12, or columns 10..12 rows 11..12 when transposed.
/// </summary>
private void CopyMergedRegions(CellRange2 source, bool transpose) {
	CellRange4 target = Bounds;
	CellRange4 from = source.Bounds;
	for (int i = 0; i < sheet.agpi().Count; i++) {
		CellRange4 merged = sheet.agpi().lvo(i);
		if (merged.FirstColumn >= target.FirstColumn && merged.LastColumn <= target.LastColumn
			&& merged.FirstRow >= target.FirstRow && merged.LastRow <= target.LastRow) {
			// Stepping i back after RemoveAt keeps the loop from skipping the entry that moves
			// into position i.
			sheet.agpi().RemoveAt(i);
			i--;
		}
	}
	// The count is read once, so the loop bound does not grow as copies are added.
	int count = source.sheet.agpi().Count;
	for (int i = 0; i < count; i++) {
		CellRange4 merged = source.sheet.agpi().lvo(i);
		if (merged.FirstColumn < from.FirstColumn || merged.LastColumn > from.LastColumn
			|| merged.FirstRow < from.FirstRow || merged.LastRow > from.LastRow)
			continue;
		int columnOffset = merged.FirstColumn - from.FirstColumn;
		int rowOffset = merged.FirstRow - from.FirstRow;
		int width = merged.LastColumn - merged.FirstColumn + 1;
		int height = merged.LastRow - merged.FirstRow + 1;
		CellRange4 copy = default(CellRange4);
		if (transpose) {
			copy.FirstColumn = target.FirstColumn + rowOffset;
			copy.LastColumn = copy.FirstColumn + height - 1;
			copy.FirstRow = target.FirstRow + columnOffset;
			copy.LastRow = copy.FirstRow + width - 1;
		} else {
			copy.FirstColumn = target.FirstColumn + columnOffset;
			copy.LastColumn = copy.FirstColumn + width - 1;
			copy.FirstRow = target.FirstRow + rowOffset;
			copy.LastRow = copy.FirstRow + height - 1;
		}
		sheet.agpi().lvo(copy);
	}
}
/// <summary>
/// A one-row source copied into a taller target is repeated on each target row. Any other shape is
/// copied once.
/// </summary>
public void FillFrom(CellRange2 source, CopyOptions options) {
if (Height == 1 || source.Height != 1) {
CopyBlock(source, options);
return;
}
int top = Top;
int height = Height;
for (int num = 0; num < height; num++) {
// The bounds are narrowed to a single row for each CopyBlock call and restored afterwards.
// Example: target rows 4..6 give three calls on rows 4, 5 and 6.
area.FirstRow = (area.LastRow = top + num);
CopyBlock(source, options);
}
area.FirstRow = top;
area.LastRow = top + height - 1;
}
/// <summary>
/// Copies from source according to options: the fill mode, transpose and skip blanks. RowHeights
/// mode copies only row heights and returns. Other modes copy cells and then, depending on the
/// mode, merged regions and the lqb, lmw, lpk and lpf collections.
/// </summary>
private void CopyBlock(CellRange2 source, CopyOptions options) {
	Worksheet2 sourceSheet = source.sheet;
	FillMode4 mode = options.hzk();
	if (mode == FillMode4.RowHeights) {
		for (int sourceRow = source.Bounds.FirstRow; sourceRow <= source.Bounds.LastRow; sourceRow++) {
			int offset = sourceRow - source.Bounds.FirstRow;
			double sourceHeight = sourceSheet.agqd(sourceRow);
			double targetHeight = sheet.agqd(Bounds.FirstRow + offset);
			// A height is written only when it differs by more than double.Epsilon from the target
			// row's height.
			if (Math.Abs(sourceHeight - targetHeight) > double.Epsilon)
				sheet.agpa(Bounds.FirstRow + offset, sourceHeight);
		}
		return;
	}
	CellFormat9 format = new CellFormat9(false);
	bool transpose = options.hzm();
	bool skipBlanks = options.hzl();
	int columns = source.Bounds.LastColumn - source.Bounds.FirstColumn + 1;
	int rows = source.Bounds.LastRow - source.Bounds.FirstRow + 1;
	if (transpose) {
		switch (mode) {
		case FillMode4.All:
		case FillMode4.AllUsingSourceTheme:
		case FillMode4.Formulas:
		case FillMode4.Values:
		case FillMode4.FormulasAndNumberFormats:
		case FillMode4.ValuesAndNumberFormats: {
			// Transposed mapping: source column offset i becomes the target row offset, and source
			// row offset j becomes the target column offset.
			for (int i = 0; i < columns; i++) {
				CellRange7 sourceCells = sourceSheet.agpj(i + source.Bounds.FirstColumn);
				if (sourceCells != null) {
					for (int j = 0; j < rows; j++) {
						Cell5 cell = sourceCells.akcd(j + source.Bounds.FirstRow);
						if (cell != null) {
							Cell5 targetCell = sheet.agpo(j + Bounds.FirstColumn, i + Bounds.FirstRow, false);
							targetCell.Apply(cell, mode);
						} else if (!skipBlanks) {
							Cell5 existing = sheet.agpi(j + Bounds.FirstColumn, i + Bounds.FirstRow);
							if (existing != null)
								existing.Apply(cell, mode);
						}
					}
				} else if (!skipBlanks) {
					// A source column with no cells counts as all blank, so each existing target
					// cell in the mirrored positions gets Apply with null.
					for (int j = 0; j < rows; j++) {
						Cell5 existing = sheet.agpi(j + Bounds.FirstColumn, i + Bounds.FirstRow);
						if (existing != null)
							existing.Apply(null, mode);
					}
				}
			}
			break;
		}
		}
	} else {
		switch (mode) {
		case FillMode4.All:
		case FillMode4.AllUsingSourceTheme:
		case FillMode4.Formats:
		case FillMode4.Formulas:
		case FillMode4.Values:
		case FillMode4.FormulasAndNumberFormats:
		case FillMode4.ValuesAndNumberFormats: {
			// On the same sheet, CellRangeUtil.rxs gives the shared part of source and target, and
			// a non-null result means some cells are both read and written.
			object overlap = null;
			if (sheet == sourceSheet)
				overlap = CellRangeUtil.rxs(source.Bounds, Bounds);
			if (overlap != null) {
				CellRange4 shared = (CellRange4)overlap;
				// Source cells inside the shared area are copied into new Cell5 objects before any
				// writing, so writing a target cell cannot change a source value that is still to
				// be read. Cells outside it are referenced directly.
				Cell5[][] snapshot = new Cell5[columns][];
				for (int i = 0; i < columns; i++) {
					CellRange7 sourceCells = sourceSheet.agpj(i + source.Bounds.FirstColumn);
					if (sourceCells == null)
						continue;
					snapshot[i] = new Cell5[rows];
					for (int j = 0; j < rows; j++) {
						Cell5 cell = sourceCells.akcd(j + source.Bounds.FirstRow);
						if (cell == null)
							continue;
						if (cell.RowIndex() < shared.FirstColumn || cell.RowIndex() > shared.LastColumn
							|| cell.ColumnIndex() < shared.FirstRow || cell.ColumnIndex() > shared.LastRow) {
							snapshot[i][j] = cell;
						} else {
							Cell5 copy = new Cell5(cell.RowIndex(), (short)cell.ColumnIndex(), sourceSheet);
							copy.Assign(cell);
							snapshot[i][j] = copy;
						}
					}
				}
				// The second pass writes from the snapshot; a null snapshot column means the
				// source had no cells there.
				for (int i = 0; i < columns; i++) {
					if (snapshot[i] != null) {
						for (int j = 0; j < rows; j++) {
							if (snapshot[i][j] != null) {
								Cell5 targetCell = sheet.agpo(i + Bounds.FirstColumn, j + Bounds.FirstRow, false);
								targetCell.Apply(snapshot[i][j], mode);
							} else if (!skipBlanks) {
								Cell5 existing = sheet.agpi(i + Bounds.FirstColumn, j + Bounds.FirstRow);
								if (existing != null)
									existing.Apply(null, mode);
							}
						}
					} else if (!skipBlanks) {
						CellRange7 targetCells = sheet.agpj(i + Bounds.FirstColumn);
						if (targetCells != null) {
							for (int j = 0; j < rows; j++) {
								Cell5 existing = targetCells.akcd(j + Bounds.FirstRow);
								if (existing != null)
									existing.Apply(null, mode);
							}
						}
					}
				}
			} else {
				for (int i = 0; i < columns; i++) {
					CellRange7 sourceCells = sourceSheet.agpj(i + source.Bounds.FirstColumn);
					if (sourceCells != null) {
						for (int j = 0; j < rows; j++) {
							Cell5 cell = sourceCells.akcd(j + source.Bounds.FirstRow);
							if (cell != null) {
								Cell5 targetCell = sheet.agpo(i + Bounds.FirstColumn, j + Bounds.FirstRow, false);
								targetCell.Apply(cell, mode);
							} else if (!skipBlanks) {
								Cell5 existing = sheet.agpi(i + Bounds.FirstColumn, j + Bounds.FirstRow);
								if (existing != null)
									existing.Apply(cell, mode);
							}
						}
					} else if (!skipBlanks) {
						CellRange7 targetCells = sheet.agpj(i + Bounds.FirstColumn);
						if (targetCells != null) {
							for (int j = 0; j < rows; j++) {
								Cell5 existing = targetCells.akcd(j + Bounds.FirstRow);
								if (existing != null)
									existing.Apply(null, mode);
							}
						}
					}
				}
			}
			break;
		}
		}
	}
	// Merged regions and the lqb collection follow only the All, AllUsingSourceTheme and Formats
	// modes.
	switch (mode) {
	case FillMode4.All:
	case FillMode4.AllUsingSourceTheme:
	case FillMode4.Formats:
		CopyMergedRegions(source, transpose);
		sheet.agoz().lqb().apgf(sourceSheet.agoz().lqb(), source.Bounds, Bounds, format, transpose);
		break;
	}
	switch (mode) {
	case FillMode4.All:
	case FillMode4.AllUsingSourceTheme:
	case FillMode4.Comments:
		sheet.agoz().lmw().odg(source, this, transpose);
		break;
	}
	// The lpk collection is copied for All, AllUsingSourceTheme and Validation.
	if (mode == FillMode4.All || mode == FillMode4.AllUsingSourceTheme || mode == FillMode4.Validation)
		sheet.agoz().lpk().bbcg(sourceSheet.agoz().lpk(), source.Bounds, Bounds, format, transpose);
	// The lpf collection is copied only without transpose, and only when the source workbook has
	// entries.
	if ((mode == FillMode4.All || mode == FillMode4.AllUsingSourceTheme)
		&& sourceSheet.agoz().lpf().Count != 0 && !transpose)
		sheet.agoz().lpf().vxo(sourceSheet.agoz().lpf(), source.area, area, format);
}
/// <summary>
/// Copies everything from source into this range: cells, row and column data, lmw entries, label,
/// merged regions, and the lok, lpf, lpk and lqb collections. Cells are clipped to the smaller size
/// on each axis. The call returns at once when the source is on the same sheet, at the same corner
/// and fits inside this range.
/// </summary>
public void CopyContentFrom(CellRange2 source) {
	Workbook.lmv().afnd();
	if (sheet == source.sheet && source.Left == Left && source.Top == Top && source.Width <= Width && source.Height <= Height)
		return;
	CellFormat9 format = new CellFormat9(false, EditFlags.CopyFormats);
	CellRange4 from = source.area;
	CellRange4 to = area;
	int columns = from.LastColumn - from.FirstColumn + 1;
	int rows = from.LastRow - from.FirstRow + 1;
	int targetColumns = to.LastColumn - to.FirstColumn + 1;
	int targetRows = to.LastRow - to.FirstRow + 1;
	if (columns > targetColumns)
		columns = targetColumns;
	if (rows > targetRows)
		rows = targetRows;
	// Shared source cells with content get RefreshSource before any target is written; this pass
	// covers the whole source, not only the clipped part.
	for (int i = from.FirstColumn; i <= from.LastColumn; i++) {
		CellRange7 cells = source.sheet.agpj(i);
		if (cells == null)
			continue;
		for (int j = from.FirstRow; j <= from.LastRow; j++) {
			Cell5 cell = cells.akcd(j);
			if (cell != null && cell.HasContent() && cell.IsShared())
				cell.RefreshSource();
		}
	}
	if (columns == 65536) {
		for (int i = to.FirstRow; i < to.FirstRow + rows; i++) {
			int index = sheet.agqj().arck(i);
			if (index != -1)
				sheet.agqj().RemoveAt(index);
		}
		for (int i = from.FirstRow; i <= from.LastRow; i++) {
			int index = source.sheet.agqj().arck(i);
			if (index != -1) {
				ColumnInfo3 info = source.sheet.agqj().arcg(index);
				ColumnInfo3 copy = sheet.agqj().arci(info.xuk() + to.FirstRow - from.FirstRow);
				copy.xun(info);
			}
		}
	}
	if (rows == 256) {
		for (int i = to.FirstColumn; i < to.FirstColumn + columns; i++) {
			int index = sheet.agoy().wbx(i);
			if (index != -1)
				sheet.agoy().wca(index);
		}
		for (int i = from.FirstColumn; i <= from.LastColumn; i++) {
			int index = source.sheet.agoy().wbx(i);
			if (index != -1) {
				CellRange7 cells = source.sheet.agoy().wbt(index);
				CellRange7 copy = sheet.agoy().wbs(cells.akbo + to.FirstColumn - from.FirstColumn, false, true);
				copy.akby(cells);
			}
		}
	}
	// As in CopyFrom, a same-sheet target starting to the right within reach of the source is
	// filled from the last cell back.
	if (source.sheet == sheet && to.FirstColumn > from.FirstColumn && to.FirstColumn <= from.FirstColumn + columns
		&& to.FirstRow >= from.FirstRow && to.FirstRow <= from.FirstRow + rows) {
		for (int i = columns - 1; i >= 0; i--) {
			for (int j = rows - 1; j >= 0; j--) {
				Cell5 cell = source.sheet.agpi(from.FirstColumn + i, from.FirstRow + j);
				if (cell != null) {
					Cell5 targetCell = sheet.agpo(to.FirstColumn + i, to.FirstRow + j, false);
					targetCell.Attach(cell);
				} else {
					Cell5 existing = sheet.agpi(to.FirstColumn + i, to.FirstRow + j);
					if (existing != null)
						existing.ClearAll();
				}
			}
		}
	} else {
		// The forward walk gets each target column's block once, with agoy().wbs, and attaches
		// cells through it.
		for (int i = 0; i < columns; i++) {
			CellRange7 sourceCells = source.sheet.agpj(from.FirstColumn + i);
			if (sourceCells != null) {
				CellRange7 targetCells = sheet.agoy().wbs(to.FirstColumn + i, false, true);
				for (int j = 0; j < rows; j++) {
					Cell5 cell = sourceCells.akcd(from.FirstRow + j);
					if (cell != null) {
						Cell5 targetCell = targetCells.akbx(to.FirstRow + j);
						targetCell.Attach(cell);
					} else {
						Cell5 existing = targetCells.akcd(to.FirstRow + j);
						if (existing != null)
							existing.ClearAll();
					}
				}
			} else {
				CellRange7 targetCells = sheet.agpj(to.FirstColumn + i);
				if (targetCells != null) {
					for (int j = 0; j < rows; j++) {
						Cell5 existing = targetCells.akcd(to.FirstRow + j);
						if (existing != null)
							existing.ClearAll();
					}
				}
			}
		}
		ApplyToRegion(to);
	}
	sheet.agoz().lmw().odg(source, this, false);
	// The source's label is copied straight into the field, without the trimming or name-table
	// update the Label setter does.
	label = source.label;
	CopyMergedRegions(source, false);
	if (source.sheet.agoz().lok().Count != 0)
		sheet.agoz().lok().attc(source.sheet.agoz().lok(), source.Bounds, Bounds);
	if (source.sheet.agoz().lpf().Count != 0)
		sheet.agoz().lpf().vxo(source.sheet.agoz().lpf(), source.area, area, format);
	if (source.sheet.agoz().lpk().Count != 0)
		sheet.agoz().lpk().bbcg(source.sheet.agoz().lpk(), source.area, area, format, false);
	if (source.sheet.agoz().lqb().Count != 0)
		sheet.agoz().lqb().apgf(source.sheet.agoz().lqb(), source.area, area, format, false);
}
/// <summary>
/// Returns the cell at a position relative to the range's corner. Indices outside 0..Width-1 or
/// 0..Height-1 throw SpreadsheetException. Example: a range at (3,5) maps [1,2] to sheet cell
/// (4,7).
/// </summary>
public Cell5 this[int column, int row] {
	get {
		if (column < 0 || column >= Width || row < 0 || row >= Height) {
			throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 17));
		}
		return sheet.agpo(Left + column, Top + row, false);
	}
}
/// <summary>
/// Like the indexer, but it goes through sheet.agpi, which can give null for a position with no
/// cell.
/// </summary>
public Cell5 GetCell(int column, int row) {
	if (column < 0 || column >= Width || row < 0 || row >= Height) {
		throw new SpreadsheetException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 3));
	}
	return sheet.agpi(Left + column, Top + row);
}
/// <summary>
/// Calls written as Workbook.lmu(), Workbook.lnz() and Workbook.lmv() in this class go through this
/// property, so they reach the range's own sheet's agoz() object.
/// </summary>
public Workbook2 Workbook {
get { return sheet.agoz(); }
}
/// <summary>
/// The labelled and unlabelled forms use different format strings, and both end with the lnd() text
/// and the range's address.
/// </summary>
public override string ToString() {
	if (label != null) {
		return string.Format(RecordTableEnumerator.b("", 19), label, sheet.agoz().lnd() + RecordTableEnumerator.b("", 19) + ToAddress);
	} else {
		return string.Format(RecordTableEnumerator.b("", 0), sheet.agoz().lnd() + RecordTableEnumerator.b("", 0) + ToAddress);
	}
}
}
