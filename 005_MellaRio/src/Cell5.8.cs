/*
 * Reads, writes and converts a cell's stored formula data, which a CellData3 object held in Value
 * carries as a token byte array plus an optional cached text. Some token arrays hold a reference
 * to another cell, and several methods follow that reference to a source or owner cell to get its
 * record, summary or bounds. FillRange and ApplyStyle write a block of cells: the anchor at
 * Row/Column gets the parsed data and each other cell gets its own copy of the tokens. Cells
 * changed this way are added to the calculation's ChangedCells set when tracking is on.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell5
{
	/// <summary>
	/// Returns null for a cell without content or when its tokens can neither be parsed directly
	/// nor resolved as a lone reference to another cell.
	/// </summary>
	private Cell LoadCell(EvalContext3 context, bool flag)
	{
		if (!HasContent())
			return null;

		CellData3 data = (CellData3)Value;
		RecordCursor cursor = new RecordCursor(context);
		byte[] tokens = data.Tokens;
		Cell cell = cursor.Parse(tokens, 0, -1, flag);
		if (cell != null)
			return cell;

		// Fallback path: the tokens must consist of exactly one range token whose leading byte is
		// 1 or 2, and nothing may follow it.
		RecordStreamReader2 reader = cursor.GetReader();
		reader.Reset(tokens, 0, -1);
		if (!reader.HasRemaining)
			return null;

		byte kind = tokens[reader.Position];
		if (kind != 1 && kind != 2)
			return null;

		CellRange6 reference = reader.ReadRange(context);
		if (reader.HasRemaining)
			return null;

		Cell5 source = workbook.FindCell(reference.GetRow(), reference.GetColumn());
		if (source == null)
			return null;

		// Kind 1 resolves to the source cell's record data, parsed with the same flag. Kind 2
		// builds a function call from the source's summary.
		if (kind == 1)
		{
			if (!source.HasContent())
				return null;
			CellRecord record = source.Content();
			if (record == null)
				return null;
			return cursor.Parse(record.Data(), 0, -1, flag);
		}

		if (source.Summary() == null)
			return null;

		Annotation annotation = source.Summary();
		FunctionCall call = new FunctionCall(ByteConverter2.GetFunction(RecordTableEnumerator.GetString("", 9)));
		// Both argument slots always exist, and a slot stays null when the summary lacks that
		// input.
		Cell[] arguments = new Cell[2];
		if (annotation.HasFirstInput())
			arguments[0] = new TextLiteral(annotation.GetFirstInput());
		if (annotation.HasSecondInput())
			arguments[1] = new TextLiteral(annotation.GetSecondInput());
		call.SetArguments(arguments);
		return call;
	}

	internal string GetFormulaText()
	{
		return FormatValue(new EvalContext3(workbook.GetContext()));
	}

	internal string FormatValue(EvalContext3 context)
	{
		// Attach must run before LoadCell so the context is bound to this cell when the tokens are
		// parsed.
		Attach(context);
		Cell cell = LoadCell(context, false);
		if (cell == null)
			return null;

		StringBuilder builder = new StringBuilder();
		builder.Append('=');
		// A function call whose callee name matches a fixed string is wrapped in braces after the
		// '='. Every other result is written plainly, so for example a simple formula yields "="
		// followed by its text.
		if (cell.GetKind() == ValueKind.Function
			&& RecordTableEnumerator.GetString("", 7).Equals(((FunctionCall)cell).Callee().GetName()))
		{
			builder.Append('{');
			cell.AppendTo(builder, context);
			builder.Append('}');
		}
		else
		{
			cell.AppendTo(builder, context);
		}
		return builder.ToString();
	}

	public string GetCachedText()
	{
		if (!HasContent())
			return null;

		// Prepare runs before the cache is read, and a null or empty cached text is refilled from
		// the formatter and kept for later calls.
		workbook.GetBook().GetCalculation().Prepare();
		CellData3 data = (CellData3)Value;
		if (data.Text == null || data.Text == "")
			data.Text = workbook.GetBook().GetFormatter().Format(this);
		return data.Text;
	}

	public void SetInputText(string text)
	{
		// The cell is cleared first, so null or empty input leaves it empty, yet it is still
		// recorded as changed when tracking is on.
		ClearAll();
		if (text != null && text != "")
			workbook.GetBook().GetParser().Parse(this, text.Trim(), (byte)0, true);
		if (workbook.GetBook().GetCalculation().IsTracking)
			workbook.GetBook().GetCalculation().ChangedCells.Add(this);
	}

	internal string GetDisplayText()
	{
		if (!HasContent())
			return null;

		CellData3 data = (CellData3)Value;
		// Cells with tokens are formatted on every call and never read the cached Text.
		if (data.Tokens != null)
			return workbook.GetBook().GetFormatter().Format(this);
		return data.Text;
	}

	internal void SetText(string text)
	{
		if (workbook.GetBook().GetCalculation().GetOptions().ParseOnAssign())
		{
			// When parsing, text must be non-null because Trim is called on it. The other branch
			// stores the text unparsed behind a fixed prefix.
			workbook.GetBook().GetParser().Parse(this, text.Trim(), (byte)0, false);
			return;
		}

		CellData3 data = new CellData3();
		data.Text = RecordTableEnumerator.GetString("", 10) + text;
		Value = data;
	}

	public string GetFormattedValue()
	{
		if (!HasContent())
			return null;

		workbook.GetBook().GetCalculation().Prepare();
		return StringSplitter.Format(this);
	}

	public void SetFormattedValue(string text)
	{
		// The text is normalized against this cell's position before it goes through the same path
		// as SetInputText.
		string normalized = StringSplitter.Normalize(text, Row, (int)Column);
		SetInputText(normalized);
	}

	internal void ApplyFormula(string text)
	{
		if (text != null && text != "")
			workbook.GetBook().GetParser().Parse(this, text.Trim(), (byte)0, true);
	}

	public bool HasBinaryData()
	{
		if (!HasContent())
			return false;

		workbook.GetBook().GetCalculation().Prepare();
		byte[] tokens = GetRawBytes();
		// Tokens that are not a type-1 reference are checked directly. A reference is followed to
		// its source cell, and that cell's record data is checked instead. A missing source gives
		// false.
		if (!workbook.GetBook().GetParser().IsTokenOfType((byte)1, tokens))
			return CellWriter2.ContainsData(tokens, -1, -1, workbook.GetBook());

		int row = 0;
		int column = 0;
		workbook.GetBook().GetParser().ReadReference(tokens, out row, out column);
		Cell5 source = workbook.FindCell(row, column);
		if (source == null)
			return false;

		CellRecord record = source.Content();
		byte[] data = record.Data();
		return CellWriter2.ContainsData(data, -1, -1, workbook.GetBook());
	}

	internal DataSink CreateReader()
	{
		if (!HasContent())
			return null;

		workbook.GetBook().GetCalculation().Prepare();
		byte[] tokens = GetRawBytes();
		DataSink sink = new DataSink();
		// The sink is filled from this cell's tokens, position and book, using the context's
		// reference style.
		CellWriter2.Write(tokens, -1, -1, Row, (int)Column, workbook.GetBook(), workbook, sink, false, (string)null, workbook.GetContext().GetReferenceStyle());
		return sink;
	}

	public Cell5[] GetCells(bool create)
	{
		return workbook.GetCells(create, Row, (int)Column);
	}

	internal byte[] GetRawBytes()
	{
		if (HasContent())
			return ((CellData3)Value).Tokens;
		return null;
	}

	internal void SetRawBytes(byte[] tokens)
	{
		if (!HasContent())
			Value = new CellData3();

		CellData3 data = (CellData3)Value;
		// Clearing Text makes GetCachedText rebuild the text from the new tokens instead of
		// returning stale text.
		data.Text = null;
		data.Tokens = tokens;
	}

	internal void StoreRecord(byte[] record)
	{
		if (record == null)
			return;

		// A record starting with 5 and holding 1 or 2 at index 4 must be at least 15 bytes long.
		// It is reduced to a 15-byte array: byte 0 becomes 7, byte 4 is kept, bytes 5–8 come from
		// 5–8, and bytes 9–10 come from 13–14. Any other record is stored as it is.
		if (record[0] == 5 && (record[4] == 1 || record[4] == 2))
		{
			byte[] reference = new byte[15];
			reference[0] = 7;
			reference[4] = record[4];
			Array.Copy(record, 5, reference, 5, 4);
			Array.Copy(record, 13, reference, 9, 2);
			SetRawBytes(reference);
			return;
		}

		SetRawBytes(record);
	}

	public int CalculateSize()
	{
		CellStyle4 style = NewRecord();
		return TextUtilities.GetTextWidth(DisplayText(), style.GetFont());
	}

	internal byte[] BuildRecord()
	{
		byte[] tokens = GetRawBytes();
		if (tokens == null)
			return null;

		// Only type-1 reference tokens are expanded, into a 17-byte record: byte 0 is 5, byte 4 is
		// 1, bytes 5–8 come from the tokens' 5–8, byte 9 is 4, and bytes 13–14 come from the
		// tokens' 9–10. Other tokens are returned unchanged.
		if (!workbook.GetBook().GetParser().IsTokenOfType((byte)1, tokens))
			return tokens;

		byte[] record = new byte[17];
		record[0] = 5;
		record[4] = 1;
		Array.Copy(tokens, 5, record, 5, 4);
		record[9] = 4;
		Array.Copy(tokens, 9, record, 13, 2);
		return record;
	}

	internal bool IsEmptyValue()
	{
		if (HasContent())
			return ((CellData3)Value).IsEmpty();
		return false;
	}

	internal CellRange4 GetBounds()
	{
		// A cell that is not read-only returns the default range. A read-only cell without its own
		// record reads a reference from its tokens and takes the range from the owner cell's
		// record.
		if (!IsReadOnly())
			return default(CellRange4);

		CellData3 data = (CellData3)Value;
		if (data.GetRecord() != null)
			return data.GetRecord().Range();

		byte[] tokens = data.Tokens;
		int row, column;
		workbook.GetBook().GetParser().ReadReference(tokens, out row, out column);
		Cell5 owner = workbook.GetCell(row, column, false);
		data = (CellData3)owner.Value;
		return data.GetRecord().Range();
	}

	internal bool IsLocked()
	{
		// These predicates return false for a cell without content and otherwise ask the
		// CellData3.
		if (HasContent())
			return ((CellData3)Value).IsLocked();
		return false;
	}

	internal bool IsReadOnly()
	{
		if (HasContent())
			return ((CellData3)Value).IsReadOnly();
		return false;
	}

	internal bool IsShared()
	{
		if (HasContent())
			return ((CellData3)Value).IsShared(workbook);
		return false;
	}

	public bool IsFormulaCell()
	{
		if (HasContent())
			return ((CellData3)Value).IsFormula(workbook);
		return false;
	}

	internal Cell5 GetSheetCell()
	{
		int row, column;
		// GetRawBytes gives null for a cell without content, so the reference is read from null in
		// that case.
		workbook.GetBook().GetParser().ReadReference(GetRawBytes(), out row, out column);
		return workbook.GetCell(row, column, false);
	}

	internal void RefreshSource()
	{
		if (!HasContent())
			return;

		CellData3 data = (CellData3)Value;
		byte[] tokens = data.Tokens;
		// Only type-1 reference tokens are followed. The source is updated only if it has content
		// and a record that is not flagged.
		if (!workbook.GetBook().GetParser().IsTokenOfType((byte)1, tokens))
			return;

		int row = 0;
		int column = 0;
		workbook.GetBook().GetParser().ReadReference(tokens, out row, out column);
		Cell5 source = workbook.FindCell(row, column);
		if (source == null || !source.HasContent())
			return;

		data = (CellData3)source.Value;
		if (data.GetRecord() == null)
			return;
		if (data.GetRecord().Flagged())
			return;

		source.Update();
	}

	internal void FillRange(string formula, int rows, int columns)
	{
		if (rows <= 0 || columns <= 0)
			throw new ArgumentOutOfRangeException();

		// The bottom-right corner is checked before anything is cleared. For example, rows 2 and
		// columns 3 at row 5, column 1 check (6, 3) and then write the five non-anchor cells.
		TextHelper2.CheckCell(Row + rows - 1, Column + columns - 1);
		ClearAll();
		string text = formula.Trim();
		workbook.GetBook().GetParser().ParseArray(this, text, rows, columns);
		byte[] tokens = ((CellData3)Value).Tokens;
		((CellData3)Value).SetFlag(true);

		for (int row = Row; row < Row + rows; row++)
		{
			for (int column = Column; column < Column + columns; column++)
			{
				if (row == Row && column == Column)
					continue;

				Cell5 cell = workbook.GetCell(row, column, false);
				cell.ClearAll();
				// Each cell gets its own copy of the token array, so later changes to one cell's
				// tokens do not reach the others. The anchor is skipped because ParseArray already
				// filled it.
				byte[] copy = new byte[tokens.Length];
				Array.Copy(tokens, copy, tokens.Length);
				cell.Value = new CellData3(text, copy, (object)null);
				((CellData3)cell.Value).SetFlag(true);
				if (cell.workbook.GetBook().GetCalculation().IsTracking)
					cell.workbook.GetBook().GetCalculation().ChangedCells.Add(cell);
			}
		}
	}

	internal void ApplyStyle(int rows, int columns, bool twoInputs, bool unused, string firstInput, string secondInput, bool firstOption, bool secondOption)
	{
		ClearAll();
		// Every cell in the block holds a kind-2 reference to the anchor, and only the anchor's
		// data carries the annotation.
		byte[] tokens = workbook.GetBook().GetParser().GetBuilder().BuildReference((byte)2, Row, (int)Column);
		CellData3 data = new CellData3((string)null, tokens, (object)null);
		Value = data;

		Annotation annotation = new Annotation();
		CellRange4 range = default(CellRange4);
		// Row bounds go into FirstColumn/LastColumn and column bounds into FirstRow/LastRow.
		// Recalculate reads the fields the same way.
		range.FirstColumn = Row;
		range.LastColumn = Row + rows - 1;
		range.FirstRow = Column;
		range.LastRow = Column + columns - 1;
		annotation.Range = range;
		data.SetAnnotation(annotation);
		annotation.SetFirstOption(firstOption);
		annotation.SetSecondOption(secondOption);

		// With two inputs both are stored. Otherwise firstInput goes into the second-input slot,
		// and its has-input flag is set to the opposite of its current value.
		if (twoInputs)
		{
			annotation.SetTwoInputs(true);
			annotation.SetFirstInput(firstInput);
			annotation.SetSecondInput(secondInput);
		}
		else if (!annotation.HasSecondInput())
		{
			annotation.SetTwoInputs(false);
			annotation.SetHasSecondInput(true);
			annotation.SetSecondInput(firstInput);
		}
		else
		{
			annotation.SetTwoInputs(false);
			annotation.SetHasSecondInput(false);
			annotation.SetSecondInput(firstInput);
		}

		for (int row = Row; row < Row + rows; row++)
		{
			for (int column = Column; column < Column + columns; column++)
			{
				if (row == Row && column == Column)
					continue;

				Cell5 cell = workbook.GetCell(row, column, false);
				cell.ClearAll();
				byte[] copy = new byte[tokens.Length];
				Array.Copy(tokens, copy, tokens.Length);
				cell.Value = new CellData3((string)null, copy, (object)null);
				if (cell.workbook.GetBook().GetCalculation().IsTracking)
					cell.workbook.GetBook().GetCalculation().ChangedCells.Add(cell);
			}
		}
	}

	public void Recalculate(bool copyData)
	{
		if (!IsReadOnly())
			return;

		CellRecord record = null;
		CellData3 data = (CellData3)Value;
		// The record is taken from this cell or, if absent, from the owner cell named by this
		// cell's reference tokens. Nothing happens if neither holds one.
		if (data.GetRecord() != null)
		{
			record = data.GetRecord();
		}
		else
		{
			byte[] tokens = data.Tokens;
			int row, column;
			workbook.GetBook().GetParser().ReadReference(tokens, out row, out column);
			Cell5 owner = workbook.GetCell(row, column, false);
			data = (CellData3)owner.Value;
			record = data.GetRecord();
		}

		if (record == null)
			return;

		CellRange4 range = record.Range();
		// FirstColumn..LastColumn select rows and FirstRow..LastRow select cells within each row.
		// Rows or cells that are missing or empty are skipped.
		for (int i = range.FirstColumn; i <= range.LastColumn; i++)
		{
			CellRange7 line = workbook.GetRows().GetRow(i, true, true);
			if (line == null)
				continue;

			for (int j = range.FirstRow; j <= range.LastRow; j++)
			{
				Cell5 cell = line.GetCell(j, true, true);
				if (cell == null || !cell.HasContent())
					continue;

				// With copyData, each cell is detached from the record and unflagged, and takes
				// the record's data as its tokens. Otherwise the cell's object value is written
				// back to itself.
				if (copyData)
				{
					data = (CellData3)cell.Value;
					data.SetRecord(null);
					data.SetFlag(false);
					data.Tokens = record.Data();
				}
				else
				{
					cell.SetObjectValue(cell.GetObjectValue());
				}
			}
		}
	}
}
