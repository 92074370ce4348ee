/*
 * Reads, writes and restructures one cell's stored content, which sits in CellValue as a
 * CellRecord7 for calculated values, a Formula2 for rich text with runs, or a DoubleValue for
 * plain text. Scalar results go through TryEvaluate or AssignValue, which unwrap error and array
 * results before storing them in the record. Rich text is built by ApplyArguments and AddToken,
 * which move the content into a Formula2 held in the book's share table and copy it before editing
 * when other owners hold it. Array formulas are spread over a block by SetText, and Recalculate
 * later gives each member cell its own relocated copy of the anchor's bytes.
 */
using System;
using System.Collections;

internal partial class Cell3
{
	/// <summary>
	/// Stores value in the record and returns true only when the stored value is unchanged. A null
	/// value counts as zero, so if the record holds 3e-6 and value is null, the method returns true
	/// and leaves 3e-6 in place. A dirty cell given an array result only notifies and returns false
	/// without storing anything, and any other array result is reduced to its top-left element.
	/// </summary>
	private bool TryEvaluate(object value)
	{
		CellRecord7 record = (CellRecord7)CellValue;
		bool same = false;
		if (value == null)
		{
			if (record.Value == null)
			{
				record.Value = 0d;
				return true;
			}
			if (record.Value is double && Math.Abs((double)record.Value) < 1e-05)
			{
				return true;
			}
			record.Value = value;
			return false;
		}
		if (value is ErrorValue)
		{
			value = ValueConverter.FromError((ErrorValue)value);
		}
		else if (value is Array)
		{
			if (IsDirty())
			{
				ChangeNotifier.Notify(value, this);
				return false;
			}
			object[][] rows = (object[][])value;
			value = rows[0][0];
		}
		object newValue = value;
		if (newValue.Equals(record.Value))
		{
			same = true;
		}
		record.Value = newValue;
		return same;
	}

	/// <summary>
	/// Sets the status before the value, so the status is applied even on the early returns below.
	/// Null and error inputs become BlankValue and converted errors, whether they arrive directly
	/// or as the top-left element of an array.
	/// </summary>
	internal void AssignValue(object value, byte status)
	{
		Status(status);
		CellRecord7 record = (CellRecord7)CellValue;
		if (value == null)
		{
			record.Value = BlankValue.Instance;
			return;
		}
		if (value is ErrorValue)
		{
			record.Value = ValueConverter.FromError((ErrorValue)value);
			return;
		}
		if (value is Array)
		{
			if (IsDirty())
			{
				ChangeNotifier.Notify(value, this);
				return;
			}
			object[][] rows = (object[][])value;
			if (rows[0][0] == null)
			{
				record.Value = BlankValue.Instance;
				return;
			}
			if (rows[0][0] is ErrorValue)
			{
				record.Value = ValueConverter.FromError((ErrorValue)rows[0][0]);
				return;
			}
			record.Value = rows[0][0];
			return;
		}
		// The precision-as-displayed step runs only for scalar doubles, so values taken from an
		// array result are stored without ApplyFormat.
		CalculationContext context = Book.GetOwner().GetCalculation().GetContext();
		if (context.PrecisionAsDisplayed() && value is double)
		{
			value = ApplyFormat((double)value);
		}
		record.Value = value;
	}

	/// <summary>
	/// Plain text cells return their Text, and a record holding null returns null. With a date
	/// format, Int32 serials and non-negative double serials become dates using the workbook's 1904
	/// setting, while a negative double such as -1 is returned as the number.
	/// </summary>
	public object GetValue()
	{
		if (CellValue == null)
		{
			return null;
		}
		if (CellValue is DoubleValue)
		{
			return ((DoubleValue)CellValue).Text;
		}
		object value = CellValue;
		if (value is CellRecord7)
		{
			value = ((CellRecord7)CellValue).Value;
			if (value == null)
			{
				return null;
			}
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Int32)
		{
			if (CurrentCell().IsDateFormat())
			{
				return DateConverter3.FromSerial((double)(int)value, Book.GetOwner().GetCalculation().GetContext().Use1904DateSystem());
			}
			return value;
		}
		if (typeCode == TypeCode.Double && CurrentCell().IsDateFormat() && (double)value >= 0d)
		{
			return DateConverter3.FromSerial((double)value, Book.GetOwner().GetCalculation().GetContext().Use1904DateSystem());
		}
		return value;
	}

