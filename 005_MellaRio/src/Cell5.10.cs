using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell5
{
	/// <summary>
	/// Calls SetIntValue first and then casts Value to CellData3, so Value must be a CellData3
	/// afterwards. A null value stores Alignment.None and a formula token stores its text. An array
	/// goes to BinaryCodec when IsReadOnly is true, and otherwise only its top-left element is
	/// used. Any other value is stored as given, and a double is first passed through ScaleByFormat
	/// when the counter is enabled.
	/// </summary>
	internal void SetContent(object value, byte kind)
	{
		object[][] matrix;
		CounterSource counter;
		CellData3 data;

		SetIntValue(kind);
		data = (CellData3)Value;
		if (value == null)
		{
			data.Content = Alignment.None;
			return;
		}
		if (value is FormulaToken2)
		{
			data.Content = TextHelper.ToText((FormulaToken2)value);
			return;
		}
		if (value is Array)
		{
			if (IsReadOnly())
			{
				BinaryCodec.WriteArray(value, this);
				return;
			}
			// The cast expects a jagged object array with at least one element in its first row.
			// For {{5,6},{7,8}}, only 5 is stored.
			matrix = (object[][])value;
			if (matrix[0][0] == null)
			{
				data.Content = Alignment.None;
				return;
			}
			if (matrix[0][0] is FormulaToken2)
			{
				data.Content = TextHelper.ToText((FormulaToken2)matrix[0][0]);
				return;
			}
			data.Content = matrix[0][0];
			return;
		}
		counter = workbook.GetBook().GetSettings().GetCounter();
		// Only doubles are scaled. An int or a string passes through unchanged even when the
		// counter is enabled.
		if (counter.IsEnabled() && value is double)
		{
			value = ScaleByFormat((double)value);
		}
		data.Content = value;
	}

	/// <summary>
	/// An ErrorValue yields its Text, a CellData3 yields its Content, and anything else is returned
	/// as is. Int and double results are rounded to the counter's digits only when
	/// BuildFormula().UsesPrecision() is true.
	/// </summary>
	public object CellValue
	{
		get
		{
			object content;
			TypeCode code;

			if (Value == null)
				return null;
			if (Value is ErrorValue)
				return ((ErrorValue)Value).Text;

			content = Value;
			if (content is CellData3)
			{
				content = ((CellData3)Value).Content;
				if (content == null)
					return null;
			}

			code = Type.GetTypeCode(content.GetType());
			if (code == TypeCode.Int32)
			{
				if (!BuildFormula().UsesPrecision())
					return content;
				// With precision on, the int is widened to double before rounding, so the result
				// comes from AddressParser.Round rather than being the boxed int.
				return AddressParser.Round((double)(int)content, workbook.GetBook().GetSettings().GetCounter().GetDigits());
			}
			if (code == TypeCode.Double)
			{
				if (!BuildFormula().UsesPrecision())
					return content;
				double number = (double)content;
				// The negated comparison returns negative numbers and NaN unrounded. For example,
				// -2.345 comes back as stored while 2.345 is rounded.
				if (!(number >= 0d))
					return content;
				return AddressParser.Round(number, workbook.GetBook().GetSettings().GetCounter().GetDigits());
			}
			return content;
		}
		set
		{
		}
	}

	public bool HasSlotValue
	{
		get
		{
			return HasSlot();
		}
	}

	/// <summary>
	/// With zero or one area, the formula is stored as a plain string. A single area also copies
	/// its style into the cell style, which is then passed to Resolve. With two or more areas, a
	/// FormulaBlock is built and registered with the formula store before it becomes Value.
	/// </summary>
	internal void SetFormulaAreas(string formula, ArrayList areas)
	{
		AreaRecord area;
		CellStyle4 style;
		FormulaBlock block;

		if (areas.Count == 0 || areas.Count == 1)
		{
			SetStringValue(formula);
			if (areas.Count != 1)
				return;

			area = (AreaRecord)areas[0];
			style = GetCellStyle();
			style.GetInfo().CopyFrom(area.GetStyle());
			Resolve(style);
			return;
		}

		block = new FormulaBlock(formula, null);
		block.SetAreas(areas);
		workbook.GetFormulaStore().Register(block);
		Value = block;
	}

	/// <summary>
	/// Only formula cells are accepted. A block that has data and is shared (RefCount &gt; 1) is
	/// copied, the original's count is decremented, and the copy is registered. An unshared block
	/// is parsed in place. An ErrorValue is replaced by a new registered block built from its text.
	/// The method then returns the area with the same start and length, or appends a new one whose
	/// style is copied from the formula style and frozen.
	/// </summary>
	internal AreaRecord FindOrAddArea(int start, int length)
	{
		FormulaBlock block;
		FormulaBlock copy;
		ArrayList areas;
		AreaRecord area;

		if (GetValueKind() != CellKind6.Formula)
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.GetText("", 6));

		block = null;
		if (Value is FormulaBlock)
		{
			block = (FormulaBlock)Value;
			if (block.HasData())
			{
				if (block.RefCount > 1)
				{
					copy = new FormulaBlock(block.Text, null, 1);
					copy.ParseFrom(block, this);
					block.RefCount--;
					Value = copy;
					block = copy;
					workbook.GetFormulaStore().Register(block);
				}
				else
				{
					block.ParseAndRelease(this);
				}
			}
		}
		else if (Value is ErrorValue)
		{
			workbook.GetFormulaStore().Register(Value, this);
			block = new FormulaBlock(((ErrorValue)Value).Text, null, 1);
			block.SetAreas(new ArrayList());
			Value = block;
			workbook.GetFormulaStore().Register(block);
		}

		areas = block.Areas();
		for (int i = 0; i < areas.Count; i++)
		{
			area = (AreaRecord)areas[i];
			// Both start and length must match. An area at start 3 with length 4 does not match a
			// request for start 3 with length 5, so that request adds a second area.
			if (area.Length() == length && area.Start() == start)
				return area;
		}

		area = new AreaRecord(start, length, workbook.GetBook(), false);
		area.GetStyle().CopyFrom(BuildFormula().GetInfo());
		area.GetStyle().Freeze();
		areas.Add(area);
		return area;
	}

	/// <summary>
	/// Only a FormulaBlock without data is affected. It is replaced by the store item found by
	/// IndexOf with the formula style key, so Value becomes the instance held at that index.
	/// </summary>
	internal void ShareFormula()
	{
		FormulaBlock block;
		SegmentLoader store;
		int index;

		if (Value == null)
			return;
		if (!(Value is FormulaBlock))
			return;

		block = (FormulaBlock)Value;
		if (block.HasData())
			return;

		store = workbook.GetFormulaStore();
		index = store.IndexOf(block, BuildFormula().GetInfo().GetKey(), workbook.GetBook());
		Value = store.Items[index];
	}

	public bool IsFormulaBlock()
	{
		return Value != null && Value is FormulaBlock;
	}

	/// <summary>
	/// Returns null rather than an empty array when Value is not a FormulaBlock.
	/// </summary>
	public AreaRecord[] GetAreas()
	{
		FormulaBlock block;
		ArrayList parts;
		AreaRecord[] result;

		if (!IsFormulaBlock())
			return null;

		block = (FormulaBlock)Value;
		parts = block.SplitParts(workbook.GetBook(), this);
		result = new AreaRecord[parts.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (AreaRecord)parts[i];
		}
		return result;
	}

	/// <summary>
	/// A non-block cell yields a single entry with its display text and base info. A block yields
	/// one entry per part, named by the slice of the block text at the part's start and length.
	/// Each part uses its own style only when it has an override, and the cell style info
	/// otherwise. For example, text "abcdef" with a part at start 2 and length 3 gives "cde".
	/// </summary>
	internal ArrayList GetEntries()
	{
		ArrayList list = new ArrayList();
		CellStyle4 style = GetCellStyle();
		NamedEntry2 entry;

		if (!IsFormulaBlock())
		{
			entry = new NamedEntry2();
			entry.Name = DisplayText();
			entry.Info = style.GetBaseInfo();
			list.Add(entry);
			return list;
		}

		FormulaBlock block = (FormulaBlock)Value;
		ArrayList parts = block.SplitParts(workbook.GetBook(), this);
		for (int i = 0; i < parts.Count; i++)
		{
			AreaRecord area = (AreaRecord)parts[i];
			entry = new NamedEntry2();
			entry.Name = block.Text.Substring(area.Start(), area.Length());
			entry.Info = area.GetOverride() != null ? area.GetStyle() : style.GetInfo();
			list.Add(entry);
		}
		return list;
	}

	/// <summary>
	/// Mirrors GetEntries but uses RenderPattern and the BuildFormula style. Each entry gets a
	/// fresh CellInfo3 copied from the override or the base info. When neither exists, Info is left
	/// unset.
	/// </summary>
	internal ArrayList GetRenderEntries()
	{
		ArrayList list = new ArrayList();
		CellStyle4 style = BuildFormula();
		NamedEntry2 entry;
		CellInfo3 info;

		if (!IsFormulaBlock())
		{
			entry = new NamedEntry2();
			entry.Name = RenderPattern();
			info = style.GetBaseInfo();
			if (info != null)
			{
				entry.Info = new CellInfo3(workbook.GetBook(), null, false);
				entry.Info.CopyFrom(info);
			}
			list.Add(entry);
			return list;
		}

		FormulaBlock block = (FormulaBlock)Value;
		ArrayList parts = block.SplitParts(workbook.GetBook(), this);
		CellInfo3 baseInfo = style.GetBaseInfo();
		for (int i = 0; i < parts.Count; i++)
		{
			AreaRecord area = (AreaRecord)parts[i];
			entry = new NamedEntry2();
			entry.Name = block.Text.Substring(area.Start(), area.Length());
			info = area.GetOverride();
			if (info == null)
				info = baseInfo;
			if (info != null)
			{
				entry.Info = new CellInfo3(workbook.GetBook(), null, false);
				entry.Info.CopyFrom(info);
			}
			list.Add(entry);
		}
		return list;
	}

	/// <summary>
	/// Assumes Value is a CellData3. The map is applied to the formula bytes and, when a record is
	/// attached, to the record's data, with -1 passed for both position arguments.
	/// </summary>
	internal void UpdateReferences(Hashtable map)
	{
		CellData3 data = (CellData3)Value;
		CellWriter2.Update(data.Bytes, -1, -1, map, workbook.GetBook());
		if (data.GetRecord() != null)
		{
			CellWriter2.Update(data.GetRecord().Data(), -1, -1, map, workbook.GetBook());
		}
	}

	internal bool IsMerged
	{
		get
		{
			return workbook.GetCells().IsMerged(Row, Column);
		}
	}

	internal CellRange2 GetMergeArea()
	{
		return workbook.GetCells().GetMergedRange(workbook, Row, Column);
	}

	/// <summary>
	/// Scans the cursor table linearly and returns the first cursor at this row and column, or null
	/// if none matches.
	/// </summary>
	internal CellCursor Cursor
	{
		get
		{
			RowList cursors = workbook.GetCursorTable().GetCursors();
			for (int i = 0; i < cursors.Count; i++)
			{
				CellCursor cursor = cursors.GetAt(i);
				if (cursor.GetRow() == Row && cursor.GetColumn() == Column)
					return cursor;
			}
			return null;
		}
	}

	internal string Note
	{
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	/// <summary>
	/// Runs only when IsLocked is true. It snapshots the attached record's bytes and range, then
	/// detaches the record. Each cell in the range that has content, passes the engine's first
	/// Evaluate check and whose reference resolves to this cell receives its own copy of the
	/// snapshot. That copy is rewritten for the receiving cell's row and column.
	/// </summary>
	internal void ExpandSharedFormula()
	{
		CellData3 data;
		byte[] source;
		CellRange4 range;
		int rowStart, rowEnd, columnStart, columnEnd;

		if (!IsLocked())
			return;

		data = (CellData3)Value;
		// The copy is taken before SetRecord(null), so the bytes are still available after the
		// record is detached.
		source = new byte[data.GetRecord().Data().Length];
		Array.Copy(data.GetRecord().Data(), source, source.Length);
		range = data.GetRecord().Range();
		rowStart = range.FirstColumn;
		rowEnd = range.LastColumn;
		columnStart = range.FirstRow;
		columnEnd = range.LastRow;
		data.SetRecord(null);

		for (int row = rowStart; row <= rowEnd; row++)
		{
			for (int column = columnStart; column <= columnEnd; column++)
			{
				Cell5 cell = workbook.GetCells(row, column);
				if (cell == null || !cell.HasContent())
					continue;

				data = (CellData3)cell.Value;
				if (!workbook.GetBook().GetFormulaEngine().Evaluate((byte)1, data.Bytes))
					continue;

				int refRow = 0;
				int refColumn = 0;
				workbook.GetBook().GetFormulaEngine().Evaluate(data.Bytes, out refRow, out refColumn);
				if (refRow != Row || refColumn != Column)
					continue;

				// Update's result is not returned, so it rewrites the array it is given. A
				// separate copy per cell keeps each cell's rewritten bytes apart.
				byte[] copy = new byte[source.Length];
				Array.Copy(source, copy, source.Length);
				CellWriter2.Update(copy, -1, -1, cell.Row, cell.Column, workbook.GetBook());
				data.Bytes = copy;
			}
		}
	}

	/// <summary>
	/// Rejects non-positive sizes and compiles the trimmed formula into this cell. It then copies
	/// this cell's raw bytes into every other cell of the block, creating cells as needed. For
	/// example, at (2,3) with 2 rows and 2 columns, cells (2,4), (3,3) and (3,4) get copies. When
	/// AutoCalculate is on, this cell is queued first and then each copy.
	/// </summary>
	internal void FillArrayFormula(string formula, int rows, int columns)
	{
		string text;
		byte[] bytes;

		if (rows <= 0 || columns <= 0)
			throw new ArgumentOutOfRangeException();

		ClearAll();
		text = formula.Trim();
		workbook.GetBook().GetFormulaEngine().Evaluate(this, text, rows, columns);
		if (workbook.GetBook().GetSettings().AutoCalculate)
		{
			workbook.GetBook().GetSettings().PendingCells.Enqueue(this);
		}

		bytes = GetRawBytes();
		for (int row = Row; row < Row + rows; row++)
		{
			for (int column = Column; column < Column + columns; column++)
			{
				if (row == Row && column == Column)
					continue;

				Cell5 cell = workbook.CreateCell(row, column, false);
				cell.ClearAll();
				byte[] copy = new byte[bytes.Length];
				Array.Copy(bytes, copy, bytes.Length);
				cell.Value = new CellData3(null, copy, null);
				if (cell.workbook.GetBook().GetSettings().AutoCalculate)
				{
					cell.workbook.GetBook().GetSettings().PendingCells.Enqueue(cell);
				}
			}
		}
	}

	/// <summary>
	/// Compiles the formula sized from range and stores range on the attached record. It returns
	/// the cell's own byte array, not a copy.
	/// </summary>
	internal byte[] SetArrayFormula(string formula, CellRange4 range)
	{
		int rows = range.LastColumn - range.FirstColumn + 1;
		int columns = range.LastRow - range.FirstRow + 1;
		CellData3 data;

		if (rows <= 0 || columns <= 0)
			throw new ArgumentOutOfRangeException();

		ClearAll();
		workbook.GetBook().GetFormulaEngine().Evaluate(this, formula.Trim(), rows, columns);
		data = (CellData3)Value;
		data.GetRecord().Range(range);
		return data.Bytes;
	}

	/// <summary>
	/// Stores a private copy, so later changes to the caller's array do not reach the cell.
	/// </summary>
	internal void SetFormulaBytes(byte[] bytes)
	{
		byte[] copy = new byte[bytes.Length];
		Array.Copy(bytes, copy, bytes.Length);
		Value = new CellData3(null, copy, null);
	}

	/// <summary>
	/// Drops only the cache of a CellData3 value. Other values are left alone.
	/// </summary>
	internal void ClearCache()
	{
		CellData3 data;

		if (Value == null)
			return;
		if (!(Value is CellData3))
			return;

		data = (CellData3)Value;
		data.Cache = null;
	}

	/// <summary>
	/// Joins the address and the kind description, then the display text (skipped for blank cells)
	/// and the cached text (only when the cell has content). Each piece is separated by the same
	/// fetched text.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(RecordTableEnumerator.GetText("", 15));
		builder.Append(Address());
		builder.Append(RecordTableEnumerator.GetText("", 15));
		builder.Append(FormulaPrinter.Describe(ValueKind()));
		if (ValueKind() != StepKind.Blank)
		{
			builder.Append(string.Concat(RecordTableEnumerator.GetText("", 15), DisplayText()));
		}
		if (HasContent())
		{
			builder.Append(string.Concat(RecordTableEnumerator.GetText("", 15), GetCachedText()));
		}
		builder.Append(RecordTableEnumerator.GetText("", 15));
		return builder.ToString();
	}
}
