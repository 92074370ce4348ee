/*
 * Stores a set of per-cell options, a value and an alternate value as token byte arrays with
 * cached display text, and an ArrayList of rectangular areas the record applies to. Each setter
 * marks the record as non-empty once its field leaves the default that the field initializers set.
 * Tokens are encoded through EncodeValue and turned back into objects or text through DecodeValue
 * and DecodeText, using the workbook reached through the owning list. Whenever areas move
 * (inserted rows or columns, copies), the cached text is re-decoded from the tokens at the
 * top-left cell of the areas, so the text and the tokens stay matched.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core;

/// <summary>
/// Every area in Ranges and both token arrays are read against the workbook of the owner passed to
/// the constructor, so a record must not be moved to another owner without rebuilding its tokens,
/// as CopyRangeFrom does.
/// </summary>
internal class CellRecord2
{
	/// <summary>
	/// Ranges starts as an empty list rather than null, so AddRange can be called at once; the
	/// other members still test for null before use.
	/// </summary>
	internal CellRecord2(FontOptionList list)
	{
		this.Ranges = new ArrayList();
		this.owner = list;
	}

	/// <summary>
	/// True until a setter stores a non-default value; no setter sets it back to true, and only the
	/// copy methods can restore it from a source record.
	/// </summary>
	internal bool get_IsEmpty()
	{
		return this.isEmpty;
	}

	public CellFlag get_Mode()
	{
		return this.mode;
	}

	/// <summary>
	/// The field is always stored; only a value other than the initial CellFlag.const_6 clears the
	/// empty flag, so setting the default again leaves the flag unchanged.
	/// </summary>
	public void set_Mode(CellFlag value)
	{
		this.mode = value;
		bool changed = this.mode != CellFlag.const_6;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public GridMode get_Alignment()
	{
		return this.alignment;
	}

	public void set_Alignment(GridMode value)
	{
		this.alignment = value;
		bool changed = this.alignment != GridMode.Item1;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public CellDataKind get_FormatKind()
	{
		return this.dataKind;
	}

	public void set_FormatKind(CellDataKind value)
	{
		this.dataKind = value;
		bool changed = this.dataKind != CellDataKind.const_0;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public string get_Prefix()
	{
		return this.prefix;
	}

	public void set_Prefix(string value)
	{
		this.prefix = value;
		bool changed = this.prefix != null && this.prefix != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public string get_Suffix()
	{
		return this.suffix;
	}

	public void set_Suffix(string value)
	{
		this.suffix = value;
		bool changed = this.suffix != null && this.suffix != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public string get_Comment()
	{
		return this.comment;
	}

	public void set_Comment(string value)
	{
		this.comment = value;
		bool changed = this.comment != null && this.comment != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public string get_Tag()
	{
		return this.tag;
	}

	public void set_Tag(string value)
	{
		this.tag = value;
		bool changed = this.tag != null && this.tag != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public bool get_Visible()
	{
		return this.visible;
	}

	/// <summary>
	/// The boolean options all start as true, so only storing false counts as a change that clears
	/// the empty flag.
	/// </summary>
	public void set_Visible(bool value)
	{
		this.visible = value;
		bool changed = !value;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public bool get_Enabled()
	{
		return this.enabled;
	}

	public void set_Enabled(bool value)
	{
		this.enabled = value;
		bool changed = !value;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public bool get_Bordered()
	{
		return this.bordered;
	}

	public void set_Bordered(bool value)
	{
		this.bordered = value;
		bool changed = !value;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public string get_Text()
	{
		return this.text;
	}

	public void set_Text(string value)
	{
		// Plain text replaces any encoded value, so the value tokens are dropped first; otherwise
		// get_Value would still decode the old tokens and ignore this text.
		this.ValueTokens = null;
		this.text = value;
		bool changed = value != null && value != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	public object get_Value()
	{
		// Tokens take priority over the text; the text is returned only when there are no tokens
		// or DecodeValue yields null for them.
		byte[] tokens = this.get_ValueTokens();
		bool hasTokens = tokens != null;
		if (hasTokens)
		{
			object value = CellRecord2.DecodeValue(this.owner.method_0().method_7(), tokens, 0, this.get_FormatKind());
			bool decoded = value != null;
			if (decoded)
			{
				return value;
			}
		}
		return this.get_Text();
	}

	public void set_Value(object value)
	{
		// The object is first tried as a number; a null result from EncodeValue means the value is
		// kept only as text.
		this.ValueTokens = this.EncodeValue(value);
		bool notEncoded = this.ValueTokens == null;
		if (notEncoded)
		{
			this.set_Text((value == null) ? null : value.ToString());
		}
		else
		{
			// Assigned directly because set_Text would null the tokens encoded just above; the
			// text is then only a cache of the value's ToString form.
			this.text = value.ToString();
		}
	}

	public object get_AlternateValue()
	{
		byte[] tokens = this.get_AlternateTokens();
		bool hasTokens = tokens != null;
		if (hasTokens)
		{
			object value = CellRecord2.DecodeValue(this.owner.method_0().method_7(), tokens, 0, this.get_FormatKind());
			bool decoded = value != null;
			if (decoded)
			{
				return value;
			}
		}
		return this.get_AlternateText();
	}

	/// <summary>
	/// Mirrors set_Value for the alternate tokens and alternate text, with the same fallback to
	/// plain text.
	/// </summary>
	public void set_AlternateValue(object value)
	{
		this.AlternateTokens = this.EncodeValue(value);
		bool notEncoded = this.AlternateTokens == null;
		if (notEncoded)
		{
			this.set_AlternateText((value == null) ? null : value.ToString());
		}
		else
		{
			this.alternateText = value.ToString();
		}
	}

	internal byte[] EncodeValue(object value)
	{
		// The value is normalized by ValueConverter2.smethod_0 with a workbook setting; any
		// non-null result is cast to double, so that call must hand back a boxed double.
		value = ValueConverter2.smethod_0(value, this.owner.method_0().method_7().method_34().method_2().method_1());
		double number = 0.0;
		bool hasValue = value != null;
		if (hasValue)
		{
			number = (double)value;
			byte[] result = null;
			CellDataKind kind = this.get_FormatKind();
			// Only these five format kinds are stored as numeric tokens; for any other kind null
			// is returned and the caller falls back to text.
			switch (kind)
			{
			case CellDataKind.const_1:
			case CellDataKind.const_2:
			case CellDataKind.const_4:
			case CellDataKind.const_5:
			case CellDataKind.const_6:
				break;
			default:
				return null;
			}
			// Exact whole-number test: 42.0 passes, 42.5 does not.
			bool isWhole = Math.Abs(number - (double)((int)number)) < double.Epsilon;
			if (isWhole)
			{
				int whole = (int)number;
				// Whole numbers 0 to 65535 get a three-byte form, leading byte 30 then the two
				// bytes of the ushort; for example 42 gives 30, 42, 0 on a little-endian machine.
				bool fitsShort = whole <= 65535 && whole >= 0;
				if (fitsShort)
				{
					result = new byte[3];
					result[0] = 30;
					Array.Copy(BitConverter.GetBytes((ushort)whole), 0, result, 1, 2);
				}
				else
				{
					// Whole numbers outside 0 to 65535, such as -1 or 70000, take the nine-byte
					// form: leading byte 30 is replaced by 31, followed by the eight bytes of the
					// double.
					result = new byte[9];
					result[0] = 31;
					Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
				}
			}
			else
			{
				// Fractional numbers such as 2.5 always use the nine-byte form with leading byte
				// 31.
				result = new byte[9];
				result[0] = 31;
				Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
			}
			return result;
		}
		return null;
	}

	public string get_AlternateText()
	{
		return this.alternateText;
	}

	public void set_AlternateText(string value)
	{
		// Same rule as set_Text: alternate text replaces the alternate tokens.
		this.AlternateTokens = null;
		this.alternateText = value;
		bool changed = value != null && value != "";
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	/// <summary>
	/// Unlike set_Text this keeps the tokens; RefreshText then overwrites the passed text with
	/// decoded text whenever the tokens qualify.
	/// </summary>
	internal void UpdateText(string value)
	{
		this.text = value;
		this.RefreshText(this.text, this.alternateText);
	}

	internal void UpdateAlternateText(string value)
	{
		this.alternateText = value;
		this.RefreshText(this.text, this.alternateText);
	}

	public bool get_Wrapped()
	{
		return this.wrapped;
	}

	public void set_Wrapped(bool value)
	{
		this.wrapped = value;
		bool changed = !value;
		if (changed)
		{
			this.isEmpty = false;
		}
	}

	internal int[] GetFirstRangeBounds()
	{
		// Returns the start row and start column of the first stored area only, not the smallest
		// corner over all areas, or null when there are none.
		bool hasRanges = this.Ranges != null && this.Ranges.Count > 0;
		if (hasRanges)
		{
			CellArea2 first = (CellArea2)this.Ranges[0];
			return new int[]
			{
				first.StartRow,
				first.StartColumn
			};
		}
		return null;
	}

	internal FontOptionList get_Sheet()
	{
		return this.owner;
	}

	public ArrayList get_Ranges()
	{
		return this.Ranges;
	}

	public void AddRange(CellArea2 area)
	{
		// The owner is handed the area and this record before the area is stored, so the owner
		// learns of it even though the list is appended afterwards.
		this.owner.method_7(area, this);
		this.Ranges.Add(area);
	}

	public void RemoveRange(CellArea2 area)
	{
		bool hasRanges = this.Ranges != null && this.Ranges.Count > 0;
		if (hasRanges)
		{
			// Walks backwards so that pieces appended at the end of the list lie past the current
			// index and are never examined again in this call.
			for (int i = this.Ranges.Count - 1; i >= 0; i--)
			{
				CellArea2 range = (CellArea2)this.Ranges[i];
				bool disjoint = false;
				// An area that does not meet the removed area is kept unchanged.
				CellArea2 overlap = CellRecord2.IntersectRanges(area, range, out disjoint);
				bool overlaps = !disjoint;
				if (overlaps)
				{
					// The part of the range above the overlap, at full width, is kept as its own
					// area.
					bool hasTop = overlap.StartRow > range.StartRow;
					if (hasTop)
					{
						CellArea2 top = default(CellArea2);
						top.StartRow = range.StartRow;
						top.EndRow = overlap.StartRow - 1;
						top.StartColumn = range.StartColumn;
						top.EndColumn = range.EndColumn;
						this.Ranges.Add(top);
					}
					bool hasBottom = overlap.EndRow < range.EndRow;
					if (hasBottom)
					{
						CellArea2 bottom = default(CellArea2);
						bottom.StartRow = overlap.EndRow + 1;
						bottom.EndRow = range.EndRow;
						bottom.StartColumn = range.StartColumn;
						bottom.EndColumn = range.EndColumn;
						this.Ranges.Add(bottom);
					}
					// The range is a local copy, so narrowing its rows here only limits the left
					// and right pieces to the overlap's row band and does not change the stored
					// entry.
					range.StartRow = overlap.StartRow;
					range.EndRow = overlap.EndRow;
					bool hasLeft = overlap.StartColumn > range.StartColumn;
					if (hasLeft)
					{
						CellArea2 left = default(CellArea2);
						left.StartRow = range.StartRow;
						left.EndRow = range.EndRow;
						left.StartColumn = range.StartColumn;
						left.EndColumn = overlap.StartColumn - 1;
						this.Ranges.Add(left);
					}
					bool hasRight = overlap.EndColumn < range.EndColumn;
					if (hasRight)
					{
						CellArea2 right = default(CellArea2);
						right.StartRow = range.StartRow;
						right.EndRow = range.EndRow;
						right.StartColumn = overlap.EndColumn + 1;
						right.EndColumn = range.EndColumn;
						this.Ranges.Add(right);
					}
					// The original entry is dropped; what remains of it is the up to four pieces
					// added above, which together cover the range minus the overlap.
					this.Ranges.RemoveAt(i);
				}
			}
			return;
		}
	}

	/// <summary>
	/// Overlap is the larger start and smaller end on each axis; rows 1 to 5 and 4 to 8 give rows 4
	/// to 5, and rows 1 to 3 and 5 to 8 give start 5 after end 3, so disjoint is true.
	/// </summary>
	internal static CellArea2 IntersectRanges(CellArea2 first, CellArea2 second, out bool disjoint)
	{
		CellArea2 overlap = default(CellArea2);
		overlap.StartRow = ((first.StartRow >= second.StartRow) ? first.StartRow : second.StartRow);
		overlap.StartColumn = ((first.StartColumn >= second.StartColumn) ? first.StartColumn : second.StartColumn);
		overlap.EndRow = ((first.EndRow >= second.EndRow) ? second.EndRow : first.EndRow);
		overlap.EndColumn = ((first.EndColumn >= second.EndColumn) ? second.EndColumn : first.EndColumn);
		disjoint = (overlap.StartRow > overlap.EndRow || overlap.StartColumn > overlap.EndColumn);
		return overlap;
	}

	/// <summary>
	/// Cuts one cell out of every area containing it, like RemoveRange with a one-cell area; for
	/// rows 2 to 5 and columns 1 to 3 and point (3, 2) it leaves rows 2 to 2, rows 4 to 5, row 3
	/// column 1 and row 3 column 3.
	/// </summary>
	public void RemovePoint(int row, int column)
	{
		bool hasRanges = this.Ranges != null && this.Ranges.Count > 0;
		if (hasRanges)
		{
			// Backward iteration keeps the appended pieces out of this loop, as in RemoveRange.
			for (int i = this.Ranges.Count - 1; i >= 0; i--)
			{
				CellArea2 range = (CellArea2)this.Ranges[i];
				bool contains = row >= range.StartRow && row <= range.EndRow && column >= range.StartColumn && column <= range.EndColumn;
				if (contains)
				{
					bool hasTop = row > range.StartRow;
					if (hasTop)
					{
						CellArea2 top = default(CellArea2);
						top.StartRow = range.StartRow;
						top.EndRow = row - 1;
						top.StartColumn = range.StartColumn;
						top.EndColumn = range.EndColumn;
						this.Ranges.Add(top);
					}
					bool hasBottom = row < range.EndRow;
					if (hasBottom)
					{
						CellArea2 bottom = default(CellArea2);
						bottom.StartRow = row + 1;
						bottom.EndRow = range.EndRow;
						bottom.StartColumn = range.StartColumn;
						bottom.EndColumn = range.EndColumn;
						this.Ranges.Add(bottom);
					}
					range.StartRow = row;
					range.EndRow = row;
					bool hasLeft = column > range.StartColumn;
					if (hasLeft)
					{
						CellArea2 left = default(CellArea2);
						left.StartRow = row;
						left.EndRow = row;
						left.StartColumn = range.StartColumn;
						left.EndColumn = column - 1;
						this.Ranges.Add(left);
					}
					bool hasRight = column < range.EndColumn;
					if (hasRight)
					{
						CellArea2 right = default(CellArea2);
						right.StartRow = row;
						right.EndRow = row;
						right.StartColumn = column + 1;
						right.EndColumn = range.EndColumn;
						this.Ranges.Add(right);
					}
					this.Ranges.RemoveAt(i);
				}
			}
			return;
		}
	}

	/// <summary>
	/// Adjusts every area for an insertion at index, then re-derives the cached text from the
	/// tokens once any area survives.
	/// </summary>
	internal void InsertRows(int index, int count, Worksheet4 sheet)
	{
		bool hasRanges = this.Ranges != null && this.Ranges.Count > 0;
		if (hasRanges)
		{
			int column;
			int row;
			this.GetCellAddress(out row, out column);
			// Tracks the surviving area with the smallest start row; it stays 1048575 with column
			// 0 if no area goes through the shift branch.
			int topRow = 1048575;
			int topColumn = 0;
			for (int i = this.Ranges.Count - 1; i >= 0; i--)
			{
				CellArea2 range = (CellArea2)this.Ranges[i];
				// An area whose EndColumn lies just before index is widened by count instead of
				// shifted; EndColumn 4, index 5 and count 3 give EndColumn 7.
				bool adjoins = range.EndColumn + 1 == index && count > 0;
				if (adjoins)
				{
					range.EndColumn += count;
					this.Ranges[i] = range;
				}
				else
				{
					bool removed = false;
					// RangeShifter.smethod_2 returns the moved area and sets removed when the area
					// is to be dropped from the list.
					CellArea2 shifted = RangeShifter.smethod_2(range, index, count, ref removed);
					if (removed)
					{
						this.Ranges.RemoveAt(i);
					}
					else
					{
						this.Ranges[i] = shifted;
						bool isTop = shifted.StartRow < topRow;
						if (isTop)
						{
							topRow = shifted.StartRow;
							topColumn = shifted.StartColumn;
						}
					}
				}
			}
			// With no areas left the tokens and text are kept as they are.
			bool noRanges = this.Ranges.Count == 0;
			if (!noRanges)
			{
				byte[] tokens = this.get_ValueTokens();
				bool hasValueTokens = tokens != null;
				if (hasValueTokens)
				{
					// The token bytes are passed to CellUtil.smethod_15 along with the insertion
					// data, then the text is decoded again at the tracked top-left cell so the
					// cache matches the tokens.
					CellUtil.smethod_15(sheet, true, index, count, column, topColumn, 0, tokens.Length - 1, tokens);
					this.text = CellRecord2.DecodeText(sheet.method_7(), tokens, 0, this.get_FormatKind(), topRow, topColumn);
				}
				tokens = this.get_AlternateTokens();
				bool hasAlternateTokens = tokens != null;
				if (hasAlternateTokens)
				{
					CellUtil.smethod_15(sheet, true, index, count, column, topColumn, 0, tokens.Length - 1, tokens);
					this.alternateText = CellRecord2.DecodeText(sheet.method_7(), tokens, 0, this.get_FormatKind(), topRow, topColumn);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Same shape as InsertRows, using the row axis for the adjoin test and RangeShifter.smethod_1
	/// and CellUtil.smethod_12 for the shift.
	/// </summary>
	internal void InsertColumns(int index, int count, Worksheet4 sheet)
	{
		bool hasRanges = this.Ranges != null && this.Ranges.Count > 0;
		if (hasRanges)
		{
			int row;
			int column;
			this.GetCellAddress(out row, out column);
			int topRow = 1048575;
			int topColumn = 0;
			for (int i = this.Ranges.Count - 1; i >= 0; i--)
			{
				CellArea2 range = (CellArea2)this.Ranges[i];
				bool removed = false;
				// An area whose EndRow lies just before index grows to cover the inserted block:
				// EndRow 4, index 5 and count 3 give EndRow 7.
				bool adjoins = count > 0 && index == range.EndRow + 1;
				if (adjoins)
				{
					range.EndRow = index + count - 1;
				}
				else
				{
					range = RangeShifter.smethod_1(range, index, count, ref removed);
				}
				if (removed)
				{
					this.Ranges.RemoveAt(i);
				}
				else
				{
					// Unlike InsertRows, widened areas also take part in choosing the top-left
					// cell used for decoding.
					this.Ranges[i] = range;
					bool isTop = range.StartRow < topRow;
					if (isTop)
					{
						topRow = range.StartRow;
						topColumn = range.StartColumn;
					}
				}
			}
			bool noRanges = this.Ranges.Count == 0;
			if (!noRanges)
			{
				byte[] tokens = this.get_ValueTokens();
				bool hasValueTokens = tokens != null;
				if (hasValueTokens)
				{
					CellUtil.smethod_12(sheet, true, index, count, row, topRow, 0, tokens.Length - 1, tokens);
					this.text = CellRecord2.DecodeText(sheet.method_7(), tokens, 0, this.get_FormatKind(), topRow, topColumn);
				}
				tokens = this.get_AlternateTokens();
				bool hasAlternateTokens = tokens != null;
				if (hasAlternateTokens)
				{
					CellUtil.smethod_12(sheet, true, index, count, row, topRow, 0, tokens.Length - 1, tokens);
					this.alternateText = CellRecord2.DecodeText(sheet.method_7(), tokens, 0, this.get_FormatKind(), topRow, topColumn);
				}
				return;
			}
		}
	}

	internal CellOrigin get_Origin()
	{
		return this.origin;
	}

	internal void set_Origin(CellOrigin value)
	{
		this.origin = value;
	}

	internal byte[] get_ValueTokens()
	{
		return this.ValueTokens;
	}

	internal void set_ValueTokens(byte[] value)
	{
		this.ValueTokens = value;
	}

	internal byte[] get_AlternateTokens()
	{
		return this.AlternateTokens;
	}

	internal void set_AlternateTokens(byte[] value)
	{
		this.AlternateTokens = value;
	}

	/// <summary>
	/// Copies every option and both text caches but leaves the token arrays as they are and empties
	/// Ranges, so the areas must be added separately.
	/// </summary>
	internal void CopyFrom(CellRecord2 source)
	{
		this.alignment = source.alignment;
		this.comment = source.comment;
		this.tag = source.tag;
		this.text = source.text;
		this.alternateText = source.alternateText;
		this.bordered = source.bordered;
		this.origin = source.origin;
		this.wrapped = source.wrapped;
		this.prefix = source.prefix;
		this.suffix = source.suffix;
		this.isEmpty = source.isEmpty;
		this.mode = source.mode;
		this.enabled = source.enabled;
		this.visible = source.visible;
		this.dataKind = source.dataKind;
		this.Ranges.Clear();
	}

	/// <summary>
	/// Like CopyFrom, but also copies each source area through CellArea2.Copy; the token arrays are
	/// not copied.
	/// </summary>
	internal void CloneFrom(CellRecord2 source)
	{
		this.alignment = source.alignment;
		this.comment = source.comment;
		this.tag = source.tag;
		this.text = source.text;
		this.alternateText = source.alternateText;
		this.bordered = source.bordered;
		this.origin = source.origin;
		this.wrapped = source.wrapped;
		this.prefix = source.prefix;
		this.suffix = source.suffix;
		this.isEmpty = source.isEmpty;
		this.mode = source.mode;
		this.enabled = source.enabled;
		this.visible = source.visible;
		this.dataKind = source.dataKind;
		this.Ranges.Clear();
		for (int i = 0; i < source.Ranges.Count; i++)
		{
			CellArea2 range = (CellArea2)source.Ranges[i];
			this.Ranges.Add(CellArea2.Copy(range));
		}
	}

	/// <summary>
	/// Copies the options, gives this record the single given area, and rebuilds the value from the
	/// source tokens for that area's top-left cell.
	/// </summary>
	internal void CopyRangeFrom(CellRecord2 source, CellArea2 area, Worksheet4 sheet, CopyContext context)
	{
		this.alignment = source.alignment;
		this.comment = source.comment;
		this.tag = source.tag;
		this.bordered = source.bordered;
		this.origin = source.origin;
		this.wrapped = source.wrapped;
		this.prefix = source.prefix;
		this.suffix = source.suffix;
		this.isEmpty = source.isEmpty;
		this.mode = source.mode;
		this.enabled = source.enabled;
		this.visible = source.visible;
		this.dataKind = source.dataKind;
		this.Ranges.Clear();
		this.Ranges.Add(area);
		Workbook3 sourceBook = source.owner.method_0().method_7();
		Workbook3 targetBook = this.owner.method_0().method_7();
		// Tokens cannot be carried into another workbook, so in that case only their decoded text
		// is kept; set_Text also leaves this record with no value tokens.
		bool otherBook = sourceBook != targetBook;
		if (otherBook)
		{
			bool hasValueTokens = source.ValueTokens != null;
			if (hasValueTokens)
			{
				// Text is decoded against the source workbook, where the tokens were built;
				// without source tokens the text is not copied at all.
				this.set_Text(CellRecord2.DecodeText(sourceBook, source.ValueTokens, 0, this.get_FormatKind(), area.StartRow, area.StartColumn));
			}
			bool hasAlternateTokens = source.AlternateTokens != null;
			if (hasAlternateTokens)
			{
				this.set_AlternateText(CellRecord2.DecodeText(sourceBook, source.AlternateTokens, 0, this.get_FormatKind(), area.StartRow, area.StartColumn));
			}
		}
		else
		{
			bool hasValueTokens = source.ValueTokens != null;
			if (hasValueTokens)
			{
				// In the same workbook, ObjectCopier.smethod_0 builds the token array for this
				// record, and the text cache is then decoded from that copy.
				this.ValueTokens = ObjectCopier.smethod_0(sourceBook, targetBook, source.ValueTokens, 0, area.StartRow, area.StartColumn);
				this.text = CellRecord2.DecodeText(sheet.method_7(), this.ValueTokens, 0, this.get_FormatKind(), area.StartRow, area.StartColumn);
			}
			bool hasAlternateTokens = source.AlternateTokens != null;
			if (hasAlternateTokens)
			{
				this.AlternateTokens = ObjectCopier.smethod_0(sourceBook, targetBook, source.AlternateTokens, 0, area.StartRow, area.StartColumn);
				this.alternateText = CellRecord2.DecodeText(sheet.method_7(), this.AlternateTokens, 0, this.get_FormatKind(), area.StartRow, area.StartColumn);
			}
		}
	}

	internal bool HasResolvableReference()
	{
		Workbook3 workbook = this.owner.method_0().method_7();
		byte[] tokens = this.ValueTokens;
		// The value tokens decide first; the alternate tokens are consulted only when the mode is
		// CellFlag.const_0 or CellFlag.const_7, and otherwise the result is false.
		bool resolvable = tokens != null && CellUtil.smethod_34(workbook, tokens, 0, tokens.Length - 1);
		bool result;
		if (resolvable)
		{
			result = true;
		}
		else
		{
			bool usesAlternate = this.get_Mode() == CellFlag.const_0 || this.get_Mode() == CellFlag.const_7;
			if (usesAlternate)
			{
				byte[] alternateTokens = this.AlternateTokens;
				bool alternateResolvable = alternateTokens != null && CellUtil.smethod_34(workbook, alternateTokens, 0, alternateTokens.Length - 1);
				result = alternateResolvable;
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Moves one area right by offset columns, clamping EndColumn at 16383, and writes the local
	/// copy back at index, which is needed to change the stored entry.
	/// </summary>
	private void OffsetRange(CellArea2 range, int index, int offset)
	{
		range.StartColumn += offset;
		bool fits = range.EndColumn + offset < 16383;
		if (fits)
		{
			range.EndColumn += offset;
		}
		else
		{
			range.EndColumn = 16383;
		}
		this.get_Ranges()[index] = range;
	}

	/// <summary>
	/// Handles an area that starts above the area being shifted and starts at or right of its first
	/// column: rows 1 to 10 and columns 5 to 6, with the shifted area at rows 3 to 6 and offset 4,
	/// become rows 1 to 2 at columns 5 to 6, rows 3 to 6 at columns 9 to 10, and rows 7 to 10 at
	/// columns 5 to 6.
	/// </summary>
	private void SplitRowsForShift(CellArea2 range, CellArea2 area, ref int index, int offset)
	{
		CellArea2 upper = default(CellArea2);
		upper.StartRow = range.StartRow;
		upper.StartColumn = range.StartColumn;
		upper.EndRow = area.StartRow - 1;
		upper.EndColumn = range.EndColumn;
		// The upper part replaces the stored entry in place; the other parts are inserted right
		// after it.
		this.get_Ranges()[index] = upper;
		bool endsInside = range.EndRow <= area.EndRow;
		if (endsInside)
		{
			// The shifted part is added only when its first column still fits at or before 16383;
			// otherwise that part is left out.
			bool fits = range.StartColumn + offset <= 16383;
			if (fits)
			{
				CellArea2 shifted = default(CellArea2);
				shifted.StartRow = area.StartRow;
				shifted.EndRow = range.EndRow;
				shifted.StartColumn = range.StartColumn + offset;
				bool endFits = range.EndColumn + offset <= 16383;
				if (endFits)
				{
					shifted.EndColumn = range.EndColumn + offset;
				}
				else
				{
					shifted.EndColumn = 16383;
				}
				// Advancing the caller's index through ref makes ShiftRanges skip the piece just
				// inserted.
				index++;
				this.get_Ranges().Insert(index, shifted);
			}
		}
		else
		{
			bool fits = range.StartColumn + offset <= 16383;
			if (fits)
			{
				CellArea2 shifted = default(CellArea2);
				shifted.StartRow = area.StartRow;
				shifted.EndRow = area.EndRow;
				shifted.StartColumn = range.StartColumn + offset;
				bool endFits = range.EndColumn + offset <= 16383;
				if (endFits)
				{
					shifted.EndColumn = range.EndColumn + offset;
				}
				else
				{
					shifted.EndColumn = 16383;
				}
				index++;
				this.get_Ranges().Insert(index, shifted);
			}
			// The part below the shifted rows keeps its original columns.
			CellArea2 lower = default(CellArea2);
			lower.StartRow = area.EndRow + 1;
			lower.EndRow = range.EndRow;
			lower.StartColumn = range.StartColumn;
			lower.EndColumn = range.EndColumn;
			index++;
			this.get_Ranges().Insert(index, lower);
		}
	}

	/// <summary>
	/// Handles an area that starts above the shifted area and left of its first column but reaches
	/// it; the left part keeps all the original rows, and the shifted part starts at the shifted
	/// area's first column plus offset.
	/// </summary>
	private void SplitColumnsForShift(CellArea2 range, CellArea2 area, ref int index, int offset)
	{
		CellArea2 left = default(CellArea2);
		left.StartRow = range.StartRow;
		left.EndRow = range.EndRow;
		left.StartColumn = range.StartColumn;
		left.EndColumn = area.StartColumn - 1;
		this.get_Ranges()[index] = left;
		// This compares rows against the shifted area's last row to decide whether a lower piece
		// is also added.
		bool endsInside = range.EndRow <= area.EndRow;
		if (endsInside)
		{
			CellArea2 shifted = default(CellArea2);
			shifted.StartRow = area.StartRow;
			shifted.EndRow = range.EndRow;
			shifted.StartColumn = area.StartColumn + offset;
			bool overflows = range.EndColumn + offset > 16383;
			if (overflows)
			{
				shifted.EndColumn = 16383;
			}
			else
			{
				shifted.EndColumn = range.EndColumn + offset;
			}
			index++;
			this.get_Ranges().Insert(index, shifted);
		}
		else
		{
			CellArea2 shifted = default(CellArea2);
			shifted.StartRow = area.StartRow;
			shifted.EndRow = area.EndRow;
			shifted.StartColumn = area.StartColumn + offset;
			bool overflows = range.EndColumn + offset > 16383;
			if (overflows)
			{
				shifted.EndColumn = 16383;
			}
			else
			{
				shifted.EndColumn = range.EndColumn + offset;
			}
			index++;
			this.get_Ranges().Insert(index, shifted);
			CellArea2 lower = default(CellArea2);
			lower.StartRow = area.EndRow + 1;
			lower.EndRow = range.EndRow;
			lower.StartColumn = range.StartColumn;
			lower.EndColumn = range.EndColumn;
			index++;
			this.get_Ranges().Insert(index, lower);
		}
	}

	/// <summary>
	/// Moves the parts of every stored area that fall inside the row band of area, from its first
	/// column rightward, by offset columns; it does nothing when the shifted start would pass
	/// column 16383.
	/// </summary>
	internal void ShiftRanges(CellArea2 area, int offset)
	{
		bool outOfSheet = area.StartColumn + offset > 16383;
		if (!outOfSheet)
		{
			// Iterates forward and re-reads Count each time; the helpers and the inline code
			// advance i past each inserted piece, so new pieces are not processed again.
			for (int i = 0; i < this.get_Ranges().Count; i++)
			{
				CellArea2 range = (CellArea2)this.get_Ranges()[i];
				// Areas that end above the band, start below it, or lie wholly left of its first
				// column are left untouched.
				bool startsAbove = range.StartRow < area.StartRow;
				if (startsAbove)
				{
					bool reachesArea = range.EndRow >= area.StartRow;
					if (reachesArea)
					{
						bool startsRight = range.StartColumn >= area.StartColumn;
						if (startsRight)
						{
							this.SplitRowsForShift(range, area, ref i, offset);
						}
						else
						{
							bool crossesColumn = range.EndColumn >= area.StartColumn;
							if (crossesColumn)
							{
								this.SplitColumnsForShift(range, area, ref i, offset);
							}
						}
					}
				}
				else
				{
					// The area starts inside the row band; only one that runs below it needs
					// splitting.
					bool endsBelow = range.EndRow > area.EndRow;
					if (endsBelow)
					{
						bool startsInside = range.StartRow <= area.EndRow;
						if (startsInside)
						{
							bool startsRight = range.StartColumn >= area.StartColumn;
							if (startsRight)
							{
								// The part inside the band is moved and replaces the entry, and
								// the part below keeps its columns and is inserted after it.
								CellArea2 shifted = default(CellArea2);
								shifted.StartRow = range.StartRow;
								shifted.EndRow = area.EndRow;
								shifted.StartColumn = range.StartColumn + offset;
								bool fits = range.EndColumn + offset < 16383;
								if (fits)
								{
									shifted.EndColumn = range.EndColumn + offset;
								}
								else
								{
									shifted.EndColumn = 16383;
								}
								this.get_Ranges()[i] = shifted;
								CellArea2 lower = default(CellArea2);
								lower.StartRow = area.EndRow + 1;
								lower.EndRow = range.EndRow;
								lower.StartColumn = range.StartColumn;
								lower.EndColumn = range.EndColumn;
								i++;
								this.get_Ranges().Insert(i, lower);
							}
							else
							{
								bool crossesColumn = range.EndColumn >= area.StartColumn;
								if (crossesColumn)
								{
									CellArea2 left = default(CellArea2);
									left.StartRow = range.StartRow;
									left.EndRow = range.EndRow;
									left.StartColumn = range.StartColumn;
									left.EndColumn = area.StartColumn - 1;
									this.get_Ranges()[i] = left;
									CellArea2 shifted = default(CellArea2);
									shifted.StartRow = range.StartRow;
									shifted.EndRow = area.EndRow;
									shifted.StartColumn = area.StartColumn + offset;
									bool fits = range.EndColumn + offset < 16383;
									if (fits)
									{
										shifted.EndColumn = range.EndColumn + offset;
									}
									else
									{
										shifted.EndColumn = 16383;
									}
									i++;
									this.get_Ranges().Insert(i, shifted);
									CellArea2 lower = default(CellArea2);
									lower.StartRow = area.EndRow + 1;
									lower.EndRow = range.EndRow;
									lower.StartColumn = range.StartColumn;
									lower.EndColumn = range.EndColumn;
									i++;
									this.get_Ranges().Insert(i, lower);
								}
							}
						}
					}
					else
					{
						// The area lies wholly inside the row band; if it starts at or right of
						// the first column it is moved whole, otherwise it is split into a fixed
						// left part and a moved right part.
						bool startsRight = range.StartColumn >= area.StartColumn;
						if (startsRight)
						{
							this.OffsetRange(range, i, offset);
						}
						else
						{
							bool crossesColumn = range.EndColumn >= area.StartColumn;
							if (crossesColumn)
							{
								CellArea2 left = default(CellArea2);
								left.StartRow = range.StartRow;
								left.EndRow = range.EndRow;
								left.StartColumn = range.StartColumn;
								left.EndColumn = area.StartColumn - 1;
								this.get_Ranges()[i] = left;
								CellArea2 shifted = default(CellArea2);
								shifted.StartRow = range.StartRow;
								shifted.EndRow = range.EndRow;
								shifted.StartColumn = area.StartColumn + offset;
								bool overflows = range.EndColumn + offset > 16383;
								if (overflows)
								{
									shifted.EndColumn = 16383;
								}
								else
								{
									shifted.EndColumn = range.EndColumn + offset;
								}
								i++;
								this.get_Ranges().Insert(i, shifted);
							}
						}
					}
				}
			}
			return;
		}
	}

	/// <summary>
	/// Gets the record's cell address from one of two resolver types, chosen by a workbook setting;
	/// method_2 must be called with this record before method_0 and method_1 are read as row and
	/// column.
	/// </summary>
	internal void GetCellAddress(out int row, out int column)
	{
		Worksheet4 sheet = this.owner.method_0();
		bool byRow = sheet.method_7().method_34().method_80();
		if (byRow)
		{
			RowAddressResolver resolver = new RowAddressResolver(sheet);
			resolver.method_2(this);
			row = resolver.method_0();
			column = resolver.method_1();
		}
		else
		{
			ColumnAddressResolver resolver = new ColumnAddressResolver(sheet);
			resolver.method_2(this);
			row = resolver.method_0();
			column = resolver.method_1();
		}
	}

	/// <summary>
	/// The given strings are stored first and kept only where decoding is not possible; non-empty
	/// tokens accepted by CellUtil.smethod_3 replace them with text decoded at the record's own
	/// address.
	/// </summary>
	internal void RefreshText(string valueText, string alternateValueText)
	{
		Worksheet4 sheet = this.owner.method_0();
		this.text = valueText;
		this.alternateText = alternateValueText;
		int row;
		int column;
		this.GetCellAddress(out row, out column);
		bool decodeValue = this.ValueTokens != null && this.ValueTokens.Length != 0 && CellUtil.smethod_3(sheet.method_7(), this.ValueTokens, 0, false);
		if (decodeValue)
		{
			this.text = CellRecord2.DecodeText(sheet.method_7(), this.ValueTokens, 0, this.dataKind, row, column);
		}
		bool decodeAlternate = this.AlternateTokens != null && this.AlternateTokens.Length != 0 && CellUtil.smethod_3(sheet.method_7(), this.AlternateTokens, 0, false);
		if (decodeAlternate)
		{
			this.alternateText = CellRecord2.DecodeText(sheet.method_7(), this.AlternateTokens, 0, this.dataKind, row, column);
		}
	}

	/// <summary>
	/// Unlike HasResolvableReference, this checks both token arrays with CellUtil.smethod_21
	/// whatever the mode.
	/// </summary>
	internal bool HasTokenReference()
	{
		Workbook3 workbook = this.owner.method_0().method_7();
		bool valueReferences = this.ValueTokens != null && CellUtil.smethod_21(this.ValueTokens, 0, this.ValueTokens.Length - 1, workbook);
		bool result;
		if (valueReferences)
		{
			result = true;
		}
		else
		{
			bool alternateReferences = this.AlternateTokens != null && CellUtil.smethod_21(this.AlternateTokens, 0, this.AlternateTokens.Length - 1, workbook);
			result = alternateReferences;
		}
		return result;
	}

	/// <summary>
	/// Callers must pass a non-null array, since its Length is read; an empty array gives null.
	/// </summary>
	internal static object DecodeValue(Workbook3 workbook, byte[] tokens, int offset, CellDataKind kind)
	{
		bool noTokens = tokens.Length == 0;
		object result;
		if (noTokens)
		{
			result = null;
		}
		else
		{
			object value = CellUtil.smethod_1(workbook, tokens, offset);
			bool hasValue = value != null;
			if (hasValue)
			{
				// Numeric kinds convert int or double results; any other result type comes back
				// unchanged, as do results for all other kinds.
				switch (kind)
				{
				case CellDataKind.const_1:
				case CellDataKind.const_2:
				case CellDataKind.const_4:
				case CellDataKind.const_5:
				case CellDataKind.const_6:
				{
					double number;
					if (value is int)
					{
						number = (double)((int)value);
					}
					else if (value is double)
					{
						number = (double)value;
					}
					else
					{
						return value;
					}
					// CellDataKind.const_2 gives a double, const_4 and const_5 a DateTime built
					// from a workbook setting, and const_1 and const_6 an int truncated toward
					// zero, so 3.7 becomes 3.
					switch (kind)
					{
					case CellDataKind.const_2:
						return number;
					case CellDataKind.const_4:
					case CellDataKind.const_5:
						return DateConverter.smethod_14(number, workbook.method_34().method_2().method_1());
					default:
						return (int)number;
					}
				}
				}
			}
			result = value;
		}
		return result;
	}

	/// <summary>
	/// Prints the tokens as a formula relative to the given row and column, then reshapes the text
	/// for some kinds; any exception gives null instead of an error.
	/// </summary>
	internal static string DecodeText(Workbook3 workbook, byte[] tokens, int offset, CellDataKind kind, int row, int column)
	{
		bool noTokens = tokens.Length == 0;
		string result;
		if (noTokens)
		{
			result = null;
		}
		else
		{
			try
			{
				FormulaPrinter printer = workbook.method_8();
				byte[] array = tokens;
				string text = printer.method_3(0, array, row, column, true);
				switch (kind)
				{
				case CellDataKind.const_3:
				{
					// Only when FormulaCompiler.smethod_0 accepts the tokens is the text trimmed;
					// without doubled quotes the first two and the last characters are removed, so
					// a seven-character text keeps characters 2 to 5.
					bool isList = FormulaCompiler.smethod_0(workbook, tokens, offset);
					if (isList)
					{
						bool noEscapedQuotes = text.IndexOf("\"\"") == -1;
						if (noEscapedQuotes)
						{
							text = text.Substring(2, text.Length - 3);
						}
						else
						{
							// When doubled quotes occur, only the first character is dropped and
							// the rest is kept.
							text = text.Substring(1);
						}
						// NUL separators in the trimmed text become commas.
						text = text.Replace('\0', ',');
					}
					break;
				}
				case CellDataKind.const_4:
				{
					// The first character is skipped and the remainder is used only if
					// StringHelper.smethod_23 accepts it as a number; otherwise the printed text
					// is returned unchanged.
					string number = text.Substring(1);
					bool isNumber = StringHelper.smethod_23(number);
					if (isNumber)
					{
						DateTime dateTime = DateConverter.smethod_14(double.Parse(number, CultureInfo.InvariantCulture), workbook.method_34().method_2().method_1());
						// Year, month and day are joined with hyphens without zero padding, and a
						// time part is added only when it is not exactly midnight.
						string str = dateTime.Year.ToString() + "-" + dateTime.Month.ToString() + "-" + dateTime.Day.ToString();
						bool isMidnight = dateTime.Hour == 0 && dateTime.Minute == 0 && dateTime.Second == 0;
						if (isMidnight)
						{
							text = str;
						}
						else
						{
							text = string.Concat(new string[]
							{
								str,
								" ",
								dateTime.Hour.ToString(),
								":",
								dateTime.Minute.ToString(),
								":",
								dateTime.Second.ToString()
							});
						}
					}
					break;
				}
				case CellDataKind.const_5:
				{
					string number = text.Substring(1);
					bool isNumber = StringHelper.smethod_23(number);
					if (isNumber)
					{
						// The number is read as a fraction of a day: 0.75 gives 64800 seconds and
						// 18:0:0, and 1.25 gives 30:0:0 because hours do not wrap at 24 and no
						// part is zero-padded.
						double seconds = 86400.0 * double.Parse(number, CultureInfo.InvariantCulture);
						int hours = (int)seconds / 3600;
						int minutes = (int)(seconds - (double)(hours * 3600)) / 60;
						int secs = (int)(seconds - (double)(hours * 3600) - (double)(minutes * 60));
						text = hours.ToString() + ":" + minutes.ToString() + ":" + secs.ToString();
					}
					break;
				}
				}
				result = text;
			}
			catch
			{
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// The list given to the constructor; the workbook used for encoding and decoding is reached
	/// through it.
	/// </summary>
	private FontOptionList owner;

	private CellDataKind dataKind;

	private string prefix;

	private string suffix;

	private string comment;

	private string tag;

	private string text;

	private string alternateText;

	/// <summary>
	/// Holds CellArea2 entries as objects, so any change to an entry must be written back to the
	/// list to take effect.
	/// </summary>
	internal ArrayList Ranges;

	private CellOrigin origin;

	/// <summary>
	/// Encoded value, or null when the value is held only as text; text caches the readable form of
	/// it.
	/// </summary>
	internal byte[] ValueTokens;

	internal byte[] AlternateTokens;

	/// <summary>
	/// The initial values below are the defaults that the setters compare against when deciding
	/// whether to clear this flag.
	/// </summary>
	private bool isEmpty = true;

	private CellFlag mode = CellFlag.const_6;

	private GridMode alignment = GridMode.Item1;

	private bool visible = true;

	private bool enabled = true;

	private bool bordered = true;

	private bool wrapped = true;
}
