/*
 * Represents a rectangular block of cells on one RecordTable3 as a CellBounds value with two
 * spans: Left..aeer, which the loops walk as rows, and aees..Bottom, walked as columns. The range
 * can also carry an optional label. Intersect, Subtract and IsOrderedBefore compare bounds only
 * when both ranges hold the very same table instance. The formatting methods give each cell an
 * edited style node and reuse results through a per-pass Hashtable keyed by the cell's
 * ComputePosition value. Cells that shared a style before the pass therefore share one afterwards.
 * The move and copy methods shift cells, column and row records, merges, names and several sheet
 * collections, and pick a backward or forward order so that overlapping source cells are read
 * before they are overwritten.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// Represents set of cells and their attributes.
/// </summary>
internal partial class CellRange3
{
	#region Fields

	/// <summary>
	/// Upper cap for both ends of the Left..aeer span when ClampToLimits shifts them; results above
	/// it are pinned to it rather than rejected.
	/// </summary>
	private const int MaxRowIndex = 1048575;

	/// <summary>
	/// Owning table; set once in the constructor and never reassigned, so two ranges count as being
	/// on the same sheet only when this reference is identical.
	/// </summary>
	private RecordTable3 table;
	/// <summary>
	/// Stays null until SetLabel, AssignLabel, CopyStateFrom or CopyRangeFrom sets it; ToString and
	/// ExtendBy branch on whether it is null.
	/// </summary>
	private string label;
	/// <summary>
	/// CellBounds is a value type (the code assigns default(CellBounds) and writes fields
	/// directly), so copies such as "CellBounds area = bounds" are snapshots that later edits to
	/// this field do not change.
	/// </summary>
	private CellBounds bounds;

	#endregion Fields

	#region Methods

	/// <summary>
	/// The bounds struct is passed by value, so an enumerator created here keeps walking the old
	/// area even if the range is moved or resized afterwards.
	/// </summary>
	public IEnumerator GetCellEnumerator()
	{
		return new NestedEnumerator(table, bounds);
	}

	/// <summary>
	/// Returns true exactly when both ranges are on the same table instance and their rectangles
	/// share at least one cell; ranges on different tables always give false.
	/// </summary>
	public bool IsOrderedBefore(CellRange3 other)
	{
		if (!object.ReferenceEquals(table, other.table))
			return false;

		// Overlap on the first span is max of starts to min of ends; for 2..5 against 7..9 this
		// gives start 7 and end 5, so the ranges are disjoint.
		int start = bounds.Left < other.bounds.Left ? other.bounds.Left : bounds.Left;
		int end = bounds.aeer > other.bounds.aeer ? other.bounds.aeer : bounds.aeer;
		if (start > end)
			return false;

		// Same test on the second span; edges that merely touch (end equal to start) still count
		// as overlapping.
		start = bounds.aees < other.bounds.aees ? other.bounds.aees : bounds.aees;
		end = bounds.Bottom > other.bounds.Bottom ? other.bounds.Bottom : bounds.Bottom;
		return start <= end;
	}

	/// <summary>
	/// Returns null for different tables or for no overlap, otherwise the overlapping rectangle.
	/// When that rectangle equals this or other, the existing instance is returned rather than a
	/// new one, so callers may receive a shared object. Example: this spans 0..4 by 0..4 and other
	/// spans 2..9 by 3..3; the result is a new range at (2,3) with width 3 and height 1.
	/// </summary>
	public CellRange3 Intersect(CellRange3 other)
	{
		if (!object.ReferenceEquals(table, other.table))
			return null;

		int left = bounds.Left < other.bounds.Left ? other.bounds.Left : bounds.Left;
		int right = bounds.aeer > other.bounds.aeer ? other.bounds.aeer : bounds.aeer;
		if (left > right)
			return null;

		int top = bounds.aees < other.bounds.aees ? other.bounds.aees : bounds.aees;
		int bottom = bounds.Bottom > other.bounds.Bottom ? other.bounds.Bottom : bounds.Bottom;
		if (top > bottom)
			return null;

		// The intersection equals this range, which means this lies wholly inside other.
		if (left == bounds.Left && top == bounds.aees && right == bounds.aeer && bottom == bounds.Bottom)
			return this;

		if (left == other.bounds.Left && top == other.bounds.aees && right == other.bounds.aeer && bottom == other.bounds.Bottom)
			return other;

		// A newly built range has no label, even if either input had one.
		return new CellRange3(left, top, right - left + 1, bottom - top + 1, table);
	}

	/// <summary>
	/// Despite the name, this builds a list of non-overlapping ranges that together cover both
	/// inputs. When no merge applies, both inputs are returned unchanged. Adjacent or nested
	/// rectangles collapse into one range. In the general case the union is cut along the first
	/// span into up to three pieces: a before piece, a middle band and an after piece.
	/// </summary>
	public ArrayList Subtract(CellRange3 other)
	{
		ArrayList result = new ArrayList();

		// Ranges on different tables cannot be combined, so both are handed back as they are.
		if (!object.ReferenceEquals(table, other.table))
		{
			result.Add(this);
			result.Add(other);
			return result;
		}

		// Overlap test on the first span; left greater than right means the rectangles are
		// separate on that axis.
		int left = Math.Max(bounds.Left, other.bounds.Left);
		int right = Math.Min(bounds.aeer, other.bounds.aeer);
		if (left > right)
		{
			// The ranges are merged only when they touch without a gap and have the same second
			// span. Example: 0..3 and 4..6 give right 3 and left 4, so 3+1 equals 4 and they fuse
			// into 0..6; for 0..2 and 4..6 both are returned.
			if (right + 1 != left || bounds.aees != other.bounds.aees || bounds.Bottom != other.bounds.Bottom)
			{
				result.Add(this);
				result.Add(other);
				return result;
			}

			int first = Math.Min(bounds.Left, other.bounds.Left);
			int last = Math.Max(bounds.aeer, other.bounds.aeer);
			// The second span is taken from this range, which the test above proved equal to
			// other's.
			result.Add(new CellRange3(first, bounds.aees, last - first + 1, bounds.Bottom - bounds.aees + 1, table));
			return result;
		}

		// The same adjacency rule on the second span, used when the first spans overlap but the
		// second spans do not.
		int top = Math.Max(bounds.aees, other.bounds.aees);
		int bottom = Math.Min(bounds.Bottom, other.bounds.Bottom);
		if (top > bottom)
		{
			if (bottom + 1 != top || bounds.Left != other.bounds.Left || bounds.aeer != other.bounds.aeer)
			{
				result.Add(this);
				result.Add(other);
				return result;
			}

			int first = Math.Min(bounds.aees, other.bounds.aees);
			int last = Math.Max(bounds.Bottom, other.bounds.Bottom);
			result.Add(new CellRange3(bounds.Left, first, bounds.aeer - bounds.Left + 1, last - first + 1, table));
			return result;
		}

		// The overlap equals this range, so this lies inside other and other alone covers the
		// union.
		if (left == bounds.Left && right == bounds.aeer && top == bounds.aees && bottom == bounds.Bottom)
		{
			result.Add(other);
			return result;
		}

		if (left == other.bounds.Left && right == other.bounds.aeer && top == other.bounds.aees && bottom == other.bounds.Bottom)
		{
			result.Add(this);
			return result;
		}

		// Identical first spans with overlapping second spans fuse into one range covering min top
		// to max bottom; the next check does the same with the axes swapped.
		if (bounds.Left == other.bounds.Left && bounds.aeer == other.bounds.aeer)
		{
			int first = Math.Min(bounds.aees, other.bounds.aees);
			int last = Math.Max(bounds.Bottom, other.bounds.Bottom);
			result.Add(new CellRange3(bounds.Left, first, bounds.aeer - bounds.Left + 1, last - first + 1, table));
			return result;
		}

		if (bounds.aees == other.bounds.aees && bounds.Bottom == other.bounds.Bottom)
		{
			int first = Math.Min(bounds.Left, other.bounds.Left);
			int last = Math.Max(bounds.aeer, other.bounds.aeer);
			result.Add(new CellRange3(first, bounds.aees, last - first + 1, bounds.Bottom - bounds.aees + 1, table));
			return result;
		}

		// lower is whichever rectangle starts first on the first span; ties keep this range as
		// lower.
		CellBounds lower = bounds;
		CellBounds upper = other.bounds;
		if (lower.Left > upper.Left)
		{
			CellBounds swap = lower;
			lower = upper;
			upper = swap;
		}

		CellRange3 before = null;
		// The before piece covers lower.Left up to one short of upper.Left, using lower's second
		// span. Example: lower 0..9 and upper 4..6 give a before piece of 0..3, width 4.
		if (lower.Left < upper.Left)
		{
			before = new CellRange3(lower.Left, lower.aees, upper.Left - lower.Left, lower.Bottom - lower.aees + 1, table);
			result.Add(before);
		}

		// The middle band covers the first-span overlap (left..right) and the full min..max second
		// span. Because both rectangles overlap on both axes, that band is fully covered by their
		// union.
		int minTop = Math.Min(bounds.aees, other.bounds.aees);
		int maxBottom = Math.Max(bounds.Bottom, other.bounds.Bottom);

		CellRange3 middle;
		// If the before piece already spans the whole min..max second span, it is stretched to
		// right instead of adding a separate middle range. That object is already in the list, so
		// the edit shows up in the result.
		if (before != null && before.bounds.aees == minTop && before.bounds.Bottom == maxBottom)
		{
			before.bounds.aeer = right;
			middle = before;
		}
		else
		{
			middle = new CellRange3(left, minTop, right - left + 1, maxBottom - minTop + 1, table);
			result.Add(middle);
		}

		// When both rectangles end at the same place on the first span there is nothing after the
		// middle band.
		if (lower.aeer == upper.aeer)
			return result;

		CellBounds after = default(CellBounds);
		// The after piece comes from whichever rectangle reaches further. With lower 0..9 and
		// upper 4..6, lower reaches further, so the after piece is 7..9 with lower's second span.
		if (lower.aeer > upper.aeer)
		{
			after.Left = upper.aeer + 1;
			after.aeer = lower.aeer;
			after.aees = lower.aees;
			after.Bottom = lower.Bottom;
		}
		else
		{
			after.Left = lower.aeer + 1;
			after.aeer = upper.aeer;
			after.aees = upper.aees;
			after.Bottom = upper.Bottom;
		}

		// If the after piece has the same second span as the middle band, the band (already in the
		// list) is stretched to cover it instead of adding a fourth range.
		if (middle != null && middle.bounds.aees == after.aees && middle.bounds.Bottom == after.Bottom)
		{
			middle.bounds.aeer = after.aeer;
			return result;
		}

		result.Add(new CellRange3(after.Left, after.aees, after.aeer - after.Left + 1, after.Bottom - after.aees + 1, table));
		return result;
	}

	#endregion Methods

	#region Ctor

	/// <summary>
	/// Zero width or height throws; negative sizes are not checked. The bottom edge is computed
	/// through a ushort cast, so it always lands in 0..65535. Example: left 2, top 3, width 4 and
	/// height 1 give spans 2..5 and 3..3. The label starts as null.
	/// </summary>
	internal CellRange3(int left, int top, int width, int height, RecordTable3 table)
	{
		if (width == 0 || height == 0)
			throw new FormulaException(ErrorCode3.InvalidArgument, "");

		this.table = table;
		int right = left + width - 1;
		ushort bottom = (ushort)(top + height - 1);

		bounds.Left = left;
		bounds.aees = top;
		bounds.aeer = right;
		bounds.Bottom = bottom;
	}

	#endregion Ctor

	#region Properties

	/// <summary>
	/// Returns a copy of the struct; changing the returned value does not move the range.
	/// </summary>
	internal CellBounds Bounds
	{
		get { return bounds; }
	}

	/// <summary>
	/// Inclusive count along Left..aeer; the copy methods use it as the row count. A single-cell
	/// range gives 1.
	/// </summary>
	public int Width
	{
		get { return bounds.aeer - bounds.Left + 1; }
	}

	/// <summary>
	/// Inclusive count along aees..Bottom, used as the column count by the copy and move code.
	/// </summary>
	public int Height
	{
		get { return bounds.Bottom - bounds.aees + 1; }
	}

	/// <summary>
	/// Returns the range label.
	/// </summary>
	public string Label
	{
		get { return label; }
	}

	public int Left
	{
		get { return bounds.Left; }
	}

	public int Top
	{
		get { return bounds.aees; }
	}

	public Worksheet2 Workbook
	{
		get { return table.agqk(); }
	}

	/// <summary>
	/// The getter reads only the first index, Top. In the setter, a Height of 16384 or more makes
	/// one table-wide SetRawWidth call instead of looping. Below that, each index aees..Bottom is
	/// set one by one. The setter does no range check.
	/// </summary>
	public double RowHeight
	{
		get { return table.GetColumnUnits(Top); }
		set
		{
			if (Height >= 16384)
			{
				table.SetRawWidth(value);
				return;
			}

			CellBounds area = bounds;
			for (int column = area.aees; column <= area.Bottom; column++)
				table.SetColumnWidthChars(column, value);
		}
	}

	public double ColumnWidth
	{
		get { return table.GetColumnWidth(Left); }
		set
		{
			// The value is checked against 0..409 inclusive before any change, so an out-of-range
			// value leaves the table untouched.
			if (value < 0d || value > 409d)
				throw new ArgumentOutOfRangeException();

			// A Width of 1048576 or more is applied once through SetPointWidth instead of per
			// index across Left..aeer.
			if (Width >= 1048576)
			{
				table.SetPointWidth(value);
				return;
			}

			CellBounds area = bounds;
			for (int row = area.Left; row <= area.aeer; row++)
				table.SetColumnWidth(row, value);
		}
	}

	#endregion Properties

	#region Internal

	/// <summary>
	/// The bounds are replaced by what CellRangeZalnenor.ExpandRangeColumns returns; the changed
	/// flag it reports is discarded.
	/// </summary>
	internal void Offset(int start, int delta)
	{
		bool changed = false;
		bounds = CellRangeZalnenor.ExpandRangeColumns(bounds, start, delta, ref changed);
	}

	/// <summary>
	/// Shifts the Left..aeer span by delta for positions at or after start, capping results at
	/// MaxRowIndex. Example: spans 5..8 with start 3 and delta 2 become 7..10. For spans 1..8 under
	/// the same call, only the end moves, giving 1..10.
	/// </summary>
	internal void ClampToLimits(int start, int delta)
	{
		// The range starts before the shift point, so only its end can move, and only when the end
		// itself lies at or after start.
		if (bounds.Left < start)
		{
			if (bounds.aeer < start)
				return;

			int right = bounds.aeer + delta;
			// A shifted end below zero leaves the range unchanged.
			if (right < 0)
				return;

			if (right <= MaxRowIndex)
				bounds.aeer = right;
			else
				bounds.aeer = MaxRowIndex;
			return;
		}

		// The whole range lies at or after start, so both ends move. A negative new Left is
		// ignored and the old Left is kept, while the end is capped only from above.
		int left = bounds.Left + delta;
		if (left >= 0)
		{
			if (left <= MaxRowIndex)
				bounds.Left = left;
			else
				bounds.Left = MaxRowIndex;
		}

		int last = bounds.aeer + delta;
		if (last <= MaxRowIndex)
			bounds.aeer = last;
		else
			bounds.aeer = MaxRowIndex;
	}

	#endregion Internal

	#region Methods

	/// <summary>
	/// Trims the name and truncates it to 255 characters before storing it. The index is then
	/// looked up in the workbook's name table (tcs().qqj), and that entry's reference gets the
	/// current bounds through aaev. A null value throws from Trim before any state changes.
	/// </summary>
	public void SetLabel(string value)
	{
		string name = value.Trim();
		if (name.Length > 255)
			name = name.Substring(0, 255);

		label = name;
		int index = table.Book.tcs().qqj(label);
		CellReference4 reference = table.Book.tcs().qqj(index);
		reference.aaev(table.agqk().lqs(), bounds);
	}

	/// <summary>
	/// Unlike SetLabel, this only stores the text and registers nothing in the workbook's name
	/// table.
	/// </summary>
	internal void AssignLabel(string value)
	{
		label = value;
	}

	/// <summary>
	/// Builds a sheet-qualified address. The sheet name from loo() is wrapped in single quotes when
	/// NameValidator.bbkh reports that it needs quoting. The first corner is written as the avgp
	/// form of aees followed by Left+1, a one-based number.
	/// </summary>
	public string ToFullReference()
	{
		StringBuilder text = new StringBuilder();
		text.Append("");
		string sheetName = table.agqk().loo();
		if (NameValidator.bbkh(sheetName))
			sheetName = "'" + sheetName + "'";

		text.Append(sheetName);
		text.Append("");
		text.Append("");
		text.Append(DateConverter.avgp(Bounds.aees));
		text.Append("");
		text.Append(Bounds.Left + 1);

		// The second corner is appended only when the range covers more than one cell, so a single
		// cell gives a one-corner reference.
		if (Bounds.Left != Bounds.aeer || Bounds.aees != Bounds.Bottom)
		{
			text.Append(":");
			text.Append("");
			text.Append(DateConverter.avgp(Bounds.Bottom));
			text.Append("");
			text.Append(Bounds.aeer + 1);
		}

		return text.ToString();
	}

	/// <summary>
	/// Same one-corner or two-corner rule as ToFullReference, without the sheet name; each corner
	/// is formatted by avgo from (Left, aees) or (aeer, Bottom).
	/// </summary>
	internal string ToAddress()
	{
		if (Bounds.Left == Bounds.aeer && Bounds.aees == Bounds.Bottom)
			return DateConverter.avgo(Bounds.Left, Bounds.aees);

		return DateConverter.avgo(Bounds.Left, Bounds.aees) + ":" + DateConverter.avgo(Bounds.aeer, Bounds.Bottom);
	}

	/// <summary>
	/// Passes the current origin and size to the table; Paint differs only in calling
	/// ApplyCellStyleRaw instead.
	/// </summary>
	public void Refresh()
	{
		table.ApplyCellStyle(Left, Top, Width, Height);
	}

	public void Paint()
	{
		table.ApplyCellStyleRaw(Left, Top, Width, Height);
	}

	/// <summary>
	/// Merges a style into every cell of the range. style is dereferenced at once through apcm, so
	/// it must not be null; a style whose apcm() is null is first bound to the book with apce. When
	/// options.agdp() is true, the style is resolved to one index and written to every cell.
	/// Otherwise each cell keeps its own style, with the given one merged in.
	/// </summary>
	public void WriteContents(CellStyle2 style, NodeOptions options)
	{
		if (style.apcm() == null)
			style.apce(table.Book);

		CellBounds area = bounds;
		RecordList3 rows = table.agqj();
		rows.wde();

		// Whole-replacement path: tdc is called once and the same position is written to every
		// cell; rows and cells are created on demand through wdc and akdi.
		if (options.agdp())
		{
			int index = -1;
			if (style != null)
				index = Workbook.loe().tdc(style);

			for (int row = area.Left; row <= area.aeer; row++)
			{
				CellRow cells = rows.wdc(row, false, true);
				for (int column = area.aees; column <= area.Bottom; column++)
				{
					Cell4 cell = cells.akdi(column);
					cell.SetPosition(index);
				}
			}
			return;
		}

		// Merge path: the cache maps a cell's original position to the position produced for the
		// first cell that had it. For ten cells sharing one original style, bbka runs once and the
		// other nine just receive the stored position.
		Hashtable cache = new Hashtable();
		int key = 0;
		for (int row = area.Left; row <= area.aeer; row++)
		{
			CellRow cells = rows.wdc(row, false, true);
			for (int column = area.aees; column <= area.Bottom; column++)
			{
				Cell4 cell = cells.akdi(column);
				key = cell.ComputePosition();
				if (cache[key] != null)
				{
					cell.SetPosition((int)cache[key]);
				}
				else
				{
					CellStyle2 copy = cell.NewEmptyNode();
					NameValidator.bbka(style, copy, options);
					cell.Attach(copy);
					cache.Add(key, cell.GetStoredPosition());
				}
			}
		}
	}

	/// <summary>
	/// A null style gives index -1, which FillValue writes unchanged to every cell.
	/// </summary>
	public void SetCellValue(CellStyle2 style)
	{
		int index = -1;
		if (style != null)
			index = table.Book.tdc(style);

		FillValue(index);
	}

	/// <summary>
	/// Writes the same position to every cell, creating missing cells through agqz; nothing is
	/// cached, since no per-cell merge happens.
	/// </summary>
	internal void FillValue(int value)
	{
		CellBounds area = bounds;
		for (int row = area.Left; row <= area.aeer; row++)
		{
			for (int column = area.aees; column <= area.Bottom; column++)
			{
				Cell4 cell = table.agqz(row, column, false);
				cell.SetPosition(value);
			}
		}
	}

	/// <summary>
	/// Draws an outline with one pattern and color. Corner cells get two sides; edge cells get one.
	/// Interior cells are not touched. Cells only one wide or one high get the sides of both edges
	/// at once. A 2x2 range touches only its four corners, because every edge loop is empty.
	/// </summary>
	public void DrawBorders(PatternKind pattern, Color color)
	{
		CellStyle2 style = null;
		Cell4 cell = null;
		int row = bounds.Left;
		int column = bounds.aees;
		Hashtable cache;
		int key;

		// The range is one row thick: the first cell gets left, top and bottom, the middle cells
		// top and bottom, and the last cell right, top and bottom.
		if (bounds.Left == bounds.aeer)
		{
			// A single cell receives all four sides on one new style.
			if (bounds.aees == bounds.Bottom)
			{
				cell = table.agqz(row, bounds.aees, false);
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Left, pattern, color);
				style.apce(BorderSide.Right, pattern, color);
				style.apce(BorderSide.Top, pattern, color);
				style.apce(BorderSide.Bottom, pattern, color);
				cell.Attach(style);
				return;
			}

			cell = table.agqz(row, bounds.aees, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, pattern, color);
			style.apce(BorderSide.Top, pattern, color);
			style.apce(BorderSide.Bottom, pattern, color);
			cell.Attach(style);

			// Each edge uses a fresh cache, because the sides added differ per edge. Reusing a
			// cache from another edge would copy the wrong borders.
			cache = new Hashtable();
			for (column = bounds.aees + 1; column < bounds.Bottom; column++)
			{
				cell = table.agqz(row, column, false);
				key = cell.ComputePosition();
				if (cache[key] != null)
				{
					cell.SetPosition((int)cache[key]);
				}
				else
				{
					style = cell.NewEmptyNode();
					style.apce(BorderSide.Top, pattern, color);
					style.apce(BorderSide.Bottom, pattern, color);
					cell.Attach(style);
					cache.Add(key, cell.GetStoredPosition());
				}
			}

			cell = table.agqz(bounds.Left, bounds.Bottom, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Right, pattern, color);
			style.apce(BorderSide.Top, pattern, color);
			style.apce(BorderSide.Bottom, pattern, color);
			cell.Attach(style);
			return;
		}

		// The range is one column wide: the first cell gets left, right and top, the middle cells
		// left and right, and the last cell left, right and bottom.
		if (bounds.aees == bounds.Bottom)
		{
			cell = table.agqz(row, column, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, pattern, color);
			style.apce(BorderSide.Right, pattern, color);
			style.apce(BorderSide.Top, pattern, color);
			cell.Attach(style);

			cache = new Hashtable();
			for (row = bounds.Left + 1; row < bounds.aeer; row++)
			{
				cell = table.agqz(row, column, false);
				key = cell.ComputePosition();
				if (cache[key] != null)
				{
					cell.SetPosition((int)cache[key]);
				}
				else
				{
					style = cell.NewEmptyNode();
					style.apce(BorderSide.Left, pattern, color);
					style.apce(BorderSide.Right, pattern, color);
					cell.Attach(style);
					cache.Add(key, cell.GetStoredPosition());
				}
			}

			// After the loop, row equals aeer, so this addresses the last cell of the column.
			cell = table.agqz(row, column, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, pattern, color);
			style.apce(BorderSide.Right, pattern, color);
			style.apce(BorderSide.Bottom, pattern, color);
			cell.Attach(style);
			return;
		}

		// General case, starting with the top-left corner; the top edge then runs along row Left
		// across the interior columns.
		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Left, pattern, color);
		style.apce(BorderSide.Top, pattern, color);
		cell.Attach(style);

		cache = new Hashtable();
		for (column++; column < bounds.Bottom; column++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Top, pattern, color);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		// After the loop, column equals Bottom, so this is the top-right corner.
		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Right, pattern, color);
		style.apce(BorderSide.Top, pattern, color);
		cell.Attach(style);

		// The bottom edge is the same walk along row aeer, with corners taking left+bottom and
		// right+bottom.
		row = bounds.aeer;
		column = bounds.aees;
		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Left, pattern, color);
		style.apce(BorderSide.Bottom, pattern, color);
		cell.Attach(style);

		cache = new Hashtable();
		for (column++; column < bounds.Bottom; column++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Bottom, pattern, color);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Right, pattern, color);
		style.apce(BorderSide.Bottom, pattern, color);
		cell.Attach(style);

		// The left and right edges cover only rows strictly between Left and aeer, since the
		// corners were styled above.
		column = bounds.aees;
		cache = new Hashtable();
		for (row = bounds.Left + 1; row < bounds.aeer; row++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Left, pattern, color);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		column = bounds.Bottom;
		cache = new Hashtable();
		for (row = bounds.Left + 1; row < bounds.aeer; row++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Right, pattern, color);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}
	}

	/// <summary>
	/// Has the same layout as DrawBorders, but each side takes its own pattern and color: index 0
	/// is top, 1 bottom, 2 left and 3 right. Every path reads all four indexes, so both arrays need
	/// at least four entries.
	/// </summary>
	public void DrawBorderSet(PatternKind[] patterns, Color[] colors)
	{
		CellStyle2 style = null;
		Cell4 cell = null;
		int row = bounds.Left;
		int column = bounds.aees;
		Hashtable cache;
		int key;

		if (bounds.Left == bounds.aeer)
		{
			if (bounds.aees == bounds.Bottom)
			{
				cell = table.agqz(row, bounds.aees, false);
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Left, patterns[2], colors[2]);
				style.apce(BorderSide.Right, patterns[3], colors[3]);
				style.apce(BorderSide.Top, patterns[0], colors[0]);
				style.apce(BorderSide.Bottom, patterns[1], colors[1]);
				cell.Attach(style);
				return;
			}

			cell = table.agqz(row, bounds.aees, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, patterns[2], colors[2]);
			style.apce(BorderSide.Top, patterns[0], colors[0]);
			style.apce(BorderSide.Bottom, patterns[1], colors[1]);
			cell.Attach(style);

			cache = new Hashtable();
			for (column = bounds.aees + 1; column < bounds.Bottom; column++)
			{
				cell = table.agqz(row, column, false);
				key = cell.ComputePosition();
				if (cache[key] != null)
				{
					cell.SetPosition((int)cache[key]);
				}
				else
				{
					style = cell.NewEmptyNode();
					style.apce(BorderSide.Top, patterns[0], colors[0]);
					style.apce(BorderSide.Bottom, patterns[1], colors[1]);
					cell.Attach(style);
					cache.Add(key, cell.GetStoredPosition());
				}
			}

			cell = table.agqz(bounds.Left, bounds.Bottom, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Right, patterns[3], colors[3]);
			style.apce(BorderSide.Top, patterns[0], colors[0]);
			style.apce(BorderSide.Bottom, patterns[1], colors[1]);
			cell.Attach(style);
			return;
		}

		if (bounds.aees == bounds.Bottom)
		{
			cell = table.agqz(row, column, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, patterns[2], colors[2]);
			style.apce(BorderSide.Right, patterns[3], colors[3]);
			style.apce(BorderSide.Top, patterns[0], colors[0]);
			cell.Attach(style);

			cache = new Hashtable();
			for (row = bounds.Left + 1; row < bounds.aeer; row++)
			{
				cell = table.agqz(row, column, false);
				key = cell.ComputePosition();
				if (cache[key] != null)
				{
					cell.SetPosition((int)cache[key]);
				}
				else
				{
					style = cell.NewEmptyNode();
					style.apce(BorderSide.Left, patterns[2], colors[2]);
					style.apce(BorderSide.Right, patterns[3], colors[3]);
					cell.Attach(style);
					cache.Add(key, cell.GetStoredPosition());
				}
			}

			cell = table.agqz(row, column, false);
			style = cell.NewEmptyNode();
			style.apce(BorderSide.Left, patterns[2], colors[2]);
			style.apce(BorderSide.Right, patterns[3], colors[3]);
			style.apce(BorderSide.Bottom, patterns[1], colors[1]);
			cell.Attach(style);
			return;
		}

		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Left, patterns[2], colors[2]);
		style.apce(BorderSide.Top, patterns[0], colors[0]);
		cell.Attach(style);

		cache = new Hashtable();
		for (column++; column < bounds.Bottom; column++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Top, patterns[0], colors[0]);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Right, patterns[3], colors[3]);
		style.apce(BorderSide.Top, patterns[0], colors[0]);
		cell.Attach(style);

		row = bounds.aeer;
		column = bounds.aees;
		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Left, patterns[2], colors[2]);
		style.apce(BorderSide.Bottom, patterns[1], colors[1]);
		cell.Attach(style);

		cache = new Hashtable();
		for (column++; column < bounds.Bottom; column++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Bottom, patterns[1], colors[1]);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		cell = table.agqz(row, column, false);
		style = cell.NewEmptyNode();
		style.apce(BorderSide.Right, patterns[3], colors[3]);
		style.apce(BorderSide.Bottom, patterns[1], colors[1]);
		cell.Attach(style);

		column = bounds.aees;
		cache = new Hashtable();
		for (row = bounds.Left + 1; row < bounds.aeer; row++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Left, patterns[2], colors[2]);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}

		column = bounds.Bottom;
		cache = new Hashtable();
		for (row = bounds.Left + 1; row < bounds.aeer; row++)
		{
			cell = table.agqz(row, column, false);
			key = cell.ComputePosition();
			if (cache[key] != null)
			{
				cell.SetPosition((int)cache[key]);
			}
			else
			{
				style = cell.NewEmptyNode();
				style.apce(BorderSide.Right, patterns[3], colors[3]);
				cell.Attach(style);
				cache.Add(key, cell.GetStoredPosition());
			}
		}
	}

	/// <summary>
	/// Sets one side's border on every cell of one edge, corners included. Left walks column aees,
	/// Right walks column Bottom, Top walks row Left and Bottom walks row aeer. Any other side
	/// value changes nothing. Each new cell style edits only that side's line via apcl().abai, so
	/// the other borders on the cell stay as they were.
	/// </summary>
	public void DrawBorderEdge(BorderSide side, PatternKind pattern, Color color)
	{
		CellStyle2 style = null;
		CellBounds area = bounds;
		// One cache serves the whole call, because only one side is ever added, so equal original
		// positions always lead to the same result.
		Hashtable cache = new Hashtable();
		BorderLine line;

		switch (side)
		{
			case BorderSide.Left:
				for (int row = area.Left; row <= area.aeer; row++)
				{
					Cell4 cell = table.agqz(row, area.aees, false);
					int key = cell.ComputePosition();
					if (cache[key] != null)
					{
						cell.SetPosition((int)cache[key]);
					}
					else
					{
						style = cell.NewEmptyNode();
						line = style.apcl().abai(BorderSide.Left);
						line.bbcf(pattern);
						line.bbce(color);
						cell.Attach(style);
						cache.Add(key, cell.GetStoredPosition());
					}
				}
				return;

			case BorderSide.Right:
				for (int row = area.Left; row <= area.aeer; row++)
				{
					Cell4 cell = table.agqz(row, area.Bottom, false);
					int key = cell.ComputePosition();
					if (cache[key] != null)
					{
						cell.SetPosition((int)cache[key]);
					}
					else
					{
						style = cell.NewEmptyNode();
						line = style.apcl().abai(BorderSide.Right);
						line.bbcf(pattern);
						line.bbce(color);
						cell.Attach(style);
						cache.Add(key, cell.GetStoredPosition());
					}
				}
				return;

			case BorderSide.Top:
				for (int column = area.aees; column <= area.Bottom; column++)
				{
					Cell4 cell = table.agqz(area.Left, column, false);
					int key = cell.ComputePosition();
					if (cache[key] != null)
					{
						cell.SetPosition((int)cache[key]);
					}
					else
					{
						style = cell.NewEmptyNode();
						line = style.apcl().abai(BorderSide.Top);
						line.bbcf(pattern);
						line.bbce(color);
						cell.Attach(style);
						cache.Add(key, cell.GetStoredPosition());
					}
				}
				return;

			case BorderSide.Bottom:
				for (int column = area.aees; column <= area.Bottom; column++)
				{
					Cell4 cell = table.agqz(area.aeer, column, false);
					int key = cell.ComputePosition();
					if (cache[key] != null)
					{
						cell.SetPosition((int)cache[key]);
					}
					else
					{
						style = cell.NewEmptyNode();
						line = style.apcl().abai(BorderSide.Bottom);
						line.bbcf(pattern);
						line.bbce(color);
						cell.Attach(style);
						cache.Add(key, cell.GetStoredPosition());
					}
				}
				return;
		}
	}

	/// <summary>
	/// Copies only bounds and label; the table stays this range's own, so the copied bounds then
	/// address this table.
	/// </summary>
	internal void CopyStateFrom(CellRange3 source)
	{
		bounds = source.bounds;
		label = source.label;
	}

	/// <summary>
	/// Moves one column record in table.Styles from index from to index to. If the source has no
	/// record, any record at the target is removed, so the target ends as empty as the source. The
	/// record is read before RemoveAt, so removing it from the list does not lose it before it is
	/// copied into the target through xvx.
	/// </summary>
	private void MoveColumnRecord(int from, int to)
	{
		int index = table.Styles.ardv(from);
		if (index == -1)
		{
			index = table.Styles.ardv(to);
			if (index != -1)
				table.Styles.RemoveAt(index);
			return;
		}

		CellRecord5 record = table.Styles.ardr(index);
		table.Styles.RemoveAt(index);
		CellRecord5 target = table.Styles.ardt(to);
		target.xvx(record);
	}

	/// <summary>
	/// Does the same for row records in agqj(): an absent source clears the target, and a present
	/// one is removed and copied into a target row created by wdc.
	/// </summary>
	private void MoveRowRecord(int from, int to)
	{
		int index = table.agqj().wdh(from);
		if (index == -1)
		{
			index = table.agqj().wdh(to);
			if (index != -1)
				table.agqj().wdk(index);
			return;
		}

		CellRow record = table.agqj().wdd(index);
		table.agqj().wdk(index);
		CellRow target = table.agqj().wdc(to, false, true);
		target.akdj(record);
	}

	/// <summary>
	/// Offsets are relative to this range's origin and are added to the target origin. When the
	/// source cell is absent, the target position is cleared with wdl. Otherwise, after
	/// ResolveReference, wdl is applied to the source's own position before the copy. When the copy
	/// holds a value, its record bytes are rewritten by WritePacketOffset for the move from bounds
	/// to the new origin. The target column is cast to short.
	/// </summary>
	private void MoveCell(int rowOffset, int columnOffset, int targetLeft, int targetTop)
	{
		Cell4 source = table.agqt(bounds.Left + rowOffset, bounds.aees + columnOffset);
		if (source == null)
		{
			table.agqj().wdl(targetLeft + rowOffset, targetTop + columnOffset);
			return;
		}

		source.ResolveReference();
		table.agqj().wdl(source.uax(), source.ube());
		Cell4 target = table.agqz(targetLeft + rowOffset, (short)(targetTop + columnOffset), false);
		target.CopyFrom(source);
		if (!target.HasCellValue())
			return;

		byte[] data = target.GetRecordBytes();
		BinaryCodecHelper.WritePacketOffset(bounds, targetLeft, targetTop, table.agqk(), true, data, -1, -1);
		target.SetRecordBytes(data);
	}

	/// <summary>
	/// Moves the whole range to the new origin (left, top), keeping its size. Cells, column and row
	/// records, references in other cells, names and loh() items all move with it, and then the
	/// bounds and label follow. It returns at once when the origin does not change. The old bounds
	/// stay in place until the end, because every rewrite step measures the shift from them.
	/// </summary>
	public void ExtendBy(int left, int top)
	{
		if (left == bounds.Left && top == bounds.aees)
			return;

		table.Book.tdi().afoo();
		CellRange3 target = new CellRange3(left, top, Width, Height, table);
		int rowCount = Width;
		int columnCount = Height;

		// Column records are moved only when Width is exactly 65536. Moving toward lower indexes
		// runs forward and moving toward higher ones runs backward, so no record is overwritten
		// before it moves. Example: 3..5 moved to 4..6 runs 5 to 6, then 4 to 5, then 3 to 4.
		if (Width == 65536)
		{
			if (bounds.aees >= top)
			{
				for (int i = 0; i < columnCount; i++)
					MoveColumnRecord(bounds.aees + i, top + i);
			}
			else
			{
				for (int i = columnCount - 1; i >= 0; i--)
					MoveColumnRecord(bounds.aees + i, top + i);
			}
		}

		// Row records follow the same direction rule and are moved only when Height is exactly
		// 256.
		if (Height == 256)
		{
			if (bounds.Left >= left)
			{
				for (int i = 0; i < rowCount; i++)
					MoveRowRecord(bounds.Left + i, left + i);
			}
			else
			{
				for (int i = rowCount - 1; i >= 0; i--)
					MoveRowRecord(bounds.Left + i, left + i);
			}
		}

		// The new origin falls inside the old rectangle and lies past the old origin on at least
		// one axis, so cells are copied from the far corner back. Example: the range at 0..9 by
		// 0..9 moved to (2,0) copies row 9 first, so rows 2..9 are read before being overwritten.
		if ((left > bounds.Left && left <= bounds.aeer && top >= bounds.aees && top <= bounds.Bottom)
			|| (left >= bounds.Left && left <= bounds.aeer && top > bounds.aees && top <= bounds.Bottom))
		{
			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
					MoveCell(row, column, left, top);
			}
		}
		else
		{
			for (int row = 0; row < rowCount; row++)
			{
				for (int column = 0; column < columnCount; column++)
					MoveCell(row, column, left, top);
			}
		}

		// References held in cells outside the moved area are rewritten for the move. Cells inside
		// the target were already rewritten by MoveCell. Cells flagged by HasExtendedFlag run
		// CopyContent first. Cells flagged by HasStyleFlag are skipped before their bytes are
		// touched.
		for (int i = 0; i < table.agqj().Count; i++)
		{
			CellRow cells = table.agqj().wdd(i);
			for (int j = 0; j < cells.akdf(); j++)
			{
				Cell4 cell = cells.akdj(j);
				if (!cell.HasCellValue())
					continue;

				if (cell.uax() >= left && cell.uax() <= target.bounds.aeer && cell.ube() >= top && cell.ube() <= target.bounds.Bottom)
					continue;

				if (cell.HasExtendedFlag())
					cell.CopyContent();

				if (cell.HasStyleFlag())
					continue;

				byte[] data = cell.GetRecordBytes();
				BinaryCodecHelper.WritePacketOffset(bounds, left, top, table.agqk(), true, data, -1, -1);
				cell.SetRecordBytes(data);
			}
		}

		// Every name's reference bytes get the same rewrite; names with null data are skipped.
		Worksheet2 sheet = table.agqk();
		NameTable2 names = sheet.loe().tcs();
		for (int i = 0; i < names.Count; i++)
		{
			CellReference4 reference = names.qqj(i);
			byte[] data = reference.aaew();
			if (data == null)
				continue;

			BinaryCodecHelper.WritePacketOffset(bounds, left, top, table.agqk(), true, data, -1, -1);
			reference.aaex(data);
		}

		// loh() items whose position lies in the old bounds move by the same offset, and each
		// linked tjt() position keeps its distance from the item. Example: origin (2,3), item at
		// (4,5) and link at (6,5), moved to (10,3): the item goes to (12,5) and the link to
		// (14,5).
		for (int i = 0; i < sheet.loh().Count; i++)
		{
			CellValue4 value = sheet.loh().oeq(i);
			if (value.tju() < Bounds.Left || value.tju() > Bounds.aeer || value.tjw() < Bounds.aees || value.tjw() > Bounds.Bottom)
				continue;

			int rowShift = value.tju() - Bounds.Left;
			int columnShift = value.tjw() - Bounds.aees;
			int oldRow = value.tju();
			int oldColumn = value.tjw();
			value.tjv(left + rowShift);
			value.tjo(top + columnShift);
			rowShift = value.tjt().fvk() - oldRow;
			columnShift = value.tjt().fvo() - oldColumn;
			value.tjt().fvl(value.tju() + rowShift);
			value.tjt().fvp(value.tjw() + columnShift);
		}

		// The table-level lwy call receives the old bounds, so it must run before bounds are
		// replaced below.
		table.Sheet.lwy(bounds, rowCount, columnCount, left, top);
		bounds = default(CellBounds);
		bounds.Left = left;
		bounds.aees = top;
		bounds.aeer = left + rowCount - 1;
		bounds.Bottom = top + columnCount - 1;

		// Re-running SetLabel points the workbook's named reference at the new bounds.
		if (label != null)
			SetLabel(label);
	}

	/// <summary>
	/// Binds source cells into this range, copying at most the smaller size of the two ranges on
	/// each axis. Example: a 5x5 source into a 3x10 target copies 3x5. A missing source cell clears
	/// the matching target cell with ubc, so the copy also deletes. lpu() items are copied only
	/// when the source sheet has any.
	/// </summary>
	public void CopyValuesFrom(CellRange3 source)
	{
		Workbook.lof().afoo();
		if (source.table.agqk().lpu().Count != 0)
			table.agqk().lpu().atuo(source.table.agqk().lpu(), source.Bounds, Bounds);

		CellBounds from = source.bounds;
		CellBounds to = bounds;
		int rowCount = from.aeer - from.Left + 1;
		int columnCount = from.Bottom - from.aees + 1;
		int targetRows = to.aeer - to.Left + 1;
		int targetColumns = to.Bottom - to.aees + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		// When both ranges are on the same table and the target starts after the source within the
		// copied extent, iteration runs backward. Example: source rows 0..4 and target from row 2
		// copy row 4 first, so source rows are read before being overwritten.
		if (object.ReferenceEquals(source.table, table) && to.Left > from.Left && to.Left <= from.Left + rowCount
			&& to.aees >= from.aees && to.aees <= from.aees + columnCount)
		{
			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
				{
					Cell4 cell = source.table.agqt(from.Left + row, from.aees + column);
					if (cell != null)
					{
						table.agqz(to.Left + row, to.aees + column, false).Bind(cell);
					}
					else
					{
						Cell4 existing = table.agqt(to.Left + row, to.aees + column);
						if (existing != null)
							existing.ubc();
					}
				}
			}
			return;
		}

		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				Cell4 cell = source.table.agqt(from.Left + row, from.aees + column);
				if (cell != null)
				{
					table.agqz(to.Left + row, to.aees + column, false).Bind(cell);
				}
				else
				{
					Cell4 existing = table.agqt(to.Left + row, to.aees + column);
					if (existing != null)
						existing.ubc();
				}
			}
		}

		ClearRecordsIn(to);
	}

	/// <summary>
	/// Same size clipping, overlap order and clearing as CopyValuesFrom, but values are copied
	/// rather than bound. Formula cells are rebuilt from their Text through uaw and all other cells
	/// take GetValue through uba.
	/// </summary>
	public void MergeFrom(CellRange3 source)
	{
		CellBounds from = source.bounds;
		CellBounds to = bounds;
		int rowCount = from.aeer - from.Left + 1;
		int columnCount = from.Bottom - from.aees + 1;
		int targetRows = to.aeer - to.Left + 1;
		int targetColumns = to.Bottom - to.aees + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		if (object.ReferenceEquals(source.table, table) && to.Left > from.Left && to.Left <= from.Left + rowCount
			&& to.aees >= from.aees && to.aees <= from.aees + columnCount)
		{
			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
				{
					Cell4 cell = source.table.agqt(from.Left + row, from.aees + column);
					if (cell != null)
					{
						if (cell.GetKind() != CellKind6.Formula)
							table.agqz(to.Left + row, to.aees + column, false).uba(cell.GetValue());
						else
							table.agqz(to.Left + row, to.aees + column, false).uaw(cell.Text);
					}
					else
					{
						Cell4 existing = table.agqt(to.Left + row, to.aees + column);
						if (existing != null)
							existing.ubc();
					}
				}
			}
			return;
		}

		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				Cell4 cell = source.table.agqt(from.Left + row, from.aees + column);
				if (cell != null)
				{
					if (cell.GetKind() != CellKind6.Formula)
						table.agqz(to.Left + row, to.aees + column, false).uba(cell.GetValue());
					else
						table.agqz(to.Left + row, to.aees + column, false).uaw(cell.Text);
				}
				else
				{
					Cell4 existing = table.agqt(to.Left + row, to.aees + column);
					if (existing != null)
						existing.ubc();
				}
			}
		}

		ClearRecordsIn(to);
	}

	/// <summary>
	/// Calls qsy on every workbook record from lpk() whose qsp flag is set, whose qsi lies within
	/// area's Left..aeer, and whose qsm..qsk span lies wholly inside aees..Bottom. Records that
	/// only partly overlap are left alone.
	/// </summary>
	internal void ClearRecordsIn(CellBounds area)
	{
		foreach (AttributeRecord2 record in Workbook.lpk())
		{
			if (!record.qsp() || record.qsi() < area.Left || record.qsi() > area.aeer
				|| record.qsk() > area.Bottom || record.qsm() < area.aees)
				continue;

			record.qsy();
		}
	}

	/// <summary>
	/// Copies formatting, not values, clipped to the smaller size on each axis. Column and row
	/// records are replaced only for the exact sizes 65536 and 256. Style indexes are then copied
	/// cell by cell, followed by merges and, when present, lrl() items.
	/// </summary>
	public void CopyCellsFrom(CellRange3 source)
	{
		RenderState state = new RenderState(false, TableStyle.All);
		CellBounds from = source.bounds;
		CellBounds to = bounds;
		int rowCount = from.aeer - from.Left + 1;
		int columnCount = from.Bottom - from.aees + 1;
		int targetRows = to.aeer - to.Left + 1;
		int targetColumns = to.Bottom - to.aees + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		// Target column records in the copied span are removed first. Source records are then
		// copied, each shifted by the difference between the two ranges' aees.
		if (rowCount == 65536)
		{
			for (int column = to.aees; column < to.aees + columnCount; column++)
			{
				int index = table.Styles.ardv(column);
				if (index != -1)
					table.Styles.RemoveAt(index);
			}

			for (int column = from.aees; column <= from.Bottom; column++)
			{
				int index = source.table.Styles.ardv(column);
				if (index == -1)
					continue;

				CellRecord5 record = source.table.Styles.ardr(index);
				CellRecord5 copy = table.Styles.ardt(record.xvu() + to.aees - from.aees);
				copy.xvx(record);
			}
		}

		if (columnCount == 256)
		{
			for (int row = to.Left; row < to.Left + rowCount; row++)
			{
				int index = table.agqj().wdh(row);
				if (index != -1)
					table.agqj().wdk(index);
			}

			for (int row = from.Left; row <= from.aeer; row++)
			{
				int index = source.table.agqj().wdh(row);
				if (index == -1)
					continue;

				CellRow record = source.table.agqj().wdd(index);
				CellRow copy = table.agqj().wdc(record.akcz + to.Left - from.Left, false, true);
				copy.akdj(record);
			}
		}

		// Within one book, style indexes mean the same style and can be copied as numbers. Across
		// books, the source style object is fetched with tdc and attached instead.
		bool sameBook = object.ReferenceEquals(table.Book, source.table.Book);
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				int sourceIndex = source.ResolveStyleIndex(from.Left + row, from.aees + column);
				int targetIndex = table.ResolveValue(to.Left + row, to.aees + column);
				if (sourceIndex == targetIndex && sameBook)
					continue;

				// -1 and 15 are treated alike here, so a cell with either index on both sides
				// needs no change.
				if ((sourceIndex == -1 || sourceIndex == 15) && (targetIndex == -1 || targetIndex == 15))
					continue;

				Cell4 cell = table.agqz(to.Left + row, to.aees + column, false);
				if (sameBook || sourceIndex == -1 || sourceIndex == 15)
					cell.SetPosition(sourceIndex);
				else
					cell.Attach(source.table.Book.tdc(sourceIndex));
			}
		}

		CopyMergesFrom(source, false);
		if (source.table.agqk().lrl().Count == 0)
			return;

		table.agqk().lrl().aphq(source.table.agqk().lrl(), source.bounds, bounds, state, false);
	}

	/// <summary>
	/// Returns the style index for a cell of this range. When the cell is on the range's first row
	/// (and that row is not 0) and its own top border reports 0 through bbce, the cell above is
	/// checked. If that cell has a position and its bottom border is non-zero, a new copy of the
	/// style takes that bottom border as its top. The copy is registered through aazm, and the new
	/// index is returned. An index of -1 or 15 starts from the book's tex() style.
	/// </summary>
	private int ResolveStyleIndex(int row, int column)
	{
		Workbook2 book = table.Book;
		int index = table.ResolveValue(row, column);
		CellStyle2 style = book.tex();
		CellStyle2 copy = null;

		if (index != -1 && index != 15)
			style = book.tev().aazj(index);

		if (row == bounds.Left && row != 0 && style.apcl().abai(BorderSide.Top).bbce() == 0)
		{
			Cell4 above = table.agqt(row - 1, column);
			if (above != null && above.IsPositionSet())
			{
				CellStyle2 aboveStyle = above.NewEmptyNode();
				if (aboveStyle.apcl().abai(BorderSide.Bottom).bbce() != 0)
				{
					if (copy == null)
					{
						copy = new CellStyle2(book);
						copy.apch(style);
					}

					BorderLine line = copy.apcl().abai(BorderSide.Top);
					line.bbcf(aboveStyle.apcl().abai(BorderSide.Bottom).bbce());
					line.bbca.hah(aboveStyle.apcl().abai(BorderSide.Bottom).bbca);
				}
			}
		}

		if (copy != null)
			index = book.tev().aazm(copy);

		return index;
	}

	/// <summary>
	/// First removes every merge in this table that lies wholly inside this area. It then re-adds
	/// each source merge wholly inside the source area at the same offset. With transpose, the
	/// offsets and sizes swap axes. Example: a source at (0,0) with a merge at (1,2)-(1,4) and a
	/// target at (10,10) gives (11,12)-(11,14), or (12,11)-(14,11) when transposed.
	/// </summary>
	private void CopyMergesFrom(CellRange3 source, bool transpose)
	{
		CellBounds area = Bounds;
		CellBounds sourceArea = source.Bounds;

		for (int i = 0; i < table.Sheet.Count; i++)
		{
			CellBounds merge = table.Sheet.lwy(i);
			if (merge.Left < area.Left || merge.aeer > area.aeer || merge.aees < area.aees || merge.Bottom > area.Bottom)
				continue;

			table.Sheet.RemoveAt(i);
			// Stepping i back after RemoveAt re-checks the entry that has moved into the freed
			// slot.
			i--;
		}

		// The loop bound is fixed before any merge is added, which matters when source and target
		// share a table.
		int count = source.table.Sheet.Count;
		for (int i = 0; i < count; i++)
		{
			CellBounds merge = source.table.Sheet.lwy(i);
			if (merge.Left < sourceArea.Left || merge.aeer > sourceArea.aeer || merge.aees < sourceArea.aees || merge.Bottom > sourceArea.Bottom)
				continue;

			int rowOffset = merge.Left - sourceArea.Left;
			int columnOffset = merge.aees - sourceArea.aees;
			int rowCount = merge.aeer - merge.Left + 1;
			int columnCount = merge.Bottom - merge.aees + 1;

			CellBounds added = default(CellBounds);
			if (transpose)
			{
				added.Left = area.Left + columnOffset;
				added.aeer = added.Left + columnCount - 1;
				added.aees = area.aees + rowOffset;
				added.Bottom = added.aees + rowCount - 1;
			}
			else
			{
				added.Left = area.Left + rowOffset;
				added.aeer = added.Left + rowCount - 1;
				added.aees = area.aees + columnOffset;
				added.Bottom = added.aees + columnCount - 1;
			}

			table.Sheet.lwy(added);
		}
	}

	/// <summary>
	/// When the source is one column high and this range is higher than one, the source line is
	/// copied into each column index of this range in turn. Otherwise a single CopyFromSource is
	/// done. Example: Top 4 and Height 3 copy with aees=Bottom set to 4, then 5, then 6. The spans
	/// are then reset to 4..6; an exception midway leaves bounds narrowed.
	/// </summary>
	public void FillFromSource(CellRange3 source, RangeSource options)
	{
		if (Height == 1 || source.Height != 1)
		{
			CopyFromSource(source, options);
			return;
		}

		int top = Top;
		int count = Height;
		for (int i = 0; i < count; i++)
		{
			bounds.Bottom = bounds.aees = i + top;
			CopyFromSource(source, options);
		}

		bounds.aees = top;
		bounds.Bottom = top + count - 1;
	}

	/// <summary>
	/// Copies the parts of source selected by options.iau() into this range; options.iaw() turns on
	/// transposed copying. With options.iav() true, source cells that are absent leave target cells
	/// unchanged. With it false, existing target cells are updated with null. After the cells,
	/// merges, lrl(), loh(), lqu() and lqp() items follow, depending on the mode.
	/// </summary>
	private void CopyFromSource(CellRange3 source, RangeSource options)
	{
		RecordTable3 sourceTable = source.table;

		// The column-width mode copies widths only, by offset from aees, for each source column
		// whose width differs by more than double.Epsilon; then it returns.
		if (options.iau() == PropertyKind2.ColumnWidths)
		{
			for (int column = source.Bounds.aees; column <= source.Bounds.Bottom; column++)
			{
				int offset = column - source.Bounds.aees;
				double sourceWidth = sourceTable.GetColumnUnits(column);
				double targetWidth = table.GetColumnUnits(Bounds.aees + offset);
				if (Math.Abs(sourceWidth - targetWidth) > double.Epsilon)
					table.SetColumnWidthChars(Bounds.aees + offset, sourceWidth);
			}
			return;
		}

		RenderState state = new RenderState(false);

		// In the transposed path, a source cell at offset (row, column) lands at target
		// (Left+column, aees+row). The Formats mode is not in this path's list, so it copies no
		// cells here.
		if (options.iaw())
		{
			switch (options.iau())
			{
				case PropertyKind2.All:
				case PropertyKind2.AllExceptBorders:
				case PropertyKind2.Formulas:
				case PropertyKind2.Values:
				case PropertyKind2.FormulasAndNumberFormats:
				case PropertyKind2.ValuesAndNumberFormats:
				{
					int rowCount = source.Bounds.aeer - source.Bounds.Left + 1;
					int columnCount = source.Bounds.Bottom - source.Bounds.aees + 1;
					for (int row = 0; row < rowCount; row++)
					{
						CellRow sourceRow = sourceTable.agqu(row + source.Bounds.Left);
						if (sourceRow != null)
						{
							for (int column = 0; column < columnCount; column++)
							{
								Cell4 sourceCell = sourceRow.akdo(column + source.Bounds.aees);
								if (sourceCell != null)
								{
									Cell4 target = table.agqz(column + Bounds.Left, row + Bounds.aees, false);
									target.Update(sourceCell, options.iau());
								}
								else if (!options.iav())
								{
									Cell4 target = table.agqt(column + Bounds.Left, row + Bounds.aees);
									if (target != null)
										target.Update(sourceCell, options.iau());
								}
							}
						}
						else if (!options.iav())
						{
							for (int column = 0; column < columnCount; column++)
							{
								Cell4 target = table.agqt(column + Bounds.Left, row + Bounds.aees);
								if (target != null)
									target.Update(null, options.iau());
							}
						}
					}
					break;
				}
			}
		}
		else
		{
			switch (options.iau())
			{
				case PropertyKind2.All:
				case PropertyKind2.AllExceptBorders:
				case PropertyKind2.Formats:
				case PropertyKind2.Formulas:
				case PropertyKind2.Values:
				case PropertyKind2.FormulasAndNumberFormats:
				case PropertyKind2.ValuesAndNumberFormats:
				{
					int rowCount = source.Bounds.aeer - source.Bounds.Left + 1;
					int columnCount = source.Bounds.Bottom - source.Bounds.aees + 1;

					object overlap = null;
					// Overlap is checked only on the same table; the result is boxed, so null
					// means no shared area.
					if (object.ReferenceEquals(table, sourceTable))
						overlap = CellRangeZalnenor.IntersectRangesOrNull(source.Bounds, Bounds);

					// Source cells inside the shared area are copied into new Cell4 objects before
					// any write, because writing to the target would otherwise change them
					// mid-copy. Cells outside the shared area are kept as references.
					if (overlap != null)
					{
						CellBounds shared = (CellBounds)overlap;
						Cell4[][] snapshot = new Cell4[rowCount][];
						for (int row = 0; row < rowCount; row++)
						{
							CellRow sourceRow = sourceTable.agqu(row + source.Bounds.Left);
							if (sourceRow == null)
								continue;

							snapshot[row] = new Cell4[columnCount];
							for (int column = 0; column < columnCount; column++)
							{
								Cell4 sourceCell = sourceRow.akdo(column + source.Bounds.aees);
								if (sourceCell == null)
									continue;

								if (sourceCell.uax() < shared.Left || sourceCell.uax() > shared.aeer
									|| sourceCell.ube() < shared.aees || sourceCell.ube() > shared.Bottom)
								{
									snapshot[row][column] = sourceCell;
								}
								else
								{
									Cell4 copy = new Cell4(sourceCell.uax(), (short)sourceCell.ube(), sourceTable);
									copy.CopyFrom(sourceCell);
									snapshot[row][column] = copy;
								}
							}
						}

						for (int row = 0; row < rowCount; row++)
						{
							if (snapshot[row] != null)
							{
								for (int column = 0; column < columnCount; column++)
								{
									if (snapshot[row][column] != null)
									{
										Cell4 target = table.agqz(row + Bounds.Left, column + Bounds.aees, false);
										target.Update(snapshot[row][column], options.iau());
									}
									else if (!options.iav())
									{
										Cell4 target = table.agqt(row + Bounds.Left, column + Bounds.aees);
										if (target != null)
											target.Update(null, options.iau());
									}
								}
							}
							else if (!options.iav())
							{
								CellRow targetRow = table.agqu(row + Bounds.Left);
								if (targetRow != null)
								{
									for (int column = 0; column < columnCount; column++)
									{
										Cell4 target = targetRow.akdo(column + Bounds.aees);
										if (target != null)
											target.Update(null, options.iau());
									}
								}
							}
						}
					}
					else
					{
						for (int row = 0; row < rowCount; row++)
						{
							CellRow sourceRow = sourceTable.agqu(row + source.Bounds.Left);
							if (sourceRow != null)
							{
								for (int column = 0; column < columnCount; column++)
								{
									Cell4 sourceCell = sourceRow.akdo(column + source.Bounds.aees);
									if (sourceCell != null)
									{
										Cell4 target = table.agqz(row + Bounds.Left, column + Bounds.aees, false);
										target.Update(sourceCell, options.iau());
									}
									else if (!options.iav())
									{
										Cell4 target = table.agqt(row + Bounds.Left, column + Bounds.aees);
										if (target != null)
											target.Update(sourceCell, options.iau());
									}
								}
							}
							else if (!options.iav())
							{
								CellRow targetRow = table.agqu(row + Bounds.Left);
								if (targetRow != null)
								{
									for (int column = 0; column < columnCount; column++)
									{
										Cell4 target = targetRow.akdo(column + Bounds.aees);
										if (target != null)
											target.Update(null, options.iau());
									}
								}
							}
						}
					}
					break;
				}
			}
		}

		switch (options.iau())
		{
			case PropertyKind2.All:
			case PropertyKind2.AllExceptBorders:
			case PropertyKind2.Formats:
				CopyMergesFrom(source, options.iaw());
				table.agqk().lrl().aphq(sourceTable.agqk().lrl(), source.Bounds, Bounds, state, options.iaw());
				break;
		}

		switch (options.iau())
		{
			case PropertyKind2.All:
			case PropertyKind2.AllExceptBorders:
			case PropertyKind2.Validation:
				table.agqk().loh().oeq(source, this, options.iaw());
				break;
		}

		switch (options.iau())
		{
			case PropertyKind2.All:
			case PropertyKind2.AllExceptBorders:
			case PropertyKind2.Comments:
				table.agqk().lqu().bbdt(sourceTable.agqk().lqu(), source.Bounds, Bounds, state, options.iaw());
				break;
		}

		// lqp() items are copied only for non-transposed All and AllExceptBorders copies; the
		// early return skips nothing else, since this is the last step.
		switch (options.iau())
		{
			case PropertyKind2.All:
			case PropertyKind2.AllExceptBorders:
				if (sourceTable.agqk().lqp().Count == 0 || options.iaw())
					return;

				table.agqk().lqp().vyy(sourceTable.agqk().lqp(), source.bounds, bounds, state);
				break;
		}
	}

	/// <summary>
	/// Moves a full copy of source into this range: cells through Release, column and row records,
	/// loh() items, label, merges, and the lpu(), lqp(), lqu() and lrl() items. It returns early
	/// for the same table and origin when the source fits inside this range. The label is copied as
	/// a field only and is not registered with the workbook's name table.
	/// </summary>
	public void CopyRangeFrom(CellRange3 source)
	{
		Workbook.lof().afoo();
		if (object.ReferenceEquals(table, source.table) && source.Left == Left && source.Top == Top
			&& source.Width <= Width && source.Height <= Height)
			return;

		RenderState state = new RenderState(false, TableStyle.All);
		CellBounds from = source.bounds;
		CellBounds to = bounds;
		int rowCount = from.aeer - from.Left + 1;
		int columnCount = from.Bottom - from.aees + 1;
		int targetRows = to.aeer - to.Left + 1;
		int targetColumns = to.Bottom - to.aees + 1;
		if (rowCount > targetRows)
			rowCount = targetRows;
		if (columnCount > targetColumns)
			columnCount = targetColumns;

		// Shared formulas in the whole source rectangle are resolved through ResolveReference
		// before anything is copied.
		for (int row = from.Left; row <= from.aeer; row++)
		{
			CellRow cells = source.table.agqu(row);
			if (cells == null)
				continue;

			for (int column = from.aees; column <= from.Bottom; column++)
			{
				Cell4 cell = cells.akdo(column);
				if (cell != null && cell.HasCellValue() && cell.HasSharedFormula())
					cell.ResolveReference();
			}
		}

		if (rowCount == 65536)
		{
			for (int column = to.aees; column < to.aees + columnCount; column++)
			{
				int index = table.Styles.ardv(column);
				if (index != -1)
					table.Styles.RemoveAt(index);
			}

			for (int column = from.aees; column <= from.Bottom; column++)
			{
				int index = source.table.Styles.ardv(column);
				if (index == -1)
					continue;

				CellRecord5 record = source.table.Styles.ardr(index);
				CellRecord5 copy = table.Styles.ardt(record.xvu() + to.aees - from.aees);
				copy.xvx(record);
			}
		}

		if (columnCount == 256)
		{
			for (int row = to.Left; row < to.Left + rowCount; row++)
			{
				int index = table.agqj().wdh(row);
				if (index != -1)
					table.agqj().wdk(index);
			}

			for (int row = from.Left; row <= from.aeer; row++)
			{
				int index = source.table.agqj().wdh(row);
				if (index == -1)
					continue;

				CellRow record = source.table.agqj().wdd(index);
				CellRow copy = table.agqj().wdc(record.akcz + to.Left - from.Left, false, true);
				copy.akdj(record);
			}
		}

		// The same-table forward-overlap test as in CopyValuesFrom picks the backward walk, so
		// source cells are read before they are overwritten.
		if (object.ReferenceEquals(source.table, table) && to.Left > from.Left && to.Left <= from.Left + rowCount
			&& to.aees >= from.aees && to.aees <= from.aees + columnCount)
		{
			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
				{
					Cell4 cell = source.table.agqt(from.Left + row, from.aees + column);
					if (cell != null)
					{
						Cell4 target = table.agqz(to.Left + row, to.aees + column, false);
						target.Release(cell);
					}
					else
					{
						Cell4 existing = table.agqt(to.Left + row, to.aees + column);
						if (existing != null)
							existing.ubc();
					}
				}
			}
		}
		else
		{
			for (int row = 0; row < rowCount; row++)
			{
				CellRow sourceRow = source.table.agqu(from.Left + row);
				// A present source row creates its target row once through wdc. An absent source
				// row clears only target cells that already exist, and creates nothing.
				if (sourceRow != null)
				{
					CellRow targetRow = table.agqj().wdc(to.Left + row, false, true);
					for (int column = 0; column < columnCount; column++)
					{
						Cell4 cell = sourceRow.akdo(from.aees + column);
						if (cell != null)
						{
							Cell4 target = targetRow.akdi(to.aees + column);
							target.Release(cell);
						}
						else
						{
							Cell4 existing = targetRow.akdo(to.aees + column);
							if (existing != null)
								existing.ubc();
						}
					}
				}
				else
				{
					CellRow targetRow = table.agqu(to.Left + row);
					if (targetRow != null)
					{
						for (int column = 0; column < columnCount; column++)
						{
							Cell4 existing = targetRow.akdo(to.aees + column);
							if (existing != null)
								existing.ubc();
						}
					}
				}
			}

			ClearRecordsIn(to);
		}

		table.agqk().loh().oeq(source, this, false);
		label = source.label;
		CopyMergesFrom(source, false);

		if (source.table.agqk().lpu().Count != 0)
			table.agqk().lpu().atuo(source.table.agqk().lpu(), source.Bounds, Bounds);

		if (source.table.agqk().lqp().Count != 0)
			table.agqk().lqp().vyy(source.table.agqk().lqp(), source.bounds, bounds, state);

		if (source.table.agqk().lqu().Count != 0)
			table.agqk().lqu().bbdt(source.table.agqk().lqu(), source.bounds, bounds, state, false);

		if (source.table.agqk().lrl().Count != 0)
			table.agqk().lrl().aphq(source.table.agqk().lrl(), source.bounds, bounds, state, false);
	}

	/// <summary>
	/// row and column are offsets from the origin and must lie within Width and Height, or an
	/// exception is thrown. The cell is created if missing, so GetCell(0,0) returns the cell at
	/// (Left, Top).
	/// </summary>
	public Cell4 GetCell(int row, int column)
	{
		if (row < 0 || row >= Width || column < 0 || column >= Height)
			throw new FormulaException(ErrorCode3.InvalidArgument, "");

		return table.agqz(Left + row, Top + column, false);
	}

	/// <summary>
	/// Uses the same offsets and checks as GetCell, but reads through agqt, which the other methods
	/// null-check, so an absent cell can come back as null.
	/// </summary>
	public Cell4 GetCellAt(int row, int column)
	{
		if (row < 0 || row >= Width || column < 0 || column >= Height)
			throw new FormulaException(ErrorCode3.InvalidArgument, "");

		return table.agqt(Left + row, Top + column);
	}

	/// <summary>
	/// Picks the labelled or unlabelled format depending on whether label is set. Both are given
	/// the sheet name from loo() joined with ToAddress().
	/// </summary>
	public override string ToString()
	{
		if (label != null)
			return string.Format("", label, string.Concat(table.agqk().loo(), "", ToAddress()));

		return string.Format("", string.Concat(table.agqk().loo(), "", ToAddress()));
	}

	#endregion Methods
}