	public void SetValue(object value)
	{
	}

	public bool IsCalculated()
	{
		return HasIndex();
	}

	/// <summary>
	/// With zero or one run the text is stored as plain text, and a single run only supplies the
	/// font copied into the default format that is passed to Measure. Two or more runs need a
	/// Formula2 registered in the share table.
	/// </summary>
	internal void ApplyArguments(string text, ArrayList runs)
	{
		if (runs.Count == 0 || runs.Count == 1)
		{
			SetText2(text);
			if (runs.Count == 1)
			{
				RichTextRun run = (RichTextRun)runs[0];
				CellFormat7 format = BuildDefaultRecord();
				format.GetFont().CopyFrom(run.GetFont());
				Measure(format);
			}
			return;
		}
		Formula2 formula = new Formula2(text, (byte[])null);
		formula.SetRuns(runs);
		Book.GetShareTable().Add(formula);
		CellValue = formula;
	}

	/// <summary>
	/// Returns the run that matches start and length exactly, or appends a new one that takes the
	/// cell's normalized font. It throws for cells that are not text.
	/// </summary>
	internal RichTextRun AddToken(int start, int length)
	{
		if (GetValueKind() != CellKind3.Text)
		{
			throw new FormulaException(ErrorCode3.InvalidOperation, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
		}
		Formula2 formula = null;
		if (CellValue is Formula2)
		{
			formula = (Formula2)CellValue;
			// Copy-on-write: when other cells share this Formula2, the cell takes a private copy
			// with a count of 1 and lowers the shared count by one. Editing the runs in place
			// would change every owner.
			if (formula.IsShared())
			{
				if (formula.RefCount <= 1)
				{
					formula.AddOwner(this);
				}
				else
				{
					Formula2 copy = new Formula2(formula.Text, (byte[])null, 1);
					copy.CopyFrom(formula, this);
					formula.RefCount--;
					CellValue = copy;
					formula = copy;
					Book.GetShareTable().Add(formula);
				}
			}
		}
		else if (CellValue is DoubleValue)
		{
			// Plain text is first released from the share table, then rebuilt as a Formula2 with
			// an empty run list so runs can be added.
			Book.GetShareTable().Release(CellValue, this);
			formula = new Formula2(((DoubleValue)CellValue).Text, (byte[])null, 1);
			formula.SetRuns(new ArrayList());
			CellValue = formula;
			Book.GetShareTable().Add(formula);
		}
		ArrayList runs = formula.GetRunList();
		for (int index = 0; index < runs.Count; index++)
		{
			RichTextRun run = (RichTextRun)runs[index];
			if (run.GetLength() == length && run.GetStart() == start)
			{
				return run;
			}
		}
		RichTextRun newRun = new RichTextRun(start, length, Book.GetOwner(), false);
		newRun.GetFont().CopyFrom(CurrentCell().GetFont());
		newRun.GetFont().Normalize();
		runs.Add(newRun);
		return newRun;
	}

	/// <summary>
	/// A non-shared formula is registered with the share table under the cell's font key, and the
	/// cell then points at the entry the table holds at the returned index.
	/// </summary>
	internal void ResolveFormula()
	{
		if (CellValue == null || !(CellValue is Formula2))
		{
			return;
		}
		Formula2 formula = (Formula2)CellValue;
		if (formula.IsShared())
		{
			return;
		}
		ShareTable table = Book.GetShareTable();
		int index = table.Register(formula, CurrentCell().GetFont().GetKey(), Book.GetOwner());
		CellValue = table.Items[index];
	}

	public bool HasFormula()
	{
		if (CellValue != null)
		{
			return CellValue is Formula2;
		}
		return false;
	}

	/// <summary>
	/// Copies the runs into an array, and returns null when the cell holds no Formula2.
	/// </summary>
	public RichTextRun[] GetFormulaTokens()
	{
		if (!HasFormula())
		{
			return null;
		}
		Formula2 formula = (Formula2)CellValue;
		ArrayList runs = formula.GetRuns(Book.GetOwner(), this);
		RichTextRun[] result = new RichTextRun[runs.Count];
		for (int index = 0; index < result.Length; index++)
		{
			result[index] = (RichTextRun)runs[index];
		}
		return result;
	}

	/// <summary>
	/// Each formula run yields its substring with the run's own font, or the default record's font
	/// when the run has none. The FontInfo2 objects are placed in the results as they are, not
	/// copied.
	/// </summary>
	internal ArrayList GetFormulaTexts()
	{
		ArrayList result = new ArrayList();
		CellFormat7 format = BuildDefaultRecord();
		if (HasFormula())
		{
			Formula2 formula = (Formula2)CellValue;
			ArrayList runs = formula.GetRuns(Book.GetOwner(), this);
			for (int index = 0; index < runs.Count; index++)
			{
				RichTextRun run = (RichTextRun)runs[index];
				FormulaRange range = new FormulaRange();
				range.Text = formula.Text.Substring(run.GetStart(), run.GetLength());
				range.Font = run.GetOwnFont() != null ? run.GetFont() : format.GetFont();
				result.Add(range);
			}
			return result;
		}
		FormulaRange single = new FormulaRange();
		single.Text = FormatValue();
		single.Font = format.GetEffectiveFont();
		result.Add(single);
		return result;
	}

	/// <summary>
	/// Unlike GetFormulaTexts, this uses the current cell format's effective font and fills new
	/// FontInfo2 objects through CopyFrom, so the returned ranges do not hold the cell's own font
	/// objects. A range whose font resolves to null gets no font.
	/// </summary>
	internal ArrayList GetFormulaRanges()
	{
		ArrayList result = new ArrayList();
		CellFormat7 format = CurrentCell();
		if (HasFormula())
		{
			Formula2 formula = (Formula2)CellValue;
			ArrayList runs = formula.GetRuns(Book.GetOwner(), this);
			FontInfo2 defaultFont = format.GetEffectiveFont();
			for (int index = 0; index < runs.Count; index++)
			{
				RichTextRun run = (RichTextRun)runs[index];
				FormulaRange range = new FormulaRange();
				range.Text = formula.Text.Substring(run.GetStart(), run.GetLength());
				FontInfo2 font = run.GetOwnFont();
				if (font == null)
				{
					font = defaultFont;
				}
				if (font != null)
				{
					range.Font = new FontInfo2(Book.GetOwner(), (object)null, false);
					range.Font.CopyFrom(font);
				}
				result.Add(range);
			}
			return result;
		}
		FormulaRange single = new FormulaRange();
		single.Text = GetDisplayString();
		FontInfo2 cellFont = format.GetEffectiveFont();
		if (cellFont != null)
		{
			single.Font = new FontInfo2(Book.GetOwner(), (object)null, false);
			single.Font.CopyFrom(cellFont);
		}
		result.Add(single);
		return result;
	}

	/// <summary>
	/// Collects references from the record's data, and also from its array formula's data when one
	/// exists, into attributes.
	/// </summary>
	internal void WriteAttributes(Hashtable attributes)
	{
		CellRecord7 record = (CellRecord7)CellValue;
		CellRecordWriter.CollectReferences(record.Data, -1, -1, attributes, Book.GetOwner());
		if (record.GetArrayFormula() != null)
		{
			CellRecordWriter.CollectReferences(record.GetArrayFormula().GetData(), -1, -1, attributes, Book.GetOwner());
		}
	}

	internal bool IsLocked2()
	{
		return Book.GetCellStyles().IsLocked(Row, (int)Column);
	}

	internal CellRange5 GetCellStyle()
	{
		return Book.GetCellStyles().GetStyle(Book, Row, (int)Column);
	}

	/// <summary>
	/// Linear scan of the sheet's entries, returning the first entry at this row and column, or
	/// null if none matches.
	/// </summary>
	internal CellEntry3 FindEntry()
	{
		CellCollection3 entries = Book.GetSheet().GetEntries();
		for (int index = 0; index < entries.Count; index++)
		{
			CellEntry3 entry = entries.GetEntry(index);
			if (entry.GetRow() == Row && entry.GetColumn() == Column)
			{
				return entry;
			}
		}
		return null;
	}

	internal string GetLabel()
	{
		return string.Empty;
	}

	internal void ApplyLabel(string label)
	{
	}

	/// <summary>
	/// Runs only when IsReadOnly() is true.
	/// </summary>
	internal void Recalculate()
	{
		if (!IsReadOnly())
		{
			return;
		}
		CellRecord7 record = (CellRecord7)CellValue;
		// The array formula bytes and range are copied out first because SetArrayFormula(null)
		// then detaches the array formula from this record.
		byte[] data = new byte[record.GetArrayFormula().GetData().Length];
		Array.Copy(record.GetArrayFormula().GetData(), data, data.Length);
		CellRange4 range = record.GetArrayFormula().GetRange();
		int firstRow = range.FirstRow;
		int lastRow = range.LastRow;
		int firstColumn = range.FirstColumn;
		int lastColumn = range.LastColumn;
		record.SetArrayFormula((BlockBody)null);
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				Cell3 cell = Book.GetCell(row, column);
				if (cell == null || !cell.HasCellRecord())
				{
					continue;
				}
				record = (CellRecord7)cell.CellValue;
				// Only cells whose data is an array reference anchored at this cell are rewritten.
				// Each one gets its own copy, because Relocate adjusts the bytes in place for that
				// cell's row and column.
				if (!Book.GetOwner().GetArrayFormulas().IsReference((byte)1, record.Data))
				{
					continue;
				}
				int anchorRow = 0;
				int anchorColumn = 0;
				Book.GetOwner().GetArrayFormulas().GetAnchor(record.Data, out anchorRow, out anchorColumn);
				if (anchorRow != Row || anchorColumn != Column)
				{
					continue;
				}
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, data.Length);
				CellRecordWriter.Relocate(copy, -1, -1, cell.Row, (int)cell.Column, Book.GetOwner());
				record.Data = copy;
			}
		}
	}

	/// <summary>
	/// Rejects blocks with no rows or columns, registers the trimmed formula on this anchor cell,
	/// and gives every other cell in the block a record holding a copy of the anchor's raw bytes.
	/// For an anchor at row 5, column 2 with rows 2 and columns 3, cells in rows 5–6 and columns
	/// 2–4 are filled, which is five cells besides the anchor.
	/// </summary>
	internal void SetText(string formula, int rows, int columns)
	{
		if (rows <= 0 || columns <= 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		Commit();
		string text = formula.Trim();
		Book.GetOwner().GetArrayFormulas().Add(this, text, rows, columns);
		if (Book.GetOwner().GetCalculation().AutoCalculate)
		{
			Book.GetOwner().GetCalculation().Engine.Calculate(this);
		}
		byte[] data = GetRawBytes();
		for (int row = Row; row < Row + rows; row++)
		{
			for (int column = Column; column < Column + columns; column++)
			{
				if (row == Row && column == Column)
				{
					continue;
				}
				Cell3 cell = Book.GetCell(row, column, false);
				cell.Commit();
				byte[] copy = new byte[data.Length];
				Array.Copy(data, copy, data.Length);
				cell.CellValue = new CellRecord7((string)null, copy, (object)null);
				if (cell.Book.GetOwner().GetCalculation().AutoCalculate)
				{
					cell.Book.GetOwner().GetCalculation().Engine.Calculate(cell);
				}
			}
		}
	}

	internal byte[] ExportRange(string formula, CellRange4 range)
	{
		// Sizes are inclusive, so a range from row 3 to row 3 gives one row. A range with LastRow
		// below FirstRow throws.
		int rows = range.LastRow - range.FirstRow + 1;
		int columns = range.LastColumn - range.FirstColumn + 1;
		if (rows <= 0 || columns <= 0)
		{
			throw new ArgumentOutOfRangeException();
		}
		Commit();
		Book.GetOwner().GetArrayFormulas().Add(this, formula.Trim(), rows, columns);
		CellRecord7 record = (CellRecord7)CellValue;
		record.GetArrayFormula().SetRange(range);
		// Returns the record's Data array itself, without copying it.
		return record.Data;
	}

	/// <summary>
	/// Copies data so later changes the caller makes to its array do not reach the cell.
	/// </summary>
	internal void StoreBytes(byte[] data)
	{
		byte[] copy = new byte[data.Length];
		Array.Copy(data, copy, data.Length);
		CellValue = new CellRecord7((string)null, copy, (object)null);
	}

	/// <summary>
	/// Only CellRecord7 content has flags to clear, and other content is left as it is.
	/// </summary>
	internal void ClearFlags()
	{
		if (CellValue == null)
		{
			return;
		}
		if (CellValue is CellRecord7)
		{
			CellRecord7 record = (CellRecord7)CellValue;
			record.Flags = null;
		}
	}
}
